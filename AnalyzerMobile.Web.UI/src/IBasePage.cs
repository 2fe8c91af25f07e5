namespace AnalyzerMobile.Web.UI
{
	/// <summary>
	/// The page a control sits on, which translates the control's texts.
	/// </summary>
	public interface IBasePage
	{
		string Translate(string key);
	}
}
