using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace Ralrotix.Web.Tests
{
    /// <summary>
    /// The example site as example/run serves it (nginx + fastcgi-mono-server4 + the SQL Server stand-in),
    /// started on its own ports for the tests and stopped after them.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public const string Root = "http://127.0.0.1:8091";
        private readonly Process run;

        /// <summary>The checkout the tests run from.</summary>
        public static readonly string Top = FindTop(AppDomain.CurrentDomain.BaseDirectory);

        private static string FindTop(string directory)
        {
            return File.Exists(Path.Combine(directory, "example", "run")) ? directory : FindTop(Path.GetDirectoryName(directory.TrimEnd('/')));
        }

        public SiteFixture()
        {
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Top, "example", "run")) { UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = "8091";
            start.EnvironmentVariables["FCGI_PORT"] = "9091";
            // A server on China's time, not on UTC.
            start.EnvironmentVariables["TZ"] = "Asia/Shanghai";
            run = Process.Start(start);
            for (DateTime end = DateTime.Now.AddMinutes(5); ; Thread.Sleep(1000))
            {
                try
                {
                    new Browser().Get("/Default.aspx");
                    return;
                }
                catch (WebException) when (DateTime.Now < end && !run.HasExited)
                {
                }
            }
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + run.Id).WaitForExit();
            run.WaitForExit(30000);
        }
    }

    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>
    /// One visitor of the example site: keeps its cookies, sends its browser's language if given, and posts a
    /// page's form back the way a browser does.
    /// </summary>
    public class Browser
    {
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly string language;

        public Browser(string language = null)
        {
            this.language = language;
        }

        public string Get(string path)
        {
            return Send((HttpWebRequest)WebRequest.Create(SiteFixture.Root + path), null);
        }

        /// <summary>
        /// Posts the hidden fields of the page (view state, event validation), set or added to by the given fields, to the page's URL.
        /// </summary>
        public string Post(string path, string page, params string[] fields)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (Match input in Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                form[Attribute(input.Value, "name")] = HttpUtility.HtmlDecode(Attribute(input.Value, "value"));
            }
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            StringBuilder body = new StringBuilder();
            foreach (string key in form.AllKeys)
            {
                foreach (string value in form.GetValues(key))
                {
                    body.Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(value)).Append('&');
                }
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SiteFixture.Root + path);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            return Send(request, Encoding.UTF8.GetBytes(body.ToString()));
        }

        private string Send(HttpWebRequest request, byte[] body)
        {
            request.CookieContainer = cookies;
            request.UserAgent = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
            request.Timeout = 300000;
            if (language != null)
            {
                request.Headers[HttpRequestHeader.AcceptLanguage] = language;
            }
            if (body != null)
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd().Replace("\r\n", "\n");
            }
        }

        public static string Attribute(string tag, string name)
        {
            Match match = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>
        /// The bytes and content type of a URL the page wrote, such as a WebResource.axd address.
        /// </summary>
        public static byte[] Download(string url, out string contentType)
        {
            using (WebClient client = new WebClient())
            {
                byte[] data = client.DownloadData(SiteFixture.Root + HttpUtility.HtmlDecode(url));
                contentType = client.ResponseHeaders["Content-Type"];
                return data;
            }
        }
    }
}
