/*
 * Picks a database dialect for a connection and supplies the base behaviour every dialect shares.
 * Create reads the connection's DataSourceInformation metadata and returns a product-specific
 * dialect, or a plain DatabaseDialect when the product is unknown. The base class quotes names in
 * square brackets and adds schema prefixes to resource ids. It also has two helpers for derived
 * dialects. BuildParentTable loads a lookup table and gives it computed caption and description
 * columns. AddForeignKeyRelation adds a DataRelation with caption, description and null-value
 * texts. In both helpers, defaults are filled in first and a non-null view may then change them
 * through an event, outside design mode, before the results are stored in ExtendedProperties.
 */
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

	/// <summary>
	/// Set once by the constructor; BuildParentTable reads it through GetConnection to run its
	/// schema-only query.
	/// </summary>
	protected DbConnection connection = null;

	/// <summary>
	/// Factory that BuildParentTable uses, through GetProviderFactory, to create the command for
	/// its schema-only query.
	/// </summary>
	protected DbProviderFactory providerFactory = null; 

	///  Instantiate a DBSchemaProvider for the current dbInfo 
	public DatabaseDialect(DbConnection connection, DbProviderFactory dbProviderFactory)
	{
		this.connection = connection;
		providerFactory = dbProviderFactory; 
	}

	#region static declarations

	/// <summary>
	/// Only the first row of DataSourceInformation is read. A provider that throws
	/// NotSupportedException, an empty result, or a product name with no case below all yield the
	/// base dialect built up front. Any other exception from GetSchema is not caught here.
	/// </summary>
	public static DatabaseDialect Create(DbConnection connection, DbProviderFactory dbProviderFactory)
	{
		DatabaseDialect dbProvider = new DatabaseDialect(connection, dbProviderFactory); 
		DataTable dataSourceInformation = null;
		try
		{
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
		// A null product name matches no case in a C# string switch, so it also falls through to
		// the base dialect.
		switch (dataSourceProductName)
		{
			case "Microsoft SQL Server":
			{
				// Only the SQL Server dialect receives the normalized version string.
				return new SqlServer.SqlServerExtendedPropertyProvider(connection, dbProviderFactory, dataSourceProductVersionNormalized);
			} 
			// The "MS Jet" and "ACCESS" product names both map to the same dialect.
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
	/// <summary>
	/// Resolved captions and descriptions, each with its resource id; a default instance has all
	/// four fields null.
	/// </summary>
	public struct ResolvedNames
	{
		public string Caption;
		public string CaptionResId;
		public string Description;
		public string DescriptionResId;
	}

	/// <summary>
	/// The base dialect resolves nothing and returns all-null names; derived dialects may override
	/// this.
	/// </summary>
	public virtual ResolvedNames GetReferenceNames(string columnName, string tableName, string schemaName)
	{
		return new ResolvedNames();
	}

	/// <summary>
	/// This and the next two hooks do nothing in the base dialect; they exist for derived dialects
	/// to override.
	/// </summary>
	public virtual void ApplyTableProperties(string columnName, string tableName, string schemaName, System.Data.PropertyCollection extendedProperties)
	{
	}

	public virtual void ApplyTableSchema(System.Data.DataTable schemaTable, bool inDesignMode, Belbetix.SmartDBForms.DataSource.SmartDataSourceView view)
	{
	}

	public virtual void ApplyFieldSchema(Belbetix.SmartDBForms.FieldSchema fieldSchema)
	{
	}

	/// <summary>
	/// The base answer is true for every schema, so PrefixSchema leaves names unchanged unless a
	/// derived dialect returns false.
	/// </summary>
	public virtual bool IsSchemaQualified(string schemaName)
	{
		return true;
	}

	/// <summary>
	/// Wraps the name in square brackets, so Orders becomes [Orders]. A null name yields [] because
	/// appending a null string adds nothing.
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
	/// Null or empty names come back unchanged. Without a schema only the name is quoted; with
	/// schema dbo and name Orders the result is [dbo].[Orders]. Both parts go through the virtual
	/// QuoteIdentifier, so a dialect's override applies.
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

	/// <summary>
	/// Quotes the field's base table name, qualified with its base schema name.
	/// </summary>
	public virtual string QuoteQualifiedName(Belbetix.SmartDBForms.FieldSchema fieldSchema)
	{
		return QuoteQualifiedName(fieldSchema.BaseTableName, fieldSchema.BaseSchemaName);
	}

	#endregion Abstract methods
	/// <summary>
	/// Prepends "schemaName." only when IsSchemaQualified returns false. For example, schema Sales
	/// and name X give Sales.X.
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
	/// Builds a lookup table for a parent table. It loads the table with an ORDER BY, chooses
	/// caption and description expressions, and adds computed caption and description columns plus
	/// an empty value column. The final expressions and resource ids are recorded in the table's
	/// ExtendedProperties.
	/// </summary>
	protected DataTable BuildParentTable(string tableName, string schemaName, string quotedTableName, string rowCaptionExpression, string rowDescriptionExpression, string orderBy, string rowCaptionExpressionResId, string rowDescriptionExpressionResId, string orderByResId, bool inDesignMode, Belbetix.SmartDBForms.DataSource.SmartDataSourceView view)
	{
		// The default order-by resource id is the table name plus DbHelper.OrderBySuffix,
		// schema-prefixed as PrefixSchema decides.
		if (string.IsNullOrEmpty(orderByResId))
		{
			orderByResId = tableName + DbHelper.OrderBySuffix;
			PrefixSchema(schemaName, ref orderByResId);
		}

		// A localized resource found under the order-by resource id replaces the ORDER BY passed
		// on to LoadTableSchema.
		string localizedOrderBy = WebHelper.GetLocalizedResource(orderByResId);
		if (localizedOrderBy != null)
		{
			orderBy = localizedOrderBy;
		}
		DataTable parentTable = DbHelper.LoadTableSchema(quotedTableName, true, inDesignMode, true, this, orderBy);

		// When no caption expression is given, the first string-typed column, in column order,
		// becomes the caption.
		if (string.IsNullOrEmpty(rowCaptionExpression))
		{
			foreach (DataColumn col in parentTable.Columns)
			{
				if (col.DataType == typeof(string))
				{
					rowCaptionExpression = col.ColumnName;
					break;
				}
			}
		}
		// With no string column, the caption is built from key columns. If the loaded table has no
		// PrimaryKey, keys are taken from a SchemaOnly|KeyInfo query, which needs the connection
		// to be open.
		if (string.IsNullOrEmpty(rowCaptionExpression))
		{
			DataColumn[] pKcols = parentTable.PrimaryKey;
			if ((pKcols == null) || (pKcols.Length == 0))
			{
				DbCommand cmd = GetProviderFactory().CreateCommand();
				cmd.Connection = GetConnection();
				cmd.CommandText = @"select * from " + quotedTableName;
				DataTable dtSch = null;
				// Both using blocks dispose the reader and command before the schema table is read
				// below.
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
						Belbetix.SmartDBForms.FieldSchema fi = new Belbetix.SmartDBForms.FieldSchema(null, schRow);
						if (fi.IsKey)
						{
							// Key columns reported by the schema query but missing from the loaded
							// table are skipped.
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
			// Key columns are joined with commas, each wrapped in ISNULL. For example, keys Id and
			// Code give ISNULL([Id],'m')+ ',' +ISNULL([Code],'m'), where m is DbHelper.NullMarker.
			// With no key columns at all the expression stays empty.
			string keys = string.Empty;
			foreach (DataColumn pKcol in pKcols)
			{
				if (!string.IsNullOrEmpty(keys))
				{
					keys += "+ ',' +";
				}
				keys += "ISNULL([" + pKcol.ColumnName + @"],'" + DbHelper.NullMarker + @"')";
			}
			rowCaptionExpression = keys;
		}

		// "''" is a constant empty-string expression, so the description column evaluates to empty
		// text.
		if (string.IsNullOrEmpty(rowDescriptionExpression))
		{
			rowDescriptionExpression = "''";
		}
		if (string.IsNullOrEmpty(rowCaptionExpressionResId))
		{
			rowCaptionExpressionResId = tableName + DbHelper.RowCaptionExpressionSuffix;
			PrefixSchema(schemaName, ref rowCaptionExpressionResId);
		}

		if (string.IsNullOrEmpty(rowDescriptionExpressionResId))
		{
			rowDescriptionExpressionResId = tableName + DbHelper.RowDescriptionExpressionSuffix;
			PrefixSchema(schemaName, ref rowDescriptionExpressionResId);
		}

		// Values are read back from this object afterwards, so at runtime a non-null view can
		// replace the expressions and resource ids in OnParentTableInfo; design mode skips the
		// event.
		Belbetix.SmartDBForms.DataSource.SmartDataSourceParentTableInfoEventArgs parentTableInfo = new Belbetix.SmartDBForms.DataSource.SmartDataSourceParentTableInfoEventArgs(parentTable, tableName, schemaName, rowCaptionExpression, rowDescriptionExpression, rowCaptionExpressionResId, rowDescriptionExpressionResId);
		if ((!inDesignMode) && (view != null))
		{
			view.OnParentTableInfo(parentTableInfo);
		}

		// These are DataColumn expression columns, so the expressions must use DataColumn
		// expression syntax; an invalid one makes Columns.Add throw.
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
	/// Adds a relation from the primary-key columns to the foreign-key columns under a unique name.
	/// It fills in default texts and resource ids, lets the view adjust them, stores them on the
	/// relation and links each foreign-key column's FieldSchema to it.
	/// </summary>
	protected void AddForeignKeyRelation(DataSet dataSet, string foreignKeyName, string foreignKeySchemaName, DataColumn[] primaryKeyCols, DataColumn[] foreignKeyCols, string caption, string captionResID, string description, string descriptionResID, string nullValueCaption, string nullValueDescription, string nullValueCaptionResID, string nullValueDescriptionResID, bool inDesignMode, Belbetix.SmartDBForms.DataSource.SmartDataSourceView view)
	{
		string relationName = foreignKeyName;
		int idx = 0;
		// Finds a free relation name. If FK_A is taken, FK_A1, FK_A2 and so on are tried in turn.
		while (dataSet.Relations.Contains(relationName))
		{
			idx++;
			relationName = foreignKeyName + idx.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		// createConstraints is false, so no unique or foreign-key constraints are added to the
		// tables.
		DataRelation relation = dataSet.Relations.Add(relationName, primaryKeyCols, foreignKeyCols, false);

		// The caption falls back to the foreign key name. Descriptions and null-value texts fall
		// back to empty strings, and each resource id to the foreign key name plus its suffix,
		// schema-prefixed as PrefixSchema decides.
		if (string.IsNullOrEmpty(caption))
		{
			caption = foreignKeyName;
		}

		if (string.IsNullOrEmpty(captionResID))
		{
			captionResID = foreignKeyName + DbHelper.CaptionSuffix;
			PrefixSchema(foreignKeySchemaName, ref captionResID);
		}
		if (string.IsNullOrEmpty(nullValueCaption))
		{
			nullValueCaption = string.Empty;
		}

		if (string.IsNullOrEmpty(nullValueCaptionResID))
		{
			nullValueCaptionResID = foreignKeyName + DbHelper.NullValueCaptionSuffix;
			PrefixSchema(foreignKeySchemaName, ref nullValueCaptionResID);
		}

		if (string.IsNullOrEmpty(description))
		{
			description = string.Empty;
		}

		if (string.IsNullOrEmpty(descriptionResID))
		{
			descriptionResID = foreignKeyName + DbHelper.DescriptionSuffix;
			PrefixSchema(foreignKeySchemaName, ref descriptionResID);
		}

		if (string.IsNullOrEmpty(nullValueDescription))
		{
			nullValueDescription = string.Empty;
		}
		if (string.IsNullOrEmpty(nullValueDescriptionResID))
		{
			nullValueDescriptionResID = foreignKeyName + DbHelper.NullValueDescriptionSuffix;
			PrefixSchema(foreignKeySchemaName, ref nullValueDescriptionResID);
		}

		// At runtime a non-null view may change any of these values in OnFKInfo; the relation
		// stores whatever the event args hold afterwards.
		Belbetix.SmartDBForms.DataSource.SmartDataSourceFKInfoEventArgs fkInfo = new Belbetix.SmartDBForms.DataSource.SmartDataSourceFKInfoEventArgs(foreignKeyName, relation, caption, description, captionResID, descriptionResID, nullValueCaption, nullValueDescription, nullValueCaptionResID, nullValueDescriptionResID, foreignKeySchemaName);
		if ((!inDesignMode) && (view != null))
		{
			view.OnFKInfo(fkInfo);
		}

		relation.ExtendedProperties[DbHelper.CaptionKey] = fkInfo.ForeignKeyCaption;
		relation.ExtendedProperties[DbHelper.CaptionResIdKey] = fkInfo.ForeignKeyCaptionResID;
		relation.ExtendedProperties[DbHelper.DescriptionKey] = fkInfo.ForeignKeyDescription;
		relation.ExtendedProperties[DbHelper.DescriptionResIdKey] = fkInfo.ForeignKeyDescriptionResID;
		relation.ExtendedProperties[DbHelper.NullValueCaptionKey] = fkInfo.ForeignKeyNULLValueCaption;
		relation.ExtendedProperties[DbHelper.NullValueCaptionResIdKey] = fkInfo.ForeignKeyNULLValueCaptionResID;
		relation.ExtendedProperties[DbHelper.NullValueDescriptionKey] = fkInfo.ForeignKeyNULLValueDescription;
		relation.ExtendedProperties[DbHelper.NullValueDescriptionResIdKey] = fkInfo.ForeignKeyNULLValueDescriptionResID;

		// TryGetFieldSchema's result is used without a check, so the code expects every
		// foreign-key column to carry a FieldSchema.
		foreach (DataColumn col in foreignKeyCols)
		{
			Belbetix.SmartDBForms.FieldSchema fieldSchema = DbHelper.TryGetFieldSchema(col);
			fieldSchema.SetParentRelation(relation);
		}
	}

}
}
