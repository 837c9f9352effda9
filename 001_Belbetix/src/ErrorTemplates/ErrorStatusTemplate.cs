using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belbetix.SmartDBForms;

namespace ErrorTemplates
{
    /// <summary>
    /// The error message template: a red label showing the error message of the data item.
    /// </summary>
    internal class ErrorStatusTemplate : DataBoundTemplates.CompositeControlDesignerBase
    {
        public override string GetDesignTimeMarkup()
        {
            // This markup must match the Label built in InstantiateInImplementation.
            return "<asp:Label ID=\"ErrorMessage\" ForeColor=\"White\" BackColor=\"Firebrick\" style=\"display:block;padding:4px\" runat=\"server\" Text='<%# HttpUtility.HtmlEncode(Eval(\"Message\")) %>' />";
        }

        protected override void InstantiateInImplementation(Control container)
        {
            Label label = new Label();
            label.TemplateControl = OwnerPage;
            label.ApplyStyleSheetSkin(OwnerPage);
            label.ID = "ErrorMessage";
            label.ForeColor = Color.White;
            label.BackColor = Color.Firebrick;
            ((IAttributeAccessor)label).SetAttribute("style", "display:block;padding:4px");
            label.DataBinding += delegate
            {
                OperationStatus.DataItemClass item = (OperationStatus.DataItemClass)DataBinder.GetDataItem(label.BindingContainer);
                label.Text = HttpUtility.HtmlEncode(item.Message);
            };
            ((IParserAccessor)container).AddParsedSubObject(label);
        }
    }
}
