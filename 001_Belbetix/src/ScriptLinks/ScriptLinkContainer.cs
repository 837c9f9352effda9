/*
 * A server control container that records file names as child controls are added: the CSS file of
 * each SmartCssLink and the JS file of each SmartJSLink. It exposes the two lists through
 * IStyleScriptLinks.
 */
using System.Web;
using System.Web.UI;
using System.Drawing.Design;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Data.OleDb;
using Belbetix.SmartDBForms.Templates;
using Belbetix.SmartDBForms;
using System.Web.UI.HtmlControls;

namespace ScriptLinks
{
    internal class ScriptLinkContainer:
        Control, StyleScriptLinks.IStyleScriptLinks, INamingContainer
    {
        /// <summary>
        /// Both lists are returned as they are through the interface, so callers see and can change
        /// these same collections.
        /// </summary>
        private StringCollection cssLinks = new StringCollection();
        private StringCollection jsLinks = new StringCollection();

        static ScriptLinkContainer()
        {
        }

        /// <summary>
        /// Runs after the base has added the child. Other control types and empty file names are
        /// ignored. A file added twice is listed twice, since StringCollection keeps duplicates,
        /// and nothing in this class removes an entry.
        /// </summary>
        protected override void AddedControl(Control control, int index)
        {
            base.AddedControl(control, index);
            if (!(control is SmartCssLink))
            {
                if (control is SmartJSLink)
                {
                    SmartJSLink smartJsLink = (SmartJSLink)control;
                    string s = smartJsLink.JSFile;
                    if (!string.IsNullOrEmpty(s))
                    {
                        ((StyleScriptLinks.IStyleScriptLinks)this).
                            JSLinks.Add(s);
                    }
                }
            }
            else
            {
                SmartCssLink smartCssLink = (SmartCssLink)control;
                string s = smartCssLink.CSSFile;
                if (!string.IsNullOrEmpty(s))
                {
                    ((StyleScriptLinks.IStyleScriptLinks)this).
                        CSSLinks.Add(s);
                }
            }
        }

        StringCollection StyleScriptLinks.IStyleScriptLinks.CSSLinks
        {
            get
            {
                return cssLinks;
            }
        }

        StringCollection StyleScriptLinks.IStyleScriptLinks.JSLinks
        {
            get
            {
                return jsLinks;
            }
        }
    }
}
