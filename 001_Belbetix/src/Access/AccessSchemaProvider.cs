/*
 * Fills in Access-specific schema details for fields and tables. ApplyFieldSchema can mark a field
 * as not nullable or as a key. It reads the provider's Columns schema and the table's primary key
 * to decide. ApplyTableSchema reads the MSysRelationships system table to find each column's
 * relationship, then adds any missing parent tables and the foreign-key relations to the table's
 * DataSet. Both paths cache lookups per base table name in instance hashtables, so a successful
 * lookup for a table is not repeated by the same instance.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Text;
using Belbetix.SmartDBForms;

namespace Access 
{
    internal class AccessSchemaProvider: 
        DataAccess.DatabaseDialect
    {
        /// <summary>
        /// Holds the provider's Columns schema table for each base table name. It is filled on
        /// first use in ApplyAccessFieldSchema, and nothing in this class clears it.
        /// </summary>
        private Hashtable columnSchemaCache = new Hashtable(3);
        /// <summary>
        /// Holds the primary-key column names of each base table as a StringCollection, so each
        /// table's schema is loaded for its key only once.
        /// </summary>
        private Hashtable primaryKeyCache = new Hashtable(3);
        /// <summary>
        /// Holds the MSysRelationships rows for each table name, filled by GetRelationshipsTable.
        /// </summary>
        private Hashtable relationshipsCache = new Hashtable(3);

        static AccessSchemaProvider()
        {
        }

        /// <summary>
        /// Hands the connection and provider factory to the base dialect; the lookups below use
        /// them as connection and providerFactory.
        /// </summary>
        public AccessSchemaProvider(DbConnection connection,
            DbProviderFactory dbProviderFactory):
            base(connection, dbProviderFactory)
        {
        }

        public override void ApplyFieldSchema(FieldSchema fieldSchema)
        {
            ApplyAccessFieldSchema(fieldSchema);
        }

        public override void ApplyTableSchema(DataTable table, bool inDesignMode,
            Belbetix.SmartDBForms.DataSource.SmartDataSourceView view)
        {
            // Maps the table's physical columns by ColumnKey (column, table, schema). It resolves
            // the other columns of a multi-column relationship to DataColumns of this table.
            IDictionary columnsHashtable =
                SchemaUtilities.DbHelper.GetPhysicalColumns(table);
            // Parent tables and relations are added to this DataSet.
            DataSet dataSet = table.DataSet;
            

                foreach (DataColumn column in table.Columns)
            {
                FieldSchema fieldSchema =
                    SchemaUtilities.DbHelper.TryGetFieldSchema(column);
                string baseTableName = fieldSchema.BaseTableName;
                string baseColumnName = fieldSchema.BaseColumnName;
                string baseSchemaName = fieldSchema.BaseSchemaName;
                
                // Columns with no base column name, or that already have a foreign-key relation,
                // are skipped.
                if (!string.IsNullOrEmpty(baseColumnName) &&
                    fieldSchema.FKDataRelation == null)
                {
                    DataTable dataTable = null;
                    // If the relationships query fails, the whole method returns, not just this
                    // column, so the remaining columns get no relations either.
                    try
                    {
                        dataTable = GetRelationshipsTable(baseTableName);
                    }
                    catch (DbException)
                    {
                        return;
                    }
                    if (dataTable.Rows.Count != 0)
                    {
                        // Selects the rows whose szColumn is this column. A composite relationship
                        // has one row per column pair.
                        DataRow[] dataSubRows = dataTable.Select(
                            "szColumn='" +
                              SchemaUtilities.DbHelper.
                                EscapeSqlLiteral(baseColumnName) + "'");
                        if (dataSubRows.Length != 0)
                        {
                            DataRow dataRow = null;
                            // If several rows pass IsEnforcedRelationship, the last one in row
                            // order is used.
                            foreach (DataRow candidateRow in dataSubRows)
                            {
                                if (IsEnforcedRelationship(candidateRow))
                                {
                                    dataRow = candidateRow;
                                }
                            }
                            if (dataRow != null)
                            {
                                string relationshipName = (string)dataRow["szRelationship"];
                                string referencedObject = (string)
                                    dataRow["szReferencedObject"];
                                // Re-selects by relationship name to get every column pair of the
                                // chosen relationship. For example, a two-column key yields two
                                // rows and arrays of length 2.
                                DataRow[] relationshipRows = dataTable.Select(
                                    "szRelationship='" +
                                      SchemaUtilities.DbHelper.
                                        EscapeSqlLiteral(relationshipName) + "'");
                                // Parent and child arrays are filled at the same index for each
                                // relationship row, so the columns stay paired by row order.
                                DataColumn[] parentColumns = new DataColumn[relationshipRows.Length];
                                DataColumn[] childColumns = new DataColumn[relationshipRows.Length];
                                bool allColumnsFound = true;
                                for (int k = 0; k < relationshipRows.Length; k++)
                                {
                                    string columnName = (string)relationshipRows[k]["szColumn"];
                                    DataColumn dataColumn = null;
                                    // The current column is used directly. Other columns are
                                    // resolved through the physical column map, using this
                                    // column's base table and schema. If any of them is missing,
                                    // no relation is built.
                                    if (baseColumnName.Equals(columnName,
                                        StringComparison.InvariantCulture))
                                    {
                                        dataColumn = column;
                                    }
                                    else
                                    {
                                        Metadata.Keys.ColumnKey columnKey =
                                            new Metadata.Keys.ColumnKey(columnName,
                                            baseTableName, baseSchemaName);
                                        dataColumn = (DataColumn)columnsHashtable[
                                            columnKey];
                                    }
                                    if (dataColumn != null)
                                    {
                                        childColumns[k] = dataColumn;
                                    }
                                    else
                                    {
                                        allColumnsFound = false;
                                        break;
                                    }
                                }
                                if (allColumnsFound)
                                {
                                    // The parent DataTable is named by the quoted referenced
                                    // object. An existing table of that name in the DataSet is
                                    // reused; otherwise one is built and added, so later columns
                                    // referencing the same object find it.
                                    string tableName = QuoteQualifiedName(
                                        referencedObject, null);
                                    DataTable parentTable =
                                        dataSet.Tables[tableName];
                                    if (parentTable == null)
                                    {
                                        try
                                        {
                                            parentTable = BuildParentTable(
                                                referencedObject, null, tableName, null,
                                                null, null, null, null, null, inDesignMode,
                                                view);
                                        }
                                        catch (DbException)
                                        {
                                            // A failed parent load skips only this column, unlike
                                            // the relationships query failure above.
                                            continue;
                                        }
                                        parentTable.TableName = tableName;
                                        dataSet.Tables.Add(parentTable);
                                    }
                                    bool allReferencedFound = true;
                                    for (int l = 0; l < relationshipRows.Length; l++)
                                    {
                                        // Referenced columns are looked up by name in the parent
                                        // table. Any miss drops the whole relation.
                                        string referencedColumnName =
                                            (string)relationshipRows[l]["szReferencedColumn"];
                                        DataColumn referencedColumn =
                                            parentTable.Columns[referencedColumnName];
                                        if (referencedColumn == null)
                                        {
                                            allReferencedFound = false;
                                            break;
                                        }
                                        parentColumns[l] = referencedColumn;
                                    }
                                    if (allReferencedFound)
                                    {
                                        // Passes the relationship name, the paired column arrays
                                        // and the design-mode arguments; every other argument is
                                        // null.
                                        AddForeignKeyRelation(dataSet,
                                        relationshipName, null, parentColumns, childColumns, null, null,
                                        null, null, null, null, null, null, inDesignMode,
                                        view);
                                    }
                                }
                            }
                            
                        }
                    }
                }
            }
        }

        public override DataAccess.DatabaseDialect.ResolvedNames GetReferenceNames(string columnName,
            string tableName, string schemaName)
        {
            return base.GetReferenceNames(columnName, tableName, schemaName);
        }

        /// <summary>
        /// Reads the grbit value of a relationship row as an int. DBNull, a non-convertible value
        /// or a failed conversion gives false. Otherwise the row counts only when bit value 2 is
        /// clear: flags 0 or 1 give true, 2 or 3 give false.
        /// </summary>
        private bool IsEnforcedRelationship(DataRow row)
        {
            object obj = row["grbit"];
            if (obj is DBNull)
            {
                return false;
            }
            IConvertible convertible = obj as IConvertible;
            if (convertible == null)
            {
                return false;
            }
            int flags = 0;
            try
            {
                flags = convertible.ToInt32(
                    System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return false;
            }
            if ((flags & 2) == 0)
            {
                return true;
            }
            return false;
        }

        private bool IsOleDbConnection()
        {
            // Chooses which nullability column ApplyAccessFieldSchema reads, since OleDb and other
            // providers name it differently.
            return connection is System.Data.OleDb.OleDbConnection;
        }

        private void ApplyAccessFieldSchema(FieldSchema fieldSchema)
        {
            bool isOleDb = IsOleDbConnection();
            string baseTableName = fieldSchema.BaseTableName;
            string baseColumnName = fieldSchema.BaseColumnName;
            // Fields not mapped to a base table and column are left unchanged.
            if (string.IsNullOrEmpty(baseColumnName) ||
                string.IsNullOrEmpty(baseTableName))
            {
                return;
            }
            // Only a field that currently allows nulls is checked. The lookup can switch it to
            // disallow nulls, never back.
            if (fieldSchema.AllowDBNull)
            {
                DataTable dataTable = (DataTable)columnSchemaCache[baseTableName];
                if (dataTable == null)
                {
                    // The restrictions are catalog, schema, table and column. Only the table is
                    // restricted, so one call returns every column of the table for the cache.
                    dataTable = connection.GetSchema("Columns",
                        new string[] { null, null, baseTableName, null });
                    columnSchemaCache[baseTableName] = dataTable;
                }
                if (dataTable != null)
                {
                    DataRow[] dataRows = dataTable.Select("COLUMN_NAME='" +
                    SchemaUtilities.DbHelper.
                        EscapeSqlLiteral(baseColumnName) +
                        "'");
                    if (dataRows.Length > 0)
                    {
                        DataRow dataRow = dataRows[0];
                        // Starts as nullable, so a missing, null or unexpectedly typed value
                        // leaves the field unchanged.
                        bool isNullable = true;
                        if (isOleDb)
                        {
                            object isNullableValue = dataRow["IS_NULLABLE"];
                            if (isNullableValue != DBNull.Value && isNullableValue is bool)
                            {
                                isNullable = (bool)isNullableValue;
                            }
                        }
                        else
                        {
                            object nullableValue = dataRow["NULLABLE"];
                            if (nullableValue != DBNull.Value && nullableValue is short)
                            {
                                // The non-OleDb path treats the short value 1 as nullable and any
                                // other number as not nullable.
                                isNullable = (short)nullableValue == 1;
                            }
                        }
                        if (!isNullable)
                        {
                            fieldSchema.DisallowNulls();
                        }
                    }
                }
            }
            // Only fields not yet marked as keys are checked; SetIsKey(true) is the only change
            // made here.
            if (!fieldSchema.IsKey)
            {
                StringCollection stringCollection =
                    (StringCollection)primaryKeyCache[baseTableName];
                if (stringCollection == null)
                {
                    // Loads the table's schema by its quoted name to read its PrimaryKey columns,
                    // then caches their names.
                    string selectCommandText =
                        QuoteIdentifier(baseTableName);
                    DataTable keyTable =
                        SchemaUtilities.DbHelper.LoadTableSchema(selectCommandText,
                        false, true, true, this, null);
                    stringCollection = new StringCollection();
                    foreach (DataColumn dataColumn in keyTable.PrimaryKey)
                    {
                        stringCollection.Add(dataColumn.ColumnName);
                    }
                    primaryKeyCache[baseTableName] = stringCollection;
                }
                // StringCollection.Contains compares exactly, so the base column name must match
                // the key column name's case.
                if (stringCollection.Contains(baseColumnName))
                {
                    fieldSchema.SetIsKey(true);
                }
            }
        }

        /// <summary>
        /// Returns the MSysRelationships rows whose szObject is the given table, querying once per
        /// table name. A query that throws caches nothing, so the next call tries again.
        /// </summary>
        private DataTable GetRelationshipsTable(string tableName)
        {
            DataTable dataTable = (DataTable)relationshipsCache[tableName];
            if (dataTable == null)
            {
                // @TableName sits inside the quotes and is replaced as text with the escaped name.
                // The table name is therefore part of the SQL literal, not a bound parameter.
                StringBuilder stringBuilder = new StringBuilder(
                    "SELECT * FROM MSysRelationships where szObject = '@TableName'");
                stringBuilder.Replace("@TableName",
                    SchemaUtilities.DbHelper.EscapeSqlLiteral(tableName));

                dataTable = SchemaUtilities.DbHelper.FillTableFromQuery(
                    stringBuilder.ToString(), connection, providerFactory);
                relationshipsCache.Add(tableName, dataTable);
            }
            return dataTable;
        }
    }
}
