/*
 * Reads SQL Server metadata and applies it to ADO.NET tables: extended properties through
 * fn_listextendedproperty, foreign keys through sp_fkeys, and schema names through the catalog
 * views. The constructor turns the server version string into a major number, and that number
 * decides whether the queries name level 0 as 'schema' or 'user'. ApplyTableSchema is the main
 * path. For each base column it looks up the table's foreign key rows, then finds or builds the
 * parent table in the DataSet, matches the key columns on both sides, reads the constraint's
 * properties and hands everything to AddForeignKeyRelation. Names are escaped with
 * EscapeSqlLiteral and written into the SQL text in place of placeholders. Per-table results are
 * cached in hashtables for the life of the instance, so each table is queried only once.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Belbetix.SmartDBForms;
using Metadata.Keys;

namespace SqlServer
{
	/// <summary>
	/// Reads the extended properties and foreign keys of a SQL Server database into the data set schema
	/// </summary>
	internal class SqlServerExtendedPropertyProvider : DataAccess.DatabaseDialect
	{
		/// <summary>
		/// Major version numbers compared against _serverVersion; 9 or higher selects the
		/// 'schema'-level query forms.
		/// </summary>
		private const int SQLSERVER_2005_VERSION = 9;
		private const int SQLSERVER_2000_VERSION = 8;

		/// <summary>
		/// Caches of query results keyed by a ColumnKey whose column part is null, so one entry
		/// stands for a whole table; nothing is ever removed.
		/// </summary>
		private System.Collections.Hashtable _tableToFunctionFieldsSchema = new Hashtable(3);
		private System.Collections.Hashtable _tableToFunctionTableSchema = new Hashtable(3);
		private System.Collections.Hashtable _tableToFunctionForeignKeySchema = new Hashtable(3);
		/// <summary>
		/// Keyed by bare table name; an empty string is stored when the lookup failed, so a failed
		/// lookup is not retried.
		/// </summary>
		private System.Collections.Hashtable _tableNameToSchemaName = new Hashtable(3);
		/// <summary>
		/// Starts at 9, so an empty or unreadable version string leads to the 'schema'-level
		/// queries.
		/// </summary>
		private int _serverVersion = SQLSERVER_2005_VERSION;

		/// <summary>
		/// Constructor
		/// </summary>
		public SqlServerExtendedPropertyProvider(System.Data.Common.DbConnection connection, System.Data.Common.DbProviderFactory dbProviderFactory, string databaseServerVersion) : base(connection, dbProviderFactory)
		{ 
			// A null or empty version string keeps the default of 9.
			if (!string.IsNullOrEmpty(databaseServerVersion))
			{
				if (databaseServerVersion.StartsWith("09.", StringComparison.InvariantCultureIgnoreCase))
				{
					_serverVersion = SQLSERVER_2005_VERSION;
				}
				else if (databaseServerVersion.StartsWith("08.", StringComparison.InvariantCultureIgnoreCase))
				{
					_serverVersion = SQLSERVER_2000_VERSION;
				}
				else
				{
					try
					{
						// Takes the part before the first dot, e.g. "10.50.1600" gives 10, which
						// is at least 9 and so selects the 'schema' queries; a FormatException or
						// OverflowException is swallowed and the default stays.
						_serverVersion = int.Parse(databaseServerVersion.Split(new char[] { '.' })[0], System.Globalization.CultureInfo.InvariantCulture);
					}
					catch (SystemException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Fills caption, description and their resource ids from the table's cached column-level
		/// extended properties for the given column.
		/// </summary>
		public override DataAccess.DatabaseDialect.ResolvedNames GetReferenceNames(string columnName, string tableName, string schemaName)
		{
			DataAccess.DatabaseDialect.ResolvedNames names = new DataAccess.DatabaseDialect.ResolvedNames();
			DataTable table = GetTableFunctionTableSchema(tableName, schemaName);

			names.Caption = SchemaUtilities.DbHelper.GetExtendedPropertyValue(table, columnName, SchemaUtilities.DbHelper.CaptionKey, "COLUMN");
			names.CaptionResId = SchemaUtilities.DbHelper.GetExtendedPropertyValue(table, columnName, SchemaUtilities.DbHelper.CaptionResIdKey, "COLUMN");
			names.Description = SchemaUtilities.DbHelper.GetExtendedPropertyValue(table, columnName, SchemaUtilities.DbHelper.DescriptionKey, "COLUMN");
			names.DescriptionResId = SchemaUtilities.DbHelper.GetExtendedPropertyValue(table, columnName, SchemaUtilities.DbHelper.DescriptionResIdKey, "COLUMN");

			return names;
		}


		/// <summary>
		/// Adds parent tables and foreign key relations to the table's DataSet for every base
		/// column that is not yet bound to a relation; the DataTable must belong to a DataSet.
		/// </summary>
		public override void ApplyTableSchema(DataTable dataTable, bool inDesignMode, Belbetix.SmartDBForms.DataSource.SmartDataSourceView view)
		{
			// Maps each physical column's ColumnKey to its DataColumn, so the other columns of a
			// composite key can be found in this result set.
			IDictionary columnToFieldScheme = SchemaUtilities.DbHelper.GetPhysicalColumns(dataTable);
			DataSet dataset = dataTable.DataSet;

			foreach(DataColumn dataColumn in dataTable.Columns)
			{
				FieldSchema fieldSchema = SchemaUtilities.DbHelper.TryGetFieldSchema(dataColumn);
				string columnTableName = fieldSchema.BaseTableName;
				string columnSchemaName = fieldSchema.BaseSchemaName;
				string columnName = fieldSchema.BaseColumnName;

				// Columns without a base column name, and columns that already have an FK
				// relation, are skipped.
				if (!string.IsNullOrEmpty(columnName) && fieldSchema.FKDataRelation == null)
				{
					DataTable foreignKeys = null;
					try
					{
						// A DbException here returns from the whole method, so the remaining
						// columns of this table get no relations either.
						foreignKeys = GetForeignKessForTable(columnTableName, columnSchemaName);
					}
					catch (DbException)
					{
						// embraced in try catch - the system table used might be protected
						// on some servers and access is not allowed
						return;
					}

					if (foreignKeys.Rows.Count > 0)
					{
						// Only the first foreign key found for this column is used if the column
						// belongs to more than one.
						DataRow[] columnKeyRows = foreignKeys.Select("FKCOLUMN_NAME='" + SchemaUtilities.DbHelper.EscapeSqlLiteral(columnName) + "'");
						if (columnKeyRows.Length > 0)
						{
							string foreignKeyName = (string)columnKeyRows[0]["FK_NAME"];
							string parentTableName = (string)columnKeyRows[0]["PKTABLE_NAME"];
							string parentSchemaName = (string)columnKeyRows[0]["PKTABLE_OWNER"];
							string parentTableRealName = QuoteQualifiedName(parentTableName, parentSchemaName);

							// All rows with the same constraint name are the column pairs of one
							// key, e.g. a two-column key gives two rows, and the arrays below are
							// sized to match.
							DataRow[] keyPairRows = foreignKeys.Select("FK_NAME='" + SchemaUtilities.DbHelper.EscapeSqlLiteral(foreignKeyName) + "'");

							DataColumn[] parentColumns = new DataColumn[keyPairRows.Length];
							DataColumn[] childColumns = new DataColumn[keyPairRows.Length];
							bool foundKeys = true;

							for (int i=0; i<keyPairRows.Length; i++)
							{
								string fkColumn = (string)keyPairRows[i]["FKCOLUMN_NAME"];
								DataColumn childColumn = null;

								// A culture-invariant, case-sensitive comparison; a match reuses
								// the current column without a map lookup.
								if (columnName.Equals(fkColumn, StringComparison.InvariantCulture))
								{
									childColumn = dataColumn;
								}
								else
								{
									// Other key columns must also be in this result set under the
									// same table and schema; if any is missing the relation is
									// skipped.
									ColumnKey columnKey = new ColumnKey(fkColumn, columnTableName, columnSchemaName);
									childColumn = (DataColumn) columnToFieldScheme[columnKey];
								}

								if (childColumn != null)
								{
									childColumns[i] = childColumn;
								}
								else
								{
									foundKeys = false;
									break;
								}
							}

							if (foundKeys)
							{
								// Parent tables are registered under their quoted qualified name,
								// so a later column pointing to the same parent reuses that table.
								DataTable parentTable = dataset.Tables[parentTableRealName];

								if (parentTable == null)
								{
									// Table-level extended properties of the parent supply its row
									// caption, description and ordering expressions.
									DataTable tableInfo = GetFunctionExtPropsForTable(parentTableName, parentSchemaName);

									// query table's extended properties
									string rowCaptionExpression          = SchemaUtilities.DbHelper.GetExtendedPropertyValue(tableInfo, parentTableName, SchemaUtilities.DbHelper.RowCaptionExpressionKey, "TABLE");
									string rowCaptionExpressionResId     = SchemaUtilities.DbHelper.GetExtendedPropertyValue(tableInfo, parentTableName, SchemaUtilities.DbHelper.RowCaptionExpressionResIdKey, "TABLE");
									string rowDescriptionExpression      = SchemaUtilities.DbHelper.GetExtendedPropertyValue(tableInfo, parentTableName, SchemaUtilities.DbHelper.RowDescriptionExpressionKey, "TABLE");
									string rowDescriptionExpressionResId = SchemaUtilities.DbHelper.GetExtendedPropertyValue(tableInfo, parentTableName, SchemaUtilities.DbHelper.RowDescriptionExpressionResIdKey, "TABLE");
									string orderBy                       = SchemaUtilities.DbHelper.GetExtendedPropertyValue(tableInfo, parentTableName, SchemaUtilities.DbHelper.OrderByKey, "TABLE");
									string orderByResId                  = SchemaUtilities.DbHelper.GetExtendedPropertyValue(tableInfo, parentTableName, SchemaUtilities.DbHelper.OrderByResIdKey, "TABLE");

									try
									{
										// A DbException here skips only this column; the loop goes
										// on with the next one.
										parentTable = BuildParentTable(parentTableName, parentSchemaName, parentTableRealName, rowCaptionExpression, rowDescriptionExpression, orderBy, rowCaptionExpressionResId, rowDescriptionExpressionResId, orderByResId, inDesignMode, view);
									}
									catch (DbException)
									{
										// embraced in try catch - the system table used might be protected
										// on some servers and access is not allowed
										continue;
									}
						
									// Setting the name to the lookup key used above is what lets
									// later columns find this table.
									parentTable.TableName = parentTableRealName;
									dataset.Tables.Add(parentTable);
								}

								bool foundParentKeys = true;

								// Each PKCOLUMN_NAME must be a column of the parent table; one
								// missing name drops the relation.
								for (int i=0; i<keyPairRows.Length; i++)
								{
									string parentKeyColumnName = (string)keyPairRows[i]["PKCOLUMN_NAME"];
									DataColumn parentKeyColumn = parentTable.Columns[parentKeyColumnName];
									if (parentKeyColumn == null)
									{
										foundParentKeys = false;
										break;
									}
									parentColumns[i] = parentKeyColumn;
								}

								if (foundParentKeys)
								{
									// Constraint-level properties are queried for each relation
									// and are not cached.
									DataTable extendedProperties = GetFunctionExtProps(columnTableName, columnSchemaName, foreignKeyName);
									string caption                    = SchemaUtilities.DbHelper.GetExtendedPropertyValue(extendedProperties, foreignKeyName, SchemaUtilities.DbHelper.CaptionKey, "CONSTRAINT");
									string captionResId               = SchemaUtilities.DbHelper.GetExtendedPropertyValue(extendedProperties, foreignKeyName, SchemaUtilities.DbHelper.CaptionResIdKey, "CONSTRAINT");
									string description                = SchemaUtilities.DbHelper.GetExtendedPropertyValue(extendedProperties, foreignKeyName, SchemaUtilities.DbHelper.DescriptionKey, "CONSTRAINT");
									string descriptionResId           = SchemaUtilities.DbHelper.GetExtendedPropertyValue(extendedProperties, foreignKeyName, SchemaUtilities.DbHelper.DescriptionResIdKey, "CONSTRAINT");
									string nullValueCaption           = SchemaUtilities.DbHelper.GetExtendedPropertyValue(extendedProperties, foreignKeyName, SchemaUtilities.DbHelper.NullValueCaptionKey, "CONSTRAINT");
									string nullValueCaptionResId      = SchemaUtilities.DbHelper.GetExtendedPropertyValue(extendedProperties, foreignKeyName, SchemaUtilities.DbHelper.NullValueCaptionResIdKey, "CONSTRAINT");
									string nullValueDescription       = SchemaUtilities.DbHelper.GetExtendedPropertyValue(extendedProperties, foreignKeyName, SchemaUtilities.DbHelper.NullValueDescriptionKey, "CONSTRAINT");
									string nullValueDescriptionResId  = SchemaUtilities.DbHelper.GetExtendedPropertyValue(extendedProperties, foreignKeyName, SchemaUtilities.DbHelper.NullValueDescriptionResIdKey, "CONSTRAINT");

									AddForeignKeyRelation(dataset, foreignKeyName, columnSchemaName, parentColumns, childColumns, caption, captionResId, description, descriptionResId, nullValueCaption, nullValueDescription, nullValueCaptionResId, nullValueDescriptionResId, inDesignMode, view);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the extended properties defined on a column into the given property collection
		/// </summary>
		public override void ApplyTableProperties(string columnName, string tableName, string schemaName, PropertyCollection properties)
		{
			DataTable extendedProperties = GetTableFunctionTableSchema(tableName, schemaName);
			// Only rows for this column name with objtype COLUMN are taken from the cached
			// column-level result.
			DataRow[] propertyRows = extendedProperties.Select("objname='" + SchemaUtilities.DbHelper.EscapeSqlLiteral(columnName) + "' AND objtype='COLUMN'");

			foreach (DataRow propertyRow in propertyRows)
			{
				string propertyName = propertyRow["name"] as string;
				// The 'as string' cast leaves propertyValue null when the value is not a string.
				string propertyValue = propertyRow["value"] as string;

				// Rows with an empty name are skipped; a later row with the same name overwrites
				// an earlier one.
				if (!string.IsNullOrEmpty(propertyName))
				{
					properties[propertyName] = propertyValue;
				}
			}
		}

		/// <summary>
		/// checks if the schema is the default one
		/// </summary>
		public override bool IsSchemaQualified(string schemaName)
		{
			// True for a missing schema or for dbo, compared without regard to case.
			return string.IsNullOrEmpty(schemaName) || "dbo".Equals(schemaName, StringComparison.InvariantCultureIgnoreCase);
		}

		public override void ApplyFieldSchema(FieldSchema fieldSchema)
		{
			string tableName = fieldSchema.BaseTableName;
			string schemaName = fieldSchema.BaseSchemaName;

			// Fills in a schema only when the table is known and the schema is missing; a schema
			// that is already set is kept.
			if (!string.IsNullOrEmpty(tableName) && string.IsNullOrEmpty(schemaName))
			{
				string tableSchemaName = GetTableSchemaName(tableName);
				fieldSchema.SetBaseSchemaName(tableSchemaName);
			}
		}

		#region Attribute querying methods 

		/// <summary>
		/// Call function "fn_listextendedproperty" with parameter to get the extended properties defined in the database on a particular constraint
		/// </summary>
		private DataTable GetFunctionExtProps(string tableName, string schemaName, string constraintName)
		{
			// setup sql statment
			StringBuilder SQL = null;
			// From version 9 on, level 0 is given as 'schema'; earlier servers take 'user'.
			if (_serverVersion >= SQLSERVER_2005_VERSION)
				SQL = new StringBuilder("SELECT * FROM ::fn_listextendedproperty(\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tNULL, \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'schema', N'@SchemaName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'table', N'@TableName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'constraint', N'@ConstraintName')");
			else
				SQL = new StringBuilder("SELECT * FROM ::fn_listextendedproperty(\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tNULL, \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'user', N'@SchemaName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'table', N'@TableName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'constraint', N'@ConstraintName')");
			// The placeholders sit inside N'...' literals, so the escaped names become string
			// arguments of the function.
			SQL.Replace("@TableName", SchemaUtilities.DbHelper.EscapeSqlLiteral(tableName));
			SQL.Replace("@SchemaName", SchemaUtilities.DbHelper.EscapeSqlLiteral(schemaName));
			SQL.Replace("@ConstraintName", SchemaUtilities.DbHelper.EscapeSqlLiteral(constraintName));

			// execute query
			return SchemaUtilities.DbHelper.FillTableFromQuery(SQL.ToString(), connection, providerFactory);
		}

		/// <summary>
		/// Call function "fn_listextendedproperty" with parameters to retrieve the extended properties of the columns of a table
		/// </summary>
		private DataTable GetTableFunctionTableSchema(string tableName, string schemaName)
		{
			// The column part is null, so the key stands for the whole table and matches the key
			// used by the other caches.
			ColumnKey tableAndColumn = new ColumnKey(null, tableName, schemaName);
			DataTable table = (DataTable) _tableToFunctionFieldsSchema[tableAndColumn];
			if (table == null)
			{
				// setup sql statment
				StringBuilder SQL = null;
				// Giving 'column' with a null name returns the properties of every column of the
				// table in one query.
				if (_serverVersion >= SQLSERVER_2005_VERSION)
					SQL = new StringBuilder("SELECT * FROM ::fn_listextendedproperty(\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tNULL, \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'schema', N'@SchemaName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'table', N'@TableName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'column', null)");
				else
					SQL = new StringBuilder("SELECT * FROM ::fn_listextendedproperty(\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tNULL, \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'user', N'@SchemaName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'table', N'@TableName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'column', null)");

				SQL.Replace("@TableName", SchemaUtilities.DbHelper.EscapeSqlLiteral(tableName));
				SQL.Replace("@SchemaName", SchemaUtilities.DbHelper.EscapeSqlLiteral(schemaName));

				// execute query
				table = SchemaUtilities.DbHelper.FillTableFromQuery(SQL.ToString(), connection, providerFactory);
				// Add throws on a duplicate key, but it is only reached after a cache miss for
				// this key.
				_tableToFunctionFieldsSchema.Add(tableAndColumn, table);
			}

			return table;
		}

		/// <summary>
		/// Call function "fn_listextendedproperty" with parameters to retrieve the extended properties of a table
		/// </summary>
		private DataTable GetFunctionExtPropsForTable(string tableName, string schemaName)
		{
			ColumnKey tableAndColumn = new ColumnKey(null, tableName, schemaName);
			DataTable table = (DataTable) _tableToFunctionTableSchema[tableAndColumn];
			if (table == null)
			{
				// setup sql statment
				StringBuilder SQL = null;
				// NULL for the level 2 type and name returns properties set on the table itself
				// rather than on its columns.
				if (_serverVersion >= SQLSERVER_2005_VERSION)
					SQL = new StringBuilder("SELECT * FROM ::fn_listextendedproperty(\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tNULL, \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'schema', N'@SchemaName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'table', N'@TableName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tNULL, NULL)");
				else
					SQL = new StringBuilder("SELECT * FROM ::fn_listextendedproperty(\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tNULL, \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'user', N'@SchemaName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'table', N'@TableName', \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tNULL, NULL)");
				SQL.Replace("@TableName", SchemaUtilities.DbHelper.EscapeSqlLiteral(tableName));
				SQL.Replace("@SchemaName", SchemaUtilities.DbHelper.EscapeSqlLiteral(schemaName));

				// execute query
				table = SchemaUtilities.DbHelper.FillTableFromQuery(SQL.ToString(), connection, providerFactory);
				_tableToFunctionTableSchema.Add(tableAndColumn, table);
			}
			return table;
		}

		/// <summary>
		/// Call stored procedure "sp_fkeys" with parameters to retrieve foreign key info for a table
		/// </summary>
		private DataTable GetForeignKessForTable(String tableName, String schemaName)
		{
			ColumnKey tableAndColumn = new ColumnKey(null, tableName, schemaName);
			DataTable table = (DataTable) _tableToFunctionForeignKeySchema[tableAndColumn];
			if (table == null)
			{
				// setup sql statment
				StringBuilder SQL = null;
				// With no schema, the call passes no @fktable_owner argument and gives only the
				// table name.
				if (string.IsNullOrEmpty(schemaName))
				{
					SQL = new StringBuilder("EXEC sp_fkeys @fktable_name=N'@TableName'");
					SQL.Replace("@TableName", SchemaUtilities.DbHelper.EscapeSqlLiteral(tableName));
				}
				else
				{
					SQL = new StringBuilder("EXEC sp_fkeys @fktable_name=N'@TableName' , @fktable_owner=N'@SchemaName'");
					SQL.Replace("@TableName", SchemaUtilities.DbHelper.EscapeSqlLiteral(tableName));
					SQL.Replace("@SchemaName", SchemaUtilities.DbHelper.EscapeSqlLiteral(schemaName));
				}

				// execute query
				table = SchemaUtilities.DbHelper.FillTableFromQuery(SQL.ToString(), connection, providerFactory);
				// The whole sp_fkeys result is cached; ApplyTableSchema filters it by column and
				// constraint name.
				_tableToFunctionForeignKeySchema.Add(tableAndColumn, table);
			}

			return table;
		}

		#endregion


		#region Utility methods

		/// <summary>
		/// Looks up the schema that owns a table, caches it by table name, and returns an empty
		/// string when it cannot be found.
		/// </summary>
		private string GetTableSchemaName(string tableName)
		{
			if (string.IsNullOrEmpty(tableName))
				return string.Empty;

			string schemaName = (string) _tableNameToSchemaName[tableName];

			if (schemaName == null)
			{
				schemaName = string.Empty;
				StringBuilder SQL = null;

				// object_id resolves the name as given, so a bare name is resolved in the
				// connection's context.
				if (_serverVersion >= SQLSERVER_2005_VERSION)
					SQL = new StringBuilder("\r\n\t\t\t\tSELECT schema_name(schema_id)\r\n\t\t\t\tFROM sys.all_objects\r\n\t\t\t\twhere object_id = object_id( '@BaseTableName' )");
				else
					SQL = new StringBuilder("\r\n\t\t\t\tSELECT USER_NAME(uid)\r\n\t\t\t\tFROM sysobjects\r\n\t\t\t\twhere id = object_id( '@BaseTableName' )");

				SQL.Replace("@BaseTableName", SchemaUtilities.DbHelper.EscapeSqlLiteral(tableName));

				DataTable table = null;
				// A DbException leaves table null, and the empty schema name is then cached.
				try
				{
					table = SchemaUtilities.DbHelper.FillTableFromQuery(SQL.ToString(), connection, providerFactory);
				}
				catch (DbException)
				{}

				if (table != null && table.Rows.Count > 0)
				{
					object val = table.Rows[0][0];
					// A result that is not a string, such as DBNull when object_id finds nothing,
					// leaves the name empty.
					if (val is string)
						schemaName = (string)val;
				}

				// Empty results are cached as well, so a table that cannot be resolved is not
				// queried again.
				_tableNameToSchemaName[tableName] = schemaName;
			}

			return schemaName;
		}

		#endregion
	}
}
