using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belbetix.SmartDBForms.SmartPagerTemplates
{
    /// <summary>
    /// The pager's Numeric template: buttons for the first, previous-group, previous, next,
    /// next-group and last pages around the numbers of the visible group; the current page's
    /// number is not a button.
    /// </summary>
    internal class PageNumbersTemplate : ITemplate
    {
        public void InstantiateIn(Control container)
        {
            AddButton(container, "First", "|<", delegate(SmartPager.PagerDataItem item) { return item.IsFirstActive; });
            AddButton(container, "PrevGroup", "...", delegate(SmartPager.PagerDataItem item) { return item.IsPrevPageGroupActive; });
            AddButton(container, "Prev", "<", delegate(SmartPager.PagerDataItem item) { return item.IsPrevActive; });

            Repeater numbers = new Repeater();
            numbers.ID = "Numbers";
            numbers.ItemTemplate = new PageNumberTemplate();
            numbers.DataBinding += delegate { numbers.DataSource = PagerItem(numbers).VisiblePageNumbersCollection; };
            container.Controls.Add(numbers);

            AddButton(container, "Next", ">", delegate(SmartPager.PagerDataItem item) { return item.IsNextActive; });
            AddButton(container, "NextGroup", "...", delegate(SmartPager.PagerDataItem item) { return item.IsNextPageGroupActive; });
            AddButton(container, "Last", ">|", delegate(SmartPager.PagerDataItem item) { return item.IsLastActive; });
        }

        private static SmartPager.PagerDataItem PagerItem(Control control)
        {
            return ((SmartPager)control.BindingContainer).DataItem;
        }

        private static void AddButton(Control container, string command, string text, Predicate<SmartPager.PagerDataItem> isActive)
        {
            Button button = new Button();
            button.ID = command;
            button.CommandName = command;
            button.Text = text;
            button.CausesValidation = false;
            button.DataBinding += delegate { button.Enabled = isActive(PagerItem(button)); };
            container.Controls.Add(button);
        }

        /// <summary>
        /// One page number: a Page button, or the plain number of the current page.
        /// </summary>
        private class PageNumberTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
                Button page = new Button();
                page.ID = "Page";
                page.CommandName = "Page";
                page.CausesValidation = false;
                Label current = new Label();
                current.ID = "Current";
                page.DataBinding += delegate
                {
                    SmartPager.PagerDataItem.PageNumber number = (SmartPager.PagerDataItem.PageNumber)((RepeaterItem)container).DataItem;
                    page.Text = current.Text = number.Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    page.CommandArgument = page.Text;
                    page.Visible = number.IsNotSelected;
                    current.Visible = number.IsSelected;
                };
                container.Controls.Add(page);
                container.Controls.Add(current);
            }
        }
    }
}
