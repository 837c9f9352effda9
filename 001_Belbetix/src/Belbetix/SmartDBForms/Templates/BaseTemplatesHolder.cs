using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using WebHelpers;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// A control of the templates user control that holds templates; it renders nothing itself.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    [Designer(typeof(TemplatesDesigners.BaseTemplatesDesigner))]
    public abstract class BaseTemplatesHolder : Control
    {
        /// <summary>
        /// Whether the templates bind to the foreign-key members of DataBindItem.
        /// </summary>
        [DefaultValue(false), Themeable(false),
        Category("smartDBforms.NET properties"),
        Description("Specifies if the templates of this holder bind to foreign key data.")]
        public bool SupportsForeignKey
        {
            get
            {
                object o = ViewState["SupportsForeignKey"];
                return o != null && (bool)o;
            }
            set
            {
                ViewState["SupportsForeignKey"] = value;
            }
        }

        internal abstract TemplateDescriptor[] TemplateDescriptors { get; }

        internal abstract Color HeaderBackground { get; }

        internal virtual string HeaderBackgroundImageURL
        {
            get { return WebHelper.GetResourceUrl("HeaderBackground.gif", this, DesignMode); }
        }

        internal virtual string HeaderIconImageURL
        {
            get { return WebHelper.GetResourceUrl("Belbetix.SmartDBForms.Templates.TemplateHolder.gif", this, DesignMode); }
        }

        protected override void Render(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// One template of the holder, with the name the designer shows and the name of its
        /// property.
        /// </summary>
        internal class TemplateDescriptor
        {
            private ITemplate template;
            private string displayName;
            private string propertyName;

            public TemplateDescriptor(ITemplate template, string displayName, string propertyName)
            {
                this.template = template;
                this.displayName = displayName;
                this.propertyName = propertyName;
            }

            public ITemplate Template
            {
                get { return template; }
            }

            /// <summary>
            /// The display name.
            /// </summary>
            public string kNN4R3skc
            {
                get { return displayName; }
            }

            /// <summary>
            /// The name of the template's property.
            /// </summary>
            public string atSDto0M5
            {
                get { return propertyName; }
            }
        }
    }
}
