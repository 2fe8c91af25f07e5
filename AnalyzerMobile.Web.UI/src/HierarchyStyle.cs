/*
 * Holds the CSS class names and colors the list uses when it draws. Colors start as Color.Empty,
 * which ColorTranslator.ToHtml writes as an empty value, and class names start as null.
 */
using System.Drawing;

namespace AnalyzerMobile.Web.UI
{
	/// <summary>
	/// Hierarchy Style
	/// </summary>
	public class HierarchyStyle
	{
		#region Fields
		private string _titleCssClass;
		private string _footerCssClass;
		private string _bodyCssClass;
		private string _normalButtonCssClass;
		private string _commitButtonCssClass;
		private Color _member;
		private Color _background;
		#endregion
		#region Constructors
		public HierarchyStyle()
		{
		}
		#endregion
		#region Properties
		public string TitleCssClass { get { return _titleCssClass; } set { _titleCssClass = value; } }
		public string FooterCssClass { get { return _footerCssClass; } set { _footerCssClass = value; } }
		public string BodyCssClass { get { return _bodyCssClass; } set { _bodyCssClass = value; } }
		public string NormalButtonCssClass { get { return _normalButtonCssClass; } set { _normalButtonCssClass = value; } }
		public string CommitButtonCssClass { get { return _commitButtonCssClass; } set { _commitButtonCssClass = value; } }

		/// <summary>
		/// Member colors member cells; Background colors separators and the search row.
		/// </summary>
		public Color Member { get { return _member; } set { _member = value; } }
		public Color Background { get { return _background; } set { _background = value; } }
		#endregion
	}
}
