/*
 * Gives controls a Translate helper that asks the page to translate a key, or returns the key
 * unchanged when there is no page.
 */
using System.Web;
using System.Web.UI;

namespace AnalyzerMobile.Web.UI
{
	public class BaseControl : Control
	{
		#region Properties
		protected IBasePage Page { get; set; }
		#endregion
		#region Methods
		public string Translate(string key)
		{
			if (Page == null)
				return key;

			return Page.Translate(key);
		}
		#endregion
	}
}
