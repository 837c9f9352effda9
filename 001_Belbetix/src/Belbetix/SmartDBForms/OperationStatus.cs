using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belbetix.SmartDBForms.DataSource;
using WebHelpers;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// Reports the outcome of the operations of a SmartDBView: after an insert, an update or a
    /// delete it shows its SuccessTemplate, and after an error its ErrorTemplate, for that request.
    /// It handles the view's errors, so that they do not stop the page.
    /// </summary>
    [Description("OperationStatus shows the outcome of the operations of the SmartDBView named by ControlIDToHandle.")]
    [ToolboxData("<{0}:OperationStatus runat=\"server\"></{0}:OperationStatus>")]
    [Designer(typeof(Design.OperationStatus.OperationStatusDesigner))]
    public class OperationStatus : WebControl, INamingContainer, IDataItemContainer
    {
        private ITemplate successTemplate;
        private ITemplate errorTemplate;
        private DataItemClass dataItem;

        /// <summary>
        /// What the templates bind to: the operation, its message, and whether it failed.
        /// </summary>
        public class DataItemClass
        {
            private string operation;
            private string message;
            private bool isError;

            public DataItemClass(string operation, string message, bool isError)
            {
                this.operation = operation;
                this.message = message;
                this.isError = isError;
            }

            public string Operation
            {
                get { return operation; }
            }

            public string Message
            {
                get { return message; }
            }

            public bool IsError
            {
                get { return isError; }
            }
        }

        [Category("smartDBforms.NET properties"), DefaultValue(""), Themeable(false),
        Description("The ID of the SmartDBView whose operations are reported.")]
        public string ControlIDToHandle
        {
            get { return ViewState["ControlIDToHandle"] as string ?? string.Empty; }
            set { ViewState["ControlIDToHandle"] = value; }
        }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(OperationStatus))]
        public ITemplate SuccessTemplate
        {
            get { return successTemplate; }
            set { successTemplate = value; }
        }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(OperationStatus))]
        public ITemplate ErrorTemplate
        {
            get { return errorTemplate; }
            set { errorTemplate = value; }
        }

        [Browsable(false)]
        public DataItemClass DataItem
        {
            get { return dataItem; }
        }

        object IDataItemContainer.DataItem
        {
            get { return dataItem; }
        }

        int IDataItemContainer.DataItemIndex
        {
            get { return 0; }
        }

        int IDataItemContainer.DisplayIndex
        {
            get { return 0; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// Starts listening to the view named by ControlIDToHandle.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode || ControlIDToHandle.Length == 0)
            {
                return;
            }
            SmartDBView view = null;
            for (Control container = NamingContainer; view == null && container != null; container = container.NamingContainer)
            {
                view = container.FindControl(ControlIDToHandle) as SmartDBView;
            }
            if (view == null)
            {
                throw new HttpException(ID + ": the SmartDBView '" + ControlIDToHandle + "' could not be found");
            }
            view.OperationError += delegate(object sender, SmartDataSourceStatusEventArgs args)
            {
                Show(view.Operation, FilterErrorMessage(args.Exception.Message), true);
                args.ExceptionHandled = true;
            };
            view.OperationCompleted += delegate
            {
                Show(view.Operation, SdbfTranslations.OperationStatus_Success, false);
            };
        }

        /// <summary>
        /// The part of the message that web.config's errorMessageRegExFilter matches, or the whole
        /// message when no filter is set or it does not match.
        /// </summary>
        private static string FilterErrorMessage(string message)
        {
            string filter = WebHelper.GetErrorMessageRegExFilter();
            Match match = filter == null ? Match.Empty : Regex.Match(message, filter);
            return match.Success ? match.Value : message;
        }

        private void Show(DataSourceOperation operation, string message, bool isError)
        {
            dataItem = new DataItemClass(operation.ToString(), message, isError);
            Controls.Clear();
            ITemplate template = isError
                ? (ErrorTemplate ?? new ErrorTemplates.ErrorStatusTemplate())
                : (SuccessTemplate ?? new Messages.Designers.SuccessMessageDesigner());
            template.InstantiateIn(this);
            DataBind();
        }
    }
}
