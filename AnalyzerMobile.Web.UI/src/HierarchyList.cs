using System;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace AnalyzerMobile.Web.UI
{
	/// <summary>
	/// Hierarchy control
	/// 用于组织钻取、查询结果的显示控件
	/// </summary>
	/// <remarks>
	/// session使用:
	/// 对于每个新的功能模块，需要钻取特性时使用本控件
	/// 在进入该功能模块的时候需要使用 HierarchyList(true) 重新初始化控件的状态
	/// </remarks>
	public class HierarchyList : BaseControl
	{
		private const string InstanceKey = "__HierarchyList_Instance__";
		#region Constructors
		public HierarchyList() : this(false)
		{
		}
		/// <summary>
		/// Passing true forces a reset even when a current list exists in the session. Without it,
		/// settings are copied only when no current list is found.
		/// </summary>
		public HierarchyList(bool reset)
		{
			//获取当前节点
			var current = GetCurrent();
			if (current == null || reset)
			{
				if (reset)
					System.Web.HttpContext.Current.Session.Remove(InstanceKey);
				this.ResetInternalList();
            }
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets a value indicating whether this instance is expired.
		/// </summary>
		/// <value><c>true</c> if this instance is expired; otherwise, <c>false</c>.</value>
		public static bool IsExpired
		{
			// The list lives in the session until HierarchyList(true) resets it.
			get { return false; }
		}
		/// <summary>
		/// The session's list, made by the first read; handlers, members and settings stay with it
		/// across reads and requests.
		/// </summary>
		private static InternalHierarchyList InternalList
		{
			get
			{
				System.Web.HttpContext ctx = System.Web.HttpContext.Current;
				InternalHierarchyList target = ctx.Session[InstanceKey] as InternalHierarchyList;
				if (target == null || IsExpired)
					ctx.Session[InstanceKey] = target = new InternalHierarchyList();

				return target;
			}
		}
		/// <summary>
		/// Gets or sets the query handler.
		/// </summary>
		/// <value>The query handler.</value>
		public static HierarchyQueryCallback QueryHandler
		{
			get { return InternalList.QueryHandler; }
			set { InternalList.QueryHandler = value; }
		}
		public static HierarchyQueryCallback SearchHandler
		{
			get { return InternalList.SearchHandler; }
			set { InternalList.SearchHandler = value; }
		}
		public static HierarchyEditCallback EditHandler
		{
			get { return InternalList.EditHandler; }
			set { InternalList.EditHandler = value; }
		}
		public string Title { get; set; }

		public string CurrentKey
		{
			get
			{
				return InternalList.CurrentKey;
			}
		}
		public HierarchyMemberList Members
		{
			get
			{
				return InternalList.Members;
			}
		}
		public HierarchyStyle Style
		{
			get
			{
				return InternalList.Style;
			}
		}
		public string ScriptDir { get; set; }
		public string ImageDir { get; set; }
		public string HomeIcon { get; set; }
		public bool EnableHomeButton { get; set; }
		public string CommitButtonIcon { get; set; }
		public string CommitButtonText { get; set; }
		public string EditStateNormal { get; set; }
		public string EditStateSelected { get; set; }
		public string BackText { get; set; }
		public string EditText { get; set; }
		public string CancelText { get; set; }
		#endregion
		#region Methods
		/// <summary>
		/// Render(null) stores a rendered HTML string under this session key, so this cast to
		/// HierarchyList yields null whenever that string is present.
		/// </summary>
		public static HierarchyList GetCurrent()
		{
			System.Web.HttpContext ctx = System.Web.HttpContext.Current;
			return ctx.Session["CurrentHierarchyList"] as HierarchyList;
		}
		/// <summary>
		/// Copies the control's display settings into the session list. It runs again before the
		/// list renders, so the properties that the page sets after construction reach it too.
		/// </summary>
		private void ResetInternalList()
		{
			var internalList = InternalList;
			internalList.Title = Title;
			internalList.ScriptDir = ScriptDir;
			internalList.ImageDir = ImageDir;
			internalList.HomeIcon = HomeIcon;
			internalList.EnableHomeButton = EnableHomeButton;
			internalList.CommitButtonIcon = CommitButtonIcon;
			internalList.CommitButtonText = CommitButtonText;
			internalList.EditStateNormal = EditStateNormal;
			internalList.EditStateSelected = EditStateSelected;
			internalList.BackText = BackText;
			internalList.EditText = EditText;
			internalList.CancelText = CancelText;
		}
		/// <summary>
		/// Pre-rendering caches the HTML in the session; RenderControl later writes that cached
		/// string into the page.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ResetInternalList();
			InternalList.Render(null);
		}
		/// <summary>
		/// Unknown commands, including null, are ignored. "search-all" passes a null criteria to
		/// the search handler.
		/// </summary>
		public static void ProcessRequest(string command, string parameters)
		{
			InternalHierarchyList ctl = InternalList;

			switch (command)
			{
				case "drilldown":
					ctl.Drilldown(parameters, false);
					break;
				case "drillup":
					ctl.Drillup();
					break;
				case "home":
					ctl.GoHome();
					break;
				case "commit":
					ctl.CommitEdit(parameters);
					break;
				case "search-all":
					ctl.DoSearch(null);
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Produces only the inner HTML plus script lines, without the script include and outer
		/// div, for partial refreshes.
		/// </summary>
		public static string GetResult()
		{
			return InternalList.RenderContent();
        }
		public override void RenderControl(HtmlTextWriter o)
		{
			InternalList.Render(o);
		}
		public void Reload()
		{
			InternalList.Reload();
		}
		#endregion
	}
}
