using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.ComponentModel;
using System.Web.UI;

using SchemaUtilities;
using WebHelpers;


namespace Belbetix.SmartDBForms
{
	/// <summary>
	/// Represents the schema of a column in a data source.
	/// </summary>
	/// <remarks>
	/// This class is a wrapper around the DataColumn class and the column schema DataRow (as described here: http://msdn.microsoft.com/msdnmag/issues/06/06/ExtendedProperties/default.aspx).
	/// It is there mainly to be able to provide columns from the conventional source as well as from the extended schema.
	/// In additions, it offers convenient and strongly typed access to all the columns properties.
	/// </remarks>
	public class FieldSchema
	{
		/// <summary>
		/// Creates a new FieldSchema instance based on the column schema.
		/// </summary>
		/// <param name="dataColumn">The datacolumn of the column that should be described</param>
		/// <param name="schemaRow">The according DataRow from the DataTable DataSource.GetSchema().Tables["Columns"] (may be null)</param>
		internal FieldSchema(DataColumn dataColumn, DataRow schemaRow)
		{
			// At least one of the two sources must be present. Every property reads whichever is
			// available, and either may be null on its own.
			if (schemaRow == null && dataColumn == null)
				throw new NullReferenceException("One of the arguments schemaRow or dataColumn must not be null");
			m_schemaRow = schemaRow;
			m_dataColumn = dataColumn;
		}


		/// <summary>
		/// Creates a new FieldSchema instance based on the column schema.
		/// </summary>
		/// <param name="dataColumn">The datacolumn of the column that should be described</param>
		/// <param name="schemaRow">The according DataRow from the DataTable DataSource.GetSchema().Tables["Columns"] (may be null)</param>
		/// <param name="bGetRelationInfoFromDataSetMeta">Indicates if the key-relation information should be loaded from the extended properties of the datatable that are inserted by the XSD code-generator/dataaccess.</param>
		internal FieldSchema(DataColumn dataColumn, DataRow schemaRow, bool bGetRelationInfoFromDataSetMeta)
			: this(dataColumn, schemaRow)
		{
			// Try to locate the relation trough the meta info in the extended properties of the table of the data column
			if (bGetRelationInfoFromDataSetMeta)
			{
				if (m_dataColumn != null)
				{
					// A relation name recorded in the column's extended properties takes
					// precedence over searching.
					string sRelation = m_dataColumn.ExtendedProperties[DbHelper.ColumnChildRelationNameKey] as string;
					if (!string.IsNullOrEmpty(sRelation))
						m_relation = dataColumn.Table.ParentRelations[sRelation];
					else
					{
						// Find the relation w/o any additional information just by locating a relation containing the column
						bool bFound = false;
						// Without a recorded name, the first parent relation whose child columns
						// contain this column wins. bFound breaks out of both loops at that point.
						foreach (DataRelation r in dataColumn.Table.ParentRelations)
						{
							foreach (DataColumn column in r.ChildColumns)
							{
								if (column == m_dataColumn)
								{
									m_relation = r;
									bFound = true;
								}
								if (bFound)
									break;
							}
							if (bFound)
								break;
						}
					}
				}
			}
		}


