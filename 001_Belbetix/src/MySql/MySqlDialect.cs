using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Belbetix.SmartDBForms;
using Metadata.Keys;
using SchemaUtilities;

namespace MySql
{
    /// <summary>
    /// Dialect of MySQL and MariaDB: back-tick quoting, and foreign key relations read from
    /// information_schema.
    /// </summary>
    internal class MySqlDialect : DataAccess.DatabaseDialect
    {
        /// <summary>
        /// Foreign keys per base table, kept as long as this instance.
        /// </summary>
        private Hashtable foreignKeysCache = new Hashtable(3);

        public MySqlDialect(DbConnection connection, DbProviderFactory dbProviderFactory)
            : base(connection, dbProviderFactory)
        {
        }

        /// <summary>
        /// Back-ticks around the name, with a back-tick inside it doubled.
        /// </summary>
        public override string QuoteIdentifier(string name)
        {
            return "`" + (name ?? string.Empty).Replace("`", "``") + "`";
        }

        /// <summary>
        /// For each column of a base table that is the child side of a foreign key, adds the
        /// parent table and the DataRelation; a key whose columns are not all selected is left
        /// out.
        /// </summary>
        public override void ApplyTableSchema(DataTable table, bool inDesignMode, Belbetix.SmartDBForms.DataSource.SmartDataSourceView view)
        {
            IDictionary physicalColumns = DbHelper.GetPhysicalColumns(table);
            DataSet dataSet = table.DataSet;

            foreach (DataColumn column in table.Columns)
            {
                FieldSchema fieldSchema = DbHelper.TryGetFieldSchema(column);
                string baseTableName = fieldSchema.BaseTableName;
                string baseColumnName = fieldSchema.BaseColumnName;
                string baseSchemaName = fieldSchema.BaseSchemaName;
                if (string.IsNullOrEmpty(baseColumnName) || string.IsNullOrEmpty(baseTableName) || fieldSchema.FKDataRelation != null)
                {
                    continue;
                }
                DataTable foreignKeys;
                try
                {
                    foreignKeys = GetForeignKeys(baseTableName, baseSchemaName);
                }
                catch (DbException)
                {
                    return;
                }
                DataRow[] columnRows = foreignKeys.Select("COLUMN_NAME='" + DbHelper.EscapeSqlLiteral(baseColumnName) + "'");
                if (columnRows.Length == 0)
                {
                    continue;
                }
                string foreignKeyName = (string)columnRows[0]["CONSTRAINT_NAME"];
                string parentTableName = (string)columnRows[0]["REFERENCED_TABLE_NAME"];
                string parentSchemaName = columnRows[0]["REFERENCED_TABLE_SCHEMA"] as string;
                DataRow[] keyRows = foreignKeys.Select("CONSTRAINT_NAME='" + DbHelper.EscapeSqlLiteral(foreignKeyName) + "'", "ORDINAL_POSITION");

                DataColumn[] childColumns = new DataColumn[keyRows.Length];
                for (int i = 0; i < keyRows.Length; i++)
                {
                    string childColumnName = (string)keyRows[i]["COLUMN_NAME"];
                    childColumns[i] = baseColumnName.Equals(childColumnName, StringComparison.InvariantCulture)
                        ? column
                        : (DataColumn)physicalColumns[new ColumnKey(childColumnName, baseTableName, baseSchemaName)];
                }
                if (Array.IndexOf(childColumns, null) >= 0)
                {
                    continue;
                }

                string parentTableRealName = QuoteQualifiedName(parentTableName, parentSchemaName);
                DataTable parentTable = dataSet.Tables[parentTableRealName];
                if (parentTable == null)
                {
                    try
                    {
                        parentTable = BuildParentTable(parentTableName, parentSchemaName, parentTableRealName, null, null, null, null, null, null, inDesignMode, view);
                    }
                    catch (DbException)
                    {
                        continue;
                    }
                    parentTable.TableName = parentTableRealName;
                    dataSet.Tables.Add(parentTable);
                }

                DataColumn[] parentColumns = new DataColumn[keyRows.Length];
                for (int i = 0; i < keyRows.Length; i++)
                {
                    parentColumns[i] = parentTable.Columns[(string)keyRows[i]["REFERENCED_COLUMN_NAME"]];
                }
                if (Array.IndexOf(parentColumns, null) >= 0)
                {
                    continue;
                }
                AddForeignKeyRelation(dataSet, foreignKeyName, baseSchemaName, parentColumns, childColumns,
                    null, null, null, null, null, null, null, null, inDesignMode, view);
            }
        }

        /// <summary>
        /// The foreign key columns of a table, one row per column pair, with the table's name and
        /// schema passed as parameters (the connection's database when no schema is known).
        /// </summary>
        private DataTable GetForeignKeys(string tableName, string schemaName)
        {
            ColumnKey key = new ColumnKey(null, tableName, schemaName);
            DataTable foreignKeys = (DataTable)foreignKeysCache[key];
            if (foreignKeys == null)
            {
                DbCommand command = providerFactory.CreateCommand();
                command.Connection = connection;
                command.CommandText =
                    "SELECT CONSTRAINT_NAME, COLUMN_NAME, ORDINAL_POSITION, REFERENCED_TABLE_SCHEMA, REFERENCED_TABLE_NAME, REFERENCED_COLUMN_NAME " +
                    "FROM information_schema.KEY_COLUMN_USAGE " +
                    "WHERE TABLE_SCHEMA = COALESCE(@schemaName, DATABASE()) AND TABLE_NAME = @tableName AND REFERENCED_TABLE_NAME IS NOT NULL";
                command.Parameters.Add(CreateParameter("@schemaName", string.IsNullOrEmpty(schemaName) ? (object)DBNull.Value : schemaName));
                command.Parameters.Add(CreateParameter("@tableName", tableName));
                DbDataAdapter adapter = providerFactory.CreateDataAdapter();
                adapter.SelectCommand = command;
                foreignKeys = new DataTable();
                adapter.Fill(foreignKeys);
                foreignKeysCache.Add(key, foreignKeys);
            }
            return foreignKeys;
        }

        private DbParameter CreateParameter(string name, object value)
        {
            DbParameter parameter = providerFactory.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = DbType.String;
            parameter.Value = value;
            return parameter;
        }
    }
}
