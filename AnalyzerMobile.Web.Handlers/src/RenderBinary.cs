/*
 * Streams the session's current chart as a PNG image. With no chart stored in the session, for
 * example after CloseReport cleared it, the request ends with an AuthenticationException instead
 * of an image.
 */
using System.Web;
using System.Web.SessionState;
using System.Security.Authentication;

using AnalyzerMobile.Web.UI;
using AnalyzerMobile.Adapter.Connectivity;

namespace AnalyzerMobile.Web.Handlers
{
    public class RenderBinary : IHttpHandler, IRequiresSessionState
    {
        #region IHttpHandler Members

        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            GraphicsChart chart = context.Session[AmConstant.Chart] as GraphicsChart;
            // No chart in the session: the user's session is gone or never opened a report.
            if (chart == null)
                throw new AuthenticationException("No chart in the session");

            // The content type is set before the chart writes its bytes straight to the output
            // stream.
            context.Response.ContentType = "image/png";
            chart.WritePng(context.Response.OutputStream);
        }

        #endregion
    }
}
