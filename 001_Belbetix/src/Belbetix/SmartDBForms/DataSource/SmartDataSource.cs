/*
 * Exposes one database-backed view, named DefaultView, as an ASP.NET data source control.
 * Commands, parameter collections, select options, key columns and events are not stored on the
 * control: each accessor forwards to a single SmartDataSourceView that GetDefaultView creates on
 * first use and keeps for the control's lifetime. Connection string, provider name, caching
 * settings, the resource key and parameter monitoring are held in plain fields on the control.
 * View state is saved as a pair of the control's own state and the view's state. When
 * MonitorParameters is on, parameter values are refreshed once per request at Page.LoadComplete,
 * after view state has been restored.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Data;
using System.Data.Common;
using System.ComponentModel.Design.Data;
using System.Web.UI.Design.WebControls;
using System.Web.UI.Design;
using System.Web.Compilation;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data.SqlClient;
using WebHelpers;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// ParseChildren(true) with PersistChildren(false) makes inner markup elements, such as the
    /// parameter collections, be parsed as properties of this control rather than as child
    /// controls.
    /// </summary>
    [
    Description("The data source control which provides data to SmartDBView."),
    Designer(typeof(DataSourceDesign.DataSourceDesigner)),
    ParseChildren(true),
    PersistChildren(false),
    ToolboxData("<{0}:SmartDataSource runat=server></{0}:SmartDataSource>")
    ]
    public class SmartDataSource : DataSourceControl
    {
        /// <summary>
        /// Built on the first GetViewNames call and reused afterwards.
        /// </summary>
        private String[] _viewNames;

        /// <summary>
        /// Neither this field nor _providerName is written to view state, so both must be supplied
        /// again on every request, normally from markup.
        /// </summary>
        private string _connectionString;
        private string _providerName;
        /// <summary>
        /// Cached factory for the current ProviderName. The ProviderName setter clears it so that
        /// the next GetProviderFactory call resolves the new provider.
        /// </summary>
        private DbProviderFactory _dbProviderFactory;

        /// <summary>
        /// Checked only in Page_LoadComplete, so it must be set before LoadComplete fires to have
        /// any effect.
        /// </summary>
        private bool _monitorParameters = false;
        /// <summary>
        /// The caching settings below live only in these fields and are not saved in view state.
        /// </summary>
        private bool _enableCaching;
        private int _cacheDuration;
        private DataSourceCacheExpiry _cacheExpirationPolicy;

        /// <summary>
        /// The single view behind every forwarded member. It is created lazily by GetDefaultView
        /// and never replaced.
        /// </summary>
        private SmartDataSourceView _view;

        /// <summary>
        /// Starts as empty, but the setter stores whatever it is given, including null.
        /// </summary>
        private string _cacheKeyDependency = "";

        /// <summary>
        /// Accepts null, empty, or "DefaultView" compared without regard to case. For example,
        /// "defaultview" returns the same view object, while "Orders" throws ArgumentException.
        /// </summary>
        protected override DataSourceView GetView(string viewName)
        {
            if (viewName == null || viewName.Length == 0 || String.Equals(viewName, "DefaultView", StringComparison.InvariantCultureIgnoreCase))
            {
                return GetDefaultView();
            }
            else
            {
                throw new ArgumentException("Invalid view name. The only valid view name is 'DefaultView'", "viewName");
            }
        }

        protected override ICollection GetViewNames()
        {
            if (_viewNames == null)
            {
                _viewNames = new String[] { "DefaultView" };
            }
            return _viewNames;
        }
      
        /// <summary>
        /// Hooks LoadComplete only at run time on a page. In the designer, or without a page,
        /// parameter monitoring never runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page != null && !DesignMode)
            {
                Page.LoadComplete += new EventHandler(Page_LoadComplete);
            }
        }

        /// <summary>
        /// Runs after view state has been loaded, so UpdateValues can compare the current parameter
        /// values against the values restored from the previous request.
        /// </summary>
        private void Page_LoadComplete(object sender, EventArgs e)
        {
            if (Page == null)
                return;
           
            // Unsubscribes itself so the handler runs once for each OnLoad subscription. A new
            // delegate for the same target and method is equal to the stored one, so the removal
            // matches it.
            Page.LoadComplete -= new EventHandler(Page_LoadComplete);
            if (MonitorParameters)
            {
                bool isPostBack = Page.IsPostBack;

                // On a first request, the view's suppressViewChanged flag is set while the values
                // are populated and cleared afterwards. On a postback the flag is left untouched,
                // so value changes reach the view normally.
                if (!isPostBack)
                {
                    GetDefaultView().suppressViewChanged = true;
                }

                // Select parameters are updated before filter parameters. Both are read from the
                // current HttpContext and this control.
                SelectParameters.UpdateValues(Context, this);
                FilterParameters.UpdateValues(Context, this);

                if (!isPostBack)
                {
                    GetDefaultView().suppressViewChanged = false;
                }
            }
        }

        /// <summary>
        /// Starts tracking on the view as well, so changes made to the view after this point are
        /// included in its saved state.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            ((IStateManager)GetDefaultView()).TrackViewState();
        }

        /// <summary>
        /// Returns null when neither the control nor the view has anything to save, so no empty
        /// Pair is persisted.
        /// </summary>
        protected override object SaveViewState()
        {
            Pair savedState = new Pair();
            savedState.First = base.SaveViewState();
            savedState.Second = ((IStateManager)GetDefaultView()).SaveViewState();
            if (savedState.First == null && savedState.Second == null)
            {
                return null;
            }
            return savedState;
        }

        protected override void LoadViewState(object savedState)
        {
            // A null pair means nothing was saved. The base is still told to load null, and the
            // view's LoadViewState is not called at all.
            Pair pair = (Pair)savedState;
            if (pair == null)
            {
                base.LoadViewState(null);
                return;
            }
            base.LoadViewState(pair.First);
            ((IStateManager)GetDefaultView()).LoadViewState(pair.Second);
        }  

        /// <summary>
        /// Public wrapper so that code outside the control can raise DataSourceChanged and make
        /// bound controls rebind.
        /// </summary>
        public void DataSourceChanged()
        {
            RaiseDataSourceChangedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Select and the Update, Insert and Delete methods below hand their arguments straight to
        /// the default view and return its result.
        /// </summary>
        public DataView Select(DataSourceSelectArguments arguments)
        {
            return GetDefaultView().Select(arguments);
        }

        public int Update(IDictionary keys, IDictionary values, IDictionary oldValues)
        {
            return GetDefaultView().Update(keys, values, oldValues);
        }

        /// <summary>
        /// Passes null for all three dictionaries. What null means is decided by the view's Update.
        /// </summary>
        public int Update()
        {
            return Update(null, null, null);
        }

        public int Insert(IDictionary values)
        {
            return GetDefaultView().Insert(values);
        }

        public int Insert()
        {
            return Insert(null);
        }

        public int Delete(IDictionary keys, IDictionary oldValues)
        {
            return GetDefaultView().Delete(keys, oldValues);
        }

        public int Delete()
        {
            return Delete(null, null);
        }


        //
        // SmartDataSource specific part
        //
        
        #region Properties

        [
        Category("smartDBforms.NET properties"),
        Description("The connection string used to connect to the database. This property is not stored in ViewState."),
        DefaultValue(""),
        Editor(typeof(SmartDataSourceConnectionStringEditor), typeof(UITypeEditor))
        ]
        public virtual string ConnectionString
        {
            // Returns empty for an unset or null value, so callers never see null.
            get
            {
                return _connectionString ?? string.Empty;
            }
            set
            {
                // Compares against the getter, not the field. Assigning "" while the field is null
                // therefore does nothing, because "" equals "". Assigning null while a value is
                // set stores null and raises DataSourceChanged.
                if (ConnectionString != value)
                {
                    _connectionString = value;
                    RaiseDataSourceChangedEvent(EventArgs.Empty);
                }
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("The ADO.NET managed provider name used to connect to the database. This property is not stored in ViewState."),
        TypeConverter(typeof(DataProviderNameConverter)),
        DefaultValue("")
        ]
        public virtual string ProviderName
        {
            get
            {
                return _providerName ?? string.Empty;
            }
            set
            {
                // Same comparison through the getter as ConnectionString. Only a real change drops
                // the cached factory and raises DataSourceChanged.
                if (ProviderName != value)
                {
                    _dbProviderFactory = null;
                    _providerName = value;
                    RaiseDataSourceChangedEvent(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The command texts, parameter collections and select options from here down are stored on
        /// the view. Reading or writing any of them creates the view if it does not exist yet.
        /// </summary>
        [
        Category("smartDBforms.NET properties"),
        Description("Select command used to extract data from data source"),
        DefaultValue("")
        ]
        public string SelectCommand
        {
            get
            {
                return GetDefaultView().SelectCommand;
            }
            set
            {
                GetDefaultView().SelectCommand = value;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Select Parameters"),
        DefaultValue(null),
        MergableProperty(false),
        PersistenceMode(PersistenceMode.InnerProperty),
        Editor(typeof(ParameterCollectionEditor), typeof(UITypeEditor))
        ]
        public ParameterCollection SelectParameters
        {
            // Read-only. Inner markup and the collection editor fill the existing collection, and
            // the control never replaces it.
            get
            {
                return GetDefaultView().SelectParameters;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Update Command"),
        DefaultValue("")
        ]
        public string UpdateCommand
        {
            get
            {
                return GetDefaultView().UpdateCommand;
            }
            set
            {
                GetDefaultView().UpdateCommand = value;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Update Parameters"),
        DefaultValue(null),
        MergableProperty(false),
        PersistenceMode(PersistenceMode.InnerProperty),
        Editor(typeof(ParameterCollectionEditor), typeof(UITypeEditor))
        ]
        public ParameterCollection UpdateParameters
        {
            get
            {
                return GetDefaultView().UpdateParameters;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Insert Command"),
        DefaultValue("")
        ]
        public string InsertCommand
        {
            get
            {
                return GetDefaultView().InsertCommand;
            }
            set
            {
                GetDefaultView().InsertCommand = value;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Insert Parameters"),
        DefaultValue(null),
        MergableProperty(false),
        PersistenceMode(PersistenceMode.InnerProperty),
        Editor(typeof(ParameterCollectionEditor), typeof(UITypeEditor))
        ]
        public ParameterCollection InsertParameters
        {
            get
            {
                return GetDefaultView().InsertParameters;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Delete Command"),
        DefaultValue("")
        ]
        public string DeleteCommand
        {
            get
            {
                return GetDefaultView().DeleteCommand;
            }
            set
            {
                GetDefaultView().DeleteCommand = value;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Delete Parameters"),
        DefaultValue(null),
        MergableProperty(false),
        PersistenceMode(PersistenceMode.InnerProperty),
        Editor(typeof(ParameterCollectionEditor), typeof(UITypeEditor))
        ]
        public ParameterCollection DeleteParameters
        {
            get
            {
                return GetDefaultView().DeleteParameters;
            }
        }

        /// <summary>
        /// The filter is applied to the DataView that Select returns, using FilterParameters for
        /// its placeholders. For example, "Name = '{0}'" takes its value from the first filter
        /// parameter.
        /// </summary>
        [
        Category("smartDBforms.NET properties"),
        Description("Expression used to filter the selected DataView. Parameters placeholders have the following form - '{0}'"),
        DefaultValue("")
        ]
        public string FilterExpression
        {
            get
            {
                return GetDefaultView().FilterExpression;
            }
            set
            {
                GetDefaultView().FilterExpression = value;
            }
        }


        /// <summary>
        /// Stored only in a field, not in view state, so it must be set on every request for
        /// monitoring to continue.
        /// </summary>
        [
        Category("smartDBforms.NET properties"),
        Description("SelectParameters and FilterParameters change monitoring. Automatically triggers rebinding if the parameter values change."),
        DefaultValue(false)
        ]
        public bool MonitorParameters
        {
            get
            {
                return _monitorParameters;
            }
            set
            {
                _monitorParameters = value;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Parameters for the FilterExpression."),
        DefaultValue(null),
        MergableProperty(false),
        PersistenceMode(PersistenceMode.InnerProperty),
        Editor(typeof(ParameterCollectionEditor), typeof(UITypeEditor))
        ]
        public ParameterCollection FilterParameters
        {
            get
            {
                return GetDefaultView().FilterParameters;
            }
        }

        /// <summary>
        /// DefaultValue here only tells the designer which value need not be persisted. The actual
        /// initial value comes from the view.
        /// </summary>
        [
        Category("smartDBforms.NET properties"),
        Description("If the Select operation demands all the select parameters to have values different than null. If this is true and there is a select parameter which is null the select operation will be canceled"),
        DefaultValue(true)
        ]
        public virtual bool CancelSelectOnNullParameter
        {
            get
            {
                return GetDefaultView().CancelSelectOnNullParameter;
            }
            set
            {
                GetDefaultView().CancelSelectOnNullParameter = value;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Specifies if foreign key relation meta information to be extracted. The default value is true."),
        DefaultValue(true)
        ]
        public virtual bool ExtractFKRelations
        {
            get
            {
                return GetDefaultView().ExtractFKRelations;
            }
            set
            {
                GetDefaultView().ExtractFKRelations = value;
            }
        }
        
        /// <summary>
        /// With ConflictDetection set to CompareAllValues, old values are expected to be passed as
        /// parameters whose names follow OldValuesParameterFormatString. For example,
        /// "original_{0}" applied to column Id gives original_Id.
        /// </summary>
        [
        Category("smartDBforms.NET properties"),
        Description("Specifies if the old values should be compared when updating and deleting"),
        DefaultValue(System.Web.UI.ConflictOptions.OverwriteChanges)
        ]
        public ConflictOptions ConflictDetection
        {
            get
            {
                return GetDefaultView().ConflictDetection;
            }
            set
            {
                GetDefaultView().ConflictDetection = value;
            }
        }

        [
        Category("smartDBforms.NET properties"),
        Description("Format for the command parameters that represent old values for the update and delete commands"),
        DefaultValue("original_{0}")
        ]
        public string OldValuesParameterFormatString
        {
            get
            {
                return GetDefaultView().OldValuesParameterFormatString;
            }
            set
            {
                GetDefaultView().OldValuesParameterFormatString = value;
            }
        }

        [
        Category("Cache"),
        Description("Specifies if caching should be used by this data source."),
        DefaultValue(false)
        ]
        public virtual bool EnableCaching
        {
            get
            {
                return _enableCaching;
            }
            set
            {
                _enableCaching = value;
            }
        }

        /// <summary>
        /// Holds any int. The value is not range-checked here, and the converter only affects how
        /// it is shown and edited in the designer.
        /// </summary>
        [
        Description("Duration in seconds the cached values will be kept"),
        Category("Cache"),
        DefaultValue(0),
        TypeConverter(typeof(DataSourceCacheDurationConverter))
        ]
        public virtual int CacheDuration
        {
            get
            {
                return _cacheDuration;
            }
            set
            {
                _cacheDuration = value;
            }
        }

        [
        Description("Type of cache expiration. Absolute or sliding window."),
        Category("Cache"),
        DefaultValue(DataSourceCacheExpiry.Absolute)
        ]
        public virtual DataSourceCacheExpiry CacheExpirationPolicy
        {
            get
            {
                return _cacheExpirationPolicy;
            }
            set
            {
                _cacheExpirationPolicy = value;
            }
        }

        [
        Description("Additional cache entry key this cache entry to depend on"),
        Category("Cache"),
        DefaultValue("")
        ]
        public virtual string CacheKeyDependency
        {
            get
            {
                return _cacheKeyDependency;
            }
            set
            {
                _cacheKeyDependency = value;
            }
        }

        /// <summary>
        /// Read-only and stored on the view. CreateColumnNameCollection reads the same items
        /// through the view's dataKeyNameItems field.
        /// </summary>
        [
        Description("Explicitly sets the primary key columns. Attention, the original primary key columns will be ignored."),
        Category("smartDBforms.NET properties"),
        DefaultValue(null),
        MergableProperty(false),
        PersistenceMode(PersistenceMode.InnerProperty),
        Editor(typeof(ColumnItemsCollectionEditor), typeof(UITypeEditor))
        ]
        public NameItemCollection<ColumnItem> DataKeyNames
        {
            get
            {
                return GetDefaultView().DataKeyNames;
            }
        }

        /// <summary>
        /// Backing field for ResourceClassKey. The setter normalizes null to empty.
        /// </summary>
        private string _resourceClassKey = String.Empty;
        [
        Category("smartDBforms.NET properties"),
        Description("Allows to override the global Web.config resourceClassKey. Applies to all SmartDBView forms which use this SmartDataSource."),
        DefaultValue(""),
        Editor(typeof(Belbetix.SmartDBForms.Templates.GlobalResourceSelectorEditor), typeof(UITypeEditor))
        ]
        public string ResourceClassKey
        {
            get
            {
                // The null branch only matters if the field was never assigned through the setter.
                return _resourceClassKey == null ? string.Empty : _resourceClassKey;
            }
            set
            {
                // Null is normalized to empty before the comparison, so assigning null when the
                // value is "" changes nothing.
                if(value == null )
                    value = string.Empty;

                if (_resourceClassKey != value)
                {
                    _resourceClassKey = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Collects the distinct, non-empty names of the explicitly set key columns.
        /// </summary>
        /// <returns>The column names, or null if there are none</returns>
        internal StringCollection CreateColumnNameCollection()
        {
            // Compares names exactly, so "Id" and "ID" are both kept. Empty or null names are
            // skipped. Reading the dataKeyNameItems field directly, rather than the DataKeyNames
            // property, may avoid creating the collection.
            StringCollection columnNames = new StringCollection();
            NameItemCollection<ColumnItem> keyColumns = GetDefaultView().dataKeyNameItems;
            if (keyColumns != null && keyColumns.Count > 0)
            {
                // Example: items named "Id", "", "Id" and "Name" yield "Id" and "Name", in their
                // original order.
                foreach (ColumnItem column in keyColumns)
                {
                    if (!string.IsNullOrEmpty(column.Name) && !columnNames.Contains(column.Name))
                    {
                        columnNames.Add(column.Name);
                    }
                }
            }
            // Returns null rather than an empty collection, so callers must test for null when no
            // key columns were set.
            if (columnNames.Count > 0)
            {
                return columnNames;
            }
            return null;
        }

        /// <summary>
        /// Gets data connection
        /// </summary>
        /// <returns>DbConnection</returns>
        /// <exception cref="Exception" />
        internal DbConnection CreateConnection2()
        {
            // If WebHelper.CheckExpiration throws, the exception propagates and no connection is
            // created.
            try
            {
                WebHelper.CheckExpiration();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
            // The connection is returned unopened. The caller owns it and must open and dispose
            // it.
            DbConnection db = GetProviderFactory().CreateConnection();
            db.ConnectionString = ConnectionString;
            return db;
        }
        
        /// <summary>
        /// An empty ProviderName falls back to SqlClientFactory.Instance. Any other value must be
        /// an invariant name registered with DbProviderFactories, otherwise GetFactory throws. The
        /// result is cached until ProviderName changes.
        /// </summary>
        internal DbProviderFactory GetProviderFactory()
        {
            if (_dbProviderFactory == null)
            {
                string providerName = ProviderName;
                if (String.IsNullOrEmpty(providerName))
                {
                    _dbProviderFactory = SqlClientFactory.Instance;
                }
                else
                {
                    _dbProviderFactory = DbProviderFactories.GetFactory(providerName);
                }
            }
            return _dbProviderFactory;
        }
        

        /// <summary>
        /// Passes this control, the fixed name "DefaultView" and the Context available at the first
        /// call. Every later call returns that same instance.
        /// </summary>
        internal SmartDataSourceView GetDefaultView()
        {
            if (_view == null)
            {
                _view = new SmartDataSourceView(this, "DefaultView", Context);
            }
            return _view;
        }

        #region Events

        /// <summary>
        /// Each event add or remove accessor below forwards to the same-named event on the view.
        /// Subscribing therefore creates the view, and handlers are stored on the view rather than
        /// on this control.
        /// </summary>
        [
        Category("smartDBforms.NET events"),
        Description("Fires after foreign-key parent table info is extracted.")
        ]
        public event SmartDataSourceParentTableInfoEventHandler ParentTableInfo
        {
            add
            {
                GetDefaultView().ParentTableInfo += value;
            }
            remove
            {
                GetDefaultView().ParentTableInfo -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires after foreign-key infor is extracted.")
        ]
        public event SmartDataSourceFKInfoEventHandler FKInfo
        {
            add
            {
                GetDefaultView().FKInfo += value;
            }
            remove
            {
                GetDefaultView().FKInfo -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires when data column info is extracted")
        ]
        public event SmartDataSourceColumnInfoEventHandler ColumnInfo
        {
            add
            {
                GetDefaultView().ColumnInfo += value;
            }
            remove
            {
                GetDefaultView().ColumnInfo -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires before the filter expression is applied to the selected data.")
        ]
        public event SmartDataSourceFilteringEventHandler Filtering
        {
            add
            {
                GetDefaultView().Filtering += value;
            }
            remove
            {
                GetDefaultView().Filtering -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires before the select operation has been started.")
        ]
        public event SmartDataSourceSelectingEventHandler Selecting
        {
            add
            {
                GetDefaultView().Selecting += value;
            }
            remove
            {
                GetDefaultView().Selecting -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires after the select operation has completed")
        ]
        public event SmartDataSourceStatusEventHandler Selected
        {
            add
            {
                GetDefaultView().Selected += value;
            }
            remove
            {
                GetDefaultView().Selected -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires before the update operation has been started.")
        ]
        public event SmartDataSourceCommandEventHandler Updating
        {
            add
            {
                GetDefaultView().Updating += value;
            }
            remove
            {
                GetDefaultView().Updating -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires after the update operation has completed.")
        ]
        public event SmartDataSourceStatusEventHandler Updated
        {
            add
            {
                GetDefaultView().Updated += value;
            }
            remove
            {
                GetDefaultView().Updated -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires before the insert operation has been started.")
        ]
        public event SmartDataSourceCommandEventHandler Inserting
        {
            add
            {
                GetDefaultView().Inserting += value;
            }
            remove
            {
                GetDefaultView().Inserting -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires after the insert operation has complete.")
        ]
        public event SmartDataSourceStatusEventHandler Inserted
        {
            add
            {
                GetDefaultView().Inserted += value;
            }
            remove
            {
                GetDefaultView().Inserted -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires before the delete operation has been started.")
        ]
        public event SmartDataSourceCommandEventHandler Deleting
        {
            add
            {
                GetDefaultView().Deleting += value;
            }
            remove
            {
                GetDefaultView().Deleting -= value;
            }
        }

        [
        Category("smartDBforms.NET events"),
        Description("Fires after the delete operation has completed.")
        ]
        public event SmartDataSourceStatusEventHandler Deleted
        {
            add
            {
                GetDefaultView().Deleted += value;
            }
            remove
            {
                GetDefaultView().Deleted -= value;
            }
        }
        #endregion
    }
}
