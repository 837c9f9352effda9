using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Globalization;
using System.Collections;
using System.Collections.Specialized;
using System.Resources;
using System.Web.Caching;
using ProviderSyntax;
using WebHelpers;
using SchemaUtilities;
using DataAccess;
using Metadata.Keys;
using DesignHelpers;

namespace Belbetix.SmartDBForms.DataSource
{
	/// <summary>
	/// View for the SmartDB data source control.
	/// </summary>
	public class SmartDataSourceView: DataSourceView, IStateManager
	{
		/// <summary>
		/// Owning data source control.
		/// </summary>
		SmartDataSource m_owner;

		/// <summary>
		/// HttpContext object for the current view.
		/// NOTE: Not saved in view state.
		/// </summary>
		HttpContext m_context;

		/// <summary>
		/// The owner dataview.
		/// </summary>
		SmartDBView m_OwnerSmartView;

		/// <summary>
		/// Names of the fields that make up the primary key for the
		/// data being returned by this view.
		/// </summary>
		internal NameItemCollection<ColumnItem> dataKeyNameItems;

		/// <summary>
		/// The SQL statement that the SelectCommand will execute.
		/// </summary>
		string m_selectCommand;

		/// <summary>
		/// A list of Parameter objects that make up the parameter collection
		/// passed to the data reader created by SelectCommand.
		/// </summary>
		ParameterCollection m_selectParameters;

		/// <summary>
		/// The SQL statement that the UpdateCommand will execute.
		/// </summary>
		string m_updateCommand;

		/// <summary>
		/// A list of Parameter objects that make up parameter collection
		/// passed to the data reader created by UpdateCommand.
		/// </summary>
		ParameterCollection m_updateParameters;

		/// <summary>
		/// The SQL statement that the InsertCommand will execute.
		/// </summary>
		string m_insertCommand;

		/// <summary>
		/// A list of Parameter objects that make up the parameter collection
		/// passed to the data reader created by InsertCommand.
		/// </summary>
		ParameterCollection m_insertParameters;

		/// <summary>
		/// The SQL statement that the DeleteCommand will execute.
		/// </summary>
		string m_deleteCommand;

		/// <summary>
		/// A list of Parameter objects that make up parameter collection
		/// passed to the data reader created by DeleteCommand.
		/// </summary>
		ParameterCollection m_deleteParameters;
		
		/// <summary>
		/// Expression string to apply to the rows retrieved through SelectCommand before returning the data view.
		/// </summary>
		string m_filterExpression;

		/// <summary>
		/// Parameters used to extract item values for the FilterExpression
		/// </summary>
		ParameterCollection m_filterParameters;
		
		/// <summary>
		/// Indicates whether the Select command is to be canceled if at
		/// least one of its parameters cannot be resolved (or is just
		/// missing).
		/// </summary>
		bool m_cancelSelect = true;

		/// <summary>
		/// Indicates whether the datasource should automatically
		/// extract FK relations from DBMS' metadata.
		/// </summary>
		bool m_extractFKRelations = true;
		
		/// <summary>
		/// Value indicating the conflict detection method used when
		/// updating or deleting the data.
		/// </summary>
		ConflictOptions m_conflictDetection;
		
		/// <summary>
		/// String that specifies how old values passed to Update and
		/// Delete methods are normally expected to be parameterized.
		/// For example, the format "Orig_{0}" indicates that a named
		/// parameter @Orig_LastName is expected to be used for referring
		/// the the old value of the LastName column for a row.
		/// </summary>
		string m_oldValuesParameterFormatString;

		/// <summary>
		/// Indicates whether parameter changes should not raise
		/// the DataSourceViewChanged event.
		/// </summary>
		internal bool suppressViewChanged;

		/// <summary>
		/// Indicates whether the view is tracking view state changes.
		/// </summary>
		bool isTrackingViewState;


		#region Constructor

		/// <summary>
		/// Returns a new SmartDataSourceView object, initialized to the passed-in
		/// control owner and view name.
		/// </summary>
		/// <param name="owner">
		/// The SmartDataSource control that owns this view.
		/// </param>
		/// <param name="name">
		/// The name of the view. This is a key that maps to a value
		/// in the SmartDataSourceViews collection in the SmartDataSource
		/// control.
		/// </param>
		/// <param name="context">
		/// The Http context.
		/// </param>
		internal SmartDataSourceView(
			SmartDataSource owner,
			string name,
			HttpContext context)
			: base(owner, name)
		{
			m_owner = owner;
			// The context is kept for parameter evaluation and for Cache and Session access; it is
			// not persisted.
			m_context = context;
		}

		#endregion


		#region Update, Insert, Delete

		/// <summary>
		/// Deletes data using the DeleteCommand.
		/// </summary>
		/// <param name="keys">
		/// An IDictionary of name-value pairs of the fields 
		/// used to identify the data record to delete.
		/// </param>
		/// <param name="oldValues">
		/// An IDictionary of name-value pairs specifying the row as it
		/// exists before an update. This parameter can be used with
		/// ConflictDetection.CompareAllValues to implement an optimistic
		/// concurrency model for DBMSs that support before and after
		/// row state information.
		/// </param>
		protected override int ExecuteDelete(
			IDictionary keys, IDictionary oldValues)
		{
			// check if we can delete
			if (!this.CanDelete)
			{
				throw new NotSupportedException(
					"Delete operation is not supported for this SmartDataSource:" + m_owner.ID +
					". DeleteCommand is empty");
			}

			// check not null
			if (string.IsNullOrEmpty(this.m_owner.ConnectionString))
			{
				throw new InvalidOperationException(
					"The Connection string for SmartDataSource " + 
					this.m_owner.ID + " is empty");
			}

			// create a connection and data reader
			DbConnection connection = m_owner.CreateConnection2();
			string oldValuesFormat = OldValuesParameterFormatString;
			DbCommand command = m_owner.GetProviderFactory().CreateCommand();
			command.Connection = connection;
			command.CommandText = DeleteCommand;

			
			// Prepare and substitute the parameters
			Exception error = null;
			PrepareAndSubstituteCommandParameters(command, DeleteParameters, null, false, out error);
			if (error != null)
			{
				// Parameter evaluation failures are reported through Deleted with 0 rows. The
				// method reaches return 0 only when a handler marks the exception handled.
				OnDeletedEvent(command, 0, error);
				return 0;
			}
			SubstituteValueParameters(
				command,
				DeleteParameters,
				keys,
				null,
				oldValuesFormat);

			// With CompareAllValues the old values are required. An empty dictionary throws before
			// Deleting is raised and before the connection opens.
			if (ConflictDetection == ConflictOptions.CompareAllValues)
			{
				if (oldValues == null || oldValues.Count == 0)
				{
					throw new InvalidOperationException(
						"SmartDataSource with ID = " + m_owner.ID + 
						": trying to delete with ConflictDetection=CompareAllValues but the old values dictionary is empty");
				}
				SubstituteValueParameters(
					command,
					DeleteParameters,
					oldValues,
					null,
					oldValuesFormat); 
			}

			// raise the event
			SmartDataSourceCommandEventArgs eventArgs = new SmartDataSourceCommandEventArgs(
				command);
			// Handlers may change the command. Cancelling returns 0 without opening the connection
			// or raising Deleted.
			OnDeleting(eventArgs);

			// if cancelled...
			if (eventArgs.Cancel)
			{
				return 0;
			}

			// Execute the command
			Exception exception = null;
			int rowsAffected = PerformFormCommand(command, out exception);

			// Deleted is raised on success and on failure. An unhandled error is rethrown from
			// OnDeletedEvent, so rowsAffected is returned only on success or after a handled
			// error.
			OnDeletedEvent(command, rowsAffected, exception);
            return rowsAffected;
		}

