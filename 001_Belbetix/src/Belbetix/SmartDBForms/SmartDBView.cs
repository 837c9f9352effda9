using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belbetix.SmartDBForms.DataSource;
using ControlRegistration;
using WebHelpers;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// The data form: shows and edits the rows of its SmartDataSource, one row at a time. Its
    /// content holds the SmartDBControls, SmartDBLabels and other controls of the form.
    /// </summary>
    [ToolboxData("<{0}:SmartDBView runat=\"server\"></{0}:SmartDBView>")]
    [ParseChildren(false), PersistChildren(true)]
    [Designer(typeof(Mapv2Tp31imRYu4rIiL.DataSourceProvider))]
    public class SmartDBView : DataBoundControl, INamingContainer, IControlRegistry
    {
        private static readonly object EventOperationError = new object();

        private List<SmartDBControl> smartDBControls = new List<SmartDBControl>();
        private DataView rows;
        private int rowIndex;
        private int rowsCount;
        private SmartDBViewMode currentMode = SmartDBViewMode.ReadOnly;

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
        /// The row the form shows, while it is bound; null without rows.
        /// </summary>
        internal DataRowView CurrentRow
        {
            get { return rows == null || rowIndex >= rows.Count ? null : rows[rowIndex]; }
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
            SmartDataSource dataSource = GetDataSource() as SmartDataSource;
            if (dataSource != null)
            {
                WebHelper.SetResourceClassKey(dataSource.ResourceClassKey);
            }
            DataBindChildren();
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
            return new Triplet(base.SaveControlState(), new Pair(rowIndex, rowsCount), currentMode);
        }

        protected override void LoadControlState(object savedState)
        {
            Triplet state = (Triplet)savedState;
            base.LoadControlState(state.First);
            rowIndex = (int)((Pair)state.Second).First;
            rowsCount = (int)((Pair)state.Second).Second;
            currentMode = (SmartDBViewMode)state.Third;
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

        #region Errors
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

        protected virtual void OnOperationError(SmartDataSourceStatusEventArgs e)
        {
            SmartDataSourceStatusEventHandler handler = (SmartDataSourceStatusEventHandler)Events[EventOperationError];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Reports an error of a select that this view started; true when a handler handled it.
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
