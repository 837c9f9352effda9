/*
 * A Windows Forms panel used at design time to edit one data source command: a multiline text box
 * holds the query text, and an embedded ParameterEditorUserControl holds its parameters. The main
 * constructor loads both, maps the DataSourceOperation onto a QueryBuilderMode, and enables the
 * query builder button only when an IDataEnvironment service exists. SetConnection must be called
 * before a button is used, because both click handlers read _dataConnection. Refresh Parameters
 * extracts parameters from the text with ParameterSyntax and adds only those not already present.
 * Show Query Builder passes the text to IDataEnvironment.BuildQuery and keeps any non-empty
 * result.
 */
#region Using directives

using DataSourceDesign;

using ProviderSyntax;

using System;

using System.Collections;

using System.Collections.Specialized;

using System.ComponentModel;

using System.ComponentModel.Design.Data;

using System.Drawing;

using System.Web.UI.Design.WebControls;

using System.Windows.Forms;

using System.Windows.Forms.Design;

using DataSourceOperation = System.Web.UI.DataSourceOperation;

using Parameter = System.Web.UI.WebControls.Parameter;

using ParameterCollection = System.Web.UI.WebControls.ParameterCollection;

#endregion

namespace Queries.Designers
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    internal class QueryEditorUserControl : UserControl
    {
        #region private fields

        private IContainer components;

        private Label lblCommandTextLabel;

        private TextBox txtCommandText;

        private Button btnRefreshParameters;

        private Button btnShowQueryBuilder;

        private ParameterEditorUserControl parametersEditor;

        private DataSourceDesigner _designer;

        private DesignerDataConnection _dataConnection;

        /// <summary>
        /// Set from the operation in the constructor, for example Update gives
        /// QueryBuilderMode.Update. It is passed to BuildQuery so the builder opens in the matching
        /// mode; an operation outside the four cases leaves the default value.
        /// </summary>
        private QueryBuilderMode _queryBuilderMode;

        private IServiceProvider _serviceProvider;

        private IDataEnvironment _dataEnvironment;

        private IUIService _uiService;

        #endregion

        #region public events

        public event EventHandler CommandTextChanged;

        #endregion

        #region constructor/s

        /// <summary>
        /// Builds only the layout: no command, parameters, services or connection are loaded.
        /// </summary>
        public QueryEditorUserControl() {

            parametersEditor = new ParameterEditorUserControl(_serviceProvider);
            InitializeComponent(); 
        }

        public QueryEditorUserControl(IServiceProvider serviceProvider, DataSourceDesigner designer, string sqlCommand, ParameterCollection commandParameters, DataSourceOperation dataSourceOperation)
        {
            _serviceProvider = serviceProvider;
            // Looked up once and used by both click handlers to show messages and errors.
            _uiService = (IUIService)_serviceProvider.GetService(typeof(IUIService));
            _designer = designer;
            // Created before InitializeComponent, which only sets layout on parametersEditor and
            // never constructs it.
            parametersEditor = new ParameterEditorUserControl(_serviceProvider);

            InitializeComponent();

            // Setting the text here can raise CommandTextChanged before any subscriber is
            // attached.
            txtCommandText.Text = sqlCommand;
            SetParameters(commandParameters);

            switch (dataSourceOperation)
            {
                case DataSourceOperation.Delete:
                    _queryBuilderMode = QueryBuilderMode.Delete;
                    break;
                case DataSourceOperation.Insert:
                    _queryBuilderMode = QueryBuilderMode.Insert;
                    break;
                case DataSourceOperation.Select:
                    _queryBuilderMode = QueryBuilderMode.Select;
                    break;
                case DataSourceOperation.Update:
                    _queryBuilderMode = QueryBuilderMode.Update;
                    break;
            }

            _dataEnvironment = (IDataEnvironment)_serviceProvider.GetService(typeof(IDataEnvironment));
            // With no IDataEnvironment service, the query builder button stays disabled, so its
            // click handler never runs with a null _dataEnvironment.
            btnShowQueryBuilder.Enabled = _dataEnvironment != null;
            // The label text from InitializeComponent is "{0} &query text", so Select yields
            // "Select &query text", where & marks the access key.
            lblCommandTextLabel.Text = string.Format(lblCommandTextLabel.Text, dataSourceOperation.ToString());
        }

        static QueryEditorUserControl() { }

        #endregion

        #region protected methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region designer generated code

        /// <summary>
        /// Creates the child controls and wires the three event handlers; parametersEditor must
        /// already exist when this runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCommandTextLabel = new Label();
            this.txtCommandText = new TextBox();
            this.btnRefreshParameters = new Button();
            this.btnShowQueryBuilder = new Button();
            this.SuspendLayout();
            // 
            // parametersEditor
            // 
            this.parametersEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.parametersEditor.Location = new Point(4, 168);
            this.parametersEditor.MinimumSize = new Size(460, 126);
            this.parametersEditor.Name = "parametersEditor";
            this.parametersEditor.Padding = new Padding(0, 0, 0, 3);
            this.parametersEditor.Size = new Size(535, 197);
            this.parametersEditor.TabIndex = 4;
            // 
            // lblCommandTextLabel
            // 
            this.lblCommandTextLabel.AutoSize = true;
            this.lblCommandTextLabel.Location = new Point(3, 4);
            this.lblCommandTextLabel.Name = "lblCommandTextLabel";
            this.lblCommandTextLabel.Size = new Size(70, 13);
            this.lblCommandTextLabel.TabIndex = 0;
            this.lblCommandTextLabel.Text = "{0} &query text";
            // 
            // txtCommandText
            // 
            this.txtCommandText.AcceptsReturn = true;
            this.txtCommandText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtCommandText.Location = new Point(4, 21);
            this.txtCommandText.Multiline = true;
            this.txtCommandText.Name = "txtCommandText";
            this.txtCommandText.ScrollBars = ScrollBars.Vertical;
            this.txtCommandText.Size = new Size(535, 100);
            this.txtCommandText.TabIndex = 1;
            this.txtCommandText.TextChanged += new EventHandler(this.txtCommandText_TextChanged);
            // 
            // btnRefreshParameters
            // 
            this.btnRefreshParameters.AutoSize = true;
            this.btnRefreshParameters.Location = new Point(4, 128);
            this.btnRefreshParameters.Name = "btnRefreshParameters";
            this.btnRefreshParameters.Size = new Size(113, 23);
            this.btnRefreshParameters.TabIndex = 2;
            this.btnRefreshParameters.Text = "Refresh Para&meters";
            this.btnRefreshParameters.Click += new EventHandler(this.btnRefreshParameters_Click);
            // 
            // btnShowQueryBuilder
            // 
            this.btnShowQueryBuilder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnShowQueryBuilder.AutoSize = true;
            this.btnShowQueryBuilder.Location = new Point(402, 127);
            this.btnShowQueryBuilder.Name = "btnShowQueryBuilder";
            this.btnShowQueryBuilder.Size = new Size(137, 23);
            this.btnShowQueryBuilder.TabIndex = 3;
            this.btnShowQueryBuilder.Text = "Show &Query Builder...";
            this.btnShowQueryBuilder.Click += new EventHandler(this.btnShowQueryBuilder_Click);
            // 
            // QueryEditorUserControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.parametersEditor);
            this.Controls.Add(this.btnShowQueryBuilder);
            this.Controls.Add(this.btnRefreshParameters);
            this.Controls.Add(this.txtCommandText);
            this.Controls.Add(this.lblCommandTextLabel);
            this.MinimumSize = new Size(300, 200);
            this.Name = "SQLQueryEditorUserControl";
            this.Size = new Size(542, 368);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region public methods

        public void SetConnection(string providerName, string connectionString)
        {
            // A null or empty provider falls back to System.Data.SqlClient. The provider name
            // later decides how parameters are extracted and whether they are matched by name.
            if (string.IsNullOrEmpty(providerName))
            {
                providerName = "System.Data.SqlClient";
            }

            _dataConnection = new DesignerDataConnection("dataconnection", providerName, connectionString);
        }

        public string GetCommandText()
        {
            return txtCommandText.Text;
        }

        public Parameter[] GetParameters()
        {
            return parametersEditor.GetParameters();
        }

        public bool HasCommandText()
        {
            // Text made only of whitespace counts as no command.
            return txtCommandText.Text.Trim().Length > 0;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Replaces both the text and the whole parameter list; changing the text raises
        /// CommandTextChanged.
        /// </summary>
        internal void SetCommand(string commandText, ICollection parameters)
        {
            txtCommandText.Text = commandText;
            SetParameters(parameters);
        }

        #endregion

        #region private methods

        private void btnRefreshParameters_Click(object sender, EventArgs e)
        {
            if (GetCommandText().Trim().Length == 0)
            {
                _uiService.ShowMessage("There is no command specified.");
                return;
            }

            Parameter[] extractedParameters = ParameterSyntax.ExtractParameters(_dataConnection.ProviderName, txtCommandText.Text);

            // If no parameters are found, the editor is left as it is.
            if (extractedParameters == null || extractedParameters.Length == 0)
            {
                return;
            }

            // With named parameters, an extracted parameter is new only if no existing parameter
            // has exactly the same name, compared case-sensitively. For example, existing @id with
            // text using @id and @name adds just @name.
            if (ParameterSyntax.SupportsNamedParameters(_dataConnection.ProviderName))
            {
                StringCollection existingNames = new StringCollection();

                foreach (Parameter existing in parametersEditor.GetParameters())
                {
                    existingNames.Add(existing.Name);
                }

                ArrayList newParameters = new ArrayList();

                foreach (Parameter extracted in extractedParameters)
                {
                    if (!existingNames.Contains(extracted.Name))
                    {
                        newParameters.Add(extracted);
                    }
                }

                parametersEditor.AddParameters((Parameter[])newParameters.ToArray(typeof(Parameter)));
                return;
            }

            // Without named parameters, matching is by position and direction. One cursor walks
            // the existing list once, and each extracted parameter consumes existing entries until
            // one with the same Direction is found. For example, existing [Input, Input] and
            // extracted [Input, Input, Input] match the first two and add the third. Once the
            // cursor reaches the end, every remaining extracted parameter is added.
            ArrayList unmatchedParameters = new ArrayList();
            Parameter[] existingParameters = parametersEditor.GetParameters();
            int existingIndex = 0;

            foreach (Parameter extracted in extractedParameters)
            {
                bool isNew = true;

                while (existingIndex < existingParameters.Length)
                {
                    Parameter existing = existingParameters[existingIndex];
                    existingIndex++;

                    if (existing.Direction == extracted.Direction)
                    {
                        isNew = false;
                        break;
                    }
                }

                if (isNew)
                {
                    unmatchedParameters.Add(extracted);
                }
            }

            parametersEditor.AddParameters((Parameter[])unmatchedParameters.ToArray(typeof(Parameter)));
        }

        private void btnShowQueryBuilder_Click(object sender, EventArgs e)
        {
            if (_dataConnection.ConnectionString == null || _dataConnection.ConnectionString.Trim().Length == 0)
            {
                _uiService.ShowError("ConnectionString must be specified in order to use Query Builder");
                return;
            }

            // The builder gets this control as its owner and the current text as the starting
            // query. A null or empty result leaves the text box unchanged.
            string query = _dataEnvironment.BuildQuery(this, _dataConnection, _queryBuilderMode, txtCommandText.Text);

            if (!string.IsNullOrEmpty(query))
            {
                txtCommandText.Text = query;
                txtCommandText.Focus();
                // Puts the caret at the start with nothing selected, so the new query is not
                // highlighted.
                txtCommandText.Select(0, 0);
            }
        }

        private void OnCommandTextChanged()
        {
            if (CommandTextChanged != null)
            {
                CommandTextChanged(this, EventArgs.Empty);
            }
        }

        private void txtCommandText_TextChanged(object sender, EventArgs e)
        {
            OnCommandTextChanged();
        }

        /// <summary>
        /// The incoming collection is copied into a typed array. The editor is then cleared first,
        /// so the list is replaced rather than extended. parameters must not be null, because Count
        /// is read directly.
        /// </summary>
        private void SetParameters(ICollection parameters)
        {
            Parameter[] parameterArray = new Parameter[parameters.Count];
            parameters.CopyTo(parameterArray, 0);

            parametersEditor.ClearParameters();
            parametersEditor.AddParameters(parameterArray);
        }

        #endregion
    }
}
