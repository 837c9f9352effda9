using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belbetix.SmartDBForms.DataSource;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// The data form: shows and edits the rows of its SmartDataSource.
    /// </summary>
    [ToolboxData("<{0}:SmartDBView runat=\"server\"></{0}:SmartDBView>")]
    public class SmartDBView : DataBoundControl
    {
        private static readonly object EventOperationError = new object();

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
    }
}
