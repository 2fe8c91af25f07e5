/*
 * Serves the browser's asynchronous calls for the mobile report viewer. AjaxHandler reads the
 * component, command and parameters of a request, sends "report" commands to ReportHelper and
 * "hierarchy" commands to HierarchyList, which calls back into MetaHelper to list catalog
 * children, favorites or search hits. Each path yields an AjaxResponse that ProcessRequest renders
 * as XML. ReportHelper works on per-user state kept in the ASP.NET session (the current view,
 * chart and report viewer), so a new session is answered with a session-expired response. Closing
 * a report moves the chart out of the session key that the chart image and chart XML handlers
 * read.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using System.Web.SessionState;

using AnalyzerMobile.Web.UI;
using AnalyzerMobile.Adapter.Connectivity;
using AnalyzerMobile.Adapter.Client;

namespace AnalyzerMobile.Web.Handlers
{
    #region ReportHelper

    /// <summary>
    /// Static implementations of the "report" commands; each builds and returns a fresh
    /// AjaxResponse and leaves rendering to AjaxHandler.
    /// </summary>
    public class ReportHelper
    {
        /// <summary>
        /// Abandons the current view and returns its output as HTML data. When there is no
        /// initialized view, the empty HTML response carries an isAbandon="true" attribute instead,
        /// so the client can tell the two cases apart.
        /// </summary>
        static internal AjaxResponse GetReportHTML(string param)
        {
            AjaxResponse response = new AjaxResponse(ContentType.HTML, String.Empty);

            ViewBase view = ViewHelper.GetCurrentView();

            if (view != null && view.IsInitialized)
            {
                response.Data = view.AbandonAll();              
            }
            else
            {
                response.Attributes.Add(new KeyValuePair<string, string>("isAbandon", "true"));
            }

            // The current chart's format is reset in both cases, whether or not a view was
            // abandoned.
            GraphicsChart chart = ViewHelper.GetCurrentGraphicsChart();

            if (chart != null)
            {
                chart.GraphFormat = null;
            }

            return response;
        }


        /// <summary>
        /// Tears down the report held in the session. The drill view's abandon output is followed
        /// by the script call initReport(); so the client starts over after closing. With no drill
        /// view in the session, the data stays empty.
        /// </summary>
        static internal AjaxResponse CloseReport()
        {
            AjaxResponse response = new AjaxResponse(ContentType.HTML, String.Empty);

            DrillReportView drillView = HttpContext.Current.Session[AmConstant.Report] as DrillReportView;
            if (drillView != null)
            {            
                response.Data = drillView.AbandonAll() + "initReport();";              
            }

            GraphicsChart chart = HttpContext.Current.Session[AmConstant.Chart] as GraphicsChart;
            if (chart != null)
            {
                // The chart is kept under the last-chart key (Session.Add replaces an existing
                // entry) before the chart key is cleared. From then on RenderBinary throws and
                // RenderChartXML answers session expired until a new chart is stored.
                HttpContext.Current.Session.Add(AmConstant.LastChart, chart);
                HttpContext.Current.Session[AmConstant.Chart] = null;
            }

            return response;
        }


        static internal AjaxResponse GetSheetListHTML()
        {
            AjaxResponse response = new AjaxResponse(ContentType.HTML, String.Empty);

            // Gives an empty HTML response unless the session's report viewer exists and is open.
            ReportViewer viewer = ReportViewer.ReportViewerSession;

            if (viewer != null && viewer.State == AMReport.ConnectionState.Open)
            {
                // RetrieveList runs first because SheetList is read right after it; a non-null
                // list also switches the response from HTML to TEXT.
                viewer.RetrieveList();
                if (viewer.SheetList != null)
                {
                    response = new AjaxResponse(ContentType.TEXT, viewer.SheetList);
                }
            }
            return response;
        }

        static internal AjaxResponse GetSheets()
        {
            AjaxResponse response = new AjaxResponse();

            ReportViewer viewer = ReportViewer.ReportViewerSession;
            // Sends the viewer's sheets as TEXT when there is at least one; otherwise the default
            // constructor's empty TEXT response is returned.
            if (viewer != null && viewer.Sheets.Length > 0)
            {
                response = new AjaxResponse(ContentType.TEXT, viewer.Sheets);
            }

            return response;

        }

        /// <summary>
        /// Handles report commands that AjaxHandler's switch does not match, comparing the command
        /// case-insensitively. Parameters are an XML document deserialized into the command's
        /// parameter type with DTD processing prohibited and no resolver. Any exception inside a
        /// case becomes a TEXT response holding the exception message, so errors reach the client
        /// as ordinary text.
        /// </summary>
        static internal AjaxResponse DoServerCommand(string command, string parameters)
        {
            AjaxResponse response = null;
            string title;
            switch (command.ToLower())
            {
                case "println":
                    try
                    {
                        System.IO.StringReader sr = new System.IO.StringReader(parameters);
                        System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(OQL.TextPrintParameters));
                        OQL.TextPrintParameters p = (OQL.TextPrintParameters)xs.Deserialize(XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));

                        string fontname = p.PAGEATTRIBUTES.FONTNAME;
                        // The font size is parsed as a float and then cast to int, which drops the
                        // fraction: "10.5" becomes 10.
                        float fontsize = float.Parse(p.PAGEATTRIBUTES.FONTSIZE);

                        // The row range comes from STARTROW and ENDROW parsed as doubles;
                        // PARTIALPRINT is passed through together with the current view state and
                        // state.
                        string text = DrillReportView.GetLineWiseReport(p.FILENAME, ViewHelper.GetViewState(), ViewHelper.GetState(true), p.PARTIALPRINT, Double.Parse(p.STARTROW), Double.Parse(p.ENDROW), (int)fontsize, fontname);

                        response = new AjaxResponse(ContentType.TEXT, text);
                    }
                    catch (Exception ex)
                    {
                        response = new AjaxResponse(ContentType.TEXT, ex.Message);
                    }
                    break;

                case "saveas":
                    try
                    {
                        System.IO.StringReader sr = new System.IO.StringReader(parameters);
                        System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(OQL.ViewOnlyHTMLSaveParameters));
                        OQL.ViewOnlyHTMLSaveParameters p = (OQL.ViewOnlyHTMLSaveParameters)xs.Deserialize(XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));

                        // If converting the file name to its XPT form changes it, the message
                        // names only the short name; an unchanged name is described as a report
                        // sheet in bold.
                        string filename = ViewOnlyUtility.ConvertToXPTFileName(p.FILENAME);

                        string shortname = ViewOnlyUtility.GetFileName(p.FILENAME);
                        // A null short name falls back to the full FILENAME.
                        if (shortname == null)
                        {
                            shortname = p.FILENAME;
                        }

                        string rpt;
                        title = "Save shortcut to the report";
                        if (!filename.Equals(p.FILENAME))
                        {
                            rpt = HttpUtility.HtmlEncode(shortname);
                        }
                        else
                        {
                            rpt = "report sheet <b>" + HttpUtility.HtmlEncode(shortname) + "</b>";
                        }
                        string message = "You chose to add a shortcut to " + rpt + " to your Favorites list. " +
                            "If you experience problems with this shortcut, you can delete it below, " +
                            "and then re-create the shortcut from the <b>Analyzer Mobile</b> icon on your desktop or from the <b>Apps</b> list.";
                        message = "<div>" + message + "</div><br>";

                        // Both names are HTML-encoded before going into the page, so they show as
                        // text rather than being read as markup; the finished page is sent as TEXT
                        // data.
                        string html = "<html><head><title>Report Favorites Setting</title></head><body><h2>"+title+"</h2>" + message + HttpUtility.HtmlEncode(filename) + "</body></html>";

                        response = new AjaxResponse(ContentType.TEXT, html);
                    }
                    catch (Exception ex)
                    {
                        response = new AjaxResponse(ContentType.TEXT, ex.Message);
                    }
                    break;

                case "open_drill_option_dialog":
                    {
                        response = new AjaxResponse(ContentType.TEXT, "not implemented");
                    }
                    break;

                case "open_put_option_dialog":
                    {
                        response = new AjaxResponse(ContentType.TEXT, "not implemented");
                    }
                    break;
            }

            // A command that matches no case leaves response null and gets an empty TEXT response.
            if (response == null)
            {
                response = AjaxResponse.Empty;
            }
            return response;
        }


        /// <summary>
        /// Adds (true) or removes (false) favorites from the key, title and apps values in the
        /// current request's query string. The apps flag counts as set whenever the parameter is
        /// present, whatever its value.
        /// </summary>
        static internal AjaxResponse SetFavorite(bool isFavorite)
        {
            bool apps = HttpContext.Current.Request.QueryString[AmConstant.Apps] != null;
            string key = HttpContext.Current.Request.QueryString[AmConstant.Key];
            string title = HttpContext.Current.Request.QueryString[AmConstant.Title];

            if (title == null)
            {
                title = AmConstant.FavoriteReport;
            }

            HttpApplication app = HttpContext.Current.ApplicationInstance;
            // root is the request's scheme, host and port followed by the React path.
            string root = app.Request.Url.GetLeftPart(UriPartial.Authority) + AmConstant.React;

            // The entry URL is the request URL without its query. It gets "?" when the path ends
            // with the React path minus its first character, otherwise "&", and then key= and the
            // URL-encoded key.
            string url = app.Request.Url.GetLeftPart(UriPartial.Path);
            url += url.EndsWith(AmConstant.React.Substring(1)) ? "?" : "&";
            url += AmConstant.Key + "=" + HttpContext.Current.Server.UrlEncode(key);

            if (isFavorite)
            {
                OQL.ViewOnlyHTMLSaveParameters parms = new OQL.ViewOnlyHTMLSaveParameters();
                parms.TITLE = title;
                // For apps entries the root becomes the Apps constant and no URL is set; any other
                // entry keeps the computed root and carries the URL.
                if (apps)
                {
                    root = AmConstant.Apps;
                }
                else
                {
                    parms.URL = url;
                }
                ViewOnlyUtility.ConvertXPTToFavoriteEntry(parms, key, root, false);
            }
            else
            {
                // For removal the key may name several favorites separated by the comma constant;
                // every part is passed on.
                MetaHelper.RemoveFavorites(new List<string>(key.Split(AmConstant.Comma)));
            }
            return AjaxResponse.Empty;
        }
    }

    #endregion

    #region Dummy

    /// <summary>
    /// This class is needed to make this assembly participant of the React framework.
    /// Please note this class is never used.
    /// </summary>
    public class Dummy : IHttpHandler
    {
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
        }
    }

    #endregion

    #region AjaxHandler

    /// <summary>
    /// Entry point for the AJAX calls; IRequiresSessionState gives it read and write access to the
    /// session, which the report commands depend on.
    /// </summary>
    public class AjaxHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// The three request values; each is null when the client did not send it.
        /// </summary>
        private struct ClientRequest
        {
            public ClientRequest(string component, string command, string parameters)
            {
                Component = component;
                Command = command;
                Parameters = parameters;
            }

            public string Component;
            public string Command;
            public string Parameters;
        }

        AjaxResponse _response = null;

        /// <summary>
        /// HttpRequest's indexer searches the query string, form, cookies and server variables, so
        /// the values can come from GET or POST.
        /// </summary>
        private ClientRequest ParseRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            return new ClientRequest(request["component"], request["command"], request["parameters"]);
        }

        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            ClientRequest request = ParseRequest(context);

            // A new session means the request came without the session that the page opened.
            if (context.Session.IsNewSession)
            {
                _response = AjaxResponse.SessionExpired;
            }
            else if (request.Component == "report")
            {
                // Commands not named here, println and saveas among them, fall through to
                // DoServerCommand.
                switch (request.Command)
                {
                    case "GetReportHTML":
                        _response = ReportHelper.GetReportHTML(request.Parameters);
                        break;
                    case "CloseReport":
                        _response = ReportHelper.CloseReport();
                        break;
                    case "GetSheetListHTML":
                        _response = ReportHelper.GetSheetListHTML();
                        break;
                    case "GetSheets":
                        _response = ReportHelper.GetSheets();
                        break;
                    case "SetFavorite":
                        _response = ReportHelper.SetFavorite(true);
                        break;
                    case "RemoveFavorite":
                        _response = ReportHelper.SetFavorite(false);
                        break;
                    default:
                        _response = ReportHelper.DoServerCommand(request.Command, request.Parameters);
                        break;
                }
            }
            else if (request.Component == "hierarchy")
            {
                // The handlers are assigned on each hierarchy request before ProcessRequest, so
                // HierarchyList queries the catalog and searches through MetaHelper; GetResult is
                // read afterwards and sent as HTML.
                HierarchyList.QueryHandler = MetaHelper.QueryChildren;
                HierarchyList.SearchHandler = MetaHelper.SearchReports;
                HierarchyList.ProcessRequest(request.Command, request.Parameters);
                _response = new AjaxResponse(ContentType.HTML, HierarchyList.GetResult());
            }
            else
            {
                // Unknown components get an empty TEXT response.
                _response = AjaxResponse.Empty;
            }

            // Every branch sets _response, so each request writes exactly one XML response.
            _response.Render(context.Response);
        }
    }

    #endregion

    #region MetaHelper

    /// <summary>
    /// Builds HierarchyMember lists for the hierarchy control from favorites, catalog children or a
    /// catalog search.
    /// </summary>
    public class MetaHelper
    {
        /// <param name="key">report key </param>
        /// <returns>HierarchyMember object</returns>
        static internal List<HierarchyMember> QueryChildren(string key)
        {
            List<HierarchyMember> members = null;

            // The null key (home, the first reload) stands for the catalog's root.
            if (key == null)
            {
                key = AmConstant.Root;
            }

            // Keys beginning with the favorite prefix list the user's favorites. Any other key is
            // looked up in the catalog inside the default-provider and alternate data-source
            // scopes, which are disposed in reverse order once the query returns.
            if (key.StartsWith(AmConstant.Favorite))
            {
                members = QueryFavorites();
            }
            else
            {
                using (new DefaultProviderScope(true))
                {
                    using (new DataSourceScope(DataSource.AltDSN))
                    {
                        members = QueryCatalogItem(key);
                    }
                }
            }

            return members;
        }

        private static List<HierarchyMember> QueryFavorites()
        {
            List<HierarchyMember> items = new List<HierarchyMember>();
            ViewOnlyUtility.AddFavoritesToItemCollection(items);
            return items;
        }

        internal static void RemoveFavorites(List<string> keys)
        {
            ViewOnlyUtility.RemoveFavoritesFromYourCache(keys);
        }

        private static List<HierarchyMember> QueryCatalogItem(string key)
        {
            // The list stays empty when the key has no catalog item.
            List<HierarchyMember> items = new List<HierarchyMember>();

            Katalog k = ConnectionHelper.Connect().Services.Katalog;

            CatalogItem ci = k.GetCatalogItem(key);


            if (ci != null)
            {
                // Only children of the recent-reports item get an icon and a drill-down click
                // action; children of any other item carry just key and name.
                bool recent = ci.Key.Equals(AmConstant.MyRecentReports);

                Collection c = k.GetChildren(ci);
                foreach (var item in c.Items)
                {
                    // Do not make report title as hyper link
                    HierarchyMember m;
                    if (recent)
                    {
                        m = new HierarchyMember(item.Key, item.Name, Resources.GetIconURL(item, "small"), MemberClickAction.Drilldown);
                    }
                    else
                    {
                        m = new HierarchyMember(item.Key, item.Name);
                    }

                    items.Add(m);
                }

            }
            return items;
        }

        // search words saved in FN in META are real words (ie. were not translated to Symbol or Code, etc.)
        static internal List<HierarchyMember> SearchReports(string criteria)
        {
            List<HierarchyMember> items = new List<HierarchyMember>();

            // The criteria are composed into keywords first; a composition error returns an empty
            // list without searching the catalog.
            KeywordComposer composer = new KeywordComposer(criteria);
            composer.Compose();
            if (!composer.IsError)
            {
                keywords filter = composer.KeyWords;

                Katalog k = ConnectionHelper.Connect().Services.Katalog;
                Collection c = k.SearchCatalog(filter);

                foreach (var item in c.Items)
                {
                    items.Add(new HierarchyMember(item.Key, item.Name));
                }
            }

            return items;
        }

    }

    #endregion
}
