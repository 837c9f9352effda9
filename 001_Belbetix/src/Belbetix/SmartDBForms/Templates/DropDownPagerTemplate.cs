using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// The pager's DropDown template: a drop-down of all page numbers; choosing one pages to it.
    /// </summary>
    internal class DropDownPagerTemplate : ITemplate
    {
        public void InstantiateIn(Control container)
        {
            DropDownList pages = new DropDownList();
            pages.ID = "Pages";
            pages.AutoPostBack = true;
            pages.DataTextField = "Number";
            pages.DataValueField = "Number";
            pages.DataBinding += delegate
            {
                SmartPager.PagerDataItem item = ((SmartPager)pages.BindingContainer).DataItem;
                pages.DataSource = item.AllPageNumbersCollection;
                if (item.CurrentPage > 0)
                {
                    pages.SelectedValue = item.CurrentPage.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            };
            container.Controls.Add(pages);
        }
    }
}
