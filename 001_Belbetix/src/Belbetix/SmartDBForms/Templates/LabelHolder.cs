using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using ControlTemplates;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// A label template that TemplateHolders share through their LabelTemplateID.
    /// </summary>
    [Description("LabelHolder holds a label template that TemplateHolders can use through LabelTemplateID."),
    ToolboxData("<{0}:LabelHolder runat=server></{0}:LabelHolder>")]
    public class LabelHolder : BaseTemplatesHolder
    {
        private ITemplate label;

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(IDataBindingContainer), BindingDirection.OneWay)]
        public ITemplate LabelTemplate
        {
            get { return label; }
            set { label = value; }
        }

        internal override TemplateDescriptor[] TemplateDescriptors
        {
            get { return new TemplateDescriptor[] { new TemplateDescriptor(LabelTemplate, "Label Template", "LabelTemplate") }; }
        }

        internal override Color HeaderBackground
        {
            get { return Color.FromArgb(214, 230, 198); }
        }
    }
}
