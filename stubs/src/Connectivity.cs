// Stand-in for the report server's client library, which can't be had here: the catalog is a
// folder of report files (XML sheets of label/value rows, one .xpt file a report).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using AnalyzerMobile.Web.UI;

namespace AnalyzerMobile.Adapter.Connectivity
{
    public static class ConnectionHelper
    {
        public static Connection Connect()
        {
            return new Connection();
        }
    }

    public class Connection
    {
        public Services Services { get { return new Services(); } }
    }

    public class Services
    {
        public Katalog Katalog { get { return new Katalog(); } }
    }

    public enum DataSource
    {
        AltDSN
    }

    /// <summary>
    /// There is one catalog, so the provider and data source scopes change nothing.
    /// </summary>
    public class DefaultProviderScope : IDisposable
    {
        public DefaultProviderScope(bool useDefault)
        {
        }

        public void Dispose()
        {
        }
    }

    public class DataSourceScope : IDisposable
    {
        public DataSourceScope(DataSource source)
        {
        }

        public void Dispose()
        {
        }
    }

    public class CatalogItem
    {
        public CatalogItem(string key, string name)
        {
            Key = key;
            Name = name;
        }

        /// <summary>
        /// The path below the reports folder, with '/'.
        /// </summary>
        public string Key { get; private set; }
        public string Name { get; private set; }
    }

    public class Collection
    {
        public List<CatalogItem> Items { get; set; }
    }

    public class Katalog
    {
        /// <summary>
        /// The appSettings entry ReportsFolder, or Reports, under the application's folder.
        /// </summary>
        public static string Folder
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["ReportsFolder"] ?? "Reports";
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder)).TrimEnd('/');
            }
        }

        /// <returns>The file or folder of a key, or null when the key leads out of the reports folder.</returns>
        public static string PathOf(string key)
        {
            string path = Path.GetFullPath(Path.Combine(Folder, key));
            return path.StartsWith(Folder + "/") ? path : null;
        }

        /// <returns>The sheet elements of a report.</returns>
        internal static XElement[] Sheets(string key)
        {
            return XDocument.Load(PathOf(key)).Root.Elements("sheet").ToArray();
        }

        public CatalogItem GetCatalogItem(string key)
        {
            if (key == AmConstant.Root)
                return new CatalogItem(key, Path.GetFileName(Folder));

            string path = PathOf(key);
            return (File.Exists(path) || Directory.Exists(path)) ? ItemOf(path) : null;
        }

        /// <summary>
        /// The item's subfolders, then its reports; a report has none.
        /// </summary>
        public Collection GetChildren(CatalogItem item)
        {
            string folder = item.Key == AmConstant.Root ? Folder : PathOf(item.Key);
            if (!Directory.Exists(folder))
                return new Collection { Items = new List<CatalogItem>() };
            IEnumerable<string> paths = Directory.GetDirectories(folder).OrderBy(p => p)
                .Concat(Directory.GetFiles(folder, "*.xpt").OrderBy(p => p));
            return new Collection { Items = paths.Select(ItemOf).ToList() };
        }

        /// <summary>
        /// The reports whose names hold every keyword, case aside.
        /// </summary>
        public Collection SearchCatalog(keywords filter)
        {
            return new Collection
            {
                Items = Directory.GetFiles(Folder, "*.xpt", SearchOption.AllDirectories).OrderBy(p => p).Select(ItemOf)
                    .Where(i => filter.Words.All(w => i.Name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)).ToList()
            };
        }

        private static CatalogItem ItemOf(string path)
        {
            return new CatalogItem(path.Substring(Folder.Length + 1), Path.GetFileNameWithoutExtension(path));
        }
    }

    public static class Resources
    {
        public static string GetIconURL(CatalogItem item, string size)
        {
            return "images/" + size + "/" + Uri.EscapeDataString(item.Key) + ".gif";
        }
    }

    /// <summary>
    /// The words of a search.
    /// </summary>
    public class keywords
    {
        public string[] Words { get; set; }
    }

    public class KeywordComposer
    {
        private readonly string _criteria;

        public KeywordComposer(string criteria)
        {
            _criteria = criteria;
        }

        public bool IsError { get; private set; }
        public keywords KeyWords { get; private set; }

        /// <summary>
        /// Criteria that hold no word are an error; no criteria at all give no keywords, which
        /// every report matches.
        /// </summary>
        public void Compose()
        {
            string[] words = (_criteria ?? String.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            IsError = _criteria != null && words.Length == 0;
            KeyWords = new keywords { Words = words };
        }
    }

    /// <summary>
    /// The chart of a report's first sheet: one bar a row.
    /// </summary>
    public class GraphicsChart
    {
        public GraphicsChart(string key)
        {
            XElement sheet = Katalog.Sheets(key).First();
            Title = (string)sheet.Attribute("name");
            Points = sheet.Elements("row").Select(r => new KeyValuePair<string, double>((string)r.Attribute("label"), (double)r.Attribute("value"))).ToList();
            GraphFormat = "bar";
        }

        public string GraphFormat { get; set; }
        public string Title { get; private set; }
        public List<KeyValuePair<string, double>> Points { get; private set; }

        public string ToXml()
        {
            return new XElement("chart", new XAttribute("title", Title), new XAttribute("format", GraphFormat ?? String.Empty),
                Points.Select(p => new XElement("point", new XAttribute("label", p.Key), new XAttribute("value", p.Value)))).ToString();
        }

        public void WritePng(Stream output)
        {
            const int Width = 320, Height = 200;
            int bar = (Width - 20) / Math.Max(1, Points.Count);
            double max = Math.Max(1, Points.Select(p => p.Value).DefaultIfEmpty().Max());
            using (Bitmap image = new Bitmap(Width, Height))
            using (Graphics g = Graphics.FromImage(image))
            using (MemoryStream png = new MemoryStream())
            {
                g.Clear(Color.White);
                for (int i = 0; i < Points.Count; i++)
                {
                    int height = (int)(Points[i].Value / max * (Height - 20));
                    g.FillRectangle(Brushes.SteelBlue, 10 + i * bar, Height - 10 - height, bar - 4, height);
                }
                image.Save(png, ImageFormat.Png);
                png.WriteTo(output);
            }
        }
    }
}
