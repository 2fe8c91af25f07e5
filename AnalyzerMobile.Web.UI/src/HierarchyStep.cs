/*
 * Holds one level of drill-down history, made up of its title, the member that was current and the
 * rows that were shown, so Drillup can restore them. Members keeps the list object it was given
 * rather than a copy.
 */
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace AnalyzerMobile.Web.UI
{
	/// <summary>
	/// Hierarchy step class.
	/// </summary>
	public class HierarchyStep
	{
		#region Fields
		private InternalHierarchyList _owner;
		private string _title;
		private HierarchyMember _currentMember;
		private HierarchyMemberList _members;
		#endregion
		#region Constructors
		public HierarchyStep(InternalHierarchyList owner,
			string title, HierarchyMember currentMember, HierarchyMemberList members)
		{
			_owner = owner;
			_title = title;
			_currentMember = currentMember;
			_members = members;
		}
		#endregion
		#region Properties
		public string Title { get { return _title; } }
		public HierarchyMember CurrentMember { get { return _currentMember; } set { _currentMember = value; } }
		public HierarchyMemberList Members { get { return _members; } }
		#endregion
	}
}
