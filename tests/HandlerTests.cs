/*
 * Exercises the report commands of the Ajax endpoint and the chart handlers through the shared
 * Host, each test in its own session. Opening a report with OpenReport.ashx stores its view, chart
 * and viewer in the session, and the commands then read them from there. The tests check the type
 * attribute (HTML or TEXT), the sessionExpired and isAbandon flags, and that a failing chart
 * request is logged.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Xml.Linq;
using Xunit;

namespace AnalyzerMobile.Tests
{
    [Collection("host")]
    public class HandlerTests
    {
        /// <summary>
        /// Asks println for rows 2 to 3 of Q1. GetLineWiseReport skips 1 row and takes (3-2)+1 = 2
        /// rows, counted across sheets, so February and March come back; the font attributes don't
        /// change the text.
        /// </summary>
        private const string PrintQ1 = "<TextPrintParameters><FILENAME>Sales/Q1.xpt</FILENAME><PARTIALPRINT>true</PARTIALPRINT>"
            + "<STARTROW>2</STARTROW><ENDROW>3</ENDROW><PAGEATTRIBUTES><FONTNAME>Arial</FONTNAME><FONTSIZE>10.5</FONTSIZE></PAGEATTRIBUTES></TextPrintParameters>";

        private readonly Host _host;

        public HandlerTests(Host host)
        {
            _host = host;
        }

        /// <summary>
        /// Starts a session and opens Sales/Q1.xpt in it, so the report commands have a view, a
        /// chart and a viewer to read.
        /// </summary>
        private HttpClient OpenQ1()
        {
            HttpClient client = _host.NewSession();
            client.GetStringAsync("OpenReport.ashx?key=Sales/Q1.xpt").Wait();
            return client;
        }

        [Fact]
        public void RequestWithoutThePageSessionExpires()
        {
            // A request from NewClient is answered with sessionExpired=true instead of report
            // content.
            Assert.Equal("true", (string)Host.Ajax(_host.NewClient(), "report", "GetReportHTML").Attribute("sessionExpired"));
        }

        [Fact]
        public void ReportHtmlOfNoneThenOfTheOpenReportThenClosed()
        {
            HttpClient client = _host.NewSession();
            XElement none = Host.Ajax(client, "report", "GetReportHTML");
            // Before any report is opened the session holds no view, so the answer is flagged
            // isAbandon.
            Assert.Equal("true", (string)none.Attribute("isAbandon"));

            client.GetStringAsync("OpenReport.ashx?key=Sales/Q1.xpt").Wait();
            XElement open = Host.Ajax(client, "report", "GetReportHTML");
            Assert.Equal("HTML", (string)open.Attribute("type"));
            Assert.Null(open.Attribute("isAbandon"));
            // The Revenue sheet's February row, rendered by DrillReportView as a label cell and a
            // value cell.
            Assert.Contains("<td>February</td><td>135</td>", open.Value);

            string closed = Host.Ajax(client, "report", "CloseReport").Value;
            // Closing answers the view's last HTML followed by a script that ends with
            // initReport();.
            Assert.StartsWith(open.Value, closed);
            Assert.EndsWith("initReport();", closed);
        }

        [Fact]
        public void SheetsOfTheOpenReportAndNoSheetListWithoutOne()
        {
            XElement none = Host.Ajax(_host.NewSession(), "report", "GetSheetListHTML");
            Assert.Equal("HTML", (string)none.Attribute("type"));
            // Without a viewer in the session, the sheet list is empty and typed HTML; with a
            // viewer it is typed TEXT.
            Assert.Equal("", none.Value);

            HttpClient client = OpenQ1();
            XElement list = Host.Ajax(client, "report", "GetSheetListHTML");
            Assert.Equal("TEXT", (string)list.Attribute("type"));
            Assert.Equal("<ul><li>Revenue</li><li>Units</li></ul>", list.Value);
            // GetSheets joins the sheet names with AmConstant.Comma.
            Assert.Equal("Revenue,Units", Host.Ajax(client, "report", "GetSheets").Value);
        }

        [Fact]
        public void ServerCommands()
        {
            HttpClient client = OpenQ1();
            Assert.Equal("February\t135\nMarch\t150\n", Host.Ajax(client, "report", "println", PrintQ1).Value);

            // A truncated parameter document is expected back as a TEXT message that mentions XML.
            XElement malformed = Host.Ajax(client, "report", "println", "<TextPrintParameters>");
            Assert.Equal("TEXT", (string)malformed.Attribute("type"));
            Assert.Contains("XML", malformed.Value);

            // The file name carries an escaped ampersand. The answer keeps it HTML-encoded and
            // appends .xpt, as ConvertToXPTFileName does for a name without that extension.
            string saved = Host.Ajax(client, "report", "saveas", "<ViewOnlyHTMLSaveParameters><FILENAME>Sales/Q&amp;A</FILENAME></ViewOnlyHTMLSaveParameters>").Value;
            Assert.Contains("shortcut to Q&amp;A to your Favorites", saved);
            Assert.Contains("Sales/Q&amp;A.xpt</body>", saved);

            // A known but unimplemented command says so, while an unknown command answers empty
            // TEXT.
            Assert.Equal("not implemented", Host.Ajax(client, "report", "open_drill_option_dialog").Value);
            XElement unknown = Host.Ajax(client, "report", "no_such_command");
            Assert.Equal("TEXT", (string)unknown.Attribute("type"));
            Assert.Equal("", unknown.Value);
        }

        [Fact]
        public void SetAndRemoveFavorite()
        {
            HttpClient client = _host.NewSession();
            // Both commands answer empty; FavoritesListWhatWasSetAndNotRemoved checks what they
            // leave in the session.
            Assert.Equal("", Host.Ajax(client, "report", "SetFavorite", query: "?key=Sales/Q1.xpt&title=Q1").Value);
            Assert.Equal("", Host.Ajax(client, "report", "RemoveFavorite", query: "?key=Sales/Q1.xpt").Value);
        }

        [Fact]
        public void ChartAsXmlAndPng()
        {
            HttpClient client = OpenQ1();
            XElement chart = XElement.Parse(client.GetStringAsync("RenderChartXML.ashx").Result);
            Assert.Equal(new[] { "January=120", "February=135", "March=150" },
                System.Linq.Enumerable.Select(chart.Elements("point"), p => (string)p.Attribute("label") + "=" + (string)p.Attribute("value")));

            HttpResponseMessage png = client.GetAsync("RenderBinary.ashx").Result;
            Assert.Equal("image/png", png.Content.Headers.ContentType.MediaType);
            // Checks only the start of the PNG signature, not the image's pixels.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, System.Linq.Enumerable.Take(png.Content.ReadAsByteArrayAsync().Result, 4));
        }

        [Fact]
        public void ChartWithoutOneIsAnErrorThatIsLogged()
        {
            HttpClient client = _host.NewSession();
            // With no chart in the session, the XML handler answers sessionExpired, while the
            // binary one fails with status 500 and writes the fatal error to the log file.
            Assert.Equal("true", (string)XElement.Parse(client.GetStringAsync("RenderChartXML.ashx").Result).Attribute("sessionExpired"));
            Assert.Equal(HttpStatusCode.InternalServerError, client.GetAsync("RenderBinary.ashx").Result.StatusCode);
            Assert.Contains("Http Fatal Error:No chart in the session", File.ReadAllText(Host.LogFile));
        }
    }
}
