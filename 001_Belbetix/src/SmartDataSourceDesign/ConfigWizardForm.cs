using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Data;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Diagnostics;
using System.Web.UI.Design;
using Belbetix.SmartDBForms.DataSource;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Globalization;
using System.Drawing;
using Queries.Designers;
using SchemaGeneration;
using GenerateCommandsForms;
using NewConnectionDialogs;

namespace SmartDataSourceDesign
{
    internal class ConfigWizardForm : Form
    {
        private IServiceProvider serviceProvider;
        private IDataEnvironment dataEnvironment;
        private DataSourceDesign.DataSourceDesigner designer;
        private SmartDataSource dataSource;
        private IUIService uiService;
        private bool conflictDetection;
        private string oldValuesParameterFormatString;

        #region Data Connection methods

        /// <summary>
        /// Returns the <see cref="DesignerDataConnection"/> which corresponds to the currently selected data connection
        /// in the connection list box
        /// </summary>
        /// <returns>The <see cref="DesignerDataConnection"/> matching the selected item or null if no item is selected.</returns>
        private DesignerDataConnection GetSelectedConnection()
        {
            var item = (ConnectionItem)this.listConnections.SelectedItem;
            if (item == null)
                return null;
            return item.GetConnection();
        }

        /// <summary>
        /// Enables the OK button only when a connection is selected and the Select command has text.
        /// </summary>
        private void UpdateOkButton()
        {
            // OK also needs Select command text, so it is re-evaluated from the text-changed
            // event.
            this.btnOk.Enabled = this.listConnections.SelectedItem != null && this.sqlSelectQueryEditorUserControl1.HasCommandText();
        }

        /// <summary>
        /// Ensures that the selected connection exists in the connections list.
        /// </summary>
        /// <param name="selectConnection">If true, the connection will be selected.
        /// Otherwise, if no item is selected this method will not do anything.</param>
        private void SelectConnection(DesignerDataConnection connection, bool selectConnection)
        {
            #region Condition
            if (connection == null)
            {
                this.listConnections.SelectedIndex = -1;
                return;
            }
            #endregion

            bool found = false;
            foreach (ConnectionItem item in this.listConnections.Items)
            {
                DesignerDataConnection connectionFromItem = item.GetConnection();
                // Configured connections match by name. Custom connections are compared by the
                // designer instead. A configured item never matches a custom connection.
                if (connectionFromItem.IsConfigured == connection.IsConfigured)
                {
                    if (connectionFromItem.IsConfigured && connectionFromItem.Name == connection.Name)
                    {
                        //Found it
                        this.listConnections.SelectedItem = item;
                        found = true;
                        break;
                    }
                    else if (!connectionFromItem.IsConfigured && DataSourceDesign.DataSourceDesigner.AreConnectionsEqual(connection, connectionFromItem))
                    {
                        //Found it
                        this.listConnections.SelectedItem = item;
                        found = true;
                        break;
                    }
                }
            }

            // An unknown connection is inserted at the top and selected only when selectConnection
            // is true. Otherwise the selection is cleared.
            if (!found)
            {
                if (selectConnection)
                {
                    this.listConnections.Items.Insert(0, new ConnectionItem(connection));
                    this.listConnections.SelectedIndex = 0;
                }
                else
                    this.listConnections.SelectedIndex = -1;
            }
        }

        private void ShowConnectionDetails()
        {
            // Clears the details and hides the save button when nothing is selected.
            if (this.listConnections.SelectedIndex == -1)
            {
                this.txtProviderName.Text = String.Empty;
                this.txtConnectionString.Text = String.Empty;
                this.chkConfigured.Checked = false;
                this.btnSaveConnection.Visible = false;
                return;
            }

            ConnectionItem item = (ConnectionItem)this.listConnections.SelectedItem;
            this.txtProviderName.Text = item.GetConnection().ProviderName;
            this.txtConnectionString.Text = item.GetConnection().ConnectionString;
            this.chkConfigured.Checked = item.GetConnection().IsConfigured;
            // Save is offered only for custom connections.
            this.btnSaveConnection.Visible = !item.GetConnection().IsConfigured;
        }

        #endregion

        #region SQL method

        private void CreateQueryEditors()
        {
            sqlSelectQueryEditorUserControl1 = new QueryEditorUserControl(serviceProvider, designer, dataSource.SelectCommand, dataSource.SelectParameters, DataSourceOperation.Select);
            sqlUpdateQueryEditorUserControl1 = new QueryEditorUserControl(serviceProvider, designer, dataSource.UpdateCommand, dataSource.UpdateParameters, DataSourceOperation.Update);
            sqlInsertQueryEditorUserControl1 = new QueryEditorUserControl(serviceProvider, designer, dataSource.InsertCommand, dataSource.InsertParameters, DataSourceOperation.Insert);
            sqlDeleteQueryEditorUserControl1 = new QueryEditorUserControl(serviceProvider, designer, dataSource.DeleteCommand, dataSource.DeleteParameters, DataSourceOperation.Delete);
        }

        /// <summary>
        /// Replaces every entry in the filter parameter editor with the given collection, keeping
        /// its order.
        /// </summary>
        private void SetFilterParameters( System.Collections.ICollection parameterCollection)
        {
            // Add Filter Parameter entries.
            Parameter[] arParams = new Parameter[parameterCollection.Count];
            parameterCollection.CopyTo(arParams, 0);

            this.filterParametersEditor.ClearParameters();
            filterParametersEditor.AddParameters( arParams);
        }

        private void SetQueryEditorsConnection()
        {
            var connection = GetSelectedConnection();

            // With no selection the editors keep their previous connection.
            if (connection == null) return;

            this.sqlSelectQueryEditorUserControl1.SetConnection(connection.ProviderName, connection.ConnectionString);
            this.sqlUpdateQueryEditorUserControl1.SetConnection(connection.ProviderName, connection.ConnectionString);
            this.sqlInsertQueryEditorUserControl1.SetConnection(connection.ProviderName, connection.ConnectionString);
            this.sqlDeleteQueryEditorUserControl1.SetConnection(connection.ProviderName, connection.ConnectionString);
        }

