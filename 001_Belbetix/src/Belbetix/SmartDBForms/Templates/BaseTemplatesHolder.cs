using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.Design;
using WebHelpers;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// A control of the templates user control that holds templates; it renders nothing itself
    /// at run time.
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
            if (DesignMode)
            {
                RenderDesignTime(writer);
            }
        }

        /// <summary>
        /// A header, the holder's ID on its background and icon, then one area per template that
        /// the designer fills with the template's editable region, in the order of
        /// TemplateDescriptors.
        /// </summary>
        internal void RenderDesignTime(HtmlTextWriter writer)
        {
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, ColorTranslator.ToHtml(HeaderBackground));
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundImage, HeaderBackgroundImageURL);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, HeaderIconImageURL);
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.WriteEncodedText(ID);
            writer.RenderEndTag();
            int templates = TemplateDescriptors.Length;
            for (int i = 0; i < templates; i++)
            {
                writer.WriteBeginTag("div");
                writer.WriteAttribute(DesignerRegion.DesignerRegionAttributeName, i.ToString(CultureInfo.InvariantCulture));
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteEndTag("div");
            }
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
            public string DisplayName
            {
                get { return displayName; }
            }

            /// <summary>
            /// The name of the template's property.
            /// </summary>
            public string PropertyName
            {
                get { return propertyName; }
            }
        }
    }
}