		/// <summary>
		/// Raises Deleted and rethrows error unless a handler set ExceptionHandled.
		/// </summary>
		private void OnDeletedEvent(DbCommand command, int rowsAffected, Exception error)
		{
			SmartDataSourceStatusEventArgs eventArgs =
							new SmartDataSourceStatusEventArgs(
								command,
								rowsAffected,
								error);
			OnDeleted(eventArgs);
			// Rethrow connection errors if the exception is not handled
			if (error != null && !eventArgs.ExceptionHandled)
			{
				throw error;
			}
		}

		/// <summary>
		/// Reads data using the SelectCommand.
		/// </summary>
		/// <param name="arguments">
		/// The arguments to use when selecting data. Can be null (Empty).
		/// </param>
		/// <returns>
		/// A DataView object with data.
		/// </returns>
		protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
		{
			// Select data
			return ExecuteDBSelect(arguments);
		}

		/// <summary>
		/// Updates data using the UpdateCommand.
		/// </summary>
		/// <param name="keys">
		/// An IDictionary of name-value pairs of the fields
		/// used to identify the data record to update.
		/// </param>
		/// <param name="values">
		/// An IDictionary of name-value pairs of the new data to set in 
		/// the specified fields (columns) in the data record.
		/// </param>
		/// <param name="oldValues">
		/// An IDictionary of name-value pairs specifying the row as it
		/// exists before an update. This parameter can be used with
		/// ConflictDetection.CompareAllValues to implement an optimistic
		/// concurrency model for DBMSs that support before and after
		/// row state information.
		/// </param>
		protected override int ExecuteUpdate(
			IDictionary keys, IDictionary values, IDictionary oldValues)
		{
			// check if we can update
			if (!this.CanUpdate)
			{
				throw new NotSupportedException(
					"Update operation is not supported for this SmartDataSource:" + m_owner.ID +
					". UpdateCommand is empty");
			}

			// check not null
			if (string.IsNullOrEmpty(this.m_owner.ConnectionString))
			{
				throw new InvalidOperationException(
					"The Connection string for SmartDataSource " + 
					this.m_owner.ID + " is empty");
			}

			// create a connection and data reader
			DbConnection connection = m_owner.CreateConnection2();
			string oldValuesFormat = OldValuesParameterFormatString;
			DbCommand command = m_owner.GetProviderFactory().CreateCommand();
			command.Connection = connection;
			command.CommandText = UpdateCommand;

			// Prepare and substitute the parameters
			Exception error = null;
			PrepareAndSubstituteCommandParameters(command, UpdateParameters, null, false, out error);
			if (error != null)
			{
				OnUpdatedEvent(command, 0, error);
				return 0;
			}
			// New values are substituted without a name format, so column X fills the parameter
			// named by the provider marker followed by X.
			SubstituteValueParameters(
				command,
				UpdateParameters,
				values,
				null,
				null);
			// Keys go through the old-values format. With the default format, the key LastName
			// fills the parameter original_LastName (behind the provider marker), not LastName.
			SubstituteValueParameters(
				command,
				UpdateParameters,
				keys,
				null,
				oldValuesFormat);
			// Same rule as for delete: with CompareAllValues, missing old values throw before
			// Updating is raised.
			if (ConflictDetection == ConflictOptions.CompareAllValues)
			{
				if (oldValues == null || oldValues.Count == 0)
				{
					throw new InvalidOperationException(
						"SmartDataSource with ID = " + m_owner.ID + 
						": trying to update with ConflictDetection=CompareAllValues but the passed-in old values dictionary is empty");
				}
				// Old values are substituted after the keys and under the same name format. When a
				// column appears in both dictionaries, the old value is the one that reaches the
				// command.
				SubstituteValueParameters(
					command,
					UpdateParameters,
					oldValues,
					null,
					oldValuesFormat);
			}

			// raise the event
			SmartDataSourceCommandEventArgs eventArgs = new SmartDataSourceCommandEventArgs(
				command);
			// Cancelling returns 0 without opening the connection or raising Updated.
			OnUpdating(eventArgs);

			// if cancelled...
			if (eventArgs.Cancel)
			{
				return 0;
			}

			// Execute the command
			Exception exception = null;
			int rowsAffected = PerformFormCommand(command, out exception);
			OnUpdatedEvent(command, rowsAffected, exception);
			return rowsAffected;
		}

		private void OnUpdatedEvent(DbCommand command, int rowsAffected, Exception error)
		{
			SmartDataSourceStatusEventArgs eventArgs =
				new SmartDataSourceStatusEventArgs(
					command,
					rowsAffected,
					error);
			OnUpdated(eventArgs);

			// Rethrow connection errors if the exception is not handled
			if (error != null && !eventArgs.ExceptionHandled)
			{
				throw error;
			}
		}

		/// <summary>
		/// Inserts data using the InsertCommand.
		/// </summary>
		/// <param name="values">
		/// An IDictionary of name-value pairs of the new data to 
		/// insert as a values in the specified fields (columns) in 
		/// the data record.
		/// </param>
		protected override int ExecuteInsert(IDictionary values)
		{
			// check if we can insert
			if (!this.CanInsert)
			{
				throw new NotSupportedException(
					"Insert operation is not supported for this SmartDataSource:" + m_owner.ID +
					". InsertCommand is empty");
			}

			// check not null
			if (string.IsNullOrEmpty(this.m_owner.ConnectionString))
			{
				throw new InvalidOperationException(
					"The Connection string for " + 
					this.m_owner.ID + " is empty");
			}

			// create a connection and data reader
			DbConnection connection = m_owner.CreateConnection2();
			DbCommand command = m_owner.GetProviderFactory().CreateCommand();
			command.Connection = connection;
			command.CommandText = InsertCommand;

			// Prepare and substitute the parameters
			Exception error = null;
			PrepareAndSubstituteCommandParameters(command, InsertParameters, null, false, out error);
			if (error != null)
			{
				OnsertedEvent(command, 0, error);
				return 0;
			}
			SubstituteValueParameters(
				command,
				InsertParameters,
				values,
				null,
				null);

			// raise the event
            SmartDataSourceCommandEventArgs eventArgs = new SmartDataSourceCommandEventArgs(
                command);
            // Cancelling returns 0 without opening the connection or raising Inserted.
            OnInserting(eventArgs);

			// if cancelled...
			if (eventArgs.Cancel)
			{
				return 0;
			}

			// Execute the command
			Exception exception = null;
			int rowsAffected = PerformFormCommand(command, out exception);
			OnsertedEvent(command, rowsAffected, exception);
			return rowsAffected;
		}

		private void OnsertedEvent(DbCommand command, int rowsAffected, Exception error)
		{
			SmartDataSourceStatusEventArgs eventArgs =
				new SmartDataSourceStatusEventArgs(
					command,
					rowsAffected,
					error);
			OnInserted(eventArgs);

			// Rethrow connection errors if the exception is not handled
			if ((error != null) && (!eventArgs.ExceptionHandled))
			{
				throw error;
			}
		}
		/// <summary>
		/// Returns a DataView object that represents data from a SQL
		/// database. The view is retrieved using the SelectCommand
		/// property.
		/// </summary>
		/// <param name="arguments">
		/// A DataSourceSelectArguments object to be passed to
		/// in the Select method.
		/// The arguments determine sorting and paging behavior of
		/// the returned data.
		/// </param>
		/// <returns>
		/// A DataView object that represents the data specified by the SelectCommand property.
		/// </returns>
		public DataView Select(DataSourceSelectArguments arguments)
		{
			return ExecuteDBSelect(arguments);
		}