        #endregion

        #region Form handling methods

        private void listConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowConnectionDetails();

            this.SetQueryEditorsConnection();

            if (this.listConnections.SelectedIndex == -1)
            {
                tabConfig.TabPages.Remove(tabSelect);
                tabConfig.TabPages.Remove(tabUpdate);
                tabConfig.TabPages.Remove(tabInsert);
                tabConfig.TabPages.Remove(tabDelete);
                tabConfig.TabPages.Remove(tabFilter);
            }
            else
            {
                // All tabs are removed before they are added again. This keeps their order fixed
                // and avoids adding a page twice when the selection moves between connections.
                tabConfig.TabPages.Remove(tabSelect);
                tabConfig.TabPages.Remove(tabUpdate);
                tabConfig.TabPages.Remove(tabInsert);
                tabConfig.TabPages.Remove(tabDelete);
                tabConfig.TabPages.Remove(tabFilter);

                tabConfig.TabPages.Add(tabSelect);
                tabConfig.TabPages.Add(tabUpdate);
                tabConfig.TabPages.Add(tabInsert);
                tabConfig.TabPages.Add(tabDelete);
                tabConfig.TabPages.Add(tabFilter);

            }

            UpdateOkButton();

        }

        private void btnNewConnection_Click(object sender, EventArgs e)
        {
            DesignerDataConnection connection = dataEnvironment.BuildConnection(this, null);
            if (connection != null)
            {
                SelectConnection(connection, true);
            }
        }

        private void sqlSelectQueryEditor_CommandTextChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        /// <summary>
        /// Copies the values of all the properties from the form to the control
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            IDesignerHost designerHost = (IDesignerHost)serviceProvider.GetService(typeof(IDesignerHost));
            // Every property change below is grouped into one designer transaction. A failure
            // cancels the whole set, so the data source is never left half updated.
            DesignerTransaction transaction = designerHost.CreateTransaction("Setting config properties");
            try
            {
                PropertyDescriptor property;
                DesignerDataConnection connection = GetSelectedConnection();
                ExpressionBindingCollection expressions = ((IExpressionsAccessor)dataSource).Expressions;
                ExpressionEditor expressionEditor = ExpressionEditor.GetExpressionEditor(typeof(System.Web.Compilation.ConnectionStringsExpressionBuilder), this.serviceProvider);
                // A configured connection clears the literal ProviderName and ConnectionString
                // values and binds them to the named entry. ProviderName is bound to
                // "Name.ProviderName" and ConnectionString to "Name".
                if (connection.IsConfigured)
                {
                    property = TypeDescriptor.GetProperties(dataSource)["ProviderName"];

                    property.ResetValue(dataSource);
                    expressions.Add(new ExpressionBinding(property.Name, property.PropertyType, expressionEditor.ExpressionPrefix, connection.Name + ".ProviderName"));

                    property = TypeDescriptor.GetProperties(dataSource)["ConnectionString"];
                    property.ResetValue(dataSource);
                    expressions.Add(new ExpressionBinding(property.Name, property.PropertyType, expressionEditor.ExpressionPrefix, connection.Name));
                }
                else
                {
                    // For a custom connection each property is written only when it differs. This
                    // avoids extra change notifications and undo entries.
                    if (dataSource.ConnectionString != connection.ConnectionString)
                    {
                        property = TypeDescriptor.GetProperties(dataSource)["ConnectionString"];
                        property.ResetValue(dataSource);
                        property.SetValue(dataSource, connection.ConnectionString);
                    }

                    if (dataSource.ProviderName != connection.ProviderName)
                    {
                        property = TypeDescriptor.GetProperties(dataSource)["ProviderName"];
                        property.ResetValue(dataSource);
                        property.SetValue(dataSource, connection.ProviderName);
                    }
                }

                // Commands and the filter expression are also written only when their text
                // changed.
                if (dataSource.SelectCommand != sqlSelectQueryEditorUserControl1.GetCommandText())
                {
                    property = TypeDescriptor.GetProperties(dataSource)["SelectCommand"];
                    property.SetValue(dataSource, sqlSelectQueryEditorUserControl1.GetCommandText());
                }

                if (dataSource.UpdateCommand != sqlUpdateQueryEditorUserControl1.GetCommandText())
                {
                    property = TypeDescriptor.GetProperties(dataSource)["UpdateCommand"];
                    property.SetValue(dataSource, sqlUpdateQueryEditorUserControl1.GetCommandText());
                }

                if (dataSource.InsertCommand != sqlInsertQueryEditorUserControl1.GetCommandText())
                {
                    property = TypeDescriptor.GetProperties(dataSource)["InsertCommand"];
                    property.SetValue(dataSource, sqlInsertQueryEditorUserControl1.GetCommandText());
                }

                if (dataSource.DeleteCommand != sqlDeleteQueryEditorUserControl1.GetCommandText())
                {
                    property = TypeDescriptor.GetProperties(dataSource)["DeleteCommand"];
                    property.SetValue(dataSource, sqlDeleteQueryEditorUserControl1.GetCommandText());
                }
                                
                if (dataSource.FilterExpression != this.txtFilterExpression.Text)
                {
                    property = TypeDescriptor.GetProperties(dataSource)["FilterExpression"];
                    property.SetValue(dataSource, txtFilterExpression.Text);
                }

                // Parameter collections are always replaced in full, even if they did not change.
                ApplyParameters(sqlSelectQueryEditorUserControl1.GetParameters(), dataSource.SelectParameters);
                ApplyParameters(sqlUpdateQueryEditorUserControl1.GetParameters(), dataSource.UpdateParameters);
                ApplyParameters(sqlInsertQueryEditorUserControl1.GetParameters(), dataSource.InsertParameters);
                ApplyParameters(sqlDeleteQueryEditorUserControl1.GetParameters(), dataSource.DeleteParameters);
                ApplyParameters(this.filterParametersEditor.GetParameters(), dataSource.FilterParameters);

                this.dataSource.ConflictDetection = this.GetConflictDetection() ? ConflictOptions.CompareAllValues : ConflictOptions.OverwriteChanges;

                this.dataSource.OldValuesParameterFormatString = this.GetOldValuesParameterFormatString();

                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Cancel();
                throw ex;
            }

