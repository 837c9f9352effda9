using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// A Panel that data-binds itself when it loads, so that data-binding expressions in its
    /// children (such as the SdbfTranslations texts of a search panel) show their values without
    /// a call to DataBind from the page.
    /// </summary>
    [ToolboxData("<{0}:AutoDataBindPanel runat=\"server\"></{0}:AutoDataBindPanel>")]
    public class AutoDataBindPanel : Panel
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {
                DataBind();
            }
        }
    }
}
