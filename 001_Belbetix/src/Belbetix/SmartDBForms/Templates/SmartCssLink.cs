using System.ComponentModel;
using System.Web.UI;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// A style sheet that the templates need: the page that uses them links it in its head.
    /// </summary>
    [ToolboxData("<{0}:SmartCssLink runat=server></{0}:SmartCssLink>")]
    public class SmartCssLink : Control
    {
        [DefaultValue(""), Category("smartDBforms.NET properties"),
        Description("The URL of the style sheet."),
        Editor(typeof(SmartJSLinkCSSEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string CSSFile
        {
            get { return ViewState["CSSFile"] as string ?? string.Empty; }
            set { ViewState["CSSFile"] = value; }
        }
    }
}
