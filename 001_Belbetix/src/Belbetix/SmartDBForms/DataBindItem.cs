using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Web.UI.Design;
using SchemaUtilities;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// What a field's templates bind to: the field's value and schema, its parent rows when it is
    /// a foreign key, and the key of its row. The field-name constants are the names of the
    /// properties that templates bind with Bind(...), and so the keys of the values they give
    /// back.
    /// </summary>
    public class DataBindItem
    {
        public const string BindableValueFieldName = "Value";
        public const string ProducedValueFieldName = "FKValue";
        public const string PrimaryKeyFieldName = "PrimaryKey";
        public const string ExtractedValue_DataValue = "Value";
        public const string ExtractedValue_FK = "FKValue";

        private DataColumn column;
        private DataRow row;
        private FieldSchema schema;
        private short startTabIndex;

        /// <summary>
        /// The item of a column; row is null for a new record.
        /// </summary>
        internal DataBindItem(DataColumn column, DataRow row, short startTabIndex)
        {
            this.column = column;
            this.row = row;
            this.schema = DbHelper.TryGetFieldSchema(column) ?? new FieldSchema(column, null);
            this.startTabIndex = startTabIndex;
        }

        public FieldSchema Schema
        {
            get { return schema; }
        }

        /// <summary>
        /// The field's value; null for DBNull and for a new record.
        /// </summary>
        public object Value
        {
            get { return row == null || row.IsNull(column) ? null : row[column]; }
        }

        /// <summary>
        /// The value as the text of a parent row's key, as a drop-down of parent rows selects it.
        /// </summary>
        public string FKValue
        {
            get { return Convert.ToString(Value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The rows of the parent table, or null when the field is no foreign key.
        /// </summary>
        public DataView ParentRows
        {
            get { return schema.FKDataRelation == null ? null : schema.FKDataRelation.ParentTable.DefaultView; }
        }

        /// <summary>
        /// The column of the parent rows that holds their caption.
        /// </summary>
        public string ParentTextField
        {
            get { return DbHelper.CaptionColumnName; }
        }

        /// <summary>
        /// The column of the parent rows that holds the key the field refers to.
        /// </summary>
        public string ParentValueField
        {
            get { return schema.FKDataRelation == null ? null : schema.FKDataRelation.ParentColumns[0].ColumnName; }
        }

        /// <summary>
        /// The caption of the parent row the field refers to.
        /// </summary>
        public string ParentText
        {
            get
            {
                DataRow parent = row == null || schema.FKDataRelation == null ? null : row.GetParentRow(schema.FKDataRelation);
                return parent == null ? null : parent[DbHelper.CaptionColumnName] as string;
            }
        }

        /// <summary>
        /// The names of the primary key columns of the field's table.
        /// </summary>
        public StringCollection PrimaryKeys
        {
            get
            {
                StringCollection keys = new StringCollection();
                foreach (DataColumn keyColumn in column.Table.Columns)
                {
                    FieldSchema keySchema = DbHelper.TryGetFieldSchema(keyColumn);
                    if (keySchema != null && keySchema.IsKey)
                    {
                        keys.Add(keyColumn.ColumnName);
                    }
                }
                return keys;
            }
        }

        /// <summary>
        /// The values of the row's primary key in one string, which DbHelper.SplitKeyParts reads
        /// back; null for a new record.
        /// </summary>
        public string PrimaryKey
        {
            get
            {
                if (row == null)
                {
                    return null;
                }
                ArrayList parts = new ArrayList();
                foreach (string key in PrimaryKeys)
                {
                    parts.Add(row[key]);
                }
                return DbHelper.JoinKeyParts(parts.ToArray());
            }
        }

        public bool IsKey
        {
            get { return schema.IsKey; }
        }

        public bool IsReadOnly
        {
            get { return schema.IsReadOnly; }
        }

        /// <summary>
        /// The tab index that the template's relative tab indexes start from; 0 for none.
        /// </summary>
        public short StartTabIndex
        {
            get { return startTabIndex; }
        }

        /// <summary>
        /// The fields that templates can bind to; the foreign-key ones only for holders that
        /// support foreign keys.
        /// </summary>
        internal class DataBindItemSchema : DesignHelpers.AboutBoxHelper.DataBindingSchema
        {
            private static readonly string[] ForeignKeyFields = { "FKValue", "ParentRows", "ParentTextField", "ParentValueField", "ParentText" };
            private bool supportsForeignKey;

            public DataBindItemSchema(Type itemType)
                : base(itemType)
            {
            }

            /// <summary>
            /// Shows or hides the foreign-key fields.
            /// </summary>
            public void SetSupportsForeignKey(bool supportsForeignKey)
            {
                this.supportsForeignKey = supportsForeignKey;
            }

            public override IDataSourceFieldSchema[] GetFields()
            {
                ArrayList fields = new ArrayList();
                foreach (IDataSourceFieldSchema field in base.GetFields())
                {
                    if (supportsForeignKey || Array.IndexOf(ForeignKeyFields, field.Name) < 0)
                    {
                        fields.Add(field);
                    }
                }
                return (IDataSourceFieldSchema[])fields.ToArray(typeof(IDataSourceFieldSchema));
            }
        }
    }
}
