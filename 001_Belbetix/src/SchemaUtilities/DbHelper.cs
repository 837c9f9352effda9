using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Web.UI;
using Belbetix.SmartDBForms;
using DataAccess;

namespace SchemaUtilities
{
    /// <summary>
    /// Schema helpers shared by the data source, the dialects and the designers: the keys under
    /// which schema information is kept in ExtendedProperties (and under which SQL Server keeps
    /// it in extended properties), resource-id affixes, and ADO.NET plumbing.
    /// </summary>
    internal static class DbHelper
    {
        // Keys of DataTable, DataColumn and DataRelation ExtendedProperties; the caption,
        // description, row-expression and order-by keys are also the names of the database's
        // extended properties.
        public const string SchemaTableKey = "SDBF_SchemaTable";
        public const string ColumnChildRelationNameKey = "SDBF_ChildRelationName";
        public const string CaptionKey = "Caption";
        public const string CaptionResIdKey = "CaptionResID";
        public const string DescriptionKey = "Description";
        public const string DescriptionResIdKey = "DescriptionResID";
        public const string NullValueCaptionKey = "NullValueCaption";
        public const string NullValueCaptionResIdKey = "NullValueCaptionResID";
        public const string NullValueDescriptionKey = "NullValueDescription";
        public const string NullValueDescriptionResIdKey = "NullValueDescriptionResID";
        public const string RowCaptionExpressionKey = "RowCaptionExpression";
        public const string RowCaptionExpressionResIdKey = "RowCaptionExpressionResID";
        public const string RowDescriptionExpressionKey = "RowDescriptionExpression";
        public const string RowDescriptionExpressionResIdKey = "RowDescriptionExpressionResID";
        public const string OrderByKey = "OrderBy";
        public const string OrderByResIdKey = "OrderByResID";

        // Affixes of the resource ids built from table and column names, e.g.
        // "Orders.CustomerID" + CaptionSuffix.
        public const string CaptionSuffix = ".Caption";
        public const string DescriptionSuffix = ".Description";
        public const string NullValueCaptionSuffix = ".NullValueCaption";
        public const string NullValueDescriptionSuffix = ".NullValueDescription";
        public const string OrderBySuffix = ".OrderBy";
        public const string RowCaptionExpressionSuffix = ".RowCaptionExpression";
        public const string RowDescriptionExpressionSuffix = ".RowDescriptionExpression";
        public const string AnonymousPrefix = "Anonymous.";

        /// <summary>
        /// Text that stands for a null key part in a parent row's computed caption.
        /// </summary>
        public const string NullMarker = "(null)";

        // The columns added to a parent (lookup) table.
        public const string CaptionColumnName = "SDBF_Caption";
        public const string DescriptionColumnName = "SDBF_Description";
        public const string ValueColumnName = "SDBF_Value";

        private const string PhysicalColumnsKey = "SDBF_PhysicalColumns";
        private const string FieldSchemaKey = "SDBF_FieldSchema";

        /// <summary>
        /// The map of ColumnKey (base column, table and schema) to DataColumn of the table.
        /// </summary>
        public static IDictionary GetPhysicalColumns(DataTable table)
        {
            return table.ExtendedProperties[PhysicalColumnsKey] as IDictionary;
        }

        public static void SetPhysicalColumns(DataTable table, IDictionary physicalColumns)
        {
            table.ExtendedProperties[PhysicalColumnsKey] = physicalColumns;
        }

        /// <summary>
        /// The FieldSchema attached to the column, or null.
        /// </summary>
        public static FieldSchema TryGetFieldSchema(DataColumn column)
        {
            return column.ExtendedProperties[FieldSchemaKey] as FieldSchema;
        }

        public static void SetFieldSchema(FieldSchema fieldSchema, DataColumn column)
        {
            column.ExtendedProperties[FieldSchemaKey] = fieldSchema;
        }

        /// <summary>
        /// The row of the provider's schema table that describes the column: the one with its
        /// name, else the one at its position (a repeated name is renamed in the DataTable).
        /// </summary>
        public static DataRow FindSchemaRowByColumn(DataColumn column, DataTable schemaTable)
        {
            if (schemaTable == null)
            {
                return null;
            }
            foreach (DataRow row in schemaTable.Rows)
            {
                if (string.Equals(row["ColumnName"] as string, column.ColumnName, StringComparison.Ordinal))
                {
                    return row;
                }
            }
            if (column.Ordinal < schemaTable.Rows.Count)
            {
                return schemaTable.Rows[column.Ordinal];
            }
            return null;
        }

