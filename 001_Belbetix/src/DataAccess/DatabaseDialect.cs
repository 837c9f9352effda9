using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Belbetix.SmartDBForms;
using Belbetix.SmartDBForms.DataSource;
using SchemaUtilities;
using WebHelpers;


namespace DataAccess
{
/// <summary>
///  Base DBSchemaProvider.
/// </summary>
internal class DatabaseDialect
{
	private const string SupportedDatabaseMessage = "This smartDBforms.NET version supports only Microsoft SQL Server Express Edition databases";

	public const char NameSeparator = '.';

	protected DbConnection connection = null;

	protected DbProviderFactory providerFactory = null; 

	///  Instantiate a DBSchemaProvider for the current dbInfo 
	public DatabaseDialect(DbConnection connection, DbProviderFactory dbProviderFactory)
	{
		this.connection = connection;
		providerFactory = dbProviderFactory; 
	}

	#region static declarations

	/// <summary>
	/// Picks the subclass by the data source product name; providers that cannot report source
	/// information, or unknown products, fall back to this base class.
	/// </summary>
	public static DatabaseDialect Create(DbConnection connection, DbProviderFactory dbProviderFactory)
	{
		DatabaseDialect dbProvider = new DatabaseDialect(connection, dbProviderFactory); 
		DataTable dataSourceInformation = null;
		try
		{
			// Some providers reject this metadata collection; that case is treated as an unknown
			// product, not an error.
			dataSourceInformation = connection.GetSchema(DbMetaDataCollectionNames.DataSourceInformation);
		}
		catch (NotSupportedException)
		{
		}
		string dataSourceProductName = null;
		string dataSourceProductVersionNormalized = null;
		if ((dataSourceInformation != null) && (dataSourceInformation.Rows.Count > 0))
		{
			DataRow dataSourceInformationRow = dataSourceInformation.Rows[0];
			dataSourceProductName = dataSourceInformationRow[DbMetaDataColumnNames.DataSourceProductName] as string;
			object dataSourceProductVersion = dataSourceInformationRow[DbMetaDataColumnNames.DataSourceProductVersion];
			dataSourceProductVersionNormalized = dataSourceInformationRow[DbMetaDataColumnNames.DataSourceProductVersionNormalized] as string;
		}
		switch (dataSourceProductName)
		{
			case "Microsoft SQL Server":
			{
				return new SqlServer.SqlServerExtendedPropertyProvider(connection, dbProviderFactory, dataSourceProductVersionNormalized);
			} 
			case "MS Jet": 
			case "ACCESS":
			{
				return new Access.AccessSchemaProvider(connection, dbProviderFactory);
			} 
			case "MySQL":
			{
				return new MySql.MySqlDialect(connection, dbProviderFactory);
			}
		}
		return dbProvider;
	}


	public DbConnection GetConnection()
	{ 
		return connection;
	}

	public DbProviderFactory GetProviderFactory()
	{ 
		return providerFactory;
	}

	#endregion static declarations
	#region Abstract methods
	public struct ResolvedNames
	{
		public string TableName;
		public string SchemaName;
		public string ColumnName;
		public string RelationName;
	}

	public virtual ResolvedNames GetReferenceNames(string catalogName, string schemaName, string tableName)
	{
		return new ResolvedNames();
	}

	public virtual void ApplyTableProperties(string catalogName, string schemaName, string tableName, System.Data.PropertyCollection extendedProperties)
	{
	}

	public virtual void ApplyTableSchema(System.Data.DataTable schemaTable, bool inDesignMode, Belbetix.SmartDBForms.DataSource.SmartDataSourceView designer)
	{
	}

	public virtual void ApplyFieldSchema(Belbetix.SmartDBForms.FieldSchema fieldSchema)
	{
	}

	/// <summary>
	/// The base treats every schema as qualified, so PrefixSchema adds no prefix unless a subclass
	/// overrides this.
	/// </summary>
	public virtual bool IsSchemaQualified(string schemaName)
	{
		return true;
	}