        /// <summary>
        /// Tget eh DataSouce view to a callback function as specified
        /// by View generated by the data source view.
        /// </summary>
        public override void Select(DataSourceSelectArguments arguments, DataSourceViewSelectCallback callback)
        {
            try
            {
                // The owning SmartDBView is remembered only for the length of this call. It is
                // cleared in finally, so a later Select(arguments) never routes errors to a stale
                // view. base.Select runs ExecuteSelect synchronously and then invokes the
                // callback.
                m_OwnerSmartView = null;
                if ((callback != null) && (callback.Target is SmartDBView))
                {
                    m_OwnerSmartView = (SmartDBView)callback.Target;
                }
                base.Select(arguments, callback);
            }
            finally
            {
                m_OwnerSmartView = null;
            }
        }

		/// <summary>
		/// Selects the data (from the cache when enabled), then applies
		/// the sort and filter expressions.
		/// </summary>
		private DataView ExecuteDBSelect(DataSourceSelectArguments arguments)
		{
			// An empty SelectCommand yields null before the connection string is checked.
			if (string.IsNullOrEmpty(SelectCommand))
			{
				return null;
			}

			// check not null
			if (string.IsNullOrEmpty(this.m_owner.ConnectionString))
			{
				throw new InvalidOperationException(
					"The Connection string for " + 
					this.m_owner.ID + " is empty");
			}

			// Requests for paging or a total row count throw here, because CanPage and
			// CanRetrieveTotalRowCount are always false.
			AddSupportedCapabilities(arguments);

			bool useCache = IsCachingEnabled();
			DataTable table = null;
			if (useCache)
			{
				// The whole result is cached under the range 0 to -1. Sort and filter are applied
				// afterwards on a new DataView, so the cached table is shared across calls and
				// never sorted or filtered itself.
				table = LoadDataFromCache(0, -1);
			}
			if (table == null)
			{
				table = ExecuteSelectCommand(arguments);
				// A null table, from a cancelled or failed select, is never cached.
				if (table != null && useCache)
				{
					SaveDataToCache(0, -1, table, null);
				}
			}
			if (table == null)
			{
				return null;
			}

			// raise the filtering event
			IOrderedDictionary filterValues = FilterParameters.GetValues(m_context, m_owner);
			// Filter values are evaluated on every call, even for cached data. The same dictionary
			// given to Filtering is the one used to build the row filter.
			SmartDataSourceFilteringEventArgs filteringArgs = new SmartDataSourceFilteringEventArgs(filterValues);
			OnFiltering(filteringArgs);
			// Cancelling Filtering returns null, not the unfiltered data.
			if (filteringArgs.Cancel)
			{
				return null;
			}

			return CreateFilteredDataView(table, arguments.SortExpression, FilterExpression, filterValues);
		}

		/// <summary>
		/// Reads the schema of the select command into the passed-in table
		/// and builds the field schemas and FK relations.
		/// </summary>
		internal void LoadSchema(DataTable table, DbConnection connection, DbCommand command, DbProviderFactory factory, bool designTime)
		{
			DatabaseDialect dialect = DatabaseDialect.Create(connection, factory);
			DataTable schemaTable = null;
			// Requires an open connection. The command runs once here with SchemaOnly and KeyInfo
			// to read column metadata. The reader is disposed before FillSchema runs the command
			// again on the same connection.
			using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
			{
				schemaTable = reader.GetSchemaTable();
			}
			// The schema table is stored on the table even when it is null.
			table.ExtendedProperties[DbHelper.SchemaTableKey] = schemaTable;

			DbDataAdapter adapter = factory.CreateDataAdapter();
			adapter.SelectCommand = command;
			adapter.FillSchema(table, SchemaType.Source);
			// Without a schema table, the column schema from FillSchema is kept, but no field
			// schemas or FK relations are built.
			if (schemaTable == null)
			{
				return;
			}
			FieldSchema.RegisterProvider(schemaTable, connection);
			BuildFieldSchemas(table, schemaTable, dialect, designTime);
			if (ExtractFKRelations)
			{
				dialect.ApplyTableSchema(table, designTime, this);
			}
		}

		/// <summary>
		/// Executes the SelectCommand and returns the filled data table.
		/// </summary>
		private DataTable ExecuteSelectCommand(DataSourceSelectArguments arguments)
		{
			DataTable result = null;
			int rowCount = 0;
			DbConnection connection = m_owner.CreateConnection2();
			DbCommand command = m_owner.GetProviderFactory().CreateCommand();
			command.Connection = connection;
			command.CommandText = SelectCommand;

			// Prepare and substitute the parameters
			Exception error = null;
			PrepareAndSubstituteCommandParameters(command, SelectParameters, null, true, out error);
			if (error != null)
			{
				OnSelectedEvent(command, 0, error);
				return result;
			}

			bool cancelOnNull = CancelSelectOnNullParameter;
			foreach (DbParameter parameter in command.Parameters)
			{
				// When CancelSelectOnNullParameter is set, a null input value cancels the whole
				// select. This returns before Selecting and Selected are raised and before
				// anything is cached. Otherwise the value becomes DBNull.
				if (parameter != null && parameter.Value == null)
				{
					if (cancelOnNull &&
						(parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput))
					{
						return null;
					}
					parameter.Value = DBNull.Value;
				}
			}

			// raise the event
			SmartDataSourceSelectingEventArgs eventArgs = new SmartDataSourceSelectingEventArgs(command, arguments);
			OnSelecting(eventArgs);

			// if cancelled...
			if (eventArgs.Cancel)
			{
				return null;
			}

			Exception exception = null;
			try
			{
				// The connection is opened before AdjustParameterTypes, which reads
				// Connection.DataSource, and before LoadSchema, which executes the command on this
				// connection.
				connection.Open();
				AdjustParameterTypes(command);
				DbDataAdapter adapter = m_owner.GetProviderFactory().CreateDataAdapter();
				adapter.SelectCommand = command;
				DataSet dataSet = new DataSet();
				// Constraints are switched off so the keys and constraints that FillSchema adds to
				// the table are not enforced while Fill loads the rows.
				dataSet.EnforceConstraints = false;
				DataTable table = dataSet.Tables.Add(AboutBoxHelper.ResultTableName);
				// The schema is loaded into the table before Fill, so field schemas, captions and
				// FK data are in place when the rows arrive.
				LoadSchema(table, connection, command, m_owner.GetProviderFactory(), false);
				rowCount = adapter.Fill(table);
				result = table;
			}
			catch (Exception ex)
			{
				// Any failure is stored and reported through the Selected event after the
				// connection is closed; result stays null in that case.
				exception = ex;
			}
			finally
			{
				connection.Close();
			}

			OnSelectedEvent(command, rowCount, exception);
			return result;
		}

		private void OnSelectedEvent(DbCommand command, int rowsAffected, Exception error)
		{
			SmartDataSourceStatusEventArgs eventArgs =
				new SmartDataSourceStatusEventArgs(
					command,
					rowsAffected,
					error);
			OnSelected(eventArgs);

			// Rethrow errors if the exception is not handled
			if (error != null && !eventArgs.ExceptionHandled)
			{
				// When a SmartDBView started the select through the callback overload, that view
				// gets a chance to handle the error before it is rethrown.
				if (m_OwnerSmartView == null || !m_OwnerSmartView.HandleSelectException(error))
				{
					throw error;
				}
			}
		}

		/// <summary>
		/// Declares the capabilities of this view to the select arguments.
		/// </summary>
		private void AddSupportedCapabilities(DataSourceSelectArguments arguments)
		{
			if (CanPage)
			{
				arguments.AddSupportedCapabilities(DataSourceCapabilities.Page);
			}
			if (CanRetrieveTotalRowCount)
			{
				arguments.AddSupportedCapabilities(DataSourceCapabilities.RetrieveTotalRowCount);
			}
			if (CanSort)
			{
				arguments.AddSupportedCapabilities(DataSourceCapabilities.Sort);
			}
			arguments.RaiseUnsupportedCapabilitiesError(this);
		}

