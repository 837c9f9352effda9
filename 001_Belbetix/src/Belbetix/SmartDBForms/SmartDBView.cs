using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belbetix.SmartDBForms.DataSource;
using ControlRegistration;
using SchemaUtilities;
using ValueExtraction;
using WebHelpers;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// The data form: shows and edits the rows of its SmartDataSource, one row at a time. Its
    /// content holds the SmartDBControls, SmartDBLabels and other controls of the form.
    /// </summary>
    [ToolboxData("<{0}:SmartDBView runat=\"server\"></{0}:SmartDBView>")]
    [ParseChildren(false), PersistChildren(true)]
    [Designer(typeof(DataSourceProviders.DataSourceProvider))]
    public class SmartDBView : DataBoundControl, INamingContainer, IControlRegistry
    {
        private static readonly object EventOperationError = new object();
        private static readonly object EventOperationCompleted = new object();

        private List<SmartDBControl> smartDBControls = new List<SmartDBControl>();
        private DataView rows;
        private int rowIndex;
        private int rowsCount;
        private SmartDBViewMode currentMode = SmartDBViewMode.ReadOnly;
        /// <summary>
        /// The key and the values of the row shown, kept in control state for the update and the
        /// delete of that row.
        /// </summary>
        private OrderedDictionary keys = new OrderedDictionary();
        private OrderedDictionary oldValues = new OrderedDictionary();
        /// <summary>
        /// Whether the data source returned no row and the form shows its OnEmptyData choice.
        /// </summary>
        private bool showsEmptyData;
        private ITemplate emptyDataTemplate;
        private Control emptyDataContainer;
        private DataSourceOperation operation = DataSourceOperation.Select;

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        #region Rows and mode
        /// <summary>
        /// The number of rows the data source returned at the last binding.
        /// </summary>
        [Browsable(false)]
        public int RowsCount
        {
            get { return rowsCount; }
        }

        /// <summary>
        /// The index of the row the form shows; setting it binds the form again.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowIndex
        {
            get { return rowIndex; }
            set
            {
                rowIndex = value;
                RequiresDataBinding = true;
            }
        }

        [Browsable(false)]
        public SmartDBViewMode CurrentMode
        {
            get { return currentMode; }
        }

        [Browsable(false)]
        public bool IsReadOnlyMode
        {
            get { return currentMode == SmartDBViewMode.ReadOnly; }
        }

        [Browsable(false)]
        public bool IsEditMode
        {
            get { return currentMode == SmartDBViewMode.Edit; }
        }

        [Browsable(false)]
        public bool IsInsertMode
        {
            get { return currentMode == SmartDBViewMode.Insert; }
        }

        /// <summary>
        /// What the form shows when its data source returns no row.
        /// </summary>
        [Category("smartDBforms.NET properties"), DefaultValue(EmptyDataMode.InsertMode),
        Description("What the form shows when its data source returns no row: InsertMode, EmptyDataTemplate or Hide.")]
        public EmptyDataMode OnEmptyData
        {
            get { object o = ViewState["OnEmptyData"]; return o == null ? EmptyDataMode.InsertMode : (EmptyDataMode)o; }
            set { ViewState["OnEmptyData"] = value; }
        }

        /// <summary>
        /// Shown instead of the content when the data source returns no row and OnEmptyData is
        /// EmptyDataTemplate.
        /// </summary>
        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(SmartDBView))]
        public ITemplate EmptyDataTemplate
        {
            get { return emptyDataTemplate; }
            set { emptyDataTemplate = value; }
        }

        /// <summary>
        /// Switches the mode and binds the form again.
        /// </summary>
        public void ChangeMode(SmartDBViewMode mode)
        {
            currentMode = mode;
            RequiresDataBinding = true;
        }

        /// <summary>
        /// The row the form shows, while it is bound; null without rows and in insert mode.
        /// </summary>
        internal DataRowView CurrentRow
        {
            get { return rows == null || rowIndex >= rows.Count || IsInsertMode ? null : rows[rowIndex]; }
        }

        /// <summary>
        /// The DataBindItem of a field of the current row.
        /// </summary>
        internal DataBindItem CreateDataBindItem(string field, short startTabIndex)
        {
            if (rows == null)
            {
                return null;
            }
            if (!rows.Table.Columns.Contains(field))
            {
                throw new HttpException(ID + ": the data source has no column named '" + field + "'");
            }
            DataRowView row = CurrentRow;
            return new DataBindItem(rows.Table.Columns[field], row == null ? null : row.Row, startTabIndex);
        }
        #endregion

        #region Binding
        /// <summary>
        /// Keeps the rows the data source returned and binds the content to the row at RowIndex.
        /// </summary>
        protected override void PerformDataBinding(IEnumerable data)
        {
            base.PerformDataBinding(data);
            rows = data as DataView;
            rowsCount = rows == null ? 0 : rows.Count;
            if (rowIndex >= rowsCount)
            {
                rowIndex = Math.Max(rowsCount - 1, 0);
            }
            showsEmptyData = rows != null && rowsCount == 0 && !IsInsertMode;
            if (showsEmptyData && OnEmptyData == EmptyDataMode.InsertMode)
            {
                currentMode = SmartDBViewMode.Insert;
                showsEmptyData = false;
            }
            keys.Clear();
            oldValues.Clear();
            DataRowView row = CurrentRow;
            if (row != null)
            {
                foreach (DataColumn column in rows.Table.Columns)
                {
                    object value = row.Row.IsNull(column) ? null : row[column.ColumnName];
                    oldValues[column.ColumnName] = value;
                    FieldSchema schema = DbHelper.TryGetFieldSchema(column);
                    if (schema != null && schema.IsKey)
                    {
                        keys[column.ColumnName] = value;
                    }
                }
            }
            SmartDataSource dataSource = GetDataSource() as SmartDataSource;
            if (dataSource != null)
            {
                WebHelper.SetResourceClassKey(dataSource.ResourceClassKey);
            }
            CreateEmptyDataContainer();
            DataBindChildren();
        }

        /// <summary>
        /// The EmptyDataTemplate's controls, while the form shows them; created again on a post
        /// back.
        /// </summary>
        private void CreateEmptyDataContainer()
        {
            if (emptyDataContainer != null)
            {
                Controls.Remove(emptyDataContainer);
                emptyDataContainer = null;
            }
            if (showsEmptyData && OnEmptyData == EmptyDataMode.EmptyDataTemplate && EmptyDataTemplate != null)
            {
                emptyDataContainer = new PlaceHolder();
                EmptyDataTemplate.InstantiateIn(emptyDataContainer);
                Controls.Add(emptyDataContainer);
            }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            CreateEmptyDataContainer();
        }

        /// <summary>
        /// Without a row the form shows its OnEmptyData choice instead of its content.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (!showsEmptyData || OnEmptyData != EmptyDataMode.Hide || DesignMode)
            {
                base.Render(writer);
            }
        }

        protected override void RenderChildren(HtmlTextWriter writer)
        {
            if (!showsEmptyData || DesignMode)
            {
                base.RenderChildren(writer);
            }
            else if (emptyDataContainer != null)
            {
                emptyDataContainer.RenderControl(writer);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Page != null && !DesignMode)
            {
                Page.RegisterRequiresControlState(this);
            }
        }

        protected override object SaveControlState()
        {
            return new object[] { base.SaveControlState(), rowIndex, rowsCount, currentMode, showsEmptyData,
                WebHelper.ToPairList(keys), WebHelper.ToPairList(oldValues) };
        }

        protected override void LoadControlState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadControlState(state[0]);
            rowIndex = (int)state[1];
            rowsCount = (int)state[2];
            currentMode = (SmartDBViewMode)state[3];
            showsEmptyData = (bool)state[4];
            WebHelper.FromPairList(keys, (ArrayList)state[5]);
            WebHelper.FromPairList(oldValues, (ArrayList)state[6]);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Handles the commands of the buttons in the form: Edit, Cancel and New switch the mode;
        /// Update, Insert and Delete write through the data source.
        /// </summary>
        protected override bool OnBubbleEvent(object source, EventArgs e)
        {
            CommandEventArgs command = e as CommandEventArgs;
            if (command == null)
            {
                return false;
            }
            IButtonControl button = source as IButtonControl;
            bool invalid = button != null && button.CausesValidation && Page != null && !Page.IsValid;
            switch (command.CommandName)
            {
                case DataControlCommands.EditCommandName:
                    ChangeMode(SmartDBViewMode.Edit);
                    return true;
                case DataControlCommands.CancelCommandName:
                    ChangeMode(SmartDBViewMode.ReadOnly);
                    return true;
                case DataControlCommands.NewCommandName:
                    ChangeMode(SmartDBViewMode.Insert);
                    return true;
                case DataControlCommands.UpdateCommandName:
                    if (!invalid)
                    {
                        operation = DataSourceOperation.Update;
                        GetData().Update(keys, ExtractValues(), oldValues, OperationCallback);
                    }
                    break;
                case DataControlCommands.InsertCommandName:
                    if (!invalid)
                    {
                        operation = DataSourceOperation.Insert;
                        GetData().Insert(ExtractValues(), OperationCallback);
                    }
                    break;
                case DataControlCommands.DeleteCommandName:
                    operation = DataSourceOperation.Delete;
                    GetData().Delete(keys, oldValues, OperationCallback);
                    break;
                default:
                    return false;
            }
            operation = DataSourceOperation.Select;
            return true;
        }

        /// <summary>
        /// The operation whose outcome the view reports: an insert, update or delete while it
        /// runs, and the select otherwise.
        /// </summary>
        internal DataSourceOperation Operation
        {
            get { return operation; }
        }

        /// <summary>
        /// The values that the user entered in the SmartDBControls of the form, by field.
        /// </summary>
        private IOrderedDictionary ExtractValues()
        {
            OrderedDictionary values = new OrderedDictionary();
            foreach (IValueExtractor control in smartDBControls)
            {
                foreach (DictionaryEntry entry in control.ExtractValues())
                {
                    values[entry.Key] = entry.Value;
                }
            }
            return values;
        }

        /// <summary>
        /// After a success the form shows the row again; after an error it keeps its mode and the
        /// entered values, and the error is handled when an OperationError handler says so.
        /// </summary>
        private bool OperationCallback(int affectedRecords, Exception ex)
        {
            if (ex != null)
            {
                return HandleSelectException(ex);
            }
            OnOperationCompleted(new SmartDataSourceStatusEventArgs(null, affectedRecords, null));
            ChangeMode(SmartDBViewMode.ReadOnly);
            return true;
        }
        #endregion

        #region IControlRegistry
        void IControlRegistry.RegisterSmartDBControl(SmartDBControl control)
        {
            smartDBControls.Add(control);
        }

        void IControlRegistry.UnregisterSmartDBControl(SmartDBControl control)
        {
            smartDBControls.Remove(control);
        }
        #endregion

        #region Outcome
        /// <summary>
        /// Fires when an operation of the form's data source fails. A handler that sets
        /// ExceptionHandled stops the error; otherwise it is thrown.
        /// </summary>
        [Category("smartDBforms.NET events")]
        [Description("Fires when an operation of the form's data source fails.")]
        public event SmartDataSourceStatusEventHandler OperationError
        {
            add
            {
                Events.AddHandler(EventOperationError, value);
            }
            remove
            {
                Events.RemoveHandler(EventOperationError, value);
            }
        }

        /// <summary>
        /// Fires after an insert, update or delete of the form has run without error.
        /// </summary>
        [Category("smartDBforms.NET events")]
        [Description("Fires after an insert, update or delete of the form has run without error.")]
        public event SmartDataSourceStatusEventHandler OperationCompleted
        {
            add
            {
                Events.AddHandler(EventOperationCompleted, value);
            }
            remove
            {
                Events.RemoveHandler(EventOperationCompleted, value);
            }
        }

        protected virtual void OnOperationCompleted(SmartDataSourceStatusEventArgs e)
        {
            SmartDataSourceStatusEventHandler handler = (SmartDataSourceStatusEventHandler)Events[EventOperationCompleted];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnOperationError(SmartDataSourceStatusEventArgs e)
        {
            SmartDataSourceStatusEventHandler handler = (SmartDataSourceStatusEventHandler)Events[EventOperationError];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Reports an error of an operation that this view started (select, update, insert or
        /// delete); true when a handler handled it.
        /// </summary>
        internal bool HandleSelectException(Exception ex)
        {
            SmartDataSourceStatusEventArgs e = new SmartDataSourceStatusEventArgs(null, 0, ex);
            OnOperationError(e);
            return e.ExceptionHandled;
        }
        #endregion
    }
}