	/// <summary>
	/// Brackets the name without escaping any ']' inside it; a null name gives "[]".
	/// </summary>
	public virtual string QuoteIdentifier(string name)
	{
		StringBuilder builder = new StringBuilder((name != null) ? (name.Length + 2) : 2);
		builder.Append("[");
		builder.Append(name);
		builder.Append("]");
		return builder.ToString();
	}

	/// <summary>
	/// Null or empty names are returned unchanged; without a schema only the name is quoted.
	/// </summary>
	public virtual string QuoteQualifiedName(string name, string schemaName)
	{
		if (string.IsNullOrEmpty(name))
		{
			return name;
		}
		if (string.IsNullOrEmpty(schemaName))
		{
			return QuoteIdentifier(name);
		}
		return QuoteIdentifier(schemaName) + "." + QuoteIdentifier(name);
	}

	public virtual string QuoteQualifiedName(Belbetix.SmartDBForms.FieldSchema fieldSchema)
	{
		return QuoteQualifiedName(fieldSchema.BaseTableName, fieldSchema.BaseSchemaName);
	}

	#endregion Abstract methods
	/// <summary>
	/// Prepends "schema." to name only when the dialect reports the schema as not already
	/// qualified.
	/// </summary>
	public void PrefixSchema(string schemaName, ref string name)
	{
		if (IsSchemaQualified(schemaName))
		{
			return;
		}
		name = schemaName + "." + name;
	}

