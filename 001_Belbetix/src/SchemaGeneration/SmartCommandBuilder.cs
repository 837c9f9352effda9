/*
 * Generates INSERT, UPDATE and DELETE statements, with their parameter lists, for the tables
 * behind a SELECT at design time. The constructor opens the design-time connection, gets the
 * provider factory and a DatabaseDialect, and then runs ParseSelect. ParseSelect reads the
 * select's schema without fetching rows, applies the user's key column names, and groups the
 * result columns by quoted table name in htTableToColumnsMap. The three Generate methods walk that
 * map and write one statement per table that has a key column, separated by a blank line; UPDATE
 * and DELETE share WhereClause. Each Generate method returns null when parsing did not succeed or
 * no statement was produced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using System.ComponentModel.Design.Data;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.Common;
using System.Collections.Specialized;
using Belbetix.SmartDBForms;
using DataAccess;
using ProviderSyntax;
using SchemaUtilities;
using WebHelpers;
using DataSourceDesign;
using DesignHelpers;
using Metadata.Keys;

namespace SchemaGeneration {
    /// <summary>
    /// Builds insert, update and delete statements from the schema of a select statement.
    /// </summary>
    internal class SmartCommandBuilder {
        private System.IServiceProvider serviceProvider;
        private System.ComponentModel.Design.Data.DesignerDataConnection connection;
        private System.Data.Common.DbConnection dbConnection;
        private System.Data.Common.DbProviderFactory dbFactory;
        private DatabaseDialect schemaProvider;
        private string sqlSelect;
        private System.ComponentModel.Design.Data.IDataEnvironment dataEnvironment;
        private System.Web.UI.WebControls.Parameter[] selectParameters;
        /// <summary>
        /// User-given key column names. ParseSelect removes each name it matches from this same
        /// collection, so the caller's collection is changed.
        /// </summary>
        private System.Collections.Specialized.StringCollection colDataKeyNames;
        /// <summary>
        /// Set to true only at the very end of a successful ParseSelect. The Generate methods
        /// return null while it is false.
        /// </summary>
        private bool fValidSqlStatement;
        /// <summary>
        /// Maps each quoted, qualified table name to its TableKeyInfo. ParseSelect fills it, and
        /// the Generate methods only read it.
        /// </summary>
        private System.Collections.Hashtable htTableToColumnsMap = new System.Collections.Hashtable();

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartCommandBuilder"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="sqlSelect">The SQL select.</param>
        /// <param name="selectParameters">The select parameters.</param>
        /// <param name="colDataKeyNames">Col data key names.</param>
        public SmartCommandBuilder(System.IServiceProvider serviceProvider, System.ComponentModel.Design.Data.DesignerDataConnection connection, string sqlSelect, System.Web.UI.WebControls.Parameter[] selectParameters, System.Collections.Specialized.StringCollection colDataKeyNames) {
            this.serviceProvider = serviceProvider;
            this.connection = connection;
            this.sqlSelect = sqlSelect;
            this.colDataKeyNames = colDataKeyNames;
            // The design-time data environment supplies the live DbConnection for the designer's
            // connection description.
            this.dataEnvironment = (IDataEnvironment)this.serviceProvider.GetService(typeof(IDataEnvironment));
            this.dbConnection = this.dataEnvironment.GetDesignTimeConnection(this.connection);
            if (this.dbConnection == null) {
                throw new ApplicationException("Could not retrieve database connection for '" + this.connection.ConnectionString + "'");
            }
            // An already open connection is reused as it is. A closed one is opened here and stays
            // open after construction.
            if (this.dbConnection.State != ConnectionState.Open) {
                this.dbConnection.Open();
            }
            this.dbFactory = DataSourceDesigner.GetProviderFactory(this.connection.ProviderName);
            if (this.dbFactory == null) {
                throw new ApplicationException("Could not retrieve Database Provider Factory for '" + this.connection.ProviderName + "'");
            }
            // The dialect needs both the open connection and the factory, so it is created only
            // after both checks pass.
            this.schemaProvider = DatabaseDialect.Create(this.dbConnection, this.dbFactory);
            // selectParameters must be set before ParseSelect runs, because ParseSelect reads it
            // to bind the select's parameters.
            this.selectParameters = selectParameters;
            try {
                ParseSelect();
            } catch (Exception e) {
                // A failed parse marks the builder invalid and passes the exception to the caller,
                // so the constructor does not complete.
                this.fValidSqlStatement = false;
                throw e;
            }
        }

        static SmartCommandBuilder() {
        }

        /// <summary>
        /// Parses the select.
        /// </summary>
        private void ParseSelect() {
            // Cleared first, so any exception thrown below leaves the statement marked invalid.
            this.fValidSqlStatement = false;
            DbCommand selectCmd = dbFactory.CreateCommand();
            selectCmd.Connection = this.dbConnection;
            selectCmd.CommandText = this.sqlSelect;
            Parameter[] prms = this.selectParameters;
            if (prms == null) {
                prms = new Parameter[0];
            }
            // For SqlClient a select parameter named Id is bound as @Id; for other providers the
            // marker is empty and the bare name is used. Values are DBNull because only the schema
            // is read.
            string prmsPrefix = ParameterSyntax.GetParameterMarker(this.connection.ProviderName);
            foreach (Parameter pm in prms) {
                DbParameter param = DbHelper.CreateDbParameter(dbFactory, prmsPrefix + pm.Name, DBNull.Value, pm);
                DbHelper.FixOleDbParameter(param);
                selectCmd.Parameters.Add(param);
            }
            DataSet schemaDataSet = new DataSet();
            // Constraints that FillSchema may add to the table are not enforced on this data set,
            // which never receives rows.
            schemaDataSet.EnforceConstraints = false;
            DataTable tableSchema = schemaDataSet.Tables.Add(AboutBoxHelper.ResultTableName);
            DataTable providerSchemaTable;
            // SchemaOnly with KeyInfo returns column metadata, including key columns, without
            // fetching data rows. The reader is disposed before the adapter reuses the same
            // command.
            using (IDataReader reader = selectCmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo)) {
                providerSchemaTable = reader.GetSchemaTable();
            }
            if (providerSchemaTable == null) {
                throw new ApplicationException("Provider returned no schema information. Check if the specified database table exists.");
            }
            DbDataAdapter selectAdapter = dbFactory.CreateDataAdapter();
            selectAdapter.SelectCommand = selectCmd;
            //SchemaPoint: table filled with schema, real data not retrieved, only columns list created
            selectAdapter.FillSchema(tableSchema, SchemaType.Source);
            FieldSchema.RegisterProvider(providerSchemaTable, this.dbConnection);
            //SchemaPoint: user defined DataKeyNames 
            StringCollection keys = this.colDataKeyNames;
            foreach (DataColumn column in tableSchema.Columns) {
                // Pairs each DataColumn with its row in the provider's schema table to build a
                // FieldSchema. The dialect adjusts that FieldSchema, and it is then stored on the
                // column for the second pass.
                DataRow fromSchemaTable = DbHelper.FindSchemaRowByColumn(column, providerSchemaTable);
                FieldSchema field = new FieldSchema(column, fromSchemaTable);
                this.schemaProvider.ApplyFieldSchema(field);
                // Without user keys, the key flag from the schema and dialect is kept. With them,
                // only the listed columns are keys, whatever the database reports.
                if (keys != null) {
                    if (keys.Contains(column.ColumnName)) {
                        field.SetIsKey(true);
                        // Removing each match leaves only unmatched names in keys. Matching is by
                        // exact column name, and a name listed twice leaves one copy behind, which
                        // is then reported as invalid.
                        keys.Remove(column.ColumnName);
                    } else {
                        field.SetIsKey(false);
                    }
                }
                DbHelper.SetFieldSchema(field, column);
            }
            // For example, keys Id and Code with only Id among the columns throw, listing 'Code'.
            if (keys != null && keys.Count > 0) {
                StringBuilder errorKeys = new StringBuilder();
                foreach (string key in keys) {
                    if (errorKeys.Length > 0) {
                        errorKeys.Append(", ");
                    }
                    errorKeys.Append(key);
                }
                throw new ApplicationException("The DataKeyNames property contains the following invalid column names - " + errorKeys);
            }
            // knownColumns serves only as a set of ColumnKey values built from base column, table
            // and schema.
            Hashtable knownColumns = new Hashtable();
            string curTableKey, escapedColumnName;
            string baseColumnName;
            ColumnKey columnKey;
            bool keyFound = false;
            foreach (DataColumn column in tableSchema.Columns) {
                // Reads back the FieldSchema that the first loop stored on the column.
                FieldSchema f = DbHelper.TryGetFieldSchema(column);
                curTableKey = GetQualifiedTableName(f);
                baseColumnName = f.BaseColumnName;
                // Columns with an empty qualified table name are left out of every generated
                // statement.
                if (!string.IsNullOrEmpty(curTableKey)) {
                    columnKey = new ColumnKey(baseColumnName, f.BaseTableName, f.BaseSchemaName);
                    // When the same base column is selected twice, for example under two aliases,
                    // only its first occurrence is mapped.
                    if (!knownColumns.ContainsKey(columnKey)) {
                        knownColumns.Add(columnKey, string.Empty);
                        // The SQL uses the quoted base column name, while ColumnMapping derives
                        // parameter names from Schema.ColumnName.
                        escapedColumnName = EscapeColumnName(baseColumnName);
                        ColumnMapping columnMapping = new ColumnMapping(f, this.connection.ProviderName, escapedColumnName);
                        TableKeyInfo tableInfo = (this.htTableToColumnsMap[curTableKey] as TableKeyInfo);
                        if (tableInfo == null) {
                            tableInfo = new TableKeyInfo();
                            this.htTableToColumnsMap[curTableKey] = tableInfo;
                        }
                        tableInfo.Columns.Add(columnMapping);
                        // A table with no key column keeps HasKey false, and all three Generate
                        // methods skip it.
                        if (columnMapping.Schema.IsKey) {
                            tableInfo.HasKey = true;
                            keyFound = true;
                        }
                    }
                }
            }
            // The count is zero when no column had a qualified table name, including a select with
            // no columns at all.
            if (knownColumns.Count == 0) {
                throw new ApplicationException("There are no selected columns");
            }
            // keyFound covers all tables, so one keyed table is enough to pass; keyless tables are
            // still skipped later.
            if (!keyFound) {
                throw new ApplicationException("The select statement does not include primary key columns. You can use the SmartDataSource.DataKeyNames property to specify custom primary key columns.");
            }
            this.fValidSqlStatement = true;
        }

        /// <summary>
        /// Gets the Update command and query for the specified fields.
        /// </summary>
        /// <param name="paramMarker">The param marker.</param>
        /// <param name="retainUknownColumns">if set to <c>true</c> [retain uknown columns].</param>
        public SmartCommandBuilder.QueryStatement GenerateUpdateCommand(string paramMarker, bool retainUknownColumns) {
            // Returns null unless ParseSelect finished successfully.
            if (!IsValidSqlStatement) {
                return null;
            }
            StringBuilder allUpdatesDml = new StringBuilder(100);
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            // Hashtable order is not defined, so with several tables the order of the statements
            // is not fixed.
            foreach (string tableKey in htTableToColumnsMap.Keys) {
                TableKeyInfo val = htTableToColumnsMap[tableKey] as TableKeyInfo;
                if (val != null) {
                    if (val.HasKey) {
                        StringBuilder sb = new StringBuilder(100);
                        sb.Append("UPDATE ")
                            .Append(tableKey)
                            .Append(" SET ");

                        bool firstColumn = true;

                        foreach (ColumnMapping col in val.Columns) {
                            //SchemaPoint: key not editable,
                            //read-only not editable
                            if (!col.Schema.IsKey && !col.Schema.IsReadOnly) {
                                if (!firstColumn) {
                                    sb.Append(", ");
                                }
                                firstColumn = false;
                                {
                                    sb.Append(col.EscapedName);
                                    sb.Append(" = ");
                                    // Placeholder is the current-value name without paramMarker,
                                    // for example [Name] = @Name on SqlClient with bracket
                                    // quoting.
                                    sb.Append(col.Placeholder);
                                }
                                // Adds one parameter per SET column, with its .NET type code, in
                                // the same order as the SET list.
                                parameters.Add(new Parameter(col.ParameterName, Type.GetTypeCode(col.Schema.DataType)));
                            }
                        }
                        // A table whose columns are all keys or read-only has nothing to set, so
                        // it gets no UPDATE.
                        if (!firstColumn) {
                            // WhereClause cannot return null here, because HasKey guarantees at
                            // least one key column. Its parameters follow the SET parameters.
                            QueryStatement whereCols = WhereClause(paramMarker, retainUknownColumns, val);
                            sb.Append(whereCols.CommandText);

                            foreach (Parameter p in whereCols.Parameters) {
                                parameters.Add(p);
                            }
                            if (allUpdatesDml.Length > 0) {
                                // Two line breaks leave a blank line between the statements of
                                // different tables.
                                allUpdatesDml.AppendLine();
                                allUpdatesDml.AppendLine();
                            }
                            allUpdatesDml.Append(sb);
                        }
                    }
                }
            }

            if (allUpdatesDml.Length == 0) {
                return null;
            }

            // For example, table T with key Id and column Name on SqlClient, with paramMarker
            // original_{0}, gives UPDATE T SET [Name] = @Name WHERE [Id] = @original_Id, assuming
            // bracket quoting.
            return new QueryStatement(allUpdatesDml.ToString(), parameters);
        }

        /// <summary>
        /// Gets the delete command and query for the specified fields.
        /// </summary>
        /// <param name="paramMarker">The param marker.</param>
        /// <param name="retainUknownColumns">if set to <c>true</c> [retain uknown columns].</param>
        public SmartCommandBuilder.QueryStatement GenerateDeleteCommand(string paramMarker, bool retainUknownColumns) {
            if (!IsValidSqlStatement) {
                return null;
            }
            StringBuilder allDeletesDml = new StringBuilder(100);
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            foreach (string tableKey in this.htTableToColumnsMap.Keys) {
                TableKeyInfo val = this.htTableToColumnsMap[tableKey] as TableKeyInfo;
                if (val != null) {
                    if (val.HasKey) {
                        StringBuilder sb = new StringBuilder(100);
                        // Only the WHERE clause is needed. With retainUknownColumns it also
                        // compares non-key columns to their original values.
                        QueryStatement whereCols = WhereClause(paramMarker, retainUknownColumns, val);
                        // A null clause means the table has no key column, so the table is
                        // skipped.
                        if (whereCols != null) {
                            sb.Append("DELETE FROM ")
                                .Append(tableKey)
                                .Append(whereCols.CommandText);

                            foreach (Parameter p in whereCols.Parameters) {
                                parameters.Add(p);
                            }
                            if (allDeletesDml.Length > 0) {
                                allDeletesDml.AppendLine();
                                allDeletesDml.AppendLine();
                            }
                            allDeletesDml.Append(sb);
                        }
                    }
                }
            }

            if (allDeletesDml.Length == 0) {
                return null;
            }

            return new QueryStatement(allDeletesDml.ToString(), parameters);
        }

        /// <summary>
        /// Gets the insert command and query for the specified fields.
        /// </summary>
        /// <param name="paramMarker">The param marker.</param>
        /// <param name="retainUknownColumns">if set to <c>true</c> [retain uknown columns].</param>
        public SmartCommandBuilder.QueryStatement GenerateInsertCommand(string paramMarker, bool retainUknownColumns) {
            if (!IsValidSqlStatement) {
                return null;
            }
            StringBuilder allInsertsDml = new StringBuilder(100);
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();
            foreach (string tableKey in htTableToColumnsMap.Keys) {
                TableKeyInfo val = htTableToColumnsMap[tableKey] as TableKeyInfo;
                if (val != null) {
                    if (val.HasKey) {
                        StringBuilder sb = new StringBuilder(100);
                        sb.Append("INSERT INTO ")
                            .Append(tableKey);

                        StringBuilder columnNamesClause = new StringBuilder(),
                                        columnValuesClause = new StringBuilder();
                        // Key columns are inserted too, unlike UPDATE, which leaves them out of
                        // SET. paramMarker and retainUknownColumns do not affect INSERT.
                        bool firstColumn = true;
                        foreach (
                            ColumnMapping col in val.Columns) {
                            //SchemaPoint: isReadOnly->never saved;
                            if (!col.Schema.IsReadOnly) {
                                if (!firstColumn) {
                                    columnNamesClause.Append(", ");
                                    columnValuesClause.Append(", ");
                                }
                                firstColumn = false;
                                columnNamesClause.Append(col.EscapedName);
                                columnValuesClause.Append(col.Placeholder);
                                parameters.Add(new Parameter(col.ParameterName,
                                                             Type.GetTypeCode(col.Schema.DataType)));
                            }
                        }
                        // A table with no writable column gets no INSERT. With Id, Name and a
                        // read-only Stamp on SqlClient, the result is INSERT INTO T ( [Id], [Name]
                        // ) VALUES ( @Id, @Name ), assuming bracket quoting.
                        if (!firstColumn) {
                            sb.Append(" ( ");
                            sb.Append(columnNamesClause.ToString());
                            sb.Append(" )");

                            sb.Append(" VALUES ( ");
                            sb.Append(columnValuesClause.ToString());
                            sb.Append(" )");

                            if (allInsertsDml.Length > 0) {
                                allInsertsDml.AppendLine();
                                allInsertsDml.AppendLine();
                            }
                            allInsertsDml.Append(sb);
                        }
                    }
                }
            }

            if (allInsertsDml.Length == 0) {
                return null;
            }
            return new QueryStatement(allInsertsDml.ToString(), parameters);
        }

        /// <summary>
        /// Constructs the where clause
        /// </summary>
        /// <param name="paramMarker">The param marker.</param>
        /// <param name="retainUknownColumns">if set to <c>true</c> [retain uknown columns].</param>
        /// <param name="table">The table.</param>
        private SmartCommandBuilder.QueryStatement WhereClause(string paramMarker, bool retainUknownColumns, TableKeyInfo table) {
            // The clause starts with a space, so it can be appended directly after the table name
            // or the SET list.
            StringBuilder sb = new StringBuilder(100);
            sb.Append(" WHERE ");
            System.Collections.ArrayList parameters = new System.Collections.ArrayList();

            bool firstClauseColumn = true;
            // KEY CLAUSE
            foreach (ColumnMapping col in table.Columns) {
                if (col.Schema.IsKey) {
                    if (!firstClauseColumn) {
                        sb.Append(" AND ");
                    }
                    firstClauseColumn = false;
                    sb.Append(col.EscapedName);
                    sb.Append(" = ");
                    // Key values use the paramMarker-formatted name, so they stay distinct from
                    // the SET parameters. For example, original_{0} turns Id into @original_Id on
                    // SqlClient.
                    sb.Append(col.GetPlaceholder(paramMarker));
                    parameters.Add(new Parameter(col.FormatParameterName(paramMarker), Type.GetTypeCode(col.Schema.DataType)));
                }
            }
            // A table with no key column gets null.
            if (firstClauseColumn) {
                return null;
            }
            // RETAIN UNKNOWN CLAUSE
            if (retainUknownColumns) {
                foreach (ColumnMapping col in table.Columns) {
                    if (!col.Schema.IsKey && !col.Schema.IsReadOnly) {
                        if (!firstClauseColumn) {
                            sb.Append(" AND ");
                        }
                        firstClauseColumn = false;

                        string colName = col.EscapedName;
                        string paramName = col.GetPlaceholder(paramMarker);
                        StringBuilder template = null;
                        // Nullable columns need the IS NULL branch because column = NULL is never
                        // true in SQL. For Name with original_{0} on SqlClient this gives (([Name]
                        // IS NULL AND @original_Name IS NULL ) OR ([Name] = @original_Name)).
                        if (col.Schema.AllowDBNull) {
                            template = new StringBuilder("((@ColumnName IS NULL AND @OrigParameterName IS NULL ) OR (@ColumnName = @OrigParameterName))");
                        } else {
                            template = new StringBuilder("@ColumnName = @OrigParameterName");
                        }
                        // @ColumnName is replaced before @OrigParameterName. Both are template
                        // tokens, not SQL parameters.
                        template.Replace("@ColumnName", colName);
                        template.Replace("@OrigParameterName", paramName);

                        sb.Append(template);
                        parameters.Add(new Parameter(col.FormatParameterName(paramMarker), Type.GetTypeCode(col.Schema.DataType)));
                    }
                }
            }

            return new QueryStatement(sb.ToString(), parameters);
        }

        /// <summary>
        /// Quotes the name of a column. If quoting fails the column name is returned as "[columnName]"
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        private string EscapeColumnName(string columnName) {
            // Any exception from the dialect's quoting falls back to bracket quoting, so Name
            // becomes [Name].
            try {
                return this.schemaProvider.QuoteIdentifier(columnName);
            } catch (Exception) {
                return "[" + columnName + "]";
            }
        }

        /// <summary>
        /// Gets the quoted, qualified name of the field's base table.
        /// </summary>
        /// <param name="f">The field schema.</param>
        private string GetQualifiedTableName(FieldSchema f) {
            // This value is also the grouping key in htTableToColumnsMap and the table text in
            // generated statements.
            return this.schemaProvider.QuoteQualifiedName(f);
        }

        /// <summary>
        /// if table valid (return true)
        /// </summary>
        private bool IsValidSqlStatement {
            get {
                return this.fValidSqlStatement;
            }
        }

        /// <summary>
        /// Columns holds ColumnMapping entries in select order. HasKey becomes true once any of
        /// them is a key.
        /// </summary>
        private class TableKeyInfo {
            public bool HasKey;
            public ArrayList Columns = new ArrayList();
            public TableKeyInfo() {
            }
            static TableKeyInfo() {
            }
        }

        /// <summary>
        /// A command text with its parameters.
        /// </summary>
        public class QueryStatement {
            private string query;
            private ICollection prms;

            /// <summary>
            /// Stores the given collection reference. The Generate methods pass a new ArrayList on
            /// each call.
            /// </summary>
            public QueryStatement(string command, ICollection parameters) {
                this.query = command;
                prms = parameters;
            }

            static QueryStatement() {
            }

            public string CommandText {
                get {
                    return query;
                }
            }

            public ICollection Parameters {
                get {
                    return prms;
                }
            }
        }

        /// <summary>
        /// Maps a field schema to its escaped column name and parameter names.
        /// </summary>
        public class ColumnMapping {
            private string providerName;
            private FieldSchema dataSchema;
            private string escapedName;
            private string placeholder;
            private string escapedParamName;

            public ColumnMapping(FieldSchema fieldSchema, string providerName, string escapedName) {
                this.dataSchema = fieldSchema;
                // The provider name picks the placeholder syntax.
                this.providerName = providerName;
                this.escapedName = escapedName;
            }

            static ColumnMapping() {
            }

            public string ProviderName {
                get {
                    return providerName;
                }
            }

            public FieldSchema Schema {
                get {
                    return dataSchema;
                }
            }

            public string EscapedName {
                get {
                    return escapedName;
                }
            }

            /// <summary>
            /// Cached on first use and built with no format, so it is the plain column identifier
            /// with the provider's marker.
            /// </summary>
            public string Placeholder {
                get {
                    if (placeholder == null) {
                        placeholder = GetPlaceholder(null);
                    }
                    return placeholder;
                }
            }

            /// <summary>
            /// Cached unformatted name, used for the SET and INSERT parameters.
            /// </summary>
            public string ParameterName {
                get {
                    if (escapedParamName == null) {
                        escapedParamName = FormatParameterName(null);
                    }
                    return escapedParamName;
                }
            }

            /// <summary>
            /// Gets the parameter name of the column, formatted with the given format.
            /// </summary>
            /// <param name="nameFormat">The name format.</param>
            public string FormatParameterName(string nameFormat) {
                string sParamName = Schema.ColumnName;
                sParamName = WebHelper.ToIdentifier(sParamName);
                // nameFormat is a composite format string with {0} for the name; for example,
                // original_{0} turns Name into original_Name. A null or empty format leaves the
                // name unchanged, and stray braces make string.Format throw.
                if (!string.IsNullOrEmpty(nameFormat)) {
                    sParamName = string.Format(CultureInfo.InvariantCulture, nameFormat, sParamName);
                }
                return sParamName;
            }
            /// <summary>
            /// Gets the name of the parameter.
            /// </summary>
            /// <param name="paramMarker">The param marker.</param>
            public string GetPlaceholder(string paramMarker) {
                string sParamName = FormatParameterName(paramMarker);
                // ParameterSyntax then adds @ or : depending on the provider, or replaces the
                // whole name with ? for other providers.
                return ParameterSyntax.BuildParameterName(sParamName, ProviderName);
            }
        }
    }
}