		/// <summary>
		/// Builds the field schema of every column of the table, sets
		/// key flags and captions and raises the ColumnInfo event.
		/// </summary>
		private void BuildFieldSchemas(DataTable table, DataTable schemaTable, DatabaseDialect dialect, bool designTime)
		{
			Hashtable physicalColumns = new Hashtable(table.Columns.Count);
			StringCollection keyNames = Owner.CreateColumnNameCollection();

			foreach (DataColumn column in table.Columns)
			{
				DataRow schemaRow = DbHelper.FindSchemaRowByColumn(column, schemaTable);
				FieldSchema fieldSchema = new FieldSchema(column, schemaRow);
				dialect.ApplyFieldSchema(fieldSchema);
				// With no key names, SetIsKey is never called.
				if (keyNames != null)
				{
					// Each matched key name is removed. A second column with the same name is
					// therefore not flagged as a key, and any names left at the end have no
					// column.
					if (keyNames.Contains(column.ColumnName))
					{
						fieldSchema.SetIsKey(true);
						keyNames.Remove(column.ColumnName);
					}
					else
					{
						fieldSchema.SetIsKey(false);
					}
				}
				DbHelper.SetFieldSchema(fieldSchema, column);

				string columnName = fieldSchema.ColumnName;
				string baseColumnName = fieldSchema.BaseColumnName;
				string baseTableName = fieldSchema.BaseTableName;
				string baseSchemaName = fieldSchema.BaseSchemaName;
				string caption = null;
				string captionResId = null;
				string description = null;
				string descriptionResId = null;

				// At design time the dialect lookups are skipped and the anonymous resource keys
				// below are used.
				if (dialect != null && !string.IsNullOrEmpty(baseColumnName) && !string.IsNullOrEmpty(baseTableName) && !designTime)
				{
					DatabaseDialect.ResolvedNames names = dialect.GetReferenceNames(baseColumnName, baseTableName, baseSchemaName);
					caption = names.Caption;
					if (string.IsNullOrEmpty(caption))
					{
						caption = fieldSchema.ColumnName;
					}
					description = names.Description;
					if (string.IsNullOrEmpty(names.CaptionResId))
					{
						// Fallback resource key: table Orders and column CustomerID give
						// "Orders.CustomerID" plus CaptionSuffix, and then PrefixSchema applies
						// the base schema name.
						names.CaptionResId = baseTableName + "." + baseColumnName + DbHelper.CaptionSuffix;
						dialect.PrefixSchema(baseSchemaName, ref names.CaptionResId);
					}
					if (string.IsNullOrEmpty(names.DescriptionResId))
					{
						names.DescriptionResId = baseTableName + "." + baseColumnName + DbHelper.DescriptionSuffix;
						dialect.PrefixSchema(baseSchemaName, ref names.DescriptionResId);
					}
					captionResId = names.CaptionResId;
					descriptionResId = names.DescriptionResId;
				}
				else
				{
					caption = fieldSchema.ColumnName;
					description = string.Empty;
					captionResId = DbHelper.AnonymousPrefix + fieldSchema.ColumnName + DbHelper.CaptionSuffix;
					descriptionResId = DbHelper.AnonymousPrefix + fieldSchema.ColumnName + DbHelper.DescriptionSuffix;
				}

				// Table properties are applied at design time as well.
				if (dialect != null && !string.IsNullOrEmpty(baseColumnName) && !string.IsNullOrEmpty(baseTableName))
				{
					dialect.ApplyTableProperties(baseColumnName, baseTableName, baseSchemaName, fieldSchema.ExtendedProperties);
				}

				// raise the event
				SmartDataSourceColumnInfoEventArgs eventArgs = new SmartDataSourceColumnInfoEventArgs(
					columnName, baseColumnName, baseTableName, baseSchemaName,
					caption, description, captionResId, descriptionResId);
				// ColumnInfo is not raised at design time, but the values are always read back
				// from the event args, so a handler's changes win when it is raised.
				if (!designTime)
				{
					OnColumnInfo(eventArgs);
				}
				fieldSchema.SetCaptionOverride(eventArgs.Caption);
				fieldSchema.SetCaptionKey(eventArgs.CaptionResID);
				fieldSchema.SetDescriptionOverride(eventArgs.Description);
				fieldSchema.SetLocalizedDescriptionKeyInternalUseOnly(eventArgs.DescriptionResID);

				if (!string.IsNullOrEmpty(baseColumnName))
				{
					ColumnKey key = new ColumnKey(baseColumnName, baseTableName, baseSchemaName);
					// The first column mapped to a base column, table and schema wins. Later
					// duplicates, such as the same column selected twice, are not recorded.
					if (!physicalColumns.ContainsKey(key))
					{
						physicalColumns.Add(key, column);
					}
				}
				// This is called on every iteration with the same Hashtable, so the table ends up
				// referencing the complete map.
				DbHelper.SetPhysicalColumns(table, physicalColumns);
			}

			// Leftover names are reported together in one HttpException, for example "Id, Code".
			if (keyNames != null && keyNames.Count > 0)
			{
				StringBuilder invalidNames = new StringBuilder();
				foreach (string keyName in keyNames)
				{
					if (invalidNames.Length > 0)
					{
						invalidNames.Append(", ");
					}
					invalidNames.Append(keyName);
				}
				throw new HttpException(Owner.ID +
					": The DataKeyNames property contains the following invalid column names - " + invalidNames);
			}
		}

		/// <summary>
		/// Creates a DataView on the table with the sort and filter expressions applied.
		/// </summary>
		private DataView CreateFilteredDataView(DataTable table, string sortExpression, string filterExpression, IOrderedDictionary filterValues)
		{
			DataView view = new DataView(table);
			if (!string.IsNullOrEmpty(sortExpression))
			{
				view.Sort = sortExpression;
			}
			if (!string.IsNullOrEmpty(filterExpression))
			{
				// The array is filled in the order of filterValues, so placeholder {0} takes the
				// first filter parameter, {1} the second, and so on.
				object[] values = new object[FilterParameters.Count];
				bool hasNullValue = false;
				int index = 0;
				foreach (DictionaryEntry entry in filterValues)
				{
					// A single null filter value stops the loop, and then no RowFilter is set at
					// all, so the view returns every row rather than none.
					if (entry.Value == null)
					{
						hasNullValue = true;
						break;
					}
					string text = entry.Value as string;
					if (text != null)
					{
						// Single quotes are doubled because the value is pasted into a DataView
						// RowFilter string literal. With FilterExpression "Name = '{0}'" and the
						// value O'Brien, the filter becomes "Name = 'O''Brien'". Only string
						// values are escaped; other values are formatted as they are.
						values[index] = text.Replace("'", "''");
					}
					else
					{
						values[index] = entry.Value;
					}
					index++;
				}
				if (!hasNullValue)
				{
					// The invariant culture fixes number formatting, so a double 1.5 becomes "1.5"
					// whatever the culture of the request.
					filterExpression = string.Format(CultureInfo.InvariantCulture, filterExpression, values);
					view.RowFilter = filterExpression;
				}
			}
			return view;
		}

