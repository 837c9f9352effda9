using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Xunit;

namespace Belbetix.Tests
{
    [Collection("ExampleSite")]
    public class PagerTests
    {
        private readonly ExampleSite site;

        public PagerTests(ExampleSite site)
        {
            this.site = site;
        }

        private static string Shown(string page)
        {
            return Regex.Match(page, "<span class=\"sdbfValue\">([^<]*)</span>").Groups[1].Value;
        }

        [Fact]
        public void TheExamplesPagersMoveTheForm()
        {
            string page = site.Get("Default.aspx");
            page = site.PostBack("Default.aspx", page, new NameValueCollection { { "NumberPager$Next", ">" } });
            Assert.Contains("<span class=\"sdbfValue\">Garden Songs</span>", page);
            page = site.PostBack("Default.aspx", page, new NameValueCollection { { "__EVENTTARGET", "DropDownPager$Pages" }, { "DropDownPager$Pages", "4" } });
            Assert.Contains("<span class=\"sdbfValue\">Children&#39;s Stories</span>", page);
            Assert.Contains("<option selected=\"selected\" value=\"4\">4</option>", page);
        }

        [Fact]
        public void EachCommandMovesToItsRow()
        {
            string page = site.Get("tests/Pager.aspx");
            var steps = new[]
            {
                "Next", "Garden Songs", "NextGroup", "Chess Set", "NextGroup", "Chess Set", "Last", "Children's Stories",
                "PrevGroup", "Garden Songs", "PrevGroup", "Garden Songs", "Prev", "Road Atlas", "Prev", "Road Atlas",
                "Page3", "Chess Set", "PageX", "Chess Set", "First", "Road Atlas",
            };
            for (int i = 0; i < steps.Length; i += 2)
            {
                page = site.PostBack("tests/Pager.aspx", page, new NameValueCollection { { "Pager$" + steps[i], steps[i] } });
                Assert.Equal(steps[i + 1], System.Web.HttpUtility.HtmlDecode(Shown(page)));
            }
        }

        [Fact]
        public void ACancelledPageChangeKeepsTheRow()
        {
            string page = site.Get("tests/Pager.aspx");
            page = site.PostBack("tests/Pager.aspx", page, new NameValueCollection { { "Pager$Page3", "Page3" }, { "Block", "on" } });
            Assert.Equal("Road Atlas", Shown(page));
        }

        [Fact]
        public void ThePagerHidesByModeAndRowCount()
        {
            string page = site.Get("tests/Pager.aspx");
            Assert.Contains("Pager$Next", page);
            Assert.DoesNotContain("Pager$Next", site.PostBack("tests/Pager.aspx", page, new NameValueCollection { { "View$EditButton", "Edit" } }));
            Assert.DoesNotContain("Pager$Next", site.PostBack("tests/Pager.aspx", page, new NameValueCollection { { "Search", "Chess" } }));
            Assert.DoesNotContain("Pager$Next", site.PostBack("tests/Pager.aspx", page, new NameValueCollection { { "Search", "nothing" } }));
        }
    }
}
