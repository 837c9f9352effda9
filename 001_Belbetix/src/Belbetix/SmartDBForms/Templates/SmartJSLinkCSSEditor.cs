using System.Web.UI.Design;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// Picks the URL of a script or style sheet of the web application.
    /// </summary>
    internal class SmartJSLinkCSSEditor : UrlEditor
    {
        protected override string Filter
        {
            get { return "Scripts and style sheets (*.js;*.css)|*.js;*.css|All files (*.*)|*.*"; }
        }
    }
}
