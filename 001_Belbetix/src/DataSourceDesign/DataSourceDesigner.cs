/*
 * Provides the design-time side of the SmartDataSource control: it edits the control's provider,
 * connection and command settings, extracts a result schema from the database, and adds smart-tag
 * actions that generate search panels. RefreshSchemaCore runs the select command through a
 * design-time connection, and StoreSchemaTable caches the resulting table in a field and in
 * DesignerState, together with a key built from connection string, provider, foreign-key flag and
 * select command. GetSchemaTable rebuilds that table from DesignerState when the field is empty,
 * and for sample data it returns nothing once the key no longer matches the current settings. The
 * nested QueryDataSourceView exposes the cached table as view schema and design-time data, and
 * QueryDesignerActionList routes smart-tag clicks back into the designer.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Data;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Windows.Forms.Design;
using Belbetix.SmartDBForms;
using Belbetix.SmartDBForms.DataSource;
using DataSourceRequests;
using DesignHelpers;
using ProviderSyntax;
using SchemaUtilities;
using SearchPanelDialogs;
using SmartDataSourceDesign;
using TypeConverters;
using WebHelpers;
using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;
#endregion

namespace DataSourceDesign
{
    /// <summary>
    /// 	Designer for the smart data source control.
    /// </summary>
    internal class DataSourceDesigner : System.Web.UI.Design.DataSourceDesigner
    {
        private const string ConfigureVerbName = "Configure";
        /// <summary>
        /// Created on first use by DefaultDesignerDataSourceView and then reused, so GetView and
        /// RefreshSchemaCore work with the same view instance.
        /// </summary>
        private QueryDataSourceView defaultView;
        /// <summary>
        /// Cached result table from the last schema extraction. StoreSchemaTable fills it, and
        /// GetSchemaTable restores it from DesignerState when it is null.
        /// </summary>
        private DataTable structureOnlyTable;
        /// <summary>
        /// Schema key that was current when the cached table was built. GetSchemaTable compares it
        /// with GetSchemaKey to decide whether the cache still matches the settings.
        /// </summary>
        private string structureOnlyTableKey;
        /// <summary>
        /// The three DesignerState keys hold the whole schema DataSet, the foreign-key schema table
        /// and the schema key. GetSchemaTable needs all three to rebuild the cache.
        /// </summary>
        private static readonly string ExtractStructureName = "StructureOnlyTable";
        private static readonly string ExtractStructureFKRelations = "StructureOnlyTable_SchemaTable";
        private static readonly string ExtractStructureHashCode = "StructureOnlyTable_HASHCODE";

        public DataSourceDesigner()
        {
        }

        /// <summary>
        /// Only one view exists, and GetView accepts exactly this name.
        /// </summary>
        public override string[] GetViewNames()
        {
            return new string[] {"DefaultView"};
        }

        public override DesignerDataSourceView GetView(string viewName)
        {
            // A null or empty name also selects the default view, and the match ignores case, so
            // "defaultview" works as well. Any other name yields null.
            if (String.IsNullOrEmpty(viewName) || viewName.Equals("DefaultView", StringComparison.OrdinalIgnoreCase))
            {
                return DefaultDesignerDataSourceView;
            }
            return null;
        }

        private QueryDataSourceView DefaultDesignerDataSourceView
        {
            get
            {
                if (defaultView == null)
                {
                    defaultView = new QueryDataSourceView(this, "DefaultView");
                }
                return defaultView;
            }
        }

        /// <summary>
        /// Both values must contain non-whitespace text. For example, a select command of "   "
        /// makes this false, and RefreshSchemaCore then shows an error instead of opening a
        /// connection.
        /// </summary>
        public override bool CanRefreshSchema
        {
            get
            {
                string connectionStr = ConnectionString;
                string command = SelectCommand;
                return (connectionStr != null &&
                        connectionStr.Trim().Length > 0) &&
                       (command != null &&
                        command.Trim().Length > 0);
            }
        }

        public override void RefreshSchema(bool silent)
        {
            // The public path passes notify = false, so every successful refresh raises
            // SchemaRefreshed, even when the schema did not change.
            RefreshSchemaCore(silent, false);
        }

        /// <summary>
        /// silent suppresses all error dialogs. notify makes SchemaRefreshed depend on whether the
        /// key and foreign-key information actually changed. Every failure path returns before
        /// StoreSchemaTable runs, so a failed refresh leaves the previous cache in place.
        /// </summary>
        private void RefreshSchemaCore(bool silent, bool notify)
        {
            // Always update the design-time data associated with
            // the assigned database command
            DbConnection connection = null;
            // The UI service may be missing, which is why each error display checks it for null
            // first.
            IUIService uiService = (IUIService) GetService(typeof (IUIService));
            try
            {
                if (!CanRefreshSchema)
                {
                    if (!silent)
                    {
                        if (uiService != null)
                        {
                            uiService.ShowError("Cannot extract schema. Connection string or select statement not specified");
                        }
                    }
                    return;
                }
                // The connection name is left empty because only the provider and connection
                // string are used to find or open the connection.
                DesignerDataConnection connectionInfo = new DesignerDataConnection(string.Empty, ProviderName, ConnectionString);
                // The data source's Site acts as the service provider. Without a site,
                // CreateDesignTimeConnection returns null and the refresh stops below.
                connection = CreateDesignTimeConnection(GetDataSource().Site, connectionInfo);
                if (connection == null)
                {
                    if (!silent)
                    {
                        if (uiService != null)
                        {
                            uiService.ShowError("Could not create DbConnection for connection string:" + ConnectionString);
                        }
                    }
                    return;
                }

                // An empty provider name resolves to the SqlClient factory, which matches the
                // default CreateDesignTimeConnection applies to the connection.
                DbProviderFactory factory = GetProviderFactory(ProviderName);

                DataSet dataset = new DataSet();
                // Constraint checking is turned off for this DataSet, and GetSchemaTable turns it
                // off again whenever it hands out the cached table.
                dataset.EnforceConstraints = false;
                // GetSchemaTable looks the result table up under this same name when it restores
                // it from DesignerState.
                DataTable schemaTable = dataset.Tables.Add(AboutBoxHelper.ResultTableName);

                DbCommand command = factory.CreateCommand();
                command.Connection = connection;
                command.CommandText = SelectCommand;
                // Each select parameter is added with the provider's marker prefixed and DBNull as
                // its value, so the command can run without real input. If the marker were "@", a
                // parameter named CustomerID would be added as @CustomerID.
                string prefix = ParameterSyntax.GetParameterMarker(ProviderName);
                ParameterCollection parameters = GetDataSource().SelectParameters;
                for (int i = 0; i < parameters.Count; i++)
                {
                    Parameter param = parameters[i];
                    DbParameter designParam = DbHelper.CreateDbParameter(factory, prefix + param.Name, DBNull.Value, param);
                    DbHelper.FixOleDbParameter(designParam);
                    command.Parameters.Add(designParam);
                }

                // The runtime default view fills schemaTable. Foreign-key schema information, if
                // any, ends up in the table's extended properties, where StoreSchemaTable reads
                // it.
                GetDataSource().GetDefaultView().LoadSchema(schemaTable, connection, command, factory, true);

                // get original schema as reference for equivalence
                IDataSourceViewSchema originalSchema = DefaultDesignerDataSourceView.GetSchema(false);

                // This must run after originalSchema is read. It replaces structureOnlyTable, so
                // reading the schema afterwards would compare the new table with itself.
                // GetSchema(false) skips the key check, so the original is the previous cache even
                // if the settings have changed since.
                StoreSchemaTable(schemaTable);
                
                // Only the Configure path passes notify = true.
                if (notify)
                {
                    // check whether key and fk info change after refreshing
                    IDataSourceViewSchema updatedSchema = DefaultDesignerDataSourceView.Schema;

                    if (!ViewSchemasEquivalent(originalSchema, updatedSchema))
                    {
                        OnSchemaRefreshed(EventArgs.Empty);
                    }
                }
                else
                {
                    OnSchemaRefreshed(EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Every exception is swallowed here. In silent mode the caller gets no sign that
                // the refresh failed.
                if (!silent)
                {
                    if (uiService != null)
                    {
                        uiService.ShowError(ex, "Could not get the schema. Connection string is '" + ConnectionString + "'\nEnsure that the ConnectionString and SelectCommand properties are valid.\n\n" + ex.Message);
                    }
                }
            }
            finally
            {
                // Runs on every exit once a connection exists, including the early returns and the
                // catch path.
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Stores the whole DataSet rather than just the table, so any foreign-key tables held in
        /// it are kept too. The key recorded here lets later GetSchemaTable calls detect that the
        /// settings have changed.
        /// </summary>
        private void StoreSchemaTable(DataTable schemaTable)
        {
            // schemaTable may contain FK tables
            DesignerState[ExtractStructureName] = schemaTable.DataSet;
            // store the FK table so that schema equivalency can compare it along with the table passed through ViewSchema.Schema param
            this.structureOnlyTable = schemaTable;
            // The foreign-key schema table is read from the result table's extended properties. If
            // it is absent this is null, and null is stored as is.
            DataTable fkTable = schemaTable.ExtendedProperties[DbHelper.SchemaTableKey] as DataTable;
            DesignerState[ExtractStructureFKRelations] = fkTable;
            // The same key goes into the field and into DesignerState, so a cache restored later
            // carries the key it was built under.
            structureOnlyTableKey = GetSchemaKey();
            DesignerState[ExtractStructureHashCode] = structureOnlyTableKey;
        }

        /// <summary>
        /// Builds the cache key. For example, connection "Data Source=x", an empty provider,
        /// ExtractFKRelations false and "SELECT * FROM T" give "Data
        /// Source=x/System.Data.SqlClient/False/SELECT * FROM T". An empty provider and an explicit
        /// SqlClient provider therefore give the same key.
        /// </summary>
        private string GetSchemaKey()
        {
            string providerKey = ProviderName;
            if (string.IsNullOrEmpty(providerKey))
            {
                providerKey = "System.Data.SqlClient";
            }
            return ConnectionString + "/" + providerKey + "/" + ExtractFKRelations.ToString(CultureInfo.InvariantCulture) + "/" + SelectCommand;
        }

        /// <summary>
        /// With useSampleData false, the cached table is returned whatever its key. With true, it
        /// is returned only while its key still matches the current settings.
        /// </summary>
        private DataTable GetSchemaTable(bool useSampleData)
        {
            string meta = GetSchemaKey();

            // Rebuilds the cache from DesignerState when the field is empty. The stored key is
            // adopted even if no DataSet was stored.
            if (this.structureOnlyTable == null)
            {
                object obj = DesignerState[ExtractStructureName];
                string key = DesignerState[ExtractStructureHashCode] as string;
                structureOnlyTableKey = key;
                DataSet data = obj as DataSet;
                if (data != null)
                {
                    // Expects the stored DataSet to contain the result table under the name
                    // RefreshSchemaCore gave it.
                    DataTable table = data.Tables[AboutBoxHelper.ResultTableName];
                    DataTable structure = DesignerState[ExtractStructureFKRelations] as DataTable;
                    // Attaches field schema information to each column again, using the column's
                    // matching row from the stored foreign-key schema table.
                    foreach (DataColumn column in table.Columns)
                    {
                        DataRow schemaRow = DbHelper.FindSchemaRowByColumn(column, structure);

                        FieldSchema fieldSchema = new FieldSchema(column, schemaRow, true);
                        DbHelper.SetFieldSchema(fieldSchema, column);
                    }
                    this.structureOnlyTable = table;
                }
            }

            // A table may have no DataSet, so the check guards that case before constraints are
            // switched off.
            if ((this.structureOnlyTable != null) &&
                (this.structureOnlyTable.DataSet != null))
            {
                this.structureOnlyTable.DataSet.EnforceConstraints = false;
            }

            // The comparison ignores case. Editing the select command after the last refresh
            // changes the key, so Schema and design-time data return null until the schema is
            // refreshed again.
            if (useSampleData &&
                !string.Equals(structureOnlyTableKey, meta, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return this.structureOnlyTable;
        }

        #region Configure designer UI

        /// <summary>
        /// Requires the component to be sited, and returns true only when the host supplies
        /// IDataEnvironment.
        /// </summary>
        public override bool CanConfigure
        {
            get
            {
                IDataEnvironment service = (IDataEnvironment) Component.Site.GetService(typeof (IDataEnvironment));
                return service != null;
            }
        }

        public override void Configure()
        {
            ShowConfigureWindow(null);
        }

        /// <summary>
        /// Data source events are suppressed while the wizard is open and resumed in finally,
        /// including after an early return or an exception. On OK, the change is announced so
        /// properties get serialized, the schema is refreshed with error dialogs and change
        /// detection on, and only then is DataSourceChanged raised, after the cache has been
        /// updated.
        /// </summary>
        private bool ShowConfigureWindow(object initialTab)
        {
            try
            {
                SuppressDataSourceEvents();

                IServiceProvider serviceProvider = Component.Site;
                IDataEnvironment dataEnvironment = (IDataEnvironment) serviceProvider.GetService(typeof (IDataEnvironment));
                if (dataEnvironment == null)
                {
                    return false;
                }
                ConfigWizardForm config = new ConfigWizardForm(serviceProvider, dataEnvironment, this);
                System.Windows.Forms.DialogResult result = AboutBoxHelper.ShowDialog(serviceProvider, config);
                // The form is disposed as soon as it closes; only the DialogResult is used after
                // that.
                config.Dispose();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    UINotifySmartDataSourceChanged();
                    RefreshSchemaCore(false, true);
                    OnDataSourceChanged(EventArgs.Empty);
                    return true;
                }
                return false;
            }
            finally
            {
                ResumeDataSourceEvents();
            }
        }

        /// <summary>
        /// Retargets ConnectionString, ProviderName, ExtractFKRelations and SelectCommand at this
        /// designer's own properties, so grid edits go through the designer setters and their
        /// change notifications. The other command and parameter properties keep their original
        /// component type and, like SelectCommand and SelectParameters, are hidden. Each looked-up
        /// property must be present in the dictionary.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // Retrieve the original PropertyDescriptor
            // and change to a new browsable attribute

            const string ConnectionStringPropName = "ConnectionString";

            PropertyDescriptor pd = (PropertyDescriptor) properties[ConnectionStringPropName];
            properties[ConnectionStringPropName] = TypeDescriptor.CreateProperty(GetType(), pd);

            const string ProviderNamePropName = "ProviderName";

            pd = (PropertyDescriptor) properties[ProviderNamePropName];
            properties[ProviderNamePropName] = TypeDescriptor.CreateProperty(GetType(), pd);

            const string ExtractForeignKeysPropName = "ExtractFKRelations";

            pd = (PropertyDescriptor) properties[ExtractForeignKeysPropName];
            properties[ExtractForeignKeysPropName] = TypeDescriptor.CreateProperty(GetType(), pd);

            const string SelectCommandPropName = "SelectCommand";
            pd = (PropertyDescriptor) properties[SelectCommandPropName];
            properties[SelectCommandPropName] = TypeDescriptor.CreateProperty(GetType(), pd, BrowsableAttribute.No);

            const string SelectParametersPropName = "SelectParameters";
            pd = (PropertyDescriptor) properties[SelectParametersPropName];
            properties[SelectParametersPropName] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, BrowsableAttribute.No);

            const string SelectQueryPropName = "SelectQuery";
            // The Query properties are new entries created from the designer type, so the editor,
            // converter and category attributes declared on them here apply.
            properties[SelectQueryPropName] = TypeDescriptor.CreateProperty(GetType(), SelectQueryPropName, typeof (TemplateValueHolder));

            const string UpdateCommandPropName = "UpdateCommand";
            pd = (PropertyDescriptor) properties[UpdateCommandPropName];
            properties[UpdateCommandPropName] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, BrowsableAttribute.No);

            const string UpdateParametersPropName = "UpdateParameters";
            pd = (PropertyDescriptor) properties[UpdateParametersPropName];
            properties[UpdateParametersPropName] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, BrowsableAttribute.No);

            const string UpdateQueryPropName = "UpdateQuery";
            properties[UpdateQueryPropName] = TypeDescriptor.CreateProperty(GetType(), UpdateQueryPropName, typeof (TemplateValueHolder));

            const string InsertCommandPropName = "InsertCommand";
            pd = (PropertyDescriptor) properties[InsertCommandPropName];
            properties[InsertCommandPropName] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, BrowsableAttribute.No);

            const string InsertParametersPropName = "InsertParameters";
            pd = (PropertyDescriptor) properties[InsertParametersPropName];
            properties[InsertParametersPropName] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, BrowsableAttribute.No);

            const string InsertQueryPropName = "InsertQuery";
            properties[InsertQueryPropName] = TypeDescriptor.CreateProperty(GetType(), InsertQueryPropName, typeof (TemplateValueHolder));

            const string DeleteCommandPropName = "DeleteCommand";
            pd = (PropertyDescriptor) properties[DeleteCommandPropName];
            properties[DeleteCommandPropName] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, BrowsableAttribute.No);

            const string DeleteParametersPropName = "DeleteParameters";
            pd = (PropertyDescriptor) properties[DeleteParametersPropName];
            properties[DeleteParametersPropName] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, BrowsableAttribute.No);

            const string DeleteQueryPropName = "DeleteQuery";
            properties[DeleteQueryPropName] = TypeDescriptor.CreateProperty(GetType(), DeleteQueryPropName, typeof (TemplateValueHolder));
        }

        /// <summary>
        /// CheckExpiration runs first, and any exception from it propagates without an action list
        /// being built. The base smart tags come before this designer's own list.
        /// </summary>
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                try
                {
                    WebHelper.CheckExpiration();
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                DesignerActionListCollection actionLists = new DesignerActionListCollection();
                // Add any base/inherited smart tags
                DesignerActionListCollection baseActionLists = base.ActionLists;
                actionLists.AddRange(baseActionLists);

                // Add our own smart tag
                DesignerActionList ourSmartTag = new QueryDesignerActionList(this);
                actionLists.Add(ourSmartTag);

                return actionLists;
            }
        }

        public override string GetDesignTimeHtml()
        {
            try
            {
                // Same check as in ActionLists, made before the base HTML is produced.
                WebHelper.CheckExpiration();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return base.GetDesignTimeHtml();
        }

        /// <summary>
        /// The link text appears only when the wizard can be opened; otherwise the placeholder gets
        /// a null message.
        /// </summary>
        public override string GetDesignTimeHtml(DesignerRegionCollection regions)
        {
            string message = null;

            if (CanConfigure)
            {
                message = "<b><a style='color:Blue;text-decoration:underline'>Click to Configure Data Source...</a></b>";
            }

            // Generate the design-time content
            return CreatePlaceHolderDesignTimeHtml(message);
        }

        /// <summary>
        /// A click on the design surface opens the Configure wizard, but only when IDataEnvironment
        /// is available.
        /// </summary>
        protected override void OnClick(DesignerRegionMouseEventArgs e)
        {
            base.OnClick(e);

            if (CanConfigure)
            {
                // Open the wizard to Configure Data Source dialog
                Configure();
            }
        }

        #endregion

        /// <summary>
        /// A direct cast, so it throws InvalidCastException if the designed component is not a
        /// SmartDataSource.
        /// </summary>
        internal SmartDataSource GetDataSource()
        {
            return (SmartDataSource)Component;
        }

        #region Properties

        [DoNotObfuscate]
        public string ProviderName
        {
            get { return GetDataSource().ProviderName; }
            set
            {
                // An unchanged value does nothing. A new value is written to the control, the
                // design-time HTML is redrawn, and DataSourceChanged is raised. ConnectionString,
                // ExtractFKRelations and SelectCommand follow the same pattern.
                if (value != ProviderName)
                {
                    GetDataSource().ProviderName = value;
                    UpdateDesignTimeHtml();

                    OnDataSourceChanged(EventArgs.Empty);
                }
            }
        }

        [DoNotObfuscate]
        public string ConnectionString
        {
            get { return GetDataSource().ConnectionString; }
            set
            {
                if (value != ConnectionString)
                {
                    GetDataSource().ConnectionString = value;
                    UpdateDesignTimeHtml();

                    OnDataSourceChanged(EventArgs.Empty);
                }
            }
        }

        [DoNotObfuscate]
        public bool ExtractFKRelations
        {
            get { return GetDataSource().ExtractFKRelations; }
            set
            {
                if (value != ExtractFKRelations)
                {
                    GetDataSource().ExtractFKRelations = value;
                    UpdateDesignTimeHtml();

                    OnDataSourceChanged(EventArgs.Empty);
                }
            }
        }

        [Category("smartDBforms.NET properties")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DoNotObfuscate]
        [TypeConverter(typeof (StringValueConverter))]
        [MergableProperty(false)]
        [Description("The select command and select parameters which should be used for extracting data.")]
        [Editor(typeof (DataSourceQueryEditor), typeof (UITypeEditor))]
        public TemplateValueHolder SelectQuery
        {
            get
            {
                // TemplateValueHolder is declared without new. This compiles only because it is a
                // struct whose instance fields are exactly CommandText, Parameters and Operation. A
                // field added to it must also be assigned here and in the three getters below.
                TemplateValueHolder Query;
                Query.CommandText = SelectCommand;
                Query.Parameters = GetDataSource().SelectParameters;
                Query.Operation = DataSourceOperation.Select;
                return Query;
            }
            // Only CommandText is written back; the Parameters and Operation of the assigned value
            // are ignored. Unlike the update, insert and delete setters, this goes through the
            // SelectCommand property and so raises DataSourceChanged.
            set { SelectCommand = value.CommandText; }
        }

        [DoNotObfuscate]
        public string SelectCommand
        {
            get { return GetDataSource().SelectCommand; }
            set
            {
                if (value != SelectCommand)
                {
                    GetDataSource().SelectCommand = value;
                    UpdateDesignTimeHtml();

                    OnDataSourceChanged(EventArgs.Empty);
                }
            }
        }

        [Category("smartDBforms.NET properties")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("The update command and update parameters which should be used for updating data.")]
        [DoNotObfuscate]
        [TypeConverter(typeof (StringValueConverter))]
        [MergableProperty(false)]
        [Editor(typeof (DataSourceQueryEditor), typeof (UITypeEditor))]
        public TemplateValueHolder UpdateQuery
        {
            get
            {
                TemplateValueHolder Query;
                Query.CommandText = GetDataSource().UpdateCommand;
                Query.Parameters = GetDataSource().UpdateParameters;
                Query.Operation = DataSourceOperation.Update;
                return Query;
            }
            // Writes directly to the control, so it neither redraws the design-time HTML nor
            // raises DataSourceChanged. The insert and delete setters behave the same way.
            set { GetDataSource().UpdateCommand = value.CommandText; }
        }

        [Category("smartDBforms.NET properties")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("The insert command and insert parameters which should be used for inserting data.")]
        [DoNotObfuscate]
        [TypeConverter(typeof (StringValueConverter))]
        [MergableProperty(false)]
        [Editor(typeof (DataSourceQueryEditor), typeof (UITypeEditor))]
        public TemplateValueHolder InsertQuery
        {
            get
            {
                TemplateValueHolder Query;
                Query.CommandText = GetDataSource().InsertCommand;
                Query.Parameters = GetDataSource().InsertParameters;
                Query.Operation = DataSourceOperation.Insert;
                return Query;
            }
            set { GetDataSource().InsertCommand = value.CommandText; }
        }

        [Category("smartDBforms.NET properties")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("The delete command and delete parameters which should be used for deleting data.")]
        [DoNotObfuscate]
        [TypeConverter(typeof (StringValueConverter))]
        [MergableProperty(false)]
        [Editor(typeof (DataSourceQueryEditor), typeof (UITypeEditor))]
        public TemplateValueHolder DeleteQuery
        {
            get
            {
                TemplateValueHolder Query;
                Query.CommandText = GetDataSource().DeleteCommand;
                Query.Parameters = GetDataSource().DeleteParameters;
                Query.Operation = DataSourceOperation.Delete;
                return Query;
            }
            set { GetDataSource().DeleteCommand = value.CommandText; }
        }

        #endregion

        /// <summary>
        /// Both fields are compared ordinally and case-sensitively, and the connection name is
        /// ignored. A provider of "" and "System.Data.SqlClient" count as different here, although
        /// both resolve to SqlClient elsewhere.
        /// </summary>
        internal static bool AreConnectionsEqual(DesignerDataConnection connectionInfo1, DesignerDataConnection connectionInfo2)
        {
            if (connectionInfo1.ConnectionString != connectionInfo2.ConnectionString)
            {
                return false;
            }
            return connectionInfo1.ProviderName == connectionInfo2.ProviderName;
        }

        /// <summary>
        /// A null or empty name maps to SqlClient. Any other name goes to
        /// DbProviderFactories.GetFactory, which throws ArgumentException for a provider that is
        /// not registered.
        /// </summary>
        internal static DbProviderFactory GetProviderFactory(string providerName)
        {
            if (string.IsNullOrEmpty(providerName))
            {
                return SqlClientFactory.Instance;
            }
            return DbProviderFactories.GetFactory(providerName);
        }

        /// <summary>
        /// Returns null when there is no service provider. An empty provider name is replaced by
        /// SqlClient before the data environment is asked for the connection.
        /// </summary>
        internal static DbConnection CreateDesignTimeConnection(IServiceProvider serviceProvider, DesignerDataConnection connectionInfo)
        {
            if (serviceProvider == null)
            {
                return null;
            }
            IDataEnvironment dataEnvironment = (IDataEnvironment) serviceProvider.GetService(typeof (IDataEnvironment));
            if (string.IsNullOrEmpty(connectionInfo.ProviderName))
            {
                connectionInfo = new DesignerDataConnection(connectionInfo.Name, "System.Data.SqlClient", connectionInfo.ConnectionString);
            }

            // will return existing connection if same providerInvariantName and ConnectionString specified
            return dataEnvironment.GetDesignTimeConnection(connectionInfo);
        }

        /// <summary>
        /// Adds a TextBox and a RangeValidator to the end of the panel. The validator targets the
        /// ID the document actually assigned, which is the returned ID and may differ from inputID.
        /// Validators are grouped by the panel ID, which the generated search button also uses. The
        /// error message is bound as an expression built from nombreFrase.
        /// </summary>
        private string AddValidatedTextBox(Panel searchPanel, ValidationDataType type, string minValue, string maxValue, string nombreFrase, string inputID)
        {
            TextBox ctlInput = new TextBox();
            ctlInput.ID = inputID;
            string textFieldID = RootDesigner.AddControlToDocument(ctlInput, searchPanel, ControlLocation.LastChild);

            RangeValidator ctlInputValidator = new RangeValidator();
            ctlInputValidator.MinimumValue = minValue;
            ctlInputValidator.MaximumValue = maxValue;
            ctlInputValidator.ControlToValidate = textFieldID;
            ctlInputValidator.Display = ValidatorDisplay.Dynamic;
            ctlInputValidator.Type = type;
            ctlInputValidator.ValidationGroup = searchPanel.ID;
            ((IDataBindingsAccessor) ctlInputValidator).DataBindings.Add(new DataBinding("ErrorMessage", typeof (string), nombreFrase));
            RootDesigner.AddControlToDocument(ctlInputValidator, searchPanel, ControlLocation.LastChild);
            return textFieldID;
        }

        /// <summary>
        /// Creates a labelled search control for the parameter in the search panel
        /// and returns a control parameter that reads its value from that control.
        /// </summary>
        /// <param name="searchPanel">panel that receives the search control</param>
        /// <param name="param">source parameter</param>
        /// <returns>control parameter bound to the new search control</returns>
        private Parameter CreateSearchParameter(Panel searchPanel, Parameter param)
        {
            // Copy the settings of the parameter object
            ControlParameter result = new ControlParameter();
            // Copies every setting except ControlID, which is known only after the search control
            // has been inserted.
            result.DefaultValue = param.DefaultValue;
            result.Direction = param.Direction;
            result.Name = param.Name;
            result.ConvertEmptyStringToNull = param.ConvertEmptyStringToNull;
            result.Size = param.Size;
            result.Type = param.Type;
            // result.ControlID is set after creating the search control

            // create searchcontrol
            string cleanName = WebHelper.ToIdentifier(result.Name);

            // A null used-ID set leaves uniqueness to the root designer's document. A parameter
            // named CustomerID would yield IDs based on "lblCustomerID" and "srchCustomerID".
            string labelID = GetUniqueId("lbl" + cleanName, null);
            string controlID = GetUniqueId("srch" + cleanName, null);

            // create label
            Label controlLabel = new Label();
            controlLabel.Text = result.Name + ": ";
            controlLabel.ID = labelID;
            RootDesigner.AddControlToDocument(controlLabel, searchPanel, ControlLocation.LastChild);

            // create control
            string searchControlID = string.Empty;

            // The parameter's TypeCode picks the input. Boolean gets a CheckBox; numeric and date
            // types get a TextBox with a range check, for example 0..255 for Byte or -32768..32767
            // for Int16; every other type, such as String, gets a plain TextBox.
            switch (result.Type)
            {
                case TypeCode.Boolean:
                    Control checkBox = new CheckBox();
                    checkBox.ID = controlID;
                    searchControlID = RootDesigner.AddControlToDocument(checkBox, searchPanel, ControlLocation.LastChild);
                    break;
                case TypeCode.DateTime:
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Date, "1/1/1800", "1/1/3000", "SdbfTranslations.Search_ValidDate", controlID);
                    break;
                case TypeCode.Byte:
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Integer, byte.MinValue.ToString(CultureInfo.InvariantCulture), byte.MaxValue.ToString(CultureInfo.InvariantCulture), "SdbfTranslations.Search_ValidNumber", controlID);
                    break;
                case TypeCode.SByte:
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Integer, sbyte.MinValue.ToString(CultureInfo.InvariantCulture), sbyte.MaxValue.ToString(CultureInfo.InvariantCulture), "SdbfTranslations.Search_ValidNumber", controlID);
                    break;
                case TypeCode.Double:
                case TypeCode.Decimal:
                    // Double and Decimal share double's full range, formatted with "f" in the
                    // invariant culture.
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Double, double.MinValue.ToString("f", CultureInfo.InvariantCulture), double.MaxValue.ToString("f", CultureInfo.InvariantCulture), "SdbfTranslations.Search_ValidNumber", controlID);


                    break;
                case TypeCode.Single:
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Double, Single.MinValue.ToString("f", CultureInfo.InvariantCulture), Single.MaxValue.ToString("f", CultureInfo.InvariantCulture), "SdbfTranslations.Search_ValidNumber", controlID);
                    break;
                case TypeCode.Int16:
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Integer, short.MinValue.ToString(CultureInfo.InvariantCulture), short.MaxValue.ToString(CultureInfo.InvariantCulture), "SdbfTranslations.Search_ValidNumber", controlID);
                    break;
                case TypeCode.UInt16:
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Integer, ushort.MinValue.ToString(CultureInfo.InvariantCulture), ushort.MaxValue.ToString(CultureInfo.InvariantCulture), "SdbfTranslations.Search_ValidNumber", controlID);
                    break;
                case TypeCode.Int32:
                case TypeCode.Int64:
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Integer, int.MinValue.ToString(CultureInfo.InvariantCulture), int.MaxValue.ToString(CultureInfo.InvariantCulture), "SdbfTranslations.Search_ValidNumber", controlID);
                    break;
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    searchControlID = AddValidatedTextBox(searchPanel, ValidationDataType.Integer, uint.MinValue.ToString(CultureInfo.InvariantCulture), int.MaxValue.ToString(CultureInfo.InvariantCulture), "SdbfTranslations.Search_ValidNumber", controlID);
                    break;
                default:
                    TextBox textBox = new TextBox();
                    textBox.ID = controlID;
                    searchControlID = RootDesigner.AddControlToDocument(textBox, searchPanel, ControlLocation.LastChild);
                    break;
            }
            // A line break after each label and control pair places every parameter on its own
            // line.
            LiteralControl lineBreak = new LiteralControl();
            lineBreak.Text = "<br/>";
            RootDesigner.AddControlToDocument(lineBreak, searchPanel, ControlLocation.LastChild);
            // Uses the ID returned by the document insertion, so the parameter reads from the
            // control that was actually added.
            result.ControlID = searchControlID;

            return result;
        }

        private string GetUniqueId(string name, StringDictionary usedIDs)
        {
            return AboutBoxHelper.GetUniqueIdentifier(name, usedIDs, RootDesigner);
        }

        /// <summary>
        /// Identical to CreateFilterSearchPanel except for the collection. The description string
        /// appears in the dialog, in the error text and in the heading's translation key.
        /// </summary>
        private void CreateSelectSearchPanel()
        {
            // add searchcontrols for select parameters
            AddSearchControlsForParams(GetDataSource().SelectParameters, "SelectParameters");
        }

        private void CreateFilterSearchPanel()
        {
            // add searchcontrols for filter parameters
            AddSearchControlsForParams(GetDataSource().FilterParameters, "FilterParameters");
        }

        /// <summary>
        /// The options dialog is shown before the collection is checked, and Cancel ends the method
        /// without changes. All document edits happen in one designer transaction, so they form a
        /// single undo step, and the transaction is cancelled if no parameter qualifies.
        /// </summary>
        private void AddSearchControlsForParams(ParameterCollection parameters, string descriptionParams)
        {
            IDesignerHost host = (IDesignerHost) GetService(typeof (IDesignerHost));
            IUIService uiService = (IUIService) GetService(typeof (IUIService));
            CreateSearchPanelDialog frm = new CreateSearchPanelDialog(descriptionParams);

            if (AboutBoxHelper.ShowDialog(host, frm) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            bool includeAll = frm.IsProcessAllParameters();
            bool monitorParams = frm.IsMonitorParameters();
            bool cancelOnNullParams = frm.IsCancelSelectOnNullParameter();
            if (parameters == null || parameters.Count == 0)
            {
                if (uiService != null)
                {
                    uiService.ShowError(descriptionParams + " collection is empty");
                }
                return;
            }
            using (DesignerTransaction t = host.CreateTransaction("CreateSearchPanel"))
            {
                WebFormsRootDesigner wfRootDesigner = RootDesigner;

                // The panel is placed immediately after the data source control, and every
                // generated control below is appended as its last child.
                Panel searchPanel = new AutoDataBindPanel();
                searchPanel.ID = GetUniqueId("SearchPanel", null);
                searchPanel.Width = new Unit(485);
                searchPanel.BorderColor = Color.Gray;
                searchPanel.BorderStyle = BorderStyle.Solid;
                searchPanel.BorderWidth = new Unit(1);
                searchPanel.Style.Add(HtmlTextWriterStyle.Padding, "3px");
                wfRootDesigner.AddControlToDocument(searchPanel, GetDataSource(), ControlLocation.After);

                Label searchLabel = new Label();
                searchLabel.Style.Add(HtmlTextWriterStyle.BackgroundColor, "silver");
                searchLabel.Style.Add(HtmlTextWriterStyle.Padding, "2px");
                searchLabel.Style.Add(HtmlTextWriterStyle.MarginBottom, "4px");
                searchLabel.Style.Add(HtmlTextWriterStyle.FontSize, "medium");
                searchLabel.Style.Add(HtmlTextWriterStyle.FontFamily, "Arial");
                searchLabel.Style.Add(HtmlTextWriterStyle.Display, "block");
                ((IDataBindingsAccessor) searchLabel).DataBindings.Add(new DataBinding("Text", typeof (string), "SdbfTranslations." + descriptionParams));
                wfRootDesigner.AddControlToDocument(searchLabel, searchPanel, ControlLocation.LastChild);


                bool atLeastOne = false;
                for (int i = 0; i < parameters.Count; i++)
                {
                    Parameter origParam = parameters[i];

                    // go through all parameters if true; only through Parameter-Objects if false (not derived children)
                    if (includeAll || typeof (Parameter).Equals(origParam.GetType()))
                    {
                        // The original parameter is replaced at the same index by a control
                        // parameter, so the data source now reads this value from the generated
                        // search control. The change is announced after each replacement.
                        Parameter searchParam = CreateSearchParameter(searchPanel, origParam);
                        parameters[i] = searchParam;
                        UINotifySmartDataSourceChanged();

                        atLeastOne = true;
                    }
                }

                // Cancelling rolls back the panel and heading already added, so nothing remains in
                // the document.
                if (atLeastOne == false)
                {
                    t.Cancel();
                    if (uiService != null)
                    {
                        uiService.ShowError(descriptionParams + " collection has no parameters, which have the Parameter Source set to None");
                    }
                    return;
                }

                // add button
                Button searchButton = new Button();
                // Sharing the panel ID as validation group makes the button trigger only the range
                // validators inside this panel.
                searchButton.ValidationGroup = searchPanel.ID;
                ((IDataBindingsAccessor) searchButton).DataBindings.Add(new DataBinding("Text", typeof (string), "SdbfTranslations.Search_SearchButton"));
                wfRootDesigner.AddControlToDocument(searchButton, searchPanel, ControlLocation.LastChild);

                // set related component params
                TypeDescriptor.GetProperties(Component)["MonitorParameters"].SetValue(Component, monitorParams);
                // Both options are set through property descriptors looked up by name, inside the
                // transaction and before Commit.
                TypeDescriptor.GetProperties(Component)["CancelSelectOnNullParameter"].SetValue(Component, cancelOnNullParams);

                t.Commit();
            }
        }

        /// <summary>
        /// Null member and values in the change arguments mark the whole component as changed, not
        /// one property. The change service is assumed to be available.
        /// </summary>
        private void UINotifySmartDataSourceChanged()
        {
            // notify control about change
            OnComponentChanged(this, new ComponentChangedEventArgs(Component, null, null, null));

            // notify control about change, forcing serivce to serialize changed properties
            IComponentChangeService svc = (IComponentChangeService) GetService(typeof (IComponentChangeService));
            svc.OnComponentChanged(Component, null, null, null);
        }

        /// <summary>
        /// Supplies this designer's smart-tag items. AutoShow returns true, so the panel is shown
        /// automatically when the list is created.
        /// </summary>
        private class QueryDesignerActionList : DesignerActionList
        {
            private DataSourceDesigner designer;

            public QueryDesignerActionList(DataSourceDesigner designer)
                : base(designer.Component)
            {
                if (designer == null)
                {
                    throw new ArgumentNullException("designer");
                }
                this.designer = designer;
            }

            public DataSourceDesigner GetDesigner()
            {
                return designer;
            }

            public override bool AutoShow
            {
                get { return true; }
            }

            /// <summary>
            /// These three methods are invoked by name through DesignerActionMethodItem, so the
            /// strings in GetSortedActionItems must match their names exactly.
            /// </summary>
            [DoNotObfuscate]
            public void ShowAboutBox()
            {
                AboutBoxHelper.ShowAboutBox(GetDesigner().Component);
            }

            [DoNotObfuscate]
            public void CreateSelectSearchPanel()
            {
                GetDesigner().CreateSelectSearchPanel();
            }

            [DoNotObfuscate]
            public void CreateFilterSearchPanel()
            {
                GetDesigner().CreateFilterSearchPanel();
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection options = new DesignerActionItemCollection();

                // The two search-panel items share the "SearchPanel" category, and the about item
                // uses its own. The final true also lists each item as a designer verb.
                DesignerActionMethodItem actionItem = new DesignerActionMethodItem(this, "CreateSelectSearchPanel", "Create Select Search Panel", "SearchPanel", true);
                options.Add(actionItem);
                actionItem = new DesignerActionMethodItem(this, "CreateFilterSearchPanel", "Create Filter Search Panel", "SearchPanel", true);
                options.Add(actionItem);
                actionItem = new DesignerActionMethodItem(this, "ShowAboutBox", "About smartDBforms.NET", "AboutBox", true);
                options.Add(actionItem);
                return options;
            }
        }

        /// <summary>
        /// Capability flags are forwarded to the control's runtime default view, while schema and
        /// sample data come from the designer's cached table.
        /// </summary>
        private class QueryDataSourceView : DesignerDataSourceView
        {
            private DataSourceDesigner owner;

            public QueryDataSourceView(DataSourceDesigner owner, string viewName)
                : base(owner, viewName)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Returns null when there is no cached table or its key is stale. Otherwise the rows
            /// are generated by DesignTimeData from the cached table's columns, at least
            /// minimumRows of them.
            /// </summary>
            public override IEnumerable GetDesignTimeData(int minimumRows, out bool isSampleData)
            {
                isSampleData = false;
                DataTable table = owner.GetSchemaTable(true);
                if (table == null)
                {
                    return null;
                }
                return DesignTimeData.GetDesignTimeDataSource(table, minimumRows);
            }

            public override bool CanDelete
            {
                get { return owner.GetDataSource().GetDefaultView().CanDelete; }
            }

            public override bool CanInsert
            {
                get { return owner.GetDataSource().GetDefaultView().CanInsert; }
            }

            public override bool CanPage
            {
                get { return owner.GetDataSource().GetDefaultView().CanPage; }
            }

            public override bool CanRetrieveTotalRowCount
            {
                get { return owner.GetDataSource().GetDefaultView().CanRetrieveTotalRowCount; }
            }

            public override bool CanSort
            {
                get { return owner.GetDataSource().GetDefaultView().CanSort; }
            }

            public override bool CanUpdate
            {
                get { return owner.GetDataSource().GetDefaultView().CanUpdate; }
            }

            /// <summary>
            /// Returns null when GetSchemaTable yields no table. Otherwise the table is wrapped in
            /// a DataSetViewSchema.
            /// </summary>
            internal IDataSourceViewSchema GetSchema(bool useSampleData)
            {
                DataTable table = owner.GetSchemaTable(useSampleData);
                if (table == null)
                {
                    return null;
                }
                return new DataSetViewSchema(table);
            }

            /// <summary>
            /// The public schema applies the key check, so it becomes null as soon as the
            /// connection, provider, foreign-key flag or select command differs from the last
            /// refresh.
            /// </summary>
            public override IDataSourceViewSchema Schema
            {
                get { return GetSchema(true); }
            }
        }
    }
}
