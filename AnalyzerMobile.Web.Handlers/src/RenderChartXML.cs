/*
 * Returns the session's current chart as XML. When no chart is stored, for example after
 * CloseReport cleared it, the reply is AjaxResponse's session-expired element instead.
 */
using System.Web;
using System.Web.SessionState;

using AnalyzerMobile.Adapter.Connectivity;
using AnalyzerMobile.Web.UI;


namespace AnalyzerMobile.Web.Handlers
{
    public class RenderChartXML : IHttpHandler, IRequiresSessionState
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
            if (chart == null)
            {
                AjaxResponse.SessionExpired.Render(context.Response);
                // Returning here keeps the chart XML out of the session-expired reply.
                return;
            }

            context.Response.ContentType = "text/xml";
            context.Response.Write(chart.ToXml());
        }

        #endregion
    }
}
