/*
 * Starts the web app under test as a child process on a loopback port and gives tests HTTP clients
 * bound to it. The constructor picks a port, runs web/start through bash, collects its standard
 * output, and blocks until Default.aspx answers OK; Dispose ends the process. Repo, Web and
 * LogFile are located once per test run by walking up from the test binaries. The xUnit collection
 * fixture lets every test class in the "host" collection share one instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace AnalyzerMobile.Tests
{
    /// <summary>
    /// Runs web/start on a free loopback port, serving web/ or (appRoot) a copy of it, until disposed.
    /// </summary>
    public class Host : IDisposable
    {
        public static readonly string Repo = FindRepo();
        public static readonly string Web = Path.Combine(Repo, "web");
        public static readonly string LogFile = Path.Combine(Web, "App_Data", "analyzer.log");

        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();

        public Host() : this(null)
        {
        }

        internal Host(string appRoot)
        {
            // Only the shared host clears the log, so the startup test reads lines from this run;
            // hosts over a copy leave it alone.
            if (appRoot == null)
                File.Delete(LogFile);
            // Binding to port 0 lets the OS choose a free port, which is read back and released
            // for the script to claim.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";

            var start = new ProcessStartInfo("bash", "\"" + Path.Combine(Web, "start") + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            if (appRoot != null)
                start.EnvironmentVariables["APP_ROOT"] = appRoot;
            _process = Process.Start(start);
            _process.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            // Error output is drained too, but only standard output reaches Output.
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            HttpClient client = NewClient();
            // Polls every 500 ms; with 240 retries that is about two minutes before giving up, or
            // earlier if the process exits.
            for (int i = 0; ; i++)
            {
                try
                {
                    if (client.GetAsync("Default.aspx").Result.StatusCode == HttpStatusCode.OK)
                        break;
                }
                catch (AggregateException)
                {
                }
                if (i >= 240 || _process.HasExited)
                    throw new InvalidOperationException("The host did not start:\n" + Output);
                Thread.Sleep(500);
            }
        }

        public string BaseUrl { get; private set; }

        public string Output
        {
            get { lock (_output) return _output.ToString(); }
        }

        public HttpClient NewClient()
        {
            // Each client has its own cookie container, so sessions from different clients stay
            // apart.
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(BaseUrl) };
        }

        /// <summary>
        /// A client that has opened Default.aspx, and so holds the page's session.
        /// </summary>
        public HttpClient NewSession()
        {
            HttpClient client = NewClient();
            client.GetStringAsync("Default.aspx").Wait();
            return client;
        }

        /// <summary>
        /// Posts a command to the Ajax endpoint (with query, the endpoint's query string) and gives its response element.
        /// </summary>
        public static XElement Ajax(HttpClient client, string component, string command, string parameters = null, string query = "")
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "component", component }, { "command", command }, { "parameters", parameters ?? "" }
            });
            // The response body must be XML, since XElement.Parse throws otherwise.
            return XElement.Parse(client.PostAsync("React.ashx" + query, form).Result.Content.ReadAsStringAsync().Result);
        }

        public void Dispose()
        {
            // Signals the process started by the constructor, then waits up to 20 seconds for it
            // to end.
            Process.Start("kill", _process.Id.ToString()).WaitForExit();
            _process.WaitForExit(20000);
        }

        private static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "web", "start")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<Host>
    {
    }
}
