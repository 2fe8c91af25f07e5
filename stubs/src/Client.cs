// Stand-in for the report server's client library, which can't be had here: views, viewer and
// favorites of the report files that Katalog serves, kept in the user's session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;

using AnalyzerMobile.Adapter.Connectivity;
using AnalyzerMobile.Web.UI;

namespace AnalyzerMobile.Adapter.Client
{
    public static class AMReport
    {
        public enum ConnectionState
        {
            Closed,
            Open
        }
    }

    /// <summary>
    /// The parameters of the println and saveas commands, as XML.
    /// </summary>
    public static class OQL
    {
        public class TextPrintParameters
        {
            public string FILENAME;
            public bool PARTIALPRINT;
            public string STARTROW;
            public string ENDROW;
            public PageAttributes PAGEATTRIBUTES;
        }

        public class PageAttributes
        {
            public string FONTNAME;
            public string FONTSIZE;
        }

        public class ViewOnlyHTMLSaveParameters
        {
            public string FILENAME;
            public string TITLE;
            public string URL;
        }
    }

    public abstract class ViewBase
    {
        public bool IsInitialized { get; protected set; }

        /// <returns>The view's HTML.</returns>
        public abstract string AbandonAll();
    }

    /// <summary>
    /// The view of one report: a table a sheet.
    /// </summary>
    public class DrillReportView : ViewBase
    {
        private readonly string _key;
        private readonly XElement[] _sheets;

        public DrillReportView(string key)
        {
            _key = key;
            _sheets = Katalog.Sheets(key);
            IsInitialized = true;
        }

        public override string AbandonAll()
        {
            return "<div class=\"report\"><h3>" + HttpUtility.HtmlEncode(ViewOnlyUtility.GetFileName(_key)) + "</h3>"
                + String.Concat(_sheets.Select(s => "<table><caption>" + HttpUtility.HtmlEncode((string)s.Attribute("name")) + "</caption>"
                    + String.Concat(s.Elements("row").Select(r => "<tr><td>" + HttpUtility.HtmlEncode((string)r.Attribute("label")) + "</td><td>"
                        + HttpUtility.HtmlEncode((string)r.Attribute("value")) + "</td></tr>")) + "</table>")) + "</div>";
        }

        /// <summary>
        /// The report's rows as lines of label and value, numbered from 1 across its sheets; with
        /// partial, rows startRow to endRow alone. Plain text has no font.
        /// </summary>
        public static string GetLineWiseReport(string file, object viewState, object state, bool partial,
            double startRow, double endRow, int fontSize, string fontName)
        {
            IEnumerable<XElement> rows = Katalog.Sheets(file).SelectMany(s => s.Elements("row"));
            if (partial)
                rows = rows.Skip((int)startRow - 1).Take((int)(endRow - startRow) + 1);
            return String.Concat(rows.Select(r => (string)r.Attribute("label") + "\t" + (string)r.Attribute("value") + "\n"));
        }
    }

    public static class ViewHelper
    {
        public static ViewBase GetCurrentView()
        {
            return HttpContext.Current.Session[AmConstant.Report] as ViewBase;
        }

        public static GraphicsChart GetCurrentGraphicsChart()
        {
            return HttpContext.Current.Session[AmConstant.Chart] as GraphicsChart;
        }

        public static object GetViewState()
        {
            return GetCurrentView();
        }

        public static object GetState(bool current)
        {
            return ReportViewer.ReportViewerSession;
        }
    }

    public class ReportViewer
    {
        internal const string SessionKey = "ReportViewer";
        private readonly string[] _sheetNames;

        public ReportViewer(string key)
        {
            _sheetNames = Katalog.Sheets(key).Select(s => (string)s.Attribute("name")).ToArray();
            State = AMReport.ConnectionState.Open;
        }

        /// <summary>
        /// The session's viewer, or null.
        /// </summary>
        public static ReportViewer ReportViewerSession
        {
            get { return HttpContext.Current.Session[SessionKey] as ReportViewer; }
        }

        public AMReport.ConnectionState State { get; private set; }
        public string SheetList { get; private set; }

        /// <summary>
        /// The sheet names, comma-separated.
        /// </summary>
        public string Sheets
        {
            get { return String.Join(AmConstant.Comma.ToString(), _sheetNames); }
        }

        public void RetrieveList()
        {
            SheetList = "<ul>" + String.Concat(_sheetNames.Select(n => "<li>" + HttpUtility.HtmlEncode(n) + "</li>")) + "</ul>";
        }
    }

    /// <summary>
    /// File names of reports, and the user's favorites, kept in the session.
    /// </summary>
    public static class ViewOnlyUtility
    {
        private const string FavoritesKey = "Favorites";

        public static string ConvertToXPTFileName(string filename)
        {
            return filename.EndsWith(".xpt", StringComparison.OrdinalIgnoreCase) ? filename : filename + ".xpt";
        }

        /// <returns>The name without folder and extension, or null when there is none.</returns>
        public static string GetFileName(string filename)
        {
            string name = Path.GetFileNameWithoutExtension(filename);
            return String.IsNullOrEmpty(name) ? null : name;
        }

        private static List<HierarchyMember> Favorites
        {
            get
            {
                var favorites = HttpContext.Current.Session[FavoritesKey] as List<HierarchyMember>;
                if (favorites == null)
                    HttpContext.Current.Session[FavoritesKey] = favorites = new List<HierarchyMember>();
                return favorites;
            }
        }

        /// <summary>
        /// Adds or replaces the favorite of a key; it redirects to the URL, or to root without one.
        /// The stand-in keeps favorites in the session alone, so save changes nothing.
        /// </summary>
        public static void ConvertXPTToFavoriteEntry(OQL.ViewOnlyHTMLSaveParameters parms, string key, string root, bool save)
        {
            RemoveFavoritesFromYourCache(new List<string> { key });
            Favorites.Add(new HierarchyMember(key, parms.TITLE, MemberClickAction.Redirect) { RedirectUrl = parms.URL ?? root, IsLeaf = true });
        }

        public static void AddFavoritesToItemCollection(List<HierarchyMember> items)
        {
            items.AddRange(Favorites);
        }

        public static void RemoveFavoritesFromYourCache(List<string> keys)
        {
            Favorites.RemoveAll(f => keys.Contains(f.Key));
        }
    }
}
