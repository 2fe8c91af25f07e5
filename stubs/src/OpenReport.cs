// Stand-in for the report server's part of the host, which can't be had here: opens a report
// (OpenReport.ashx?key=Sales/Q1.xpt) into the session, where the handlers read its view, chart
// and viewer.
using System.IO;
using System.Web;
using System.Web.SessionState;

using AnalyzerMobile.Adapter.Connectivity;
using AnalyzerMobile.Web.UI;

namespace AnalyzerMobile.Adapter.Client
{
    public class OpenReport : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string key = context.Request.QueryString[AmConstant.Key];
            if (!File.Exists(Katalog.PathOf(key)))
                throw new HttpException(404, "No such report");

            DrillReportView view = new DrillReportView(key);
            context.Session[AmConstant.Report] = view;
            context.Session[AmConstant.Chart] = new GraphicsChart(key);
            context.Session[ReportViewer.SessionKey] = new ReportViewer(key);
            context.Response.ContentType = "text/html";
            context.Response.Write(view.AbandonAll());
        }
    }
}
