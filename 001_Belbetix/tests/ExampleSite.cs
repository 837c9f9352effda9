using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Belbetix.Tests
{
    /// <summary>
    /// The example site as the README starts it (example/start.sh), on ports of its own, for the
    /// tests that go through served pages.
    /// </summary>
    public sealed class ExampleSite : IDisposable
    {
        private readonly Process process;

        public string Url { get; private set; }

        public ExampleSite()
        {
            string example = Path.Combine(FindFolder("001_Belbetix"), "example");
            var start = new ProcessStartInfo("bash", Path.Combine(example, "start.sh"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["PORT"] = "18080";
            start.EnvironmentVariables["FCGI_PORT"] = "19000";
            start.EnvironmentVariables["WORK_DIR"] = Path.Combine(example, ".work", "tests");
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

        public string Get(string page)
        {
            using (var client = new WebClient())
                return client.DownloadString(Url + page);
        }

        /// <summary>
        /// Posts the page back as a browser does: its hidden fields, then the given fields.
        /// </summary>
        public string PostBack(string page, string html, NameValueCollection fields)
        {
            var values = new NameValueCollection();
            foreach (Match hidden in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                values[hidden.Groups[1].Value] = WebUtility.HtmlDecode(hidden.Groups[2].Value);
            values.Add(fields);
            using (var client = new WebClient())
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
