/*
 * Runs a private copy of the site for tests. The Site class copies src to a temp folder, applies
 * web.config edits and builds lab.db from schema.sql plus the test's rows. It then launches
 * start.sh on a port of its own and polls until the page answers. Get and the two Open overloads
 * share one HttpClient whose cookies keep the sign-in session for later requests. Dispose stops
 * the server and deletes the folder. SiteFixture wraps one Site so an xUnit class fixture can
 * share it across a test class.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using Mono.Data.Sqlite;

namespace LabResult.Tests
{
    /// <summary>A copy of the built site with its own database, served by start.sh on a port of its own.</summary>
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// The starting value is spread by process id so that test processes running at once pick
        /// different ranges. For example, pid 1234 gives 234 * 4 = 936, so the base is 19016 and
        /// the first site gets port 19018.
        /// </summary>
        private static int _nextPort = 18080 + (Process.GetCurrentProcess().Id % 500) * 4;
        private readonly Process _process;
        public readonly string Root;
        public readonly string BaseUrl;
        public readonly HttpClient Client;

        /// <summary>
        /// Walks up from the test binary's folder to the first ancestor containing start.sh. If
        /// none has it, GetDirectoryName eventually returns null and Path.Combine throws.
        /// </summary>
        public static string RepoRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "start.sh"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <param name="rowsSql">the rows of this test's database, after schema.sql</param>
        /// <param name="configure">changes to the copy's web.config text</param>
        public Site(string rowsSql, Func<string, string> configure = null)
        {
            string src = Path.Combine(RepoRoot, "src");
            // Each site gets a new folder, so sites never share files or a database.
            Root = Path.Combine(Path.GetTempPath(), "labsite-" + Guid.NewGuid().ToString("N"));
            Copy(src, Root);
            // configure receives and returns the whole web.config text.
            if (configure != null)
                File.WriteAllText(Path.Combine(Root, "web.config"), configure(File.ReadAllText(Path.Combine(Root, "web.config"))));
            Directory.CreateDirectory(Path.Combine(Root, "App_Data"));
            // Copy skipped every .db file, so lab.db starts empty and receives the schema and the
            // rows as one script.
            Execute(Path.Combine(Root, "App_Data", "lab.db"), File.ReadAllText(Path.Combine(src, "App_Data", "schema.sql")) + rowsSql);

            // Interlocked keeps fixtures built in parallel from taking the same port.
            int port = Interlocked.Add(ref _nextPort, 2);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            var info = new ProcessStartInfo("bash", "\"" + Path.Combine(RepoRoot, "start.sh") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["SITE"] = Root;
            info.EnvironmentVariables["PORT"] = port.ToString();
            _process = Process.Start(info);
            // This blocks until start.sh writes its first line of output. A script that never
            // writes would hang here, before the deadline is set.
            _process.StandardOutput.ReadLine();
            // The cookie container is what lets a Get after Open reuse the signed-in session.
            Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(120) };
            // The first request compiles the page: wait until the site answers.
            DateTime until = DateTime.Now.AddSeconds(90);
            while (true)
            {
                try
                {
                    // .Result wraps a connection failure in AggregateException, so a server that
                    // is not yet listening is simply retried. Non-OK answers are retried too,
                    // until the 90-second deadline, and then the server's error output goes into
                    // the exception.
                    if (Client.GetAsync(BaseUrl + "LabResult/ResultPrintPreview.aspx?Page=Ping").Result.StatusCode == HttpStatusCode.OK) break;
                }
                catch (AggregateException) { }
                if (DateTime.Now > until) throw new TimeoutException("The site did not start: " + _process.StandardError.ReadToEnd());
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Returns the body whatever the status code.
        /// </summary>
        public string Get(string pathAndQuery, string userAgent = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, BaseUrl + pathAndQuery);
            if (userAgent != null) request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
            return Client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Signs in through his/Open.aspx as the user of hospital H1 and opens the page with go.</summary>
        public string Open(string go, string user = "ADMIN", string code = "U1")
        {
            // Go is escaped so its own '&' and '=' stay inside the Go value instead of becoming
            // sign-in fields.
            return Get("his/Open.aspx?HoCode=H1&UserCode=" + code + "&UserName=" + user + "&Go=" + Uri.EscapeDataString(go));
        }

        /// <summary>Signs in through his/Open.aspx, handing over the DataTable as the form field of its name, and opens the page with go.</summary>
        public string Open(string go, System.Data.DataTable table)
        {
            // The XML includes the schema so the page can rebuild the table's columns.
            var xml = new StringWriter();
            table.WriteXml(xml, System.Data.XmlWriteMode.WriteSchema);
            var form = new FormUrlEncodedContent(new[]
            {
                new System.Collections.Generic.KeyValuePair<string, string>("HoCode", "H1"), new System.Collections.Generic.KeyValuePair<string, string>("UserCode", "U1"),
                new System.Collections.Generic.KeyValuePair<string, string>("UserName", "ADMIN"), new System.Collections.Generic.KeyValuePair<string, string>("Go", go),
                new System.Collections.Generic.KeyValuePair<string, string>(table.TableName, xml.ToString()),
            });
            return Client.PostAsync(BaseUrl + "his/Open.aspx", form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// The rows scripts hold many statements in a single command text.
        /// </summary>
        public static void Execute(string dbPath, string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + dbPath + ";Version=3;"))
            {
                connection.Open();
                using (var command = new SqliteCommand(sql, connection)) command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row as text, or an empty string when there is no
        /// row or the value is NULL.
        /// </summary>
        public static string Scalar(string dbPath, string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + dbPath + ";Version=3;"))
            {
                connection.Open();
                using (var command = new SqliteCommand(sql, connection)) return Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Recurses through every folder, skipping .db files at any depth and any folder named obj,
        /// his or Log.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                if (!file.EndsWith(".db")) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
            {
                string name = Path.GetFileName(dir);
                if (name != "obj" && name != "his" && name != "Log") Copy(dir, Path.Combine(to, name));
            }
        }

        public void Dispose()
        {
            Client.Dispose();
            // Sends TERM to the start.sh process and waits up to ten seconds for it to exit. A
            // failed delete is ignored, leaving the folder behind.
            using (var kill = Process.Start("kill", "-TERM " + _process.Id)) kill.WaitForExit();
            _process.WaitForExit(10000);
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    /// <summary>A site shared by the tests of a class.</summary>
    public abstract class SiteFixture : IDisposable
    {
        public readonly Site Site;

        /// <summary>
        /// The site is built and started here; xUnit calls Dispose after the last test of the
        /// class.
        /// </summary>
        protected SiteFixture(string rows, Func<string, string> configure = null)
        {
            Site = new Site(rows, configure);
        }

        public void Dispose()
        {
            Site.Dispose();
        }
    }
}