        /// <summary>
        /// Doubles the single quotes, for a value written between single quotes in SQL or in a
        /// DataTable filter.
        /// </summary>
        public static string EscapeSqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads a whole table on the dialect's open connection: its rows (not at design time)
        /// or only its columns, with its primary key when withKeyInfo is set.
        /// </summary>
        public static DataTable LoadTableSchema(string quotedTableName, bool loadData, bool inDesignMode, bool withKeyInfo, DatabaseDialect dialect, string orderBy)
        {
            DbCommand command = dialect.GetProviderFactory().CreateCommand();
            command.Connection = dialect.GetConnection();
            command.CommandText = "SELECT * FROM " + quotedTableName;
            if (!string.IsNullOrEmpty(orderBy))
            {
                command.CommandText += " ORDER BY " + orderBy;
            }
            DbDataAdapter adapter = dialect.GetProviderFactory().CreateDataAdapter();
            adapter.SelectCommand = command;
            DataTable table = new DataTable();
            if (loadData && !inDesignMode)
            {
                if (withKeyInfo)
                {
                    adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                }
                adapter.Fill(table);
            }
            else
            {
                adapter.FillSchema(table, SchemaType.Source);
            }
            return table;
        }

        public static DataTable FillTableFromQuery(string sql, DbConnection connection, DbProviderFactory factory)
        {
            DbCommand command = factory.CreateCommand();
            command.Connection = connection;
            command.CommandText = sql;
            DbDataAdapter adapter = factory.CreateDataAdapter();
            adapter.SelectCommand = command;
            DataTable table = new DataTable();
            adapter.Fill(table);
            return table;
        }

        /// <summary>
        /// A provider parameter that takes the direction, size and type of the web Parameter. A
        /// parameter without a type gets DbType.Binary, which marks it as untyped: its type is
        /// derived from its value when the command runs.
        /// </summary>
        public static DbParameter CreateDbParameter(DbProviderFactory factory, string name, object value, System.Web.UI.WebControls.Parameter source)
        {
            DbParameter parameter = factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.Direction = source.Direction;
            parameter.Size = source.Size;
            parameter.IsNullable = true;
            if (source.Type == TypeCode.Empty || source.Type == TypeCode.Object)
            {
                parameter.DbType = DbType.Binary;
            }
            else
            {
                parameter.DbType = ToDbType(source.Type);
            }
            parameter.Value = value;
            return parameter;
        }

        /// <summary>
        /// OLE DB sends DbType.DateTime as DBTimeStamp, which Jet rejects in criteria; Date is
        /// the type it takes.
        /// </summary>
        public static void FixOleDbParameter(DbParameter parameter)
        {
            OleDbParameter oleDbParameter = parameter as OleDbParameter;
            if (oleDbParameter != null && oleDbParameter.DbType == DbType.DateTime)
            {
                oleDbParameter.OleDbType = OleDbType.Date;
            }
        }

        public static DbType ToDbType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return DbType.Boolean;
                case TypeCode.Char: return DbType.StringFixedLength;
                case TypeCode.SByte: return DbType.SByte;
                case TypeCode.Byte: return DbType.Byte;
                case TypeCode.Int16: return DbType.Int16;
                case TypeCode.UInt16: return DbType.UInt16;
                case TypeCode.Int32: return DbType.Int32;
                case TypeCode.UInt32: return DbType.UInt32;
                case TypeCode.Int64: return DbType.Int64;
                case TypeCode.UInt64: return DbType.UInt64;
                case TypeCode.Single: return DbType.Single;
                case TypeCode.Double: return DbType.Double;
                case TypeCode.Decimal: return DbType.Decimal;
                case TypeCode.DateTime: return DbType.DateTime;
                case TypeCode.String: return DbType.String;
                default: return DbType.Object;
            }
        }

        /// <summary>
        /// Writes the values of a row's primary key as one string, which SplitKeyParts reads back
        /// with their types.
        /// </summary>
        public static string JoinKeyParts(object[] keyParts)
        {
            return new ObjectStateFormatter().Serialize(keyParts);
        }

        public static object[] SplitKeyParts(string serializedKey)
        {
            return (object[])new ObjectStateFormatter().Deserialize(serializedKey);
        }

        /// <summary>
        /// The value of a named extended property of an object (COLUMN, TABLE or CONSTRAINT) in
        /// the rows that fn_listextendedproperty returned, or null.
        /// </summary>
        public static string GetExtendedPropertyValue(DataTable extendedProperties, string objectName, string propertyName, string objectType)
        {
            DataRow[] rows = extendedProperties.Select(
                "objname='" + EscapeSqlLiteral(objectName) + "' AND name='" + EscapeSqlLiteral(propertyName) +
                "' AND objtype='" + EscapeSqlLiteral(objectType) + "'");
            if (rows.Length == 0)
            {
                return null;
            }
            return Convert.ToString(rows[0]["value"], System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
