using System;
using System.Collections.Specialized;
using Belbetix.CustomControls;
using Xunit;

namespace Belbetix.Tests
{
    [Collection("ExampleSite")]
    public class DaintyDateTests
    {
        private readonly ExampleSite site;

        public DaintyDateTests(ExampleSite site)
        {
            this.site = site;
        }

        [Fact]
        public void ThePostedDateComesBackAsTheSelectedDate()
        {
            string page = site.Get("Default.aspx");
            Assert.Contains("new Belbetix_DateControl(", page);

            string result = site.PostBack("Default.aspx", page, new NameValueCollection { { "PickedDate", "3/15/2022" }, { "PostButton", "Post" } });

            Assert.Contains("SelectedDate: 2022-03-15, valid: True", result);
        }

        private static DaintyDate Post(string text, Action<DaintyDate> setUp = null)
        {
            var date = new DaintyDate { ID = "date", CultureName = "en-US", FormatType = "dd.MM.yyyy" };
            date.SelectedDate = new DateTime(2000, 1, 1);
            if (setUp != null)
                setUp(date);
            date.LoadPostData("date", new NameValueCollection { { "date", text } });
            return date;
        }

        [Fact]
        public void TextInTheFormatTypeIsParsedExactly()
        {
            var date = Post("05.03.2024");
            Assert.Equal(new DateTime(2024, 3, 5), date.SelectedDate);
            Assert.True(date.ValidDateSelected);
        }

        [Fact]
        public void OtherTextOfTheCultureIsParsedAsWell()
        {
            Assert.Equal(new DateTime(2024, 3, 5), Post("March 5, 2024").SelectedDate);
        }

        [Fact]
        public void AnEmptyBoxClearsTheDate()
        {
            var date = Post("");
            Assert.Null(date.SelectedDate);
            Assert.True(date.ValidDateSelected);
        }

        [Fact]
        public void TextThatIsNoDateIsInvalidAndKeptForTheBox()
        {
            var date = Post("no date");
            Assert.False(date.ValidDateSelected);
            Assert.Equal(new DateTime(2000, 1, 1), date.SelectedDate);
            Assert.Equal("no date", date.Text);
        }

        [Fact]
        public void AReadOnlyPickerKeepsItsDate()
        {
            var date = Post("05.03.2024", d => d.ReadOnly = true);
            Assert.Equal(new DateTime(2000, 1, 1), date.SelectedDate);
            Assert.Equal("05.03.2024", date.Text);
        }

        [Fact]
        public void TheButtonsTextsComeFromTheLibrarysResources()
        {
            var date = new DaintyDate();
            Assert.Equal("Select", date.ButtonText);
            Assert.Equal("None", date.NoneButtonText);
            Assert.Equal("Today", date.TodayButtonText);
        }
    }
}
