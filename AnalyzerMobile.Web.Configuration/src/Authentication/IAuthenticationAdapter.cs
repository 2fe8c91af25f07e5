namespace AnalyzerMobile.Authentication
{
	/// <summary>
	/// An authentication plug-in; none is loaded yet.
	/// </summary>
	public interface IAuthenticationAdapter
	{
	}
}
