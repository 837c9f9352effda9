using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Belbetix.Tests
{
    /// <summary>
    /// The example site and its database as the README starts them (example/start.sh), for the
    /// tests that go through served pages or use the database.
    /// </summary>
    public sealed class ExampleSite : IDisposable
    {
        private readonly Process process;

        public string Url { get; private set; }

        /// <summary>
        /// The example's database, from the tests' own configuration.
        /// </summary>
        public static readonly ConnectionStringSettings Example;

        /// <summary>
        /// Under Mono, once System.Web is in use the process's configuration is read as a web
        /// application's, so the connection string and the provider are read before that.
        /// </summary>
        static ExampleSite()
        {
            Example = ConfigurationManager.ConnectionStrings["Example"];
            DbProviderFactories.GetFactory(Example.ProviderName);
        }

        public ExampleSite()
        {
            string example = Path.Combine(FindFolder("001_Belbetix"), "example");
            string pages = Path.Combine(example, "site", "tests");
            Directory.CreateDirectory(pages);
            foreach (string page in Directory.GetFiles(Path.Combine(FindFolder("001_Belbetix"), "tests", "Pages")))
                File.Copy(page, Path.Combine(pages, Path.GetFileName(page)), true);
            var start = new ProcessStartInfo("bash", Path.Combine(example, "start.sh"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            process = Process.Start(start);
            Url = process.StandardOutput.ReadLine();
            if (Url == null)
                throw new InvalidOperationException("the example site did not start");
        }

        public static string FindFolder(string name)
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, name)))
                    return Path.Combine(dir.FullName, name);
            }
            throw new DirectoryNotFoundException(name);
        }

        /// <summary>
        /// A request of its own, or one of a browser session when cookies are given.
        /// </summary>
        private class Client : WebClient
        {
            public CookieContainer Cookies;

            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = (HttpWebRequest)base.GetWebRequest(address);
                request.CookieContainer = Cookies;
                return request;
            }
        }

        public string Get(string page, CookieContainer cookies = null)
        {
            using (var client = new Client { Cookies = cookies })
                return client.DownloadString(Url + page);
        }

        /// <summary>
        /// Posts the page back as a browser does: its hidden fields, text boxes and selected
        /// options, with the given fields in place of theirs.
        /// </summary>
        public string PostBack(string page, string html, NameValueCollection fields, CookieContainer cookies = null)
        {
            var values = new NameValueCollection();
            foreach (Match input in Regex.Matches(html, "<input type=\"(?:hidden|text)\"[^>]*>"))
            {
                string name = Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                values[name] = WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            foreach (Match select in Regex.Matches(html, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
            {
                Match selected = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                values[select.Groups[1].Value] = WebUtility.HtmlDecode(selected.Success ? selected.Groups[1].Value
                    : Regex.Match(select.Value, "<option value=\"([^\"]*)\"").Groups[1].Value);
            }
            foreach (string name in fields)
                values[name] = fields[name];
            using (var client = new Client { Cookies = cookies })
                return Encoding.UTF8.GetString(client.UploadValues(Url + page, values));
        }

        public void Dispose()
        {
            using (var kill = Process.Start("kill", "-TERM " + process.Id))
                kill.WaitForExit();
            process.WaitForExit(10000);
        }
    }

    [CollectionDefinition("ExampleSite")]
    public class ExampleSiteCollection : ICollectionFixture<ExampleSite>
    {
    }
}
