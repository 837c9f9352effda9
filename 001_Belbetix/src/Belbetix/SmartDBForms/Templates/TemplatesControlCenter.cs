using System.Web.UI;
using System.ComponentModel;

using NotSpecifiedConverters;
using Templates.Designers;
using WebHelpers;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// A helper user control that is used only in design time in
    /// a template file. TemplatesControlCenter has smart-tag
    /// commands which assist during the creation of new templates.
    /// </summary>
    [Description("A helper user control that is used only in design time in a template file. TemplatesControlCenter has smart-tag commands which assist during the creation of new templates."),
    ToolboxData("<{0}:TemplatesControlCenter runat=server></{0}:TemplatesControlCenter>"),
    ParseChildren(true),
    PersistChildren(false),
    Designer(typeof(TemplatesControlCenterDesigner)),
    ToolboxItem(false)
    ]
    public class TemplatesControlCenter : Control
    {
        private NameItemCollection<AdHocPropertyName> m_adHocPropertyNames;

        public TemplatesControlCenter()
        {

        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
        }

        /// <summary>
        /// The banner HTML is written before the child controls.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            EnsureChildControls();

            writer.Write(WebHelper.GetBannerHtml());
            base.Render(writer);
        }

        /// <summary>
        /// The type identifier of the type that implements ITemplateSelector interface. 
        /// If a type is specified, it will be used for template selection instead of the SelectTemplateID method in
        /// the containing UserControl ascx file.
        /// </summary>
        [Description("The type identifier of the type that implements ITemplateSelector interface. If a type is specified, it will be used for template selection instead of the SelectTemplateID method in the containing UserControl ascx file."),
        DefaultValue(""),
        Bindable(true), Category("smartDBforms.NET properties"),
        Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(NotSpecifiedConverter)),
        ]
        public string TemplateSelectorType
        {
            get
            {
                // Null in ViewState is returned as an empty string, which means no selector type
                // is set.
                string s = ViewState["TemplateSelectorType"] as string;

                if (s == null)
                {
                    s = string.Empty;
                }

                return s;
            }
            set
            {
                ViewState["TemplateSelectorType"] = value;
            }
        }
        
        /// <summary>
        /// Collection of adhoc property names which are supported by the template set of
        /// this TemplatesControlCenter
        /// </summary>
        [
        Description("Collection of adhoc property names which are supported by the template set of this TemplatesControlCenter"),
        Category("smartDBforms.NET properties"),
        MergableProperty(false), 
        DefaultValue(null),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public NameItemCollection<AdHocPropertyName> AdHocPropertyNames
        {
            // Created on first read, so the getter never returns null.
            get
            {
                if (m_adHocPropertyNames == null)
                {
                    m_adHocPropertyNames = new NameItemCollection<AdHocPropertyName>(false, true);
                }

                return m_adHocPropertyNames;
            }
        }
    }
}
