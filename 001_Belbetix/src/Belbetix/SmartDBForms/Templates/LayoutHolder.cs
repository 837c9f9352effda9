using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using TemplateContainers;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// A layout of a field's label and content: a template with two PlaceHolders, named
    /// LabelName and ContentName, that receive them.
    /// </summary>
    [Description("LayoutHolder holds a layout template with the place holders of a field's label and content."),
    ToolboxData("<{0}:LayoutHolder runat=server></{0}:LayoutHolder>"),
    Designer(typeof(Belbetix.SmartDBForms.Designers.PlaceHolderDesigner))]
    public class LayoutHolder : BaseTemplatesHolder, ITemplatePairInstantiator
    {
        public static readonly string LabelName = "LabelPlaceHolder";
        public static readonly string ContentName = "ContentPlaceHolder";

        private ITemplate layout;

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate LayoutTemplate
        {
            get { return layout; }
            set { layout = value; }
        }

        void ITemplatePairInstantiator.InstantiateIn(Control container, ITemplate labelTemplate, ITemplate contentTemplate)
        {
            if (LayoutTemplate == null)
            {
                return;
            }
            LayoutTemplate.InstantiateIn(container);
            Control labelPlaceHolder = container.FindControl(LabelName);
            if (labelTemplate != null && labelPlaceHolder != null)
            {
                labelTemplate.InstantiateIn(labelPlaceHolder);
            }
            Control contentPlaceHolder = container.FindControl(ContentName);
            if (contentTemplate != null && contentPlaceHolder != null)
            {
                contentTemplate.InstantiateIn(contentPlaceHolder);
            }
        }

        internal override TemplateDescriptor[] TemplateDescriptors
        {
            get { return new TemplateDescriptor[] { new TemplateDescriptor(LayoutTemplate, "Layout Template", "LayoutTemplate") }; }
        }

        internal override Color HeaderBackground
        {
            get { return Color.FromArgb(235, 222, 198); }
        }
    }
}