		/// <summary>
		/// Creates the provider parameters of the command from the passed-in
		/// parameter collection, skipping the excluded ones.
		/// </summary>
		private void PrepareAndSubstituteCommandParameters(DbCommand command, ParameterCollection parameters, IDictionary exclusionList, bool isSelect, out Exception error)
		{
			error = null;
			string parameterPrefix = ParameterSyntax.GetParameterMarker(m_owner.ProviderName);
			// Exclusions match parameter names case-insensitively.
			ListDictionary excluded = new ListDictionary(StringComparer.InvariantCultureIgnoreCase);
			if (exclusionList != null)
			{
				foreach (DictionaryEntry entry in exclusionList)
				{
					excluded.Add(entry.Key, entry.Value);
				}
			}

			IOrderedDictionary values = null;
			try
			{
				values = parameters.GetValues(m_context, m_owner);
			}
			catch (Exception ex)
			{
				// A failure while evaluating parameter values is handed back through error. The
				// callers then raise their Deleted, Updated, Inserted or Selected event with zero
				// rows, and that event rethrows it unless it is handled.
				error = ex;
				return;
			}

			for (int i = 0; i < parameters.Count; i++)
			{
				Parameter parameter = parameters[i];
				if (!excluded.Contains(parameter.Name))
				{
					// Values are read by position, so this relies on GetValues returning them in
					// the same order as the collection. Each provider parameter is named by the
					// provider marker followed by the Parameter name.
					DbParameter dbParameter = DbHelper.CreateDbParameter(
						m_owner.GetProviderFactory(), parameterPrefix + parameter.Name, values[i], parameter);
					if (isSelect)
					{
						DbHelper.FixOleDbParameter(dbParameter);
					}
					command.Parameters.Add(dbParameter);
				}
			}
		}

		/// <summary>
		/// Sets the values of the command parameters from the passed-in
		/// dictionary, converting them to the declared parameter types.
		/// </summary>
		private void SubstituteValueParameters(DbCommand command, ParameterCollection parameters, IDictionary values, IDictionary exclusionList, string nameFormat)
		{
			if (values == null)
			{
				return;
			}

			ListDictionary excluded = null;
			if (exclusionList != null)
			{
				excluded = new ListDictionary(StringComparer.InvariantCultureIgnoreCase);
				foreach (DictionaryEntry entry in exclusionList)
				{
					excluded.Add(entry.Key, entry.Value);
				}
			}

			string parameterPrefix = ParameterSyntax.GetParameterMarker(m_owner.ProviderName);
			foreach (DictionaryEntry entry in values)
			{
				string key = (string)entry.Key;
				if (excluded == null || !excluded.Contains(key))
				{
					// The dictionary key is run through WebHelper.ToIdentifier before formatting,
					// and the result is the name looked up in the ParameterCollection.
					string name = WebHelper.ToIdentifier(key);
					if (nameFormat != null)
					{
						name = string.Format(CultureInfo.InvariantCulture, nameFormat, name);
					}
					object value = entry.Value;
					Parameter parameter = parameters[name];
					if (parameter != null)
					{
						TypeCode type = parameter.Type;
						// A declared DBNull type, or an empty string with ConvertEmptyStringToNull
						// set, always sends DBNull whatever the incoming value.
						if (type == TypeCode.DBNull ||
							(parameter.ConvertEmptyStringToNull && value is string && string.IsNullOrEmpty((string)value)))
						{
							value = DBNull.Value;
						}
						else if (value != null && value != DBNull.Value && type != TypeCode.Object &&
							type != TypeCode.Empty && Convert.GetTypeCode(value) != type)
						{
							// If the conversion throws InvalidCastException or FormatException,
							// the raw value is kept and passed to the provider unchanged.
							try
							{
								// TimeSpan does not implement IConvertible, so Convert.ChangeType
								// cannot turn it into a string; ToString is used instead.
								if (value is TimeSpan && type == TypeCode.String)
								{
									value = value.ToString();
								}
								else
								{
									// The current culture drives parsing, so the string "1,5"
									// converts to a different number depending on the request
									// culture.
									value = Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
								}
							}
							catch (InvalidCastException)
							{
							}
							catch (FormatException)
							{
							}
						}
					}
					name = parameterPrefix + name;
					// Only parameters already created from the ParameterCollection receive values.
					// Dictionary entries with no matching command parameter are ignored, and so
					// are null values, which leave the prepared value in place.
					if (command.Parameters.Contains(name) && value != null)
					{
						DbParameter dbParameter = command.Parameters[name];
						dbParameter.Value = value;
					}
				}
			}
		}

