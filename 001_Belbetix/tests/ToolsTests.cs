using Belbetix.SmartDBForms.Tools;
using Xunit;

namespace Belbetix.Tests
{
    [Collection("ExampleSite")]
    public class ToolsTests
    {
        [Fact]
        public void MimeTypesComeFromTheExtension()
        {
            Assert.Equal("image/png", MimeTypes.GetMimeTypeFromFileName("photo.PNG"));
            Assert.Equal("application/octet-stream", MimeTypes.GetMimeTypeFromFileName("file.unknown"));
            Assert.Equal("application/octet-stream", MimeTypes.GetMimeTypeFromFileName("README"));
        }

        [Fact]
        public void FileSizesUseTheLargestUnitUpToGigabytes()
        {
            Assert.Equal("1,023 bytes", FileSizeFormat.FileSizeToString(1023));
            Assert.Equal("1.5 KB", FileSizeFormat.FileSizeToString(1536));
            Assert.Equal("2,048 GB", FileSizeFormat.FileSizeToString(2048L * 1024 * 1024 * 1024));
            Assert.Equal("3 bytes", FileSizeFormat.FileSizeToStringFromValue(new byte[3]));
            Assert.Equal("", FileSizeFormat.FileSizeToStringFromValue("text"));
        }

        [Fact]
        public void StrippingRemovesScriptsAndDisarmsHandlers()
        {
            string html = "<b onclick=\"x()\">a</b><script>alert(1)</script><a href=\"javascript:go()\">b</a><style>p{}</style>";
            Assert.Equal("<b onclick_=\"x()\">a</b><a href=\"javascript_:go()\">b</a>p{}", HTMLStripper.Strip(html, true, false, false));
            Assert.Equal("<img/onerror_=\"x()\">", HTMLStripper.Strip("<scr<script>x</script>ipt>alert(1)</script><img/onerror=\"x()\">", true, false, false));
        }

        [Fact]
        public void StrippingDecodesAndEncodesWhenAsked()
        {
            Assert.Equal("&lt;b&gt;a &amp; b&lt;/b&gt;", HTMLStripper.Strip("&lt;b&gt;a &amp; b&lt;script&gt;x&lt;/script&gt;&lt;/b&gt;", true, true, true));
            Assert.Equal("", HTMLStripper.Strip(null, true, false, false));
        }
    }
}
