using System.Collections.Specialized;
using System.Net;
using Xunit;

namespace Belbetix.Tests
{
    [Collection("ExampleSite")]
    public class OperationStatusTests
    {
        private readonly ExampleSite site;

        public OperationStatusTests(ExampleSite site)
        {
            this.site = site;
        }

        [Fact]
        public void TheStatusShowsASuccessForThatRequestOnly()
        {
            string page = site.Get("Default.aspx");
            page = site.PostBack("Default.aspx", page, new NameValueCollection { { "ProductView$EditButton", "Edit" } });
            page = site.PostBack("Default.aspx", page, new NameValueCollection { { "ProductView$UpdateButton", "Update" } });
            Assert.Contains("The operation completed successfully.", page);

            page = site.PostBack("Default.aspx", page, new NameValueCollection { { "NumberPager$Next", ">" } });
            Assert.DoesNotContain("The operation completed successfully.", page);
        }

        [Fact]
        public void AFailedSelectOfAFormWithAFieldShowsTheErrorTemplate()
        {
            string page = site.Get("tests/NoData.aspx");
            Assert.Contains(">Table &#39;belbetix_example.no_such_table&#39; doesn&#39;t exist</span>", page);
            Assert.DoesNotContain("FailingView$FailingName", page);
        }

        [Fact]
        public void AnErrorThatNoStatusHandlesStopsThePage()
        {
            var error = Assert.Throws<WebException>(() => site.Get("tests/Unhandled.aspx"));
            Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)error.Response).StatusCode);
        }
    }
}
