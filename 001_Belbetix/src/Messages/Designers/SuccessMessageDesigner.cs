/*
 * Defines how a success message label looks in the designer, in two forms. GetDesignTimeMarkup
 * returns fixed markup. InstantiateInImplementation adds a live Label built by CreateSuccessLabel
 * to the container. Both forms use the ID SuccessMessage, black text on pale green, and a block
 * style with 4px padding. The markup has fixed English text, while the built label takes its text
 * from SdbfTranslations.OperationStatus_Success.
 */
#region Using directives

using Belbetix.SmartDBForms;

using DataBoundTemplates;

using System.Drawing;

using System.Web.UI;

using System.Web.UI.WebControls;

#endregion

namespace Messages.Designers
{
    internal class SuccessMessageDesigner : CompositeControlDesignerBase
    {
        #region constructor/s

        public SuccessMessageDesigner() { }

        static SuccessMessageDesigner() { }

        #endregion

        #region public methods

        public override string GetDesignTimeMarkup()
        {
            return "<asp:Label ID=\"SuccessMessage\" ForeColor=\"Black\" BackColor=\"PaleGreen\" style=\"display:block;padding:4px\" runat=\"server\">Successfully completed the operation.</asp:Label>";
        }

        #endregion

        #region protected methods

        protected override void InstantiateInImplementation(Control container)
        {
            IParserAccessor parser = container;

            Label successLabel = CreateSuccessLabel();

            // The label goes in through IParserAccessor, so the container receives it as a parsed
            // sub-object, just as it would a child declared in markup.
            parser.AddParsedSubObject(successLabel);
        }

        #endregion

        #region private methods

        private Label CreateSuccessLabel()
        {
            Label label = new Label();

            label.TemplateControl = OwnerPage;
            // The skin is applied before ForeColor and BackColor are set, so the explicit colours
            // below take precedence over any colours the skin assigns.
            label.ApplyStyleSheetSkin(OwnerPage);
            label.ID = "SuccessMessage";
            label.ForeColor = Color.Black;
            label.BackColor = Color.PaleGreen;
            ((IAttributeAccessor)label).SetAttribute("style", "display:block;padding:4px");

            IParserAccessor parser = label;

            parser.AddParsedSubObject(new LiteralControl(SdbfTranslations.OperationStatus_Success));

            return label;
        }

        #endregion
    }
}