            // Cached property descriptors are refreshed after the commit so the property grid
            // shows the new values.
            TypeDescriptor.Refresh(this.dataSource);

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Clears the target first, so the target ends up holding exactly the editor's parameters
        /// in the same order.
        /// </summary>
        private void ApplyParameters(System.Web.UI.WebControls.Parameter[] parameters, System.Web.UI.WebControls.ParameterCollection par)
        {
            par.Clear();
            foreach (Parameter parameter in parameters)
            {
                par.Add(parameter);
            }
        }

        /// <summary>
        /// Opens the command generation dialog and generates the Update, Insert and Delete commands
        /// from the current Select command.
        /// </summary>
        private void btnGenerate_Click(object sender, EventArgs e)
        {
            try
            {
                GenerateCommandsForm sqlWizard = new GenerateCommandsForm();
                sqlWizard.SetConflictDetection(GetConflictDetection());
                sqlWizard.SetOldValuesParameterFormatString(GetOldValuesParameterFormatString());

                if (sqlWizard.ShowDialog(this) != DialogResult.OK)
                    return;

                // Commands are built from the Select editor's current text and parameters, not
                // from the saved data source.
                SmartCommandBuilder cmdGenerator = new SmartCommandBuilder(serviceProvider, GetSelectedConnection(), this.sqlSelectQueryEditorUserControl1.GetCommandText(), this.sqlSelectQueryEditorUserControl1.GetParameters(), this.dataSource.CreateColumnNameCollection());

                SmartCommandBuilder.QueryStatement cmd = cmdGenerator.GenerateUpdateCommand(sqlWizard.GetOldValuesParameterFormatString(),
                    sqlWizard.GetConflictDetection());

                // A null result clears that editor, so no command generated earlier is left
                // behind.
                if (cmd != null)
                    this.sqlUpdateQueryEditorUserControl1.SetCommand(cmd.CommandText, cmd.Parameters);
                else
                {
                    //Clear the previous ones
                    this.sqlUpdateQueryEditorUserControl1.SetCommand(String.Empty, new Parameter[0]);
                }

                cmd = cmdGenerator.GenerateInsertCommand(sqlWizard.GetOldValuesParameterFormatString(), sqlWizard.GetConflictDetection());
                if (cmd != null)
                    this.sqlInsertQueryEditorUserControl1.SetCommand(cmd.CommandText, cmd.Parameters);
                else
                {
                    //Clear the previous ones
                    this.sqlInsertQueryEditorUserControl1.SetCommand(String.Empty, new Parameter[0]);
                }
                cmd = cmdGenerator.GenerateDeleteCommand(sqlWizard.GetOldValuesParameterFormatString(), sqlWizard.GetConflictDetection());
                if (cmd != null)
                    this.sqlDeleteQueryEditorUserControl1.SetCommand(cmd.CommandText, cmd.Parameters);
                else
                {
                    //Clear the previous ones
                    this.sqlDeleteQueryEditorUserControl1.SetCommand(String.Empty, new Parameter[0]);
                }

                // The dialog's choices are stored only after generation succeeded. btnOk_Click
                // writes them to the data source later.
                SetConflictDetection(sqlWizard.GetConflictDetection());
                SetOldValuesParameterFormatString(sqlWizard.GetOldValuesParameterFormatString());

                this.uiService.ShowMessage("Commands were successfully generated");
            }
            catch (Exception exc)
            {
                this.uiService.ShowError(exc.Message);
            }
        }


        #endregion

        #region Save Connection methods

        /// <summary>
        /// Saves the selected custom connection to the configuration file under a name chosen by the user.
        /// </summary>
        private void btnSaveConnection_Click(object sender, EventArgs e)
        {
            DesignerDataConnection connection = GetSelectedConnection();

            // Only custom connections can be saved; configured ones already have a name.
            if (connection.IsConfigured)
                return;

            DesignerDataConnection configuredDataConnection;

            NewConnectionDialog addConnStringNameForm = new NewConnectionDialog();
            addConnStringNameForm.SetConnectionName(connection.Name);
            if (addConnStringNameForm.ShowDialog(this) != DialogResult.OK)
                return;

            string appSettingName = addConnStringNameForm.GetConnectionName();

            try
            {
                configuredDataConnection = dataEnvironment.ConfigureConnection(this, connection, appSettingName);
            }
            catch (Exception exc)
            {
                // A canceled checkout ends silently without an error message.
                if (exc == CheckoutException.Canceled)
                    return;
                this.uiService.ShowError(exc, "There was an error while saving");
                return;
            }

            // The custom entry is replaced by the configured one at the top of the list and
            // selected, which refreshes the details and editors.
            this.listConnections.Items.RemoveAt(this.listConnections.SelectedIndex);
            ConnectionItem item = new ConnectionItem(configuredDataConnection);
            this.listConnections.Items.Insert(0, item);
            this.listConnections.SelectedIndex = 0;
        }
        #endregion

