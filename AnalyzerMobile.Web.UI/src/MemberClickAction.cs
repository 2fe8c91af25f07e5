/*
 * Whether a clicked member drills into its children or redirects, as favorites do.
 */
namespace AnalyzerMobile.Web.UI
{
	public enum MemberClickAction
	{
		Drilldown,
		Redirect
	}
}