		/// <summary>
		/// Executes a non-query command and invalidates the cache
		/// when rows were affected.
		/// </summary>
		private int PerformFormCommand(DbCommand command, out Exception error)
		{
			int rowsAffected = 0;
			error = null;
			try
			{
				command.Connection.Open();
				AdjustParameterTypes(command);
				rowsAffected = command.ExecuteNonQuery();
				// Bound controls are notified and the cache is dropped only when rows changed. A
				// statement that affects 0 rows leaves cached data in place.
				if (rowsAffected > 0)
				{
					OnDataSourceViewChanged(EventArgs.Empty);
					if (IsCachingEnabled())
					{
						InvalidateCacheEntry();
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are returned through error rather than thrown, so the caller can raise
				// its completion event first.
				error = ex;
			}
			finally
			{
				command.Connection.Close();
			}
			return rowsAffected;
		}

		/// <summary>
		/// Replaces missing input values with DBNull and derives the
		/// DbType of untyped parameters from their values.
		/// </summary>
		private void AdjustParameterTypes(DbCommand command)
		{
			// Matches only an OdbcCommand whose connection reports the data source exactly
			// "ACCESS" (ordinal, case-sensitive).
			bool isAccessOdbc = command is OdbcCommand &&
				command.Connection != null &&
				command.Connection.DataSource == "ACCESS";

			foreach (DbParameter parameter in command.Parameters)
			{
				if (parameter != null &&
					(parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput))
				{
					// This runs after the Selecting, Updating, Inserting or Deleting handlers,
					// which may have set values back to null.
					if (parameter.Value == null)
					{
						parameter.Value = DBNull.Value;
					}
					// A DbType of Binary is treated as unset, and the type is derived from the
					// actual value. Guid maps to Guid and TimeSpan to Time, byte[] and DBNull stay
					// Binary, and anything else goes through DbHelper.ToDbType.
					if (parameter.DbType == DbType.Binary)
					{
						object value = parameter.Value;
						if (value is Guid)
						{
							parameter.DbType = DbType.Guid;
						}
						else if (value is byte[])
						{
							parameter.DbType = DbType.Binary;
						}
						else if (value is TimeSpan)
						{
							parameter.DbType = DbType.Time;
						}
						else if (value is DBNull)
						{
							parameter.DbType = DbType.Binary;
						}
						else
						{
							TypeCode typeCode = Type.GetTypeCode(value.GetType());
							parameter.DbType = DbHelper.ToDbType(typeCode);
						}
					}
					// For that connection, Decimal parameters are sent as OdbcType.Numeric and
					// String parameters as OdbcType.Text.
					if (isAccessOdbc)
					{
						if (parameter.DbType == DbType.Decimal)
						{
							((OdbcParameter)parameter).OdbcType = OdbcType.Numeric;
						}
						else if (parameter.DbType == DbType.String)
						{
							((OdbcParameter)parameter).OdbcType = OdbcType.Text;
						}
					}
				}
			}
		}
		#endregion

		#region Caching

		private bool IsCachingEnabled()
		{
			return m_owner.EnableCaching && m_context.Cache != null;
		}

		private void InvalidateCacheEntry()
		{
			// Only the master key built from the current select parameter values is removed.
			// Entries stored under other parameter values stay until they expire.
			string key = CreateMasterCacheKey();
			m_context.Cache.Remove(key);
		}

		private DataTable LoadDataFromCache(int startRowIndex, int maximumRows)
		{
			string key = CreateCacheKey(startRowIndex, maximumRows);
			return LoadTableFromCache(key);
		}

		private DataTable LoadTableFromCache(string key)
		{
			return (DataTable)GetCacheItem(key);
		}

		private object GetCacheItem(string key)
		{
			return m_context.Cache.Get(key);
		}

		private string CreateCacheKey(int startRowIndex, int maximumRows)
		{
			StringBuilder key = CreateRawCacheKey();
			// The row range is appended as "start:max". The select always passes 0 and -1, giving
			// a key that ends in "0:-1".
			key.Append(startRowIndex.ToString(CultureInfo.InvariantCulture));
			key.Append(':');
			key.Append(maximumRows.ToString(CultureInfo.InvariantCulture));
			return key.ToString();
		}

		/// <summary>
		/// The master key is the raw key without the row range. Every data entry depends on it, so
		/// removing it evicts the matching data entry.
		/// </summary>
		private string CreateMasterCacheKey()
		{
			return CreateRawCacheKey().ToString();
		}

		private StringBuilder CreateRawCacheKey()
		{
			// Every cache key starts with the session ID, so cached tables are private to one
			// session. Session state must be available on the context.
			StringBuilder key = new StringBuilder(m_context.Session.SessionID + ">SmartDataSource");
			int typeHash = this.GetType().GetHashCode();
			key.Append(typeHash.ToString(CultureInfo.InvariantCulture));
			key.Append(':');
			key.Append(m_owner.CacheDuration.ToString(CultureInfo.InvariantCulture));
			key.Append(':');
			key.Append(m_owner.CacheExpirationPolicy.ToString());
			key.Append(':');
			key.Append(m_owner.ConnectionString);
			key.Append(':');
			key.Append(m_owner.ExtractFKRelations.ToString(CultureInfo.InvariantCulture));
			key.Append(':');
			key.Append(m_owner.SelectCommand);
			key.Append(':');
			StringCollection keyNames = Owner.CreateColumnNameCollection();
			if (keyNames != null)
			{
				foreach (string keyName in keyNames)
				{
					key.Append(keyName);
					key.Append(",");
				}
			}
			// The current select parameter values are part of the key, so each distinct set of
			// values is cached separately, for example with a tail such as
			// "?CustomerID=5&Region=(null)&".
			if (SelectParameters.Count > 0)
			{
				key.Append('?');
				IDictionary values = SelectParameters.GetValues(m_context, m_owner);
				foreach (DictionaryEntry entry in values)
				{
					key.Append(entry.Key.ToString());
					key.Append('=');
					if (entry.Value == null)
					{
						key.Append("(null)");
					}
					else if (entry.Value == DBNull.Value)
					{
						key.Append("(dbnull)");
					}
					else
					{
						key.Append(entry.Value.ToString());
					}
					key.Append('&');
				}
			}
			return key;
		}

		private void SaveDataToCache(int startRowIndex, int maximumRows, DataTable data, CacheDependency dependency)
		{
			SaveToCache(startRowIndex, maximumRows, data, dependency);
		}

		private void SaveToCache(int startRowIndex, int maximumRows, object data, CacheDependency dependency)
		{
			string key = CreateCacheKey(startRowIndex, maximumRows);
			string masterKey = CreateMasterCacheKey();
			// Cache.Add leaves an existing entry untouched, so the placeholder is added once per
			// master key and keeps its first expiration.
			if (GetCacheItem(masterKey) == null)
			{
				InsertCacheItem(masterKey, new object(), dependency);
			}
			// The data entry depends on the master key, which is how InvalidateCacheEntry drops
			// it.
			CacheDependency masterDependency = new CacheDependency(null, new string[] { masterKey });
			InsertCacheItem(key, data, masterDependency);

			// keep the session ID stable so the cache keys remain valid
			if (Owner != null && Owner.Page != null && Owner.Page.Session != null)
			{
				// Until something is stored in the session, ASP.NET can issue a new SessionID on
				// every request, and every key built from it would then miss.
				Owner.Page.Session["sdbf_keepSessionID"] = string.Empty;
			}
		}

		private void InsertCacheItem(string key, object value, CacheDependency dependency)
		{
			DateTime absoluteExpiration = DateTime.MaxValue;
			TimeSpan slidingExpiration = TimeSpan.Zero;
			int duration = m_owner.CacheDuration;
			switch (m_owner.CacheExpirationPolicy)
			{
				case DataSourceCacheExpiry.Absolute:
					// A duration of 0 means no limit in practice, since int.MaxValue seconds is
					// about 68 years. With a duration of 60, the entry expires 60 seconds after
					// insertion (UTC).
					absoluteExpiration = DateTime.UtcNow.AddSeconds(duration == 0 ? int.MaxValue : duration);
					break;
				case DataSourceCacheExpiry.Sliding:
					// A sliding duration of 0 yields TimeSpan.Zero, which is
					// Cache.NoSlidingExpiration, so the entry never expires by time.
					// absoluteExpiration stays DateTime.MaxValue (Cache.NoAbsoluteExpiration),
					// because the cache accepts only one of the two.
					slidingExpiration = TimeSpan.FromSeconds(duration);
					break;
			}

			AggregateCacheDependency aggregateDependency = new AggregateCacheDependency();
			string keyDependency = m_owner.CacheKeyDependency;
			if (!string.IsNullOrEmpty(keyDependency))
			{
				// Removing the item named by CacheKeyDependency from the cache evicts every entry
				// inserted here.
				aggregateDependency.Add(new CacheDependency[] { new CacheDependency(null, new string[] { keyDependency }) });
			}
			if (dependency != null)
			{
				aggregateDependency.Add(new CacheDependency[] { dependency });
			}
			m_context.Cache.Add(key, value, aggregateDependency, absoluteExpiration, slidingExpiration, CacheItemPriority.Normal, null);
		}
		#endregion

		#region Capabilities

		/// <summary>
		/// Overrides DataSourceView.CanPage. 
		/// Enables the DataGrid to support data retrieval through paging.
		/// </summary>
		public override bool CanPage
		{
			// With CanPage false, AddSupportedCapabilities makes a paging request throw.
			get { return false;}
		}

		/// <summary>
		/// Overrides DataSourceView.CanRetrieveTotalRowCount
		/// Enables the DataGrid to support paging by allowing it 
		/// to retrieve the total row count separately from the data.
		/// </summary>
		public override bool CanRetrieveTotalRowCount
		{
			get { return false;}
		}

		/// <summary>
		/// Returns a value indicating whether the DataSourceView
		/// object supports deleting of data. A value of true
		/// indicates that the DataSourceView object supports deleting;
		/// A value of false indicates that the DataSourceView object
		/// does not support deleting.
		/// </summary>
		public override bool CanDelete
		{
			get { return DeleteCommand.Length != 0;}
		}

		/// <summary>
		/// Returns a value indicating whether the DataSourceView
		/// object supports inserting of data. A value of true
		/// indicates that the DataSourceView object supports inserting;
		/// a value of false indicates that the DataSourceView object
		/// does not support inserting.
		/// </summary>
		public override bool CanInsert
		{
			get { return InsertCommand.Length != 0;}
		}

		/// <summary>
		/// Returns a value indicating whether the DataSourceView
		/// object supports sorting. A value of true indicates that the
		/// DataSourceView object supports sorting; a value of false indicates
		/// that the DataSourceView object does not support sorting.
		/// </summary>
		public override bool CanSort
		{
			// Sorting is done in memory through DataView.Sort.
			get { return true;}
		}

		/// <summary>
		/// Returns a value indicating whether the DataSourceView
		/// object supports updating of data. A value of true
		/// indicates that the DataSourceView object supports updating;
		/// a value of false indicates that the DataSourceView object
		/// does not support updating.
		/// </summary>
		public override bool CanUpdate
		{
			get { return UpdateCommand.Length != 0;}
		}
		#endregion

		#region Public Methods and Properties

		/// <summary>
		/// Updates data to the back-end data store using the UpdateCommand.
		/// </summary>
		/// <param name="keys">An IDictionary of name-value pairs of the fields used to identify the data record to update.</param>
		/// <param name="values">An IDictionary of name-value pairs of the data to update.</param>
		/// <param name="oldValues">An IDictionary of name-value pairs specifying the row as it
		/// exists before an update. This parameter can be used with
		/// ConflictDetection.CompareAllValues to implement an optimistic
		/// concurrency model for DBMSs that support before and after
		/// row state information.</param>
		/// <returns>A Int32 value indicating that number of rows affected by the update command.
		/// </returns>
		public int Update(IDictionary keys, IDictionary values, IDictionary oldValues)
		{
			return ExecuteUpdate(keys, values, oldValues);
		}

		/// <summary>
		/// Inserts data into the back-end data store using the InsertCommand.
		/// </summary>
		/// <param name="values">An IDictionary of name-value pairs of the data to insert. </param>
		/// <returns>A Int32 value indicating that number of rows affected by the insert command.
		/// </returns>
		public int Insert(IDictionary values)
		{
			return ExecuteInsert(values);
		}

		/// <summary>
		/// Deletes data from the back-end data store using the DeleteCommand.
		/// </summary>
		/// <param name="keys">An IDictionary of name-value pairs of the fields used to identify the data record to delete.</param>
		/// <param name="oldValues">An IDictionary of name-value pairs specifying the row as it
		/// exists before an update. This parameter can be used with
		/// ConflictDetection.CompareAllValues to implement an optimistic
		/// concurrency model for DBMSs that support before and after
		/// row state information.</param>
		/// <returns>A Int32 value indicating that number of rows affected by the delete command</returns>
		public int Delete(IDictionary keys, IDictionary oldValues)
		{
			return ExecuteDelete(keys, oldValues);
		}

		/// <summary>
		/// DataKeyNames typed to specific datatype.
		/// </summary>
		public NameItemCollection<ColumnItem> DataKeyNames
		{
			get
			{
				if (dataKeyNameItems == null)
				{
					dataKeyNameItems = new NameItemCollection<ColumnItem>(true, true);
					// Changes to the key names raise DataSourceViewChanged like parameter changes
					// do, unless suppressed.
					dataKeyNameItems.Changed += new EventHandler(NotifyParametersChanged);
				}
				return dataKeyNameItems;
			}
		}

		/// <summary>
		/// The search criteria for refreshing the data on which this
		/// view is based.
		/// </summary>
		public string SelectCommand
		{
			get
			{
				if (m_selectCommand == null)
					return String.Empty;
				else
					return m_selectCommand;
			}
			set
			{
				if (value == null)
					value = String.Empty;
				// DataSourceViewChanged is raised only when the text differs; null is stored as
				// empty.
				if (SelectCommand != value)
				{
					m_selectCommand = value;
					OnDataSourceViewChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// A collection of User-defined variables passed into the SelectCommand.
		/// </summary>
		public ParameterCollection SelectParameters
		{
			get
			{
				if (m_selectParameters == null)
				{
					m_selectParameters = new ParameterCollection();
					m_selectParameters.ParametersChanged +=
						new EventHandler(NotifyParametersChanged);
					// A collection created after tracking has started must track immediately, or
					// its changes would be missing from view state.
					if (isTrackingViewState)
					{
						((IStateManager)m_selectParameters).TrackViewState();
					}
				}
				return m_selectParameters;
			}
		}

		/// <summary>
		/// The search criteria for updating data in the back-end data store.
		/// </summary>
		public string UpdateCommand
		{
			get
			{
				if (m_updateCommand == null)
					return String.Empty;
				else
					return m_updateCommand;
			}
			set
			{
				// Unlike SelectCommand, setting this raises no change event. CanUpdate reads the
				// getter, which maps null to empty.
				m_updateCommand = value;
			}
		}

		/// <summary>
		/// A collection of User-define variables passed into the UpdateCommand.
		/// </summary>
		public ParameterCollection UpdateParameters
		{
			get
			{
				if (m_updateParameters == null)
				{
					// Not hooked to ParametersChanged and not part of view state; only select and
					// filter parameters are.
					m_updateParameters = new ParameterCollection();
				}
				return m_updateParameters;
			}
		}

		/// <summary>
		/// The search criteria for inserting data into the back-end data store.
		/// </summary>
		public string InsertCommand
		{
			get
			{
				if (m_insertCommand == null)
					return String.Empty;
				else
					return m_insertCommand;
			}
			set
			{
				m_insertCommand = value;
			}
		}

		/// <summary>
		/// A collection of User-define variables passed into the InsertCommand.
		/// </summary>
		public ParameterCollection InsertParameters 
		{
			get
			{
				if (m_insertParameters == null)
				{
					m_insertParameters = new ParameterCollection();
				}
				return m_insertParameters;
			}
		}

		/// <summary>
		/// The search criteria for deleting data from the back-end data store.
		/// </summary>
		public string DeleteCommand
		{
			get
			{
				if (m_deleteCommand == null)
					return String.Empty;
				else
					return m_deleteCommand;
			}
			set
			{
				m_deleteCommand = value;
			}
		}

		/// <summary>
		/// A collection of User-define variables passed into the DeleteCommand.
		/// </summary>
		public ParameterCollection DeleteParameters
		{
			get
			{
				if (m_deleteParameters == null)
				{
					m_deleteParameters = new ParameterCollection();
				}
				return m_deleteParameters;
			}
		}

		/// <summary>
		/// Expression string to apply to the rows retrieved through SelectCommand
		/// before returning the DataView.
		/// </summary>
		public string FilterExpression
		{
			get
			{
				if (m_filterExpression == null)
					return String.Empty;
				else
					return m_filterExpression;
			}
			set
			{
				if (FilterExpression != value)
				{
					m_filterExpression = value;
					OnDataSourceViewChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// A collection of User-define variables passed into the filter expression.
		/// </summary>
		public ParameterCollection FilterParameters
		{
			get
			{
				if (m_filterParameters == null)
				{
					m_filterParameters = new ParameterCollection();
					m_filterParameters.ParametersChanged +=
						new EventHandler(NotifyParametersChanged);
					if (isTrackingViewState)
					{
						((IStateManager)m_filterParameters).TrackViewState();
					}
				}
				return m_filterParameters;
			}
		}

		/// <summary>
		/// Indicates whether the Select command is to be canceled if at
		/// least one of its parameters cannot be resolved (or is just
		/// missing).
		/// </summary>
		public bool CancelSelectOnNullParameter
		{
			get
			{
				return m_cancelSelect;
			}
			set
			{
				if (CancelSelectOnNullParameter != value)
				{
					m_cancelSelect = value;
					OnDataSourceViewChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Indicates whether the datasource should automatically
		/// extract FK relations from DBMS's metadata.
		/// </summary>
		public bool ExtractFKRelations
		{
			get
			{
				return m_extractFKRelations;
			}
			set
			{
				if (ExtractFKRelations != value)
				{
					m_extractFKRelations = value;
					OnDataSourceViewChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Value indicating conflict detection method used when
		/// updating or deleting data.
		/// </summary>
		public ConflictOptions ConflictDetection
		{
			get
			{
				return m_conflictDetection;
			}
			set
			{
				m_conflictDetection = value;
			}
		}

		/// <summary>
		/// String that specifies how old values passed to Update and
		/// Delete methods are normally expected to be parameterized.
		/// For example, the format "Orig_{0}" indicates that a named
		/// parameter @Orig_LastName is expected to be used for referring
		/// the the old value of the LastName column for a row.
		/// </summary>
		public string OldValuesParameterFormatString
		{
			get
			{
				if (m_oldValuesParameterFormatString == null)
				{
					// With the default format, key ProductID maps to the parameter
					// original_ProductID.
					return "original_{0}";
				}
				else
				{
					return m_oldValuesParameterFormatString;
				}
			}
			set
			{
				m_oldValuesParameterFormatString = value;
			}
		}

		/// <summary>
		/// Gets a reference to the data source object to which this view belongs.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public SmartDataSource Owner
		{
			get
			{
				return m_owner;
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Occurs when ExtractFKRelations is true
		/// and a parent table is recognized.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceParentTableInfoEventHandler ParentTableInfo;

		/// <summary>
		/// Raises the ParentTableInfo event. <seealso cref="ParentTableInfo"/>
		/// </summary>
		protected internal virtual void OnParentTableInfo(SmartDataSourceParentTableInfoEventArgs e)
		{
			if (ParentTableInfo != null)
			{
				ParentTableInfo(this, e);
			}
		}

		/// <summary>
		/// Occurs when ExtractFKRelations is true
		/// and a FK column is recognized.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceFKInfoEventHandler FKInfo;

		/// <summary>
		/// Raises the FKInfo event. <seealso cref="FKInfo"/>
		/// </summary>
		protected internal virtual void OnFKInfo(SmartDataSourceFKInfoEventArgs e)
		{
			if (FKInfo != null)
			{
				FKInfo(this, e);
			}
		}

		/// <summary>
		/// Occurs after a new DataTable has been built, allowing web page
		/// developer to set custom caption/description for a column.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceColumnInfoEventHandler ColumnInfo;

		/// <summary>
		/// Raises the ColumnInfo event. <seealso cref="ColumnInfo"/>
		/// </summary>
		protected virtual void OnColumnInfo(SmartDataSourceColumnInfoEventArgs e)
		{
			if (ColumnInfo != null)
			{
				ColumnInfo(this, e);
			}
		}

		/// <summary>
		/// Occurs before a select operation. Allows web page developer to
		/// modify its behavior.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceFilteringEventHandler Filtering;

		/// <summary>
		/// Raises the Filtering event. <seealso cref="Filtering"/>
		/// </summary>
		protected virtual void OnFiltering(SmartDataSourceFilteringEventArgs e)
		{
			if (Filtering != null)
			{
				Filtering(this, e);
			}
		}

		/// <summary>
		/// Occurs in an asynchronous database operation,
		/// before the query for selecting data is sent to the DBMS.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceSelectingEventHandler Selecting;

		/// <summary>
		/// Raises the Selecting event. <seealso cref="Selecting"/>
		/// </summary>
		protected virtual void OnSelecting(SmartDataSourceSelectingEventArgs e)
		{
			if (Selecting != null)
			{
				Selecting(this, e);
			}
		}

		/// <summary>
		/// Occurs in an asynchronous database operation,
		/// when the data has been retrieved from the database.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceStatusEventHandler Selected;

		/// <summary>
		/// Raises the Selected event. <seealso cref="Selected"/>
		/// </summary>
		protected virtual void OnSelected(SmartDataSourceStatusEventArgs e)
		{
			if (Selected != null)
			{
				Selected(this, e);
			}
		}

		/// <summary>
		/// Occurs in an asynchronous database operation,
		/// before the update query is sent to the DBMS.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceCommandEventHandler Updating;

		/// <summary>
		/// Raises the Updating event. <seealso cref="Updating"/>
		/// </summary>
		protected virtual void OnUpdating(SmartDataSourceCommandEventArgs e)
		{
			if (Updating != null)
			{
				Updating(this, e);
			}
		}

		/// <summary>
		/// Occurs in an asynchronous database operation,
		/// when the update operation has been completed.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceStatusEventHandler Updated;

		/// <summary>
		/// Raises the Updated event. <seealso cref="Updated"/>
		/// </summary>
		protected virtual void OnUpdated(SmartDataSourceStatusEventArgs e)
		{
			if (Updated != null)
			{
				Updated(this, e);
			}
		}

		/// <summary>
		/// Occurs in an asynchronous database operation,
		/// before the insert query is sent to the DBMS.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceCommandEventHandler Inserting;

		/// <summary>
		/// Raises the Inserting event. <seealso cref="Inserting"/>
		/// </summary>
		protected virtual void OnInserting(SmartDataSourceCommandEventArgs e)
		{
			if (Inserting != null)
			{
				Inserting(this, e);
			}
		}

		/// <summary>
		/// Occurs in an asynchronous database operation,
		/// when the insert operation has been completed.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceStatusEventHandler Inserted;

		/// <summary>
		/// Raises the Inserted event. <seealso cref="Inserted"/>
		/// </summary>
		protected virtual void OnInserted(SmartDataSourceStatusEventArgs e)
		{
			if (Inserted != null)
			{
				Inserted(this, e);
			}
		}

		/// <summary>
		/// Occurs in an asynchronous database operation,
		/// before the delete query is sent to the DBMS.
		/// </summary>
		[Category("smartDBforms.NET events")]
        public event SmartDataSourceCommandEventHandler Deleting;

		/// <summary>
		/// Raises the Deleting event. <seealso cref="Deleting"/>
		/// </summary>
		protected virtual void OnDeleting(SmartDataSourceCommandEventArgs e)
		{
			if (Deleting != null)
			{
				Deleting(this, e);
			}
		}

		/// <summary>
		/// Occurs in an asynchronous database operation,
		/// when the delete operation has been completed.
		/// </summary>
		[Category("smartDBforms.NET events")]
		public event SmartDataSourceStatusEventHandler Deleted;

		/// <summary>
		/// Raises the Deleted event. <seealso cref="Deleted"/>
		/// </summary>
		protected virtual void OnDeleted(SmartDataSourceStatusEventArgs e)
		{
			if (Deleted != null)
			{
				Deleted(this, e);
			}
		}
		#endregion


		#region Methods
		/// <summary>
		/// Raises the DataSourceViewChanged event when parameters change,
		/// unless notifications are suppressed.
		/// </summary>
		void NotifyParametersChanged(object sender, EventArgs e)
		{
			if (suppressViewChanged == false)
				OnDataSourceViewChanged(e);
		}
		#endregion

        #region IStateManager Interface

        bool IStateManager.IsTrackingViewState
        {
            get { return isTrackingViewState; }
        }

        void IStateManager.LoadViewState(object state)
        {
            if (state == null)
            {
                return;
            }
            // First holds the select parameter state and Second the filter parameter state.
            // Loading goes through the properties, so the collections are created and hooked up
            // when needed.
            Pair pair = (Pair)state;
            if (pair.First != null)
            {
                ((IStateManager)SelectParameters).LoadViewState(pair.First);
            }
            if (pair.Second != null)
            {
                ((IStateManager)FilterParameters).LoadViewState(pair.Second);
            }
        }

        object IStateManager.SaveViewState()
        {
            // Returns null when neither collection was ever created, so nothing is written to view
            // state.
            if ((m_selectParameters == null) && (m_filterParameters == null))
            {
                return null;
            }

            Pair pair = new Pair();
            if (m_selectParameters != null)
            {
                pair.First = ((IStateManager)m_selectParameters).SaveViewState();
            }
            if (m_filterParameters != null)
            {
                pair.Second = ((IStateManager)m_filterParameters).SaveViewState();
            }
            return pair;
        }

        void IStateManager.TrackViewState()
        {
            isTrackingViewState = true;
            // Only collections that already exist start tracking here; ones created later start in
            // their getters.
            if (m_selectParameters != null)
            {
                ((IStateManager)m_selectParameters).TrackViewState();
            }
            if (m_filterParameters != null)
            {
                ((IStateManager)m_filterParameters).TrackViewState();
            }
        }
        #endregion
	}
}