        /// <summary>
        /// The order of these steps matters. Query editors must exist before InitializeComponent
        /// lays them out. LoadFilter needs the filter controls. PopulateConnections comes after the
        /// UI is built because selecting a connection raises SelectedIndexChanged.
        /// </summary>
        public ConfigWizardForm(IServiceProvider serviceProvider, IDataEnvironment dataEnvironment, DataSourceDesign.DataSourceDesigner designer)
        {
            this.serviceProvider = serviceProvider;
            this.dataEnvironment = dataEnvironment;

            this.designer = designer;
            this.dataSource = designer.GetDataSource();

            this.uiService = (IUIService)this.serviceProvider.GetService(typeof(IUIService));

            this.filterParametersEditor = new System.Web.UI.Design.WebControls.ParameterEditorUserControl(this.serviceProvider);

            this.CreateQueryEditors();

            this.InitializeComponent();

            this.LoadFilter();

            this.linkExpressions.Links.Add(0, this.linkExpressions.Text.Length, "http://belbetix.com/smartDBforms.NET/documentation/Belbetix.SmartDBForms.DataSource.SmartDataSource.FilterExpression.html");

            this.Text = "Configure SmartDataSource - " + this.dataSource.ID;

            this.PopulateConnections();

            SetConflictDetection(this.dataSource.ConflictDetection == ConflictOptions.CompareAllValues);

            SetOldValuesParameterFormatString(this.dataSource.OldValuesParameterFormatString);

            this.UpdateOkButton();
        }

        public bool GetConflictDetection()
        {
            return conflictDetection;
        }

        public void SetConflictDetection(bool value)
        {
            conflictDetection = value;
        }

        public string GetOldValuesParameterFormatString()
        {
            return oldValuesParameterFormatString;
        }

        public void SetOldValuesParameterFormatString(string value)
        {
            oldValuesParameterFormatString = value;
        }


        #region FilterEditor Methods

