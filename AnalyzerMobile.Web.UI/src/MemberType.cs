/*
 * The kind of a hierarchy row: a member or a separator.
 */
namespace AnalyzerMobile.Web.UI
{
	public enum MemberType
	{
		Member,
		Separator
	}
}
