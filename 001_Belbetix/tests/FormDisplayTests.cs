using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using Belbetix.SmartDBForms;
using Belbetix.SmartDBForms.Templates;
using Xunit;

namespace Belbetix.Tests
{
    [Collection("ExampleSite")]
    public class FormDisplayTests
    {
        private readonly ExampleSite site;

        public FormDisplayTests(ExampleSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// The label and the value of each row of the example's product form.
        /// </summary>
        private static string Text(string page)
        {
            string view = page.Substring(page.IndexOf("id=\"ProductView\""));
            view = view.Substring(0, view.IndexOf("id=\"CategoryView\""));
            return Regex.Replace(HttpUtility.HtmlDecode(Regex.Replace(view, "<[^>]*>", " ")), @"\s+", " ");
        }

        [Fact]
        public void TheFormShowsTheRowThroughTheTemplates()
        {
            string page = site.Get("Default.aspx");
            string form = Text(page);
            Assert.Contains("id 1 Price (EUR) 12.50 EUR released 3/1/2019 in_stock Yes category_id Books name Road Atlas", form);
            Assert.Contains("Price as plain text: 12.50 ", form);

            string postedBack = Text(site.PostBack("Default.aspx", page, new NameValueCollection { { "PostButton", "Post" } }));
            Assert.Equal(form, postedBack);
        }

        [Fact]
        public void AFormWhoseSelectIsCancelledShowsNoRecord()
        {
            string page = site.Get("tests/NoData.aspx");
            Assert.Contains("id=\"CancelledView\"", page);
            Assert.DoesNotContain("CancelledView$CancelledName", page);
        }

        private class Templates : TemplatesUserControl
        {
            public Templates(string selectorType)
            {
                Controls.Add(new TemplatesControlCenter { ID = "Center", TemplateSelectorType = selectorType });
                Controls.Add(new TemplateHolder { ID = "Text" });
                Controls.Add(new TemplateHolder { ID = "Chosen" });
            }

            public bool Send(Control sender, CustomEvent customEvent)
            {
                return SendCustomEventToContainer(sender, customEvent);
            }
        }

        public class Selector : ITemplateSelector
        {
            public string SelectTemplateID(DataBindItem dataBindItem)
            {
                return dataBindItem.Schema.ColumnName == "name" ? "Chosen" : "Text";
            }
        }

        private static DataBindItem Item()
        {
            var table = new DataTable();
            table.Columns.Add("name", typeof(string));
            return new DataBindItem(table.Columns[0], table.Rows.Add("Kite"), 0);
        }

        [Fact]
        public void TheTemplateSelectorTypeChoosesTheTemplate()
        {
            var templates = new Templates(typeof(Selector).AssemblyQualifiedName);
            Assert.Equal("Chosen", templates.GetTemplateId(Item()));
            Assert.Same(templates.Controls[2], templates.GetTemplateById("Chosen"));
            Assert.Same(templates.Controls[2], templates.GetTemplate(Item()));
        }

        [Fact]
        public void WithoutSelectorTheTemplatesMustChoose()
        {
            Assert.Throws<NotSupportedException>(() => new Templates("").GetTemplateId(Item()));
        }

        [Fact]
        public void ATemplatesCustomEventReachesItsControl()
        {
            var control = new SmartDBControl();
            var child = new Label();
            control.Controls.Add(child);
            CustomEvent received = null;
            control.CustomEventReceived += (sender, e) => received = e.CustomEvent;
            var validate = new ValidateCustomEvent("value");

            Assert.True(new Templates("").Send(child, validate));
            Assert.Same(validate, received);
            Assert.False(new Templates("").Send(new Label(), validate));
        }

        /// <summary>
        /// Mono's Control.DesignMode is always false, so the design-time part is called itself.
        /// </summary>
        [Fact]
        public void AHolderShowsItsTemplatesAsDesignerRegionsAtDesignTimeOnly()
        {
            var holder = new TemplateHolder { ID = "Text" };
            var html = new StringWriter();
            holder.RenderControl(new HtmlTextWriter(html));
            Assert.Equal("", html.ToString());

            holder.RenderDesignTime(new HtmlTextWriter(html));
            Assert.Contains("background-color:#C6D2EB", html.ToString());
            Assert.Contains("/>Text", html.ToString());
            Assert.Contains(DesignerRegion.DesignerRegionAttributeName + "=\"2\"></div>", html.ToString());
            Assert.DoesNotContain("=\"3\"", html.ToString());
        }

        [Fact]
        public void ATemplateIDThatNamesNoTemplateHolderIsAnError()
        {
            var error = Assert.Throws<HttpException>(() => new Templates("").GetTemplateById("Missing"));
            Assert.Contains("[Missing] was not found", error.Message);
            error = Assert.Throws<HttpException>(() => new Templates("").GetTemplateById("Center"));
            Assert.Contains("is not TemplateHolder", error.Message);
        }
    }
}
