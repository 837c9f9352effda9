using System.ComponentModel;
using System.Web.UI;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// A script that the templates need: the page that uses them includes it in its head.
    /// </summary>
    [ToolboxData("<{0}:SmartJSLink runat=server></{0}:SmartJSLink>"),
    Designer(typeof(global::Designers.JSLinkDesigner))]
    public class SmartJSLink : Control
    {
        [DefaultValue(""), Category("smartDBforms.NET properties"),
        Description("The URL of the script."),
        Editor(typeof(SmartJSLinkCSSEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string JSFile
        {
            get { return ViewState["JSFile"] as string ?? string.Empty; }
            set { ViewState["JSFile"] = value; }
        }
    }
}