        /// <summary>
        /// Fills the connections list and selects the connection currently used by the data source.
        /// </summary>
        private void PopulateConnections()
        {
            // The command and filter tabs are hidden until a connection is selected. Selecting one
            // in SelectConnection restores them through listConnections_SelectedIndexChanged.
            tabConfig.TabPages.Remove(tabSelect);
            tabConfig.TabPages.Remove(tabUpdate);
            tabConfig.TabPages.Remove(tabInsert);
            tabConfig.TabPages.Remove(tabDelete);
            tabConfig.TabPages.Remove(tabFilter);

            foreach (DesignerDataConnection connection in this.dataEnvironment.Connections)
            {
                listConnections.Items.Add(new ConnectionItem(connection));
            }

            DesignerDataConnection dataConnection = null;
            {
                // A configured connection is stored as a ConnectionStrings expression on the
                // ConnectionString property, not as a literal value. That is why it is looked up
                // here first.
                ExpressionBinding expressionBinding = ((IExpressionsAccessor)dataSource).Expressions["ConnectionString"];
                if (expressionBinding != null && string.Equals(expressionBinding.ExpressionPrefix, "ConnectionStrings", StringComparison.OrdinalIgnoreCase))
                {
                    string text = expressionBinding.Expression;
                    int num = -1;
                    // A trailing ".ConnectionString" is stripped, so "Name.ConnectionString"
                    // becomes "Name". The check num > 0 keeps an expression that is only
                    // ".ConnectionString" unchanged.
                    if (text.EndsWith(".ConnectionString", StringComparison.OrdinalIgnoreCase))
                    {
                        num = text.LastIndexOf(".ConnectionString", StringComparison.OrdinalIgnoreCase);
                    }

                    if (num > 0)
                    {
                        text = text.Substring(0, num);
                    }
                    // Names are matched ignoring case, and only configured connections are
                    // considered. If no name matches, dataConnection stays null and the selection
                    // is cleared.
                    foreach (DesignerDataConnection designerDataConnection in this.dataEnvironment.Connections)
                    {
                        if (designerDataConnection.IsConfigured && string.Equals(designerDataConnection.Name, text, StringComparison.OrdinalIgnoreCase))
                        {
                            dataConnection = designerDataConnection;
                            break;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(this.dataSource.ConnectionString))
                {
                    dataConnection = new DesignerDataConnection("[Custom connection]", this.dataSource.ProviderName, this.dataSource.ConnectionString);
                }
                SelectConnection(dataConnection, true);
                // The Select tab is opened only when the tabs came back, which means a connection
                // was found or added.
                if (tabConfig.TabPages.Contains(tabSelect))
                    tabConfig.SelectedTab = tabSelect;
            } 

        }

        /// <summary>
        /// Text editor for the "FilterExpression" and collection editor for
        /// the "FilterParameters" properties.
        /// </summary>
        private void LoadFilter()
        {
            #region FilterExpression - FilterParameters

            //First, copy all the properties from the Datasource into the text editor and parameter collection.
            this.txtFilterExpression.Text = this.dataSource.FilterExpression;
            SetFilterParameters(this.dataSource.FilterParameters);
            #endregion

            #region schema - cbFields 

            var vSchema = this.designer.GetView(null).Schema;
            if(vSchema != null)
            {
                IDataSourceFieldSchema[] dbFields = vSchema.GetFields();
                if(dbFields != null)
                {
                    // Field names are sorted ignoring case. Two names that differ only in case
                    // make Add throw.
                    var sortedList = new SortedList<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (IDataSourceFieldSchema dbField in dbFields)
                    {
                        sortedList.Add(dbField.Name, null);
                    }

                    foreach (string name in sortedList.Keys)
                    {
                        this.cbFields.Items.Add(name);
                    }
                }
            }

            // When there are no schema fields, only the placeholder item is left and it gets
            // selected.
            if (this.cbFields.Items.Count > 0)
                this.cbFields.SelectedIndex = 0;
            #endregion
        }


        /// <summary>
        /// Adds a new parameter named "paramX" (X = index) for every placeholder index
        /// in the filter expression that has no parameter yet.
        /// </summary>
        private void refreshFilterParameters_Click(object sender, EventArgs e)
        {
            #region Refresh
            string filterExpression = this.txtFilterExpression.Text;
            if (String.IsNullOrEmpty(filterExpression))
                return;

            // Adds one parameter per missing index, numbered on from the current count. With max
            // index 2 and one parameter, total is 3, so param1 and param2 are added. When there
            // are already as many parameters as indexes, lastIndex is zero or negative and nothing
            // is added. Existing parameters are never renamed or removed.
            int num = GetMaxParameterIndex(filterExpression);

            Parameter[] parameters = this.filterParametersEditor.GetParameters();
            int params_Count = parameters != null ? parameters.Length : 0;

            int total = num + 1;

            int lastIndex = total - params_Count;
            System.Collections.ArrayList toAdd = new System.Collections.ArrayList();
            for (int i = 0; i < lastIndex; i++)
            {
                Parameter para = new Parameter("param" + (params_Count + i).ToString(CultureInfo.InvariantCulture));
                toAdd.Add(para);

            }

            this.filterParametersEditor.AddParameters((Parameter[])toAdd.ToArray(typeof(Parameter)));
            #endregion

        }

        /// <summary>
        /// Returns the highest placeholder index in the text, or -1 when the text is empty or has
        /// no placeholder. For "{0} and {2,10:0.00}" it returns 2.
        /// </summary>
        private int GetMaxParameterIndex(string filterExpression)
        {
            int num = -1;
            if (String.IsNullOrEmpty(filterExpression))
                return num;

            //Placeholders may carry an alignment and/or format specification, e.g.
            //{0}
            //{0,10}
            //{0:0.00}
            //{0,20:0.00}
            //only the index is taken into account.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\{(\d+)(?:\,.*?)?(?:\:.*?)?\}", System.Text.RegularExpressions.RegexOptions.Multiline);
            System.Text.RegularExpressions.MatchCollection matchCollection = reg.Matches(filterExpression);

            String daStrg;
            int daInt;
            foreach (System.Text.RegularExpressions.Match mat in matchCollection)
            {
                daStrg = mat.Groups[1].Value;
                daInt = -1;
                try
                {
                    // Digits too long for an int make Parse throw. That match is skipped rather
                    // than failing the whole scan.
                    daInt = int.Parse(daStrg, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    continue;
                }

                num = Math.Max(num, daInt);
            }
            return num;
        }

        private void linkExpressions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string s = e.Link.LinkData as string;
            Process.Start(s);
        }


        /// <summary>
        /// Adds the selected column to the text editor if a valid option is selected.
        /// </summary>
        private void cbFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the "<Insert Column Name>" item added in InitializeComponent, so picking
            // it does nothing. Resetting to 0 below raises this event again, and this guard ends
            // that second call.
            if (this.cbFields.SelectedIndex <= 0)
                return;

            string columnName = (string)this.cbFields.SelectedItem;

            if (this.cbFields.Items.Count > 0)
                this.cbFields.SelectedIndex = 0;

            if (String.IsNullOrEmpty(columnName))
                return;

            // The new placeholder gets the next free index. For "[A] = {0}" the max is 0, so " AND
            // [B] = {1}" is appended. For empty text the max is -1, giving " [B] = {0}".
            int num = GetMaxParameterIndex(this.txtFilterExpression.Text);

            int total = num + 1;

            // A "]" inside a name is escaped as "\]" so the bracketed column name still closes
            // where it should.
            columnName = columnName.Replace("]", @"\]");

            string newParam = " [" + columnName + "] = {" + total.ToString(CultureInfo.InvariantCulture) + "}";

            string s = this.txtFilterExpression.Text;
            string newParam2;
            // Text that is empty or only whitespace gets no leading " AND".
            if (!String.IsNullOrEmpty(s) && !String.IsNullOrEmpty(s.Trim()))
            {
                newParam2 = " AND" + newParam;
            }
            else
            {
                newParam2 = newParam;
            }
            this.txtFilterExpression.Text = this.txtFilterExpression.Text + newParam2;

        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabConfig = new System.Windows.Forms.TabControl();
            this.tabConnection = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSaveConnection = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.chkConfigured = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtProviderName = new System.Windows.Forms.TextBox();
            this.txtConnectionString = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnNewConnection = new System.Windows.Forms.Button();
            this.listConnections = new System.Windows.Forms.ListBox();
            this.tabSelect = new System.Windows.Forms.TabPage();
            this.lblGenerateHelpText = new System.Windows.Forms.Label();
            this.btnGenerate = new System.Windows.Forms.Button();
            this.tabUpdate = new System.Windows.Forms.TabPage();
            this.tabInsert = new System.Windows.Forms.TabPage();
            this.tabDelete = new System.Windows.Forms.TabPage();
            this.tabFilter = new System.Windows.Forms.TabPage();
            this.cbFields = new System.Windows.Forms.ComboBox();
            this.linkExpressions = new System.Windows.Forms.LinkLabel();
            this.lblFilterExpressionText = new System.Windows.Forms.Label();
            this.refreshFilterParameters = new System.Windows.Forms.Button();
            this.txtFilterExpression = new System.Windows.Forms.TextBox();
            this.lblFilterExpression = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblFieldsDescription = new System.Windows.Forms.Label();
            this.tabConfig.SuspendLayout();
            this.tabConnection.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabSelect.SuspendLayout();
            this.tabUpdate.SuspendLayout();
            this.tabInsert.SuspendLayout();
            this.tabDelete.SuspendLayout();
            this.tabFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // filterParametersEditor
            // 
            this.filterParametersEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterParametersEditor.Location = new System.Drawing.Point(7, 171);
            this.filterParametersEditor.MinimumSize = new System.Drawing.Size(460, 126);
            this.filterParametersEditor.Name = "filterParametersEditor";
            this.filterParametersEditor.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.filterParametersEditor.Size = new System.Drawing.Size(542, 172);
            this.filterParametersEditor.TabIndex = 6;
            // 
            // sqlSelectQueryEditorUserControl1
            // 
            this.sqlSelectQueryEditorUserControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sqlSelectQueryEditorUserControl1.Location = new System.Drawing.Point(3, 3);
            this.sqlSelectQueryEditorUserControl1.MinimumSize = new System.Drawing.Size(300, 200);
            this.sqlSelectQueryEditorUserControl1.Name = "sqlSelectQueryEditorUserControl";
            this.sqlSelectQueryEditorUserControl1.Size = new System.Drawing.Size(547, 319);
            this.sqlSelectQueryEditorUserControl1.TabIndex = 0;
            this.sqlSelectQueryEditorUserControl1.CommandTextChanged += new System.EventHandler(this.sqlSelectQueryEditor_CommandTextChanged);
            // 
            // sqlUpdateQueryEditorUserControl1
            // 
            this.sqlUpdateQueryEditorUserControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sqlUpdateQueryEditorUserControl1.Location = new System.Drawing.Point(3, 3);
            this.sqlUpdateQueryEditorUserControl1.MinimumSize = new System.Drawing.Size(300, 200);
            this.sqlUpdateQueryEditorUserControl1.Name = "sqlUpdateQueryEditorUserControl";
            this.sqlUpdateQueryEditorUserControl1.Size = new System.Drawing.Size(546, 343);
            this.sqlUpdateQueryEditorUserControl1.TabIndex = 0;
            // 
            // sqlInsertQueryEditorUserControl1
            // 
            this.sqlInsertQueryEditorUserControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sqlInsertQueryEditorUserControl1.Location = new System.Drawing.Point(3, 3);
            this.sqlInsertQueryEditorUserControl1.MinimumSize = new System.Drawing.Size(300, 200);
            this.sqlInsertQueryEditorUserControl1.Name = "sqlInsertQueryEditorUserControl";
            this.sqlInsertQueryEditorUserControl1.Size = new System.Drawing.Size(546, 343);
            this.sqlInsertQueryEditorUserControl1.TabIndex = 0;
            // 
            // sqlDeleteQueryEditorUserControl1
            // 
            this.sqlDeleteQueryEditorUserControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sqlDeleteQueryEditorUserControl1.Location = new System.Drawing.Point(3, 3);
            this.sqlDeleteQueryEditorUserControl1.MinimumSize = new System.Drawing.Size(300, 200);
            this.sqlDeleteQueryEditorUserControl1.Name = "sqlDeleteQueryEditorUserControl";
            this.sqlDeleteQueryEditorUserControl1.Size = new System.Drawing.Size(546, 343);
            this.sqlDeleteQueryEditorUserControl1.TabIndex = 0;
            // 
            // tabConfig
            // 
            this.tabConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabConfig.Controls.Add(this.tabConnection);
            this.tabConfig.Controls.Add(this.tabSelect);
            this.tabConfig.Controls.Add(this.tabUpdate);
            this.tabConfig.Controls.Add(this.tabInsert);
            this.tabConfig.Controls.Add(this.tabDelete);
            this.tabConfig.Controls.Add(this.tabFilter);
            this.tabConfig.Location = new System.Drawing.Point(12, 12);
            this.tabConfig.Name = "tabConfig";
            this.tabConfig.SelectedIndex = 0;
            this.tabConfig.Size = new System.Drawing.Size(560, 385);
            this.tabConfig.TabIndex = 2;
            // 
            // tabConnection
            // 
            this.tabConnection.Controls.Add(this.groupBox1);
            this.tabConnection.Controls.Add(this.label1);
            this.tabConnection.Controls.Add(this.btnNewConnection);
            this.tabConnection.Controls.Add(this.listConnections);
            this.tabConnection.Location = new System.Drawing.Point(4, 22);
            this.tabConnection.Name = "tabConnection";
            this.tabConnection.Padding = new System.Windows.Forms.Padding(3);
            this.tabConnection.Size = new System.Drawing.Size(552, 359);
            this.tabConnection.TabIndex = 0;
            this.tabConnection.Text = "Connection";
            this.tabConnection.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btnSaveConnection);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.chkConfigured);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtProviderName);
            this.groupBox1.Controls.Add(this.txtConnectionString);
            this.groupBox1.Location = new System.Drawing.Point(228, 33);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(313, 261);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Selected data connection details";
            // 
            // btnSaveConnection
            // 
            this.btnSaveConnection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnSaveConnection.Location = new System.Drawing.Point(91, 20);
            this.btnSaveConnection.Name = "btnSaveConnection";
            this.btnSaveConnection.Size = new System.Drawing.Size(122, 24);
            this.btnSaveConnection.TabIndex = 1;
            this.btnSaveConnection.Text = "Save in Web.Config";
            this.btnSaveConnection.UseVisualStyleBackColor = true;
            this.btnSaveConnection.Click += new System.EventHandler(this.btnSaveConnection_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(27, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Configured";
            // 
            // chkConfigured
            // 
            this.chkConfigured.AutoSize = true;
            this.chkConfigured.Enabled = false;
            this.chkConfigured.Location = new System.Drawing.Point(9, 30);
            this.chkConfigured.Name = "chkConfigured";
            this.chkConfigured.Size = new System.Drawing.Size(15, 14);
            this.chkConfigured.TabIndex = 5;
            this.chkConfigured.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 201);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Provider name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(92, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Connection string:";
            // 
            // txtProviderName
            // 
            this.txtProviderName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtProviderName.Location = new System.Drawing.Point(6, 217);
            this.txtProviderName.Name = "txtProviderName";
            this.txtProviderName.ReadOnly = true;
            this.txtProviderName.Size = new System.Drawing.Size(301, 20);
            this.txtProviderName.TabIndex = 5;
            // 
            // txtConnectionString
            // 
            this.txtConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConnectionString.Location = new System.Drawing.Point(6, 78);
            this.txtConnectionString.Multiline = true;
            this.txtConnectionString.Name = "txtConnectionString";
            this.txtConnectionString.ReadOnly = true;
            this.txtConnectionString.Size = new System.Drawing.Size(301, 105);
            this.txtConnectionString.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(6, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(200, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Choose or create data connection";
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNewConnection.Location = new System.Drawing.Point(6, 300);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new System.Drawing.Size(115, 23);
            this.btnNewConnection.TabIndex = 2;
            this.btnNewConnection.Text = "New &Connection...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new System.EventHandler(this.btnNewConnection_Click);
            // 
            // listConnections
            // 
            this.listConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listConnections.FormattingEnabled = true;
            this.listConnections.IntegralHeight = false;
            this.listConnections.Location = new System.Drawing.Point(6, 33);
            this.listConnections.Name = "listConnections";
            this.listConnections.Size = new System.Drawing.Size(216, 261);
            this.listConnections.TabIndex = 1;
            this.listConnections.SelectedIndexChanged += new System.EventHandler(this.listConnections_SelectedIndexChanged);
            // 
            // tabSelect
            // 
            this.tabSelect.Controls.Add(this.lblGenerateHelpText);
            this.tabSelect.Controls.Add(this.btnGenerate);
            this.tabSelect.Controls.Add(this.sqlSelectQueryEditorUserControl1);
            this.tabSelect.Location = new System.Drawing.Point(4, 22);
            this.tabSelect.Name = "tabSelect";
            this.tabSelect.Padding = new System.Windows.Forms.Padding(3);
            this.tabSelect.Size = new System.Drawing.Size(552, 359);
            this.tabSelect.TabIndex = 1;
            this.tabSelect.Text = "Select";
            this.tabSelect.UseVisualStyleBackColor = true;
            // 
            // lblGenerateHelpText
            // 
            this.lblGenerateHelpText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGenerateHelpText.BackColor = System.Drawing.SystemColors.Control;
            this.lblGenerateHelpText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblGenerateHelpText.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblGenerateHelpText.Location = new System.Drawing.Point(6, 326);
            this.lblGenerateHelpText.Name = "lblGenerateHelpText";
            this.lblGenerateHelpText.Size = new System.Drawing.Size(435, 26);
            this.lblGenerateHelpText.TabIndex = 2;
            this.lblGenerateHelpText.Text = "Click \"Generate\" button if you want the Update, Insert and Delete commands to be" +
    " automatically generated from the current Select command.";
            this.lblGenerateHelpText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnGenerate
            // 
            this.btnGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGenerate.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlDark;
            this.btnGenerate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGenerate.Location = new System.Drawing.Point(467, 328);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Size = new System.Drawing.Size(75, 22);
            this.btnGenerate.TabIndex = 1;
            this.btnGenerate.Text = "&Generate...";
            this.btnGenerate.UseVisualStyleBackColor = false;
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // tabUpdate
            // 
            this.tabUpdate.Controls.Add(this.sqlUpdateQueryEditorUserControl1);
            this.tabUpdate.Location = new System.Drawing.Point(4, 22);
            this.tabUpdate.Name = "tabUpdate";
            this.tabUpdate.Size = new System.Drawing.Size(552, 359);
            this.tabUpdate.TabIndex = 2;
            this.tabUpdate.Text = "Update";
            this.tabUpdate.UseVisualStyleBackColor = true;
            // 
            // tabInsert
            // 
            this.tabInsert.Controls.Add(this.sqlInsertQueryEditorUserControl1);
            this.tabInsert.Location = new System.Drawing.Point(4, 22);
            this.tabInsert.Name = "tabInsert";
            this.tabInsert.Size = new System.Drawing.Size(552, 359);
            this.tabInsert.TabIndex = 3;
            this.tabInsert.Text = "Insert";
            this.tabInsert.UseVisualStyleBackColor = true;
            // 
            // tabDelete
            // 
            this.tabDelete.Controls.Add(this.sqlDeleteQueryEditorUserControl1);
            this.tabDelete.Location = new System.Drawing.Point(4, 22);
            this.tabDelete.Name = "tabDelete";
            this.tabDelete.Size = new System.Drawing.Size(552, 359);
            this.tabDelete.TabIndex = 4;
            this.tabDelete.Text = "Delete";
            this.tabDelete.UseVisualStyleBackColor = true;
            // 
            // tabFilter
            // 
            this.tabFilter.Controls.Add(this.lblFieldsDescription);
            this.tabFilter.Controls.Add(this.cbFields);
            this.tabFilter.Controls.Add(this.linkExpressions);
            this.tabFilter.Controls.Add(this.lblFilterExpressionText);
            this.tabFilter.Controls.Add(this.refreshFilterParameters);
            this.tabFilter.Controls.Add(this.txtFilterExpression);
            this.tabFilter.Controls.Add(this.lblFilterExpression);
            this.tabFilter.Controls.Add(this.filterParametersEditor);
            this.tabFilter.Location = new System.Drawing.Point(4, 22);
            this.tabFilter.Name = "tabFilter";
            this.tabFilter.Size = new System.Drawing.Size(552, 359);
            this.tabFilter.TabIndex = 5;
            this.tabFilter.Text = "Filter";
            this.tabFilter.UseVisualStyleBackColor = true;
            // 
            // cbFields
            // 
            this.cbFields.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFields.FormattingEnabled = true;
            this.cbFields.Items.AddRange(new object[] {
            "<Insert Column Name>"});
            this.cbFields.Location = new System.Drawing.Point(385, 60);
            this.cbFields.MaxDropDownItems = 10;
            this.cbFields.Name = "cbFields";
            this.cbFields.Size = new System.Drawing.Size(164, 21);
            this.cbFields.TabIndex = 3;
            this.cbFields.SelectedIndexChanged += new System.EventHandler(this.cbFields_SelectedIndexChanged);
            // 
            // linkExpressions
            // 
            this.linkExpressions.AutoSize = true;
            this.linkExpressions.Location = new System.Drawing.Point(135, 133);
            this.linkExpressions.Name = "linkExpressions";
            this.linkExpressions.Size = new System.Drawing.Size(184, 13);
            this.linkExpressions.TabIndex = 5;
            this.linkExpressions.TabStop = true;
            this.linkExpressions.Text = "Open FilterExpression Documentation";
            this.linkExpressions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkExpressions_LinkClicked);
            // 
            // lblFilterExpressionText
            // 
            this.lblFilterExpressionText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFilterExpressionText.BackColor = System.Drawing.SystemColors.Info;
            this.lblFilterExpressionText.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblFilterExpressionText.ForeColor = System.Drawing.SystemColors.InfoText;
            this.lblFilterExpressionText.Location = new System.Drawing.Point(5, 5);
            this.lblFilterExpressionText.Name = "lblFilterExpressionText";
            this.lblFilterExpressionText.Size = new System.Drawing.Size(544, 26);
            this.lblFilterExpressionText.TabIndex = 0;
            this.lblFilterExpressionText.Text = "Filter expression is applied in memory after the data is retrieved from the datab" +
    "ase. If you want to filter at database level use the Select tab.";
            // 
            // refreshFilterParameters
            // 
            this.refreshFilterParameters.AutoSize = true;
            this.refreshFilterParameters.Location = new System.Drawing.Point(7, 131);
            this.refreshFilterParameters.Name = "btnRefreshFilterParameters";
            this.refreshFilterParameters.Size = new System.Drawing.Size(113, 23);
            this.refreshFilterParameters.TabIndex = 4;
            this.refreshFilterParameters.Text = "Refresh Para&meters";
            this.refreshFilterParameters.Click += new System.EventHandler(this.refreshFilterParameters_Click);
            // 
            // txtFilterExpression
            // 
            this.txtFilterExpression.AcceptsReturn = true;
            this.txtFilterExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilterExpression.Location = new System.Drawing.Point(7, 60);
            this.txtFilterExpression.Multiline = true;
            this.txtFilterExpression.Name = "txtFilterExpression";
            this.txtFilterExpression.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtFilterExpression.Size = new System.Drawing.Size(371, 64);
            this.txtFilterExpression.TabIndex = 2;
            // 
            // lblFilterExpression
            // 
            this.lblFilterExpression.AutoSize = true;
            this.lblFilterExpression.Location = new System.Drawing.Point(5, 44);
            this.lblFilterExpression.Name = "lblFilterExpression";
            this.lblFilterExpression.Size = new System.Drawing.Size(267, 13);
            this.lblFilterExpression.TabIndex = 1;
            this.lblFilterExpression.Text = "&Filter Expression - Parameters placeholders pattern - {0}";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(411, 403);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(497, 403);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblFieldsDescription
            // 
            this.lblFieldsDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFieldsDescription.BackColor = System.Drawing.SystemColors.Control;
            this.lblFieldsDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblFieldsDescription.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblFieldsDescription.Location = new System.Drawing.Point(385, 84);
            this.lblFieldsDescription.MaximumSize = new System.Drawing.Size(200, 70);
            this.lblFieldsDescription.Name = "lblFieldsDescription";
            this.lblFieldsDescription.Size = new System.Drawing.Size(164, 62);
            this.lblFieldsDescription.TabIndex = 7;
            this.lblFieldsDescription.Text = "Column names are extracted from the latest cached schema. The current changes in" +
    " the Select tab are not reflected.";
            // 
            // ConfigWizardForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(584, 447);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.tabConfig);
            this.Icon = global::Properties.Resources.GetSmartDBformsIcon();
            this.MaximizeBox = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(542, 384);
            this.Name = "ConfigWizardForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Configure SmartDataSource";
            this.tabConfig.ResumeLayout(false);
            this.tabConnection.ResumeLayout(false);
            this.tabConnection.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabSelect.ResumeLayout(false);
            this.tabUpdate.ResumeLayout(false);
            this.tabInsert.ResumeLayout(false);
            this.tabDelete.ResumeLayout(false);
            this.tabFilter.ResumeLayout(false);
            this.tabFilter.PerformLayout();
            this.ResumeLayout(false);

        }
        #region Auto Generated member fields - do not modify
        private IContainer components;
        private TabControl tabConfig;
        private TabPage tabConnection;
        private TabPage tabSelect;
        private TabPage tabUpdate;
        private TabPage tabInsert;
        private TabPage tabDelete;
        private System.Windows.Forms.Button btnNewConnection;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TextBox txtFilterExpression;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ListBox listConnections;
        private QueryEditorUserControl sqlSelectQueryEditorUserControl1;
        private QueryEditorUserControl sqlUpdateQueryEditorUserControl1;
        private QueryEditorUserControl sqlInsertQueryEditorUserControl1;
        private QueryEditorUserControl sqlDeleteQueryEditorUserControl1;
        private System.Windows.Forms.Label label1;
        private GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtProviderName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtConnectionString;
        private System.Windows.Forms.Button btnSaveConnection;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkConfigured;
        private TabPage tabFilter;
        private System.Windows.Forms.Button btnGenerate;
        private System.Windows.Forms.Label lblFilterExpression;
        private System.Web.UI.Design.WebControls.ParameterEditorUserControl filterParametersEditor;
        private System.Windows.Forms.Button refreshFilterParameters;
        private LinkLabel linkExpressions;
        private System.Windows.Forms.Label lblFilterExpressionText;
        private ComboBox cbFields;
        private System.Windows.Forms.Label lblGenerateHelpText;
        private System.Windows.Forms.Label lblFieldsDescription;
        #endregion

        /// <summary>
        /// List entry wrapping a connection. ToString supplies the text shown in the list box.
        /// </summary>
        private class ConnectionItem
        {
            private DesignerDataConnection connection;

            public ConnectionItem(DesignerDataConnection designerDataConnection)
            {
                connection = designerDataConnection;
            }

            public override string ToString()
            {
                return connection.Name;
            }

            public DesignerDataConnection GetConnection()
            {
                return connection;
            }
        }

    }
}
