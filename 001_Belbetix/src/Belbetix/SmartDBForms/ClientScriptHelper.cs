using System;
using System.Web.UI;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// Registers client script through the page's ScriptManager when there is one, so that the
    /// script also reaches partial (UpdatePanel) renderings, and through Page.ClientScript otherwise.
    /// </summary>
    internal class ClientScriptHelper
    {
        private static readonly ClientScriptHelper instance = new ClientScriptHelper();

        public static ClientScriptHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Controls register their block while they render, and the block works on their markup:
        /// it is written where the page writes its startup scripts, at the end of the form, once
        /// that markup stands before it.
        /// </summary>
        public void RegisterClientScriptBlock(Control control, Type type, string key, string script, bool addScriptTags)
        {
            if (ScriptManager.GetCurrent(control.Page) != null)
                ScriptManager.RegisterStartupScript(control, type, key, script, addScriptTags);
            else
                control.Page.ClientScript.RegisterStartupScript(type, key, script, addScriptTags);
        }

        public void RegisterClientScriptResource(Control control, Type type, string resourceName)
        {
            if (ScriptManager.GetCurrent(control.Page) != null)
                ScriptManager.RegisterClientScriptResource(control, type, resourceName);
            else
                control.Page.ClientScript.RegisterClientScriptResource(type, resourceName);
        }
    }
}
