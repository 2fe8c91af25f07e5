/*
 * Checks the app's startup logging: against the shared host it looks for the version line in the
 * log, and against a host over a bare copy of web/ it looks for the startup error in console
 * output.
 */
using System.IO;
using Xunit;

namespace AnalyzerMobile.Tests
{
    [Collection("host")]
    public class StartupTests
    {
        private readonly Host _host;

        public StartupTests(Host host)
        {
            _host = host;
        }

        [Fact]
        public void StartLogsTheConfiguredVersion()
        {
            Assert.Contains("系统启动完成(Version:1.0.0)", File.ReadAllText(Host.LogFile));
        }

        [Fact]
        public void StartWithoutKernelConfigWritesTheErrorToTheConsole()
        {
            string copy = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(copy);
            foreach (string file in new[] { "web.config", "Global.asax", "Default.aspx" })
                File.Copy(Path.Combine(Host.Web, file), Path.Combine(copy, file));
            try
            {
                // The constructor returns only after Default.aspx answers OK, so the app must
                // still serve that page after the failed start.
                using (var host = new Host(copy))
                    Assert.Contains("系统启动错误:Could not find file", host.Output);
            }
            finally
            {
                Directory.Delete(copy, true);
            }
        }
    }
}