	/// <summary>
	/// Loads a lookup table and adds computed caption and description columns plus an empty value
	/// column. Defaults for missing expressions come from resource ids formed from the table name
	/// with a suffix.
	/// </summary>
	protected DataTable BuildParentTable(string tableName, string schemaName, string catalogName, string primaryTextField, string sqlFilter, string primaryKey, string referenceKeyFieldName, string referenceTextField, string captionExpression, bool inDesignMode, Belbetix.SmartDBForms.DataSource.SmartDataSourceView designer)
	{
		if (string.IsNullOrEmpty(captionExpression))
		{
			captionExpression = tableName + DbHelper.OrderBySuffix;
			PrefixSchema(schemaName, ref captionExpression);
		}

		// A localized resource found under the caption id replaces the key passed on to
		// LoadTableSchema.
		string captionExpression_INSCA = WebHelper.GetLocalizedResource(captionExpression);
		if (captionExpression_INSCA != null)
		{
			primaryKey = captionExpression_INSCA;
		}
		DataTable parentTable = DbHelper.LoadTableSchema(catalogName, true, inDesignMode, true, this, primaryKey);

		// When no text field is given, the first string column is used.
		if (string.IsNullOrEmpty(primaryTextField))
		{
			foreach (DataColumn col in parentTable.Columns)
			{
				if (col.DataType == typeof(string))
				{
					primaryTextField = col.ColumnName;
					break;
				}
			}
		}
		// Without a string column the caption is built from the primary key columns. When the
		// table has no key, the provider is asked for key info with a schema-only query.
		if (string.IsNullOrEmpty(primaryTextField))
		{
			DataColumn[] pKcols = parentTable.PrimaryKey;
			if ((pKcols == null) || (pKcols.Length == 0))
			{
				DbCommand cmd = GetProviderFactory().CreateCommand();
				cmd.Connection = GetConnection();
				cmd.CommandText = @"select * from " + catalogName;
				DataTable dtSch = null;
				using (cmd)
				using (DbDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
				{
					dtSch = reader.GetSchemaTable();
				}
				if (dtSch != null)
				{
					ArrayList keyCols = new ArrayList();
					foreach (DataRow schRow in dtSch.Rows)
					{
						Belbetix.SmartDBForms.FieldSchema fi = new Belbetix.SmartDBForms.FieldSchema(null, (DataRow)schRow);
						if (fi.IsKey)
						{
							DataColumn dc = parentTable.Columns[fi.BaseColumnName];
							if (dc != null)
							{
								keyCols.Add(dc);
							}
						}
					}
					if (keyCols.Count > 0)
					{
						pKcols = (DataColumn[])keyCols.ToArray(typeof(DataColumn));
					}
				}
			}
			string keys = string.Empty;
			foreach (DataColumn pKcol in pKcols)
			{
				if (!string.IsNullOrEmpty(keys))
				{
					keys += "+ ',' +";
				}
				// Each key part is wrapped in ISNULL so a null key still yields text; parts are
				// joined with "+ ',' +".
				keys += "ISNULL([" + pKcol.ColumnName + @"],'" + DbHelper.NullMarker + @"')";
			}
			primaryTextField = keys;
		}

		if (string.IsNullOrEmpty(sqlFilter))
		{
			sqlFilter = "''";
		}
		if (string.IsNullOrEmpty(referenceKeyFieldName))
		{
			referenceKeyFieldName = tableName + DbHelper.RowCaptionExpressionSuffix;
			PrefixSchema(schemaName, ref referenceKeyFieldName);
		}

		if (string.IsNullOrEmpty(referenceTextField))
		{
			referenceTextField = tableName + DbHelper.RowDescriptionExpressionSuffix;
			PrefixSchema(schemaName, ref referenceTextField);
		}

		Belbetix.SmartDBForms.DataSource.SmartDataSourceParentTableInfoEventArgs parentTableInfo = new Belbetix.SmartDBForms.DataSource.SmartDataSourceParentTableInfoEventArgs(parentTable, tableName, schemaName, primaryTextField, sqlFilter, referenceKeyFieldName, referenceTextField);
		// Handlers may change the expressions, but they are called only at run time, so design
		// time always uses the defaults.
		if ((!inDesignMode) && (designer != null))
		{
			designer.OnParentTableInfo(parentTableInfo);
		}

		// The columns are added after the event so they use the final expressions, which are also
		// kept in ExtendedProperties for later lookup.
		parentTable.Columns.Add(DbHelper.CaptionColumnName, typeof(String), parentTableInfo.RowCaptionExpression);
		parentTable.Columns.Add(DbHelper.DescriptionColumnName, typeof(String), parentTableInfo.RowDescriptionExpression);
		parentTable.ExtendedProperties[DbHelper.RowCaptionExpressionKey] = parentTableInfo.RowCaptionExpression;
		parentTable.ExtendedProperties[DbHelper.RowCaptionExpressionResIdKey] = parentTableInfo.RowCaptionExpressionResID;
		parentTable.ExtendedProperties[DbHelper.RowDescriptionExpressionKey] = parentTableInfo.RowDescriptionExpression;
		parentTable.ExtendedProperties[DbHelper.RowDescriptionExpressionResIdKey] = parentTableInfo.RowDescriptionExpressionResID;

		parentTable.Columns.Add(DbHelper.ValueColumnName, typeof(String));

		return parentTable;
	}

	/// <summary>
	/// Adds a relation without constraints, so orphan rows are allowed. Fills default captions and
	/// resource ids, lets handlers adjust them, and links each child column's field schema to the
	/// relation.
	/// </summary>
	protected void AddForeignKeyRelation(DataSet dataSet, string foreignKeyName, string foreignKeySchemaName, DataColumn[] primaryKeyCols, DataColumn[] foreignKeyCols, string primaryKeyCaption, string primaryKeyCaptionResID, string primaryKeyDescription, string primaryKeyDescriptionResID, string foreignKeyCaption, string foreignKeyDescription, string foreignKeyCaptionResID, string foreignKeyDescriptionResID, bool inDesignMode, Belbetix.SmartDBForms.DataSource.SmartDataSourceView designer)
	{
		string expKey = foreignKeyName;
		int idx = 0;
		// A name already in the set gets a numeric suffix: a second "FK" becomes "FK1", a third
		// "FK2".
		while (dataSet.Relations.Contains(expKey))
		{
			idx++;
			expKey = foreignKeyName + idx.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		DataRelation relation = dataSet.Relations.Add(expKey, primaryKeyCols, foreignKeyCols, false);

		if (string.IsNullOrEmpty(primaryKeyCaption))
		{
			primaryKeyCaption = foreignKeyName;
		}

		if (string.IsNullOrEmpty(primaryKeyCaptionResID))
		{
			primaryKeyCaptionResID = foreignKeyName + DbHelper.CaptionSuffix;
			PrefixSchema(foreignKeySchemaName, ref primaryKeyCaptionResID);
		}
		if (string.IsNullOrEmpty(foreignKeyCaption))
		{
			foreignKeyCaption = string.Empty;
		}

		if (string.IsNullOrEmpty(foreignKeyCaptionResID))
		{
			foreignKeyCaptionResID = foreignKeyName + DbHelper.NullValueCaptionSuffix;
			PrefixSchema(foreignKeySchemaName, ref foreignKeyCaptionResID);
		}

		if (string.IsNullOrEmpty(primaryKeyDescription))
		{
			primaryKeyDescription = string.Empty;
		}

		if (string.IsNullOrEmpty(primaryKeyDescriptionResID))
		{
			primaryKeyDescriptionResID = foreignKeyName + DbHelper.DescriptionSuffix;
			PrefixSchema(foreignKeySchemaName, ref primaryKeyDescriptionResID);
		}

		if (string.IsNullOrEmpty(foreignKeyDescription))
		{
			foreignKeyDescription = string.Empty;
		}
		if (string.IsNullOrEmpty(foreignKeyDescriptionResID))
		{
			foreignKeyDescriptionResID = foreignKeyName + DbHelper.NullValueDescriptionSuffix;
			PrefixSchema(foreignKeySchemaName, ref foreignKeyDescriptionResID);
		}

		Belbetix.SmartDBForms.DataSource.SmartDataSourceFKInfoEventArgs fkInfo = new Belbetix.SmartDBForms.DataSource.SmartDataSourceFKInfoEventArgs(foreignKeyName, relation, primaryKeyCaption, primaryKeyDescription, primaryKeyCaptionResID, primaryKeyDescriptionResID, foreignKeyCaption, foreignKeyDescription, foreignKeyCaptionResID, foreignKeyDescriptionResID, foreignKeySchemaName);
		if ((!inDesignMode) && (designer != null))
		{
			designer.OnFKInfo(fkInfo);
		}

		relation.ExtendedProperties[DbHelper.CaptionKey] = fkInfo.ForeignKeyCaption;
		relation.ExtendedProperties[DbHelper.CaptionResIdKey] = fkInfo.ForeignKeyCaptionResID;
		relation.ExtendedProperties[DbHelper.DescriptionKey] = fkInfo.ForeignKeyDescription;
		relation.ExtendedProperties[DbHelper.DescriptionResIdKey] = fkInfo.ForeignKeyDescriptionResID;
		relation.ExtendedProperties[DbHelper.NullValueCaptionKey] = fkInfo.ForeignKeyNULLValueCaption;
		relation.ExtendedProperties[DbHelper.NullValueCaptionResIdKey] = fkInfo.ForeignKeyNULLValueCaptionResID;
		relation.ExtendedProperties[DbHelper.NullValueDescriptionKey] = fkInfo.ForeignKeyNULLValueDescription;
		relation.ExtendedProperties[DbHelper.NullValueDescriptionResIdKey] = fkInfo.ForeignKeyNULLValueDescriptionResID;

		// Every foreign key column must have a field schema; a null from TryGetFieldSchema would
		// throw here.
		foreach (DataColumn col in foreignKeyCols)
		{
			Belbetix.SmartDBForms.FieldSchema fieldSchema = DbHelper.TryGetFieldSchema(col);
			fieldSchema.SetParentRelation(relation);
		}
	}

}
}
