/*
 * Shared constants: session keys for the open report and its charts, query-string parameter names,
 * and catalog names such as the root key and the favorites prefix.
 */
namespace AnalyzerMobile.Web.UI
{
	public static class AmConstant
	{
		#region Session keys
		public const string Report = "Report";
		public const string Chart = "Chart";
		public const string LastChart = "LastChart";
		#endregion
		#region Query-string names
		public const string Apps = "apps";
		public const string Key = "key";
		public const string Title = "title";
		#endregion
		#region Catalog
		public const string FavoriteReport = "Favorite Report";
		/// <summary>
		/// The Ajax endpoint.
		/// </summary>
		public const string React = "/React.ashx";
		/// <summary>
		/// ReportViewer.Sheets joins sheet names with this separator.
		/// </summary>
		public const char Comma = ',';
		/// <summary>
		/// Prefix of the favorites list's key.
		/// </summary>
		public const string Favorite = "Favorites";
		public const string Root = "/";
		public const string MyRecentReports = "MyRecentReports";
		#endregion
	}
}