		#region IDENTITY
		/// <summary>
		/// Indicates whether null values can be stored in this column
		/// </summary>
		public bool AllowDBNull
		{
			get
			{
				// Once DisallowNulls has run, false wins even if writing to the schema row failed.
				if (m_bAllowDBNullOverridden)
					return false;	// overridden property always returns FALSE (no null values not allowed)

				// The schema row is consulted before the DataColumn. A missing "AllowDBNull"
				// column throws ArgumentException, which is swallowed so the lookup falls through.
				if (m_schemaRow != null)
					try
					{
						object valueAllowDBNull = m_schemaRow["AllowDBNull"];
						if (!Convert.IsDBNull(valueAllowDBNull))
							return Convert.ToBoolean(valueAllowDBNull, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				if (m_dataColumn != null)
					return m_dataColumn.AllowDBNull;

				return true; // default for Columns that are defined in schemas w/o the DB_COLUMN_ISNULLABLE attribute
			}
		}
		bool m_bAllowDBNullOverridden = false;
		/// <summary>
		///  Changes the value of the AllowDBNull property (used by Integrated Designers and Code Generator)
		/// </summary>
		internal void DisallowNulls()
		{
			m_bAllowDBNullOverridden = true;
			if (m_schemaRow != null)
			{
				DataColumn colAllowDBNull = m_schemaRow.Table.Columns["AllowDBNull"]; // AllowDBNull
				if (colAllowDBNull != null)
				{
					// Schema table columns may be read-only. Clearing the flag affects the column
					// for every row of that schema table, not just this field.
					colAllowDBNull.ReadOnly = false;
					try
					{
						// A failed write is ignored, because the override flag already governs the
						// getter.
						m_schemaRow[colAllowDBNull] = false;
					}
					catch (Exception)
					{ }
				}
			}
		}

		int m_nOverriddenMaxStringLength = 0;
		internal void SetColumnSize(int nMaximumStringLength)
		{
			// Only values above zero take effect in Size; 0 or a negative value falls back to the
			// schema.
			m_nOverriddenMaxStringLength = nMaximumStringLength;
			if (m_schemaRow != null)
			{
				DataColumn colSize = m_schemaRow.Table.Columns["ColumnSize"]; // ColumnSize
				if (colSize != null)
				{
					colSize.ReadOnly = false;
					try
					{
						m_schemaRow[colSize] = nMaximumStringLength;
					}
					catch (Exception)
					{ }
				}
			}
		}

		/// <summary>
		/// The name of the column in the base table. May return String.Empty if not available.
		/// </summary>
		public string BaseColumnName
		{
			get
			{
				if (m_schemaRow != null)
					try
					{
						object value = m_schemaRow["BaseColumnName"];
						if (!Convert.IsDBNull(value))
							return Convert.ToString(value, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return String.Empty;
			}
		}

		/// <summary>
		/// The name of the base table that is described by the schema. May return String.Empty if not available.
		/// </summary>
		public string BaseTableName
		{
			get
			{
				if (m_schemaRow != null)
					try
					{
						object value = m_schemaRow["BaseTableName"];
						if (!Convert.IsDBNull(value))
							return Convert.ToString(value, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return String.Empty;
			}
		}


		/// <summary>
		/// The name of the schema that the base table belongs to (i.e. for Oracle: The DB user). May return String.Empty if not available.
		/// </summary>
		public string BaseSchemaName
		{
			get
			{
				if (m_schemaRow != null)
					try
					{
						object value = m_schemaRow["BaseSchemaName"];
						if (!Convert.IsDBNull(value))
							return Convert.ToString(value, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return String.Empty;
			}
		}

		/// <summary>
		/// Changes the value of the BaseSchemaName property (used by Integrated Designers and Code Generator)
		/// </summary>
		internal void SetBaseSchemaName(string sBaseSchemaName)
		{
			if (m_schemaRow != null)
			{
				DataColumn colBaseSchemaName = m_schemaRow.Table.Columns["BaseSchemaName"]; // BaseSchemaName
				if (colBaseSchemaName != null)
				{
					colBaseSchemaName.ReadOnly = false;
					try
					{
						m_schemaRow[colBaseSchemaName] = sBaseSchemaName;
					}
					catch (Exception)
					{ }
				}
			}
		}


		/// <summary>
		/// The name of the catalog that the base table belongs to. May return String.Empty if not available.
		/// </summary>
		internal string GetBaseCatalogName()
		{
			if (m_schemaRow != null)
				try
				{
					object value = m_schemaRow["BaseCatalogName"];
					if (!Convert.IsDBNull(value))
						return Convert.ToString(value, CultureInfo.InvariantCulture);
				}
				catch (ArgumentException)
				{ }

			return String.Empty;
		}


		/// <summary>
		/// The name of the colum this FieldSchema instance represents
		/// </summary>
		public string ColumnName
		{
			get
			{
				// Use the ColumnName of the DataColumn, because it may have been reassigned (eg. if the ColumnName in the schema row was Null)
				if (m_dataColumn != null)
					return m_dataColumn.ColumnName;

				if (m_schemaRow != null)
					try
					{
						object value = m_schemaRow["ColumnName"];
						if (!Convert.IsDBNull(value))
							return Convert.ToString(value, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return String.Empty;
			}
		}


		#region DataType / SqlDbType / OleDbType / OdbcType / MySqlDbType
		/// <summary>
		/// The .NET framework type of the column as a System.Type
		/// </summary>
		public Type DataType
		{
			get
			{
				if (m_dataColumn != null)
					return m_dataColumn.DataType;

				if (m_schemaRow != null)
					try
					{
						object value = m_schemaRow["DataType"];
						if (!Convert.IsDBNull(value))
							return (Type)value;
					}
					catch (ArgumentException)
					{ }

				return null;
			}
		}

		/// <summary>
		/// The SQL data type name the column as a string (this may be NULL if the column does not exist in the table!)
		/// </summary>
		public string SQLDataTypeName
		{
			get
			{
				if (m_schemaRow != null)
					try
					{
						object value = m_schemaRow["DataTypeName"];
						if (!Convert.IsDBNull(value))
							return Convert.ToString(value, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				// Unlike the other name properties, this returns null rather than String.Empty
				// when unknown.
				return null;
			}
		}

		private int GetProviderTypeInternalUseOnly()
		{
			if (m_schemaRow != null)
				try
				{
					object value = m_schemaRow["ProviderType"];
					if (!Convert.IsDBNull(value))
						return Convert.ToInt32(value, CultureInfo.InvariantCulture);
				}
				catch (ArgumentException)
				{ }

			return -1;
		}

		/// <summary>
		/// The special data type of the column if the FieldSchema is based on an OLEDB data source schema (i.e. used against a SQL Server, Microsoft Access, ...).
		/// </summary>
		public OleDbType ProviderTypeOleDb
		{
			// When the schema table was not registered for OLE DB, the result is the cast of -1.
			// The same -1 comes back when the ProviderType column is missing or DBNull.
			get { return IsOleDbSchema() ? (OleDbType)GetProviderTypeInternalUseOnly() : (OleDbType)(-1); }


		}

		/// <summary>
		/// The special data type of the column if the FieldSchema is based on an ODBC data source schema (i.e. used against a SQL Server, Microsoft Access, ...).
		/// </summary>
		public OdbcType ProviderTypeOdbc
		{
			get { return IsOdbcSchema() ? (OdbcType)GetProviderTypeInternalUseOnly() : (OdbcType)(-1); }
		}

		/// <summary>
		/// The special data type of the column if the FieldSchema is based on an SQL data source schema (i.e. used against a SQL Server).
		/// </summary>
		public SqlDbType ProviderTypeSqlServer
		{
			get { return IsSqlSchema() ? (SqlDbType)GetProviderTypeInternalUseOnly() : (SqlDbType)(-1); }
		}

		/// <summary>
		/// The special MySQLDbType of the column if the FieldSchema is based on a MySQL data source schema .
		/// </summary>
		public int ProviderTypeMySQLInt
		{
			get { return IsMySqlSchema() ? GetProviderTypeInternalUseOnly() : -1; }
		}

		#endregion

		/// <summary>
		/// Only the presence of the key marks the provider; its value is never read. SqlConnection
		/// is tested first, and MySQL is recognised by type name, so no reference to its assembly
		/// is needed. Any other connection sets no key, and all ProviderType* properties then
		/// return -1.
		/// </summary>
		internal static void RegisterProvider(DataTable dsTable, DbConnection connection)
		{
			if (connection is SqlConnection)
				dsTable.ExtendedProperties[ExtPropKeySQLSchema] = string.Empty;
			else if (connection is OleDbConnection)
				dsTable.ExtendedProperties[ExtPropKeyOleDbSchema] = string.Empty;
			else if (connection is OdbcConnection)
				dsTable.ExtendedProperties[ExtPropKeyODBCSchema] = string.Empty;
			else if (connection.GetType().FullName == "MySql.Data.MySqlClient.MySqlConnection")
				dsTable.ExtendedProperties[ExtPropKeyMySQLSchema] = string.Empty;
		}

		bool IsSqlSchema()
		{
			return HasProviderTypeExtendedProperty(ExtPropKeySQLSchema);
		}

		bool IsOleDbSchema()
		{
			return HasProviderTypeExtendedProperty(ExtPropKeyOleDbSchema);
		}

		bool IsOdbcSchema()
		{
			return HasProviderTypeExtendedProperty(ExtPropKeyODBCSchema);
		}

		bool IsMySqlSchema()
		{
			return HasProviderTypeExtendedProperty(ExtPropKeyMySQLSchema);
		}

		/// <summary>
		/// The provider marker lives on the schema table, so every FieldSchema whose row comes from
		/// that table reports the same provider.
		/// </summary>
		bool HasProviderTypeExtendedProperty(string extendedPropertyName)
		{
			return m_schemaRow != null && m_schemaRow.Table != null && m_schemaRow.Table.ExtendedProperties.ContainsKey(extendedPropertyName);
		}

		/// <summary>
		/// Indicates whether the column is a ReadOnly auto-increment column
		/// </summary>
		public bool IsAutoIncrement
		{
			get
			{
				if (m_schemaRow != null)
					try
					{
						object valueIsIdentity = m_schemaRow["IsAutoIncrement"]; // IsAutoIncrement
						if (!Convert.IsDBNull(valueIsIdentity))
							return Convert.ToBoolean(valueIsIdentity, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }
				if (m_dataColumn != null)
					return m_dataColumn.AutoIncrement;
				return false;
			}
		}

		/// <summary>
		/// Indicates whether the column is an expression (i.e. SUM(RestAmount)) and not a physical column.
		/// </summary>
		public bool IsExpression
		{
			get
			{
				// Use the Expression of the DataColumn, because it may have been reassigned (eg. if the Expression in the schema row was Null)
				if (m_dataColumn != null)
					return !string.IsNullOrEmpty(m_dataColumn.Expression);

				if (m_schemaRow != null)
					try
					{
						object valueIsIdentity = m_schemaRow["IsExpression"]; // IsExpression
						if (!Convert.IsDBNull(valueIsIdentity))
							return Convert.ToBoolean(valueIsIdentity, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return false;
			}
		}

		/// <summary>
		/// Indicates whether the column is hidden in the table.
		/// </summary>
		public bool IsHidden
		{
			get
			{
				if (m_schemaRow != null)
					try
					{
						object valueIsIdentity = m_schemaRow["IsHidden"]; // IsHidden
						if (!Convert.IsDBNull(valueIsIdentity))
							return Convert.ToBoolean(valueIsIdentity, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return false;
			}
		}

		/// <summary>
		/// Indicates whether this column is part of the primary key
		/// </summary>
		public bool IsKey
		{
			get
			{
				// An explicit SetIsKey value overrides both the schema row and the table's primary
				// key.
				if (m_IsKeyOverriden)
					return m_bIsKey;

				if (m_schemaRow != null)
					try
					{
						object valueIsKey = m_schemaRow["IsKey"]; // IsKey
						if (!Convert.IsDBNull(valueIsKey))
							return Convert.ToBoolean(valueIsKey, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				// Scans the table's PrimaryKey; an empty key array yields false.
				if (m_dataColumn != null && m_dataColumn.Table != null && m_dataColumn.Table.PrimaryKey != null)
				{
					foreach (DataColumn pkColumn in m_dataColumn.Table.PrimaryKey)
					{
						if (pkColumn == m_dataColumn)
							return true;
					}
					return false;
				}

				return false;	// default 
			}
		}

		/// <summary>
		/// Changes the value of the IsKey property (used by Integrated Designers and Code Generator)
		/// </summary>
		internal void SetIsKey(bool bIsKey)
		{
			// The override flag is set before the schema-row write, so the getter honours bIsKey
			// even if that write fails.
			m_IsKeyOverriden = true;
			m_bIsKey = bIsKey;
			if (m_schemaRow != null)
			{
				DataColumn colIsKey = m_schemaRow.Table.Columns["IsKey"]; //IsKey
				if (colIsKey != null)
				{
					colIsKey.ReadOnly = false;
					try
					{
						m_schemaRow[colIsKey] = m_bIsKey;
					}
					catch (Exception)
					{ }
				}
			}
		}

		private bool m_IsKeyOverriden = false;
		private bool m_bIsKey;

		/// <summary>
		/// Indicates whether this column is read-only
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				// Auto-increment columns are always read-only, whatever the DataColumn or schema
				// row says.
				if (IsAutoIncrement)
					return true;

				if (m_dataColumn != null)
					return m_dataColumn.ReadOnly;

				if (m_schemaRow != null)
					try
					{
						object valueIsIdentity = m_schemaRow["IsReadOnly"]; // IsReadOnly
						if (!Convert.IsDBNull(valueIsIdentity))
							return Convert.ToBoolean(valueIsIdentity, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return false;
			}
		}


		/// <summary>
		/// Indicates whether this column is unique
		/// </summary>
		public bool IsUnique
		{
			get
			{
				if (m_dataColumn != null)
					return m_dataColumn.Unique;

				if (m_schemaRow != null)
					try
					{
						object valueIsIdentity = m_schemaRow["IsUnique"]; // IsUnique
						if (!Convert.IsDBNull(valueIsIdentity))
							return Convert.ToBoolean(valueIsIdentity, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return false;
			}
		}


		/// <summary>
		/// The size of the column (for string columns the maximum string length, i.e. for INT() columns 0)
		/// </summary>
		public int Size
		{
			get
			{
				if (m_nOverriddenMaxStringLength > 0)
					return m_nOverriddenMaxStringLength;

				int nLength = 0;
				// With a schema row present, the DataColumn's MaxLength is never consulted, even
				// if ColumnSize is missing or DBNull; the size is then 0.
				if (m_schemaRow != null)
					try
					{
						object columnSize = m_schemaRow["ColumnSize"]; // ColumnSize
						if (!Convert.IsDBNull(columnSize))
							nLength = Convert.ToInt32(columnSize, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }
				else if (m_dataColumn != null)
					nLength = m_dataColumn.MaxLength;


				// -1 (for example DataColumn.MaxLength when no limit is set) is reported as 0, the
				// same as "no size".
				if (nLength == -1)
					nLength = 0;

				return nLength;
			}
		}


		/// <summary>
		/// The numeric precision of the column (i.e. for column "NUMBER(5.3)" the value would be 5).
		/// </summary>
		public int NumericPrecision
		{
			get
			{
				if (m_schemaRow != null)
					try
					{
						object columnPrecision = m_schemaRow["NumericPrecision"];
						if (!Convert.IsDBNull(columnPrecision))
							return Convert.ToInt32(columnPrecision, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				// -1 means the precision is unknown. This keeps it apart from a real precision of
				// 0.
				return -1;
			}
		}


		/// <summary>
		/// The numeric scale of the column (i.e. for column "NUMBER(5.3)" the value would be 3).
		/// </summary>
		public int NumericScale
		{
			get
			{
				if (m_schemaRow != null)
					try
					{
						object columnScale = m_schemaRow["NumericScale"];
						if (!Convert.IsDBNull(columnScale))
							return Convert.ToInt32(columnScale, CultureInfo.InvariantCulture);
					}
					catch (ArgumentException)
					{ }

				return -1;
			}
		}
		#endregion

		#region META-DATA

		/// <summary>
		/// The caption of the column. This is either the localized caption, the overridden caption, the column name or the caption of the data column.
		/// </summary>
		public string Caption
		{
			get
			{
				// Order of precedence: localized resource, then override, then the schema row's
				// ColumnName, then DataColumn.Caption. A null result from the resource lookup
				// means there is no localized text.
				string value = WebHelper.GetLocalizedResource(m_LocalizedCaptionKey);
				if (value != null)
					return value;

				// Use Overridden Value
				if (!String.IsNullOrEmpty(m_sCaption))
					return m_sCaption;

				// Use schema row
				if (m_schemaRow != null && !String.IsNullOrEmpty(m_schemaRow["ColumnName"] as string))
					return m_schemaRow["ColumnName"] as string;

				// Use data column if nothing else is available.
				if (m_dataColumn != null && !String.IsNullOrEmpty(m_dataColumn.Caption))
					return m_dataColumn.Caption;

				return string.Empty;
			}
		}
		string m_sCaption = null;
		string m_LocalizedCaptionKey = null;

		/// <summary>
		/// Overrides the caption of the column (used by Integrated Designers and Code Generator)
		/// </summary>
		internal void SetCaptionOverride(string sCaption)
		{
			m_sCaption = sCaption;
		}

		internal void SetCaptionKey(string localizedCaptionKey)
		{
			m_LocalizedCaptionKey = localizedCaptionKey;
		}

		/// <summary>
		/// The description of the column. This is either the localized or the overridden description OR String.Empty if that is not available.
		/// </summary>
		public string Description
		{
			get
			{
				string value = WebHelper.GetLocalizedResource(m_LocalizedDescriptionKey);
				if (value != null)
					return value;

				// Use overridden value
				if (!String.IsNullOrEmpty(m_sDescription))
					return m_sDescription;

				return string.Empty; // No meta-information about the description is availble
			}
		}
		string m_sDescription = String.Empty;
		string m_LocalizedDescriptionKey = null;

		/// <summary>
		/// Overrides the description of the column (used by Integrated Designers and Code Generator)
		/// </summary>

		internal void SetDescriptionOverride(string sDescription)
		{
			m_sDescription = sDescription;
		}

		internal void SetLocalizedDescriptionKeyInternalUseOnly(string localizedDescriptionKey)
		{
			m_LocalizedDescriptionKey = localizedDescriptionKey;
		}

		/// <summary>
		/// Gets the extended properties for the column
		/// </summary>
		public PropertyCollection ExtendedProperties
		{
			get
			{
				// If a DataColumn object was specified, return the extended properties of it.
				if (m_dataColumn != null)
					return m_dataColumn.ExtendedProperties;

				// otherwise: Create an empty property collection for the column
				return m_ExtendedPropertiesDummy;
			}
		}
		private PropertyCollection m_ExtendedPropertiesDummy = new PropertyCollection();

		/// <summary>
		/// Gets the DataRelation object for the relation between this column and a related table if this column describes a zero-lookup.
		/// </summary>
		/// <remarks>
		/// You can use this information to to some things that have to be checked in client code in a central cache or other place outside of SmartDBForms
		/// i.e. it can be used in Windows Forms datasources to retrieve the related tables' rows and get the array of associated rows in the RelationFilterString of the data source.
		/// </remarks>
		public DataRelation FKDataRelation
		{
			get { return m_relation; }
		}

		/// <summary>
		/// Gets Raw value of the "Caption" extended property of the foreign key relation 
		/// </summary>
		public string FKCaption
		{
			get
			{
				string sCaption = null;
				if (m_relation != null)
				{
					// The localized text for the resource id wins; otherwise the raw "Caption"
					// extended property is used, and String.Empty if neither exists.
					string id = m_relation.ExtendedProperties[DbHelper.CaptionResIdKey] as string;
					sCaption = WebHelper.GetLocalizedResource(id);
					if (sCaption != null)
						return sCaption;
					sCaption = m_relation.ExtendedProperties[DbHelper.CaptionKey] as string;
				}
				if (sCaption == null)
					sCaption = string.Empty;

				return sCaption;
			}
		}

		/// <summary>
		/// Gets Raw value of the "Description" extended property of the foreign key relation 
		/// </summary>
		public string FKDescription
		{
			get
			{
				string sDescription = null;
				if (m_relation != null)
				{
					string id = m_relation.ExtendedProperties[DbHelper.DescriptionResIdKey] as string;
					sDescription = WebHelper.GetLocalizedResource(id);
					if (sDescription != null)
						return sDescription;
					sDescription = m_relation.ExtendedProperties[DbHelper.DescriptionKey] as string;
				}
				if (sDescription == null)
					sDescription = string.Empty;

				return sDescription;
			}
		}

		/// <summary>
		/// Gets the specified caption for NULL values of a foreign key relation
		/// </summary>
		public string FKNULLValueCaption
		{
			get
			{
				string sNULLValueCaption = null;
				// Retrieve value from the foreign key relation (if this columns is a foreign key)
				if (m_relation != null)
				{
					string id = m_relation.ExtendedProperties[DbHelper.NullValueCaptionResIdKey] as string;
					sNULLValueCaption = WebHelper.GetLocalizedResource(id);
					if (sNULLValueCaption != null)
						return sNULLValueCaption;
					sNULLValueCaption = m_relation.ExtendedProperties[DbHelper.NullValueCaptionKey] as string;
				}
				if (sNULLValueCaption == null)
					sNULLValueCaption = string.Empty;

				return sNULLValueCaption;
			}
		}


		/// <summary>
		/// Gets the specified description for NULL values of a foreign key relation
		/// </summary>
		public string FKNULLValueDescription
		{
			get
			{
				string sNULLValueDescription = null;
				// Retrieve value from the foreign key relation (if this columns is a foreign key)
				if (m_relation != null)
				{
					string id = m_relation.ExtendedProperties[DbHelper.NullValueDescriptionResIdKey] as string;
					sNULLValueDescription = WebHelper.GetLocalizedResource(id);
					if (sNULLValueDescription != null)
						return sNULLValueDescription;
					sNULLValueDescription = m_relation.ExtendedProperties[DbHelper.NullValueDescriptionKey] as string;
				}
				if (sNULLValueDescription == null)
					sNULLValueDescription = string.Empty;

				return sNULLValueDescription;
			}
		}

		/// <summary>
		/// Sets the relation associated with this field schema
		/// </summary>
		internal void SetParentRelation(DataRelation relation)
		{
			m_relation = relation;
			string sRelationName = string.Empty;
			if (relation != null && !string.IsNullOrEmpty(relation.RelationName))
				sRelationName = relation.RelationName;

			// Writing the name into the column's extended properties lets a FieldSchema later
			// built with bGetRelationInfoFromDataSetMeta find this relation by name. A null
			// relation stores an empty string, which that constructor treats as absent and falls
			// back to scanning.
			m_dataColumn.ExtendedProperties[DbHelper.ColumnChildRelationNameKey] = sRelationName;
		}


		#endregion


		#region FIELD

		// The DataRow of the datasource GetSchema() method that represents the schema of the column
		private readonly DataRow m_schemaRow = null;

		// The DataColumn that represents this column as a .NET Framework column
		private readonly DataColumn m_dataColumn = null;

		// The DataRelation object if the column is a foreign key (or null if that is not the case).
		private DataRelation m_relation = null;


		private static readonly string ExtPropKeySQLSchema = "SDBF_SQL";
		private static readonly string ExtPropKeyOleDbSchema = "SDBF_OLEDB";
		private static readonly string ExtPropKeyODBCSchema = "SDBF_ODBC";
		private static readonly string ExtPropKeyMySQLSchema = "SDBF_MYSQL";

		#endregion

	}


	/// <exclude/>
	[System.ComponentModel.DefaultProperty("Name")]
	[System.ComponentModel.TypeConverter(typeof(DesignTimeConverters.NameItemConverter))]
	public abstract class NameItem : System.Web.UI.IStateManager
	{
		internal event EventHandler FieldChanged;
		private StateBag _stateBag = null;
		private bool m_TrackingViewState = false;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected StateBag ViewState
		{
			get
			{
				// The bag is created lazily. If tracking began before it existed, it starts
				// tracking at once so changes made from now on are saved.
				if (_stateBag == null)
				{
					_stateBag = new StateBag();
					if (m_TrackingViewState)
						((System.Web.UI.IStateManager)_stateBag).TrackViewState();
				}
				return _stateBag;
			}
		}

		[DefaultValue("")]
		[System.ComponentModel.TypeConverter(typeof(NameStringConverters.NameStringConverter))]
		public string Name
		{
			get
			{
				
				object value = this.ViewState["Name"];
				if (value == null) return string.Empty;
				return (string)value;
			}
			set
			{
				// Null is stored as String.Empty, matching the getter's default. Setting "" on an
				// item with no name therefore raises no event.
				if (value == null) value = string.Empty;
				// FieldChanged fires only on a real change, which keeps the collection's Changed
				// event from firing on no-op assignments.
				if (this.Name != value)
				{
					ViewState["Name"] = value;
					// Inform FieldChanged event listeners (i.e. NameItemCollection<...>) if the item has changed
					OnFieldChanged();
				}
			}
		}

		internal virtual void OnFieldChanged()
		{
			if (FieldChanged != null)
				FieldChanged(this, EventArgs.Empty);
		}


		#region IStateManager Members

		bool System.Web.UI.IStateManager.IsTrackingViewState
		{
			get { return m_TrackingViewState; }
		}

		void System.Web.UI.IStateManager.LoadViewState(object savedState)
		{
			if (savedState != null)
				((System.Web.UI.IStateManager)ViewState).LoadViewState(savedState);
		}

		object System.Web.UI.IStateManager.SaveViewState()
		{
			// A bag that was never created holds nothing, so null is saved and LoadViewState skips
			// it.
			if (_stateBag != null)
				return ((System.Web.UI.IStateManager)_stateBag).SaveViewState();
			return null;
		}

		void System.Web.UI.IStateManager.TrackViewState()
		{
			m_TrackingViewState = true;
			if (_stateBag != null)
				((System.Web.UI.IStateManager)_stateBag).TrackViewState();
		}
		#endregion

		internal void MarkDirty()
		{
			// Marks the whole bag dirty so every entry is saved, not only those changed since
			// tracking began. SetDirtyObject in the collection relies on this.
			ViewState.SetDirty(true);
		}
	}

	/// <exclude/>
	public class NameItemCollection<ItemType> : StateManagedCollection where ItemType : NameItem
	{
		public NameItemCollection(bool isCaseSensitive, bool isNameUnique)
		{
			_isCaseSensitive = isCaseSensitive;
			_isNameUnique = isNameUnique;
		}

		private bool _isCaseSensitive;
		private bool _isNameUnique;
		// The item that the index setter is replacing; its name does not count as taken.
		private ItemType _replacedItem;

		protected override void SetDirtyObject(object o)
		{
			ItemType item = (ItemType)o;
			item.MarkDirty();
		}

		public ItemType this[int index]
		{
			get
			{
				return (ItemType)((System.Collections.IList)this)[index];
			}
			set
			{
				ItemType replacedItem = this[index];
				// Stored just before the assignment because OnValidate reads it: replacing an item
				// with one of the same name must not count the outgoing item as a duplicate. For
				// example, putting a new "A" at index 2 over the old "A" passes, since
				// GetParameterIndex still finds the old item at index 2.
				_replacedItem = replacedItem;
				((System.Collections.IList)this)[index] = value;
				// The indexer moves the change subscription itself, so only the item now held in
				// the slot raises Changed through this collection.
				replacedItem.FieldChanged -= OnFieldChanged;
				value.FieldChanged += OnFieldChanged;
				OnChanged();
			}
		}

		public ItemType this[string name]
		{
			get
			{
				int idx = GetParameterIndex(name);
				// A missing name yields null rather than throwing.
				if (idx < 0) return default(ItemType);
				return this[idx];
			}
			set
			{
				// An unknown name appends the item; a known name replaces it through the index
				// setter and its duplicate exemption.
				int idx = GetParameterIndex(name);
				if (idx < 0)
					((System.Collections.IList)this).Add(value);
				else
					this[idx] = value;
			}
		}

		public int Add(ItemType parameter)
		{
			return ((System.Collections.IList)this).Add(parameter);
		}

		public void Remove(ItemType parameter)
		{
			((System.Collections.IList)this).Remove(parameter);
		}

		public void RemoveAt(int index)
		{
			((System.Collections.IList)this).RemoveAt(index);
		}

		protected override void OnValidate(object o)
		{
			// The exemption is read and cleared before any check that can throw. A failed
			// validation therefore leaves no stale value that would let a later Add skip the
			// duplicate check.
			ItemType replacedItem = _replacedItem;
			_replacedItem = null;
			base.OnValidate(o);
			if (!(o is ItemType))
				throw new ArgumentException("Wrong type");

			if (_isNameUnique)
			{
				ItemType item = (ItemType)o;
				string parameterName = item.Name;

				// Empty names are never checked, so any number of unnamed items can coexist even
				// when names must be unique.
				if (!String.IsNullOrEmpty(parameterName))
				{
					int index = GetParameterIndex(parameterName);
					// For Add and insert, replacedItem is null, so any existing item with the same
					// name throws. Under the index setter, only a match on the item being replaced
					// is allowed.
					if (index >= 0 && this[index] != replacedItem)
						throw new System.ArgumentException("The item with name '" + parameterName + "' already exists.");
				}
			}
		}

		private int GetParameterIndex(string name)
		{
			for (int index = 0; index < this.Count; index++)
			{
				ItemType p = this[index];
				// The comparison is ordinal. Case-insensitive mode uses OrdinalIgnoreCase, so
				// results do not depend on the current culture.
				if (string.Equals(p.Name, name, _isCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
					return index;
			}
			return -1;
		}

		public event EventHandler Changed;
		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		private void OnFieldChanged(Object sender, EventArgs e)
		{
			OnChanged();
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			// Every inserted item is subscribed, so changing any item's Name raises the
			// collection's Changed event.
			NameItem item = value as NameItem;
			if (item != null)
				item.FieldChanged += OnFieldChanged;

			OnChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			NameItem item = value as NameItem;
			if (item != null)
				item.FieldChanged -= OnFieldChanged;

			OnChanged();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			OnChanged();
		}
	}
}

/// <exclude/>
namespace Belbetix.SmartDBForms
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Documentation needs a class named like the namespace")]
	public class NamespaceDoc
	{
	}
}
