using System.Collections.Generic;

namespace AnalyzerMobile.Web.UI
{
	/// <summary>
	/// Gives the members under a key (drilldown) or for a search criteria.
	/// </summary>
	public delegate List<HierarchyMember> HierarchyQueryCallback(string key);

	/// <summary>
	/// Takes the parameters of a committed edit.
	/// </summary>
	public delegate void HierarchyEditCallback(string parameters);
}
