/*
 * Keeps the state of one drill-down list and turns it into HTML and script. Drilldown saves the
 * current title, member and rows as a step on a history stack and fills new rows from the query
 * handler; Drillup pops a step back, and DoSearch replaces the rows with search results.
 * RenderContent builds the header, search box, rows, footer and a script block of client
 * variables. Render with no writer stores that text in the session, and a later Render with a
 * writer reads it back and wraps it with the script include and the variables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace AnalyzerMobile.Web.UI
{
	/// <summary>
	/// Representation of hierachy list.
	/// </summary>
	public class InternalHierarchyList
	{
		#region Fields
		private string _title;
		private HierarchyStyle _style;
		private string _scriptDir;
		private string _imageDir;
		private string _homeIcon;
		private bool _enableHomeButton;
		private string _backText;
		private string _editText;
		private string _cancelText;
		private string _commitButtonIcon;
		private string _commitButtonText;
		private string _editStateNormal;
		private string _editStateSelected;
		/// <summary>
		/// Edit mode draws editable rows in their edit form and puts the commit icon in place of
		/// the edit icon in the header.
		/// </summary>
		private bool _editMode = false;
		/// <summary>
		/// DoSearch sets this and Drilldown clears it; while it is set the header hides the edit
		/// and commit icons.
		/// </summary>
		private bool _searchMode = false;
		/// <summary>
		/// The criteria of the last search, written back into the search box and into the client
		/// variable LastCriteria.
		/// </summary>
		private string _lastCriteria;
		private HierarchyMember _currentMember = null;
		private HierarchyMemberList _members;
		private HierarchyMemberList _searchResults;
		/// <summary>
		/// Each Drilldown pushes one step and each Drillup pops one; GoHome and Reload also drill
		/// down, so they add a step too.
		/// </summary>
		private Stack<HierarchyStep> _history;
		private HierarchyQueryCallback _queryHandler = null;
		private HierarchyQueryCallback _searchHandler = null;
		private HierarchyEditCallback _editHandler = null;
		#endregion
		#region Constructors
		/// <summary>
		/// Starts with an empty row list, an empty history and a placeholder current member of type
		/// Member whose key is null, so CurrentKey is null until the first drilldown.
		/// </summary>
		public InternalHierarchyList()
		{
			_style = new HierarchyStyle();
			_currentMember = new HierarchyMember(MemberType.Member);
			_members = new HierarchyMemberList(this);
			_searchResults = new HierarchyMemberList(this);
			_history = new Stack<HierarchyStep>();
		}
		#endregion
		#region Properties
		public string CurrentKey
		{
			get { return _currentMember.Key; }
		}
		public HierarchyMember CurrentMember { get { return _currentMember; } set { _currentMember = value; } }
		public string Title { get { return _title; } set { _title = value; } }
		public HierarchyStyle Style { get { return _style; } }
		public string ScriptDir { get { return _scriptDir; } set { _scriptDir = value; } }
		public string ImageDir { get { return _imageDir; } set { _imageDir = value; } }
		public string HomeIcon { get { return _homeIcon; } set { _homeIcon = value; } }
		public bool EnableHomeButton { get { return _enableHomeButton; } set { _enableHomeButton = value; } }
		public string BackText { get { return _backText; } set { _backText = value; } }
		public string EditText { get { return _editText; } set { _editText = value; } }
		public string CancelText { get { return _cancelText; } set { _cancelText = value; } }
		public string CommitButtonIcon { get { return _commitButtonIcon; } set { _commitButtonIcon = value; } }
		public string CommitButtonText
		{
			//审计系统中“确定”按钮的默认文字为不带命令前缀的@确定
			get { return _commitButtonText; }
			set { _commitButtonText = string.IsNullOrEmpty(value) ? "@确定" : value; }
		}
		public string EditStateNormal { get { return _editStateNormal; } set { _editStateNormal = value; } }
		public string EditStateSelected { get { return _editStateSelected; } set { _editStateSelected = value; } }
		/// <summary>
		/// The list counts as editable whenever an edit handler is set; a row is drawn in edit form
		/// only when this, EditMode and the row's Editable are all true.
		/// </summary>
		public bool Editable { get { return (_editHandler != null); } }
		public bool EditMode { get { return _editMode; } set { _editMode = value; } }
		public bool SearchMode { get { return _searchMode; } set { _searchMode = value; } }
		public HierarchyMemberList Members { get { return _members; } }
		public HierarchyQueryCallback QueryHandler { get { return _queryHandler; } set { _queryHandler = value; } }
		public HierarchyQueryCallback SearchHandler { get { return _searchHandler; } set { _searchHandler = value; } }
		public HierarchyEditCallback EditHandler { get { return _editHandler; } set { _editHandler = value; } }
		#endregion
		#region Methods
		public void Reload()
		{
			// Drills into the current key again to fetch its rows anew. This pushes a history
			// step, so a Drillup afterwards brings back the rows as they were before the reload.
			Drilldown((_currentMember != null) ? _currentMember.Key : null, false);
		}
		public void Drilldown(string key, bool queryOnly)
		{
			// Query-only mode calls the handler and ignores its result, so history, rows and
			// current member all stay unchanged.
			if (queryOnly)
			{
				if (this.QueryHandler != null)
					this.QueryHandler(key);
				return;
			}

			// The step keeps the rows and member of before; the new level gets its own.
			_history.Push(new HierarchyStep(this, this.Title, this.CurrentMember, this.Members));
			// A fresh list is made instead of clearing the old one, because the pushed step still
			// holds the old one; the drilldown also ends search mode.
			_members = new HierarchyMemberList(this);
			_searchMode = false;

			// Without a query handler the new level stays empty.
			if (this.QueryHandler != null)
				FillMembers(this.QueryHandler(key));

			this.Members.ForEach(delegate(HierarchyMember member)
			{
				//需要传入owner对象
				member.Owner = this;
			});

			// Only the key is carried over. For example, drilling from "A" to "B" leaves a step
			// holding A's rows and member, CurrentKey becomes "B", and Title is unchanged.
			this.CurrentMember = new HierarchyMember(MemberType.Member) { Key = key };
		}
		/// <summary>
		/// Each returned row takes this list as owner so it can read the style and image directory
		/// when drawn; a null result from a handler throws in the foreach.
		/// </summary>
		private void FillMembers(List<HierarchyMember> list)
		{
			foreach (HierarchyMember member in list)
			{
				member.Owner = this;
				Members.Add(member);
			}
		}
		public void Drillup()
		{
			// With no history, at the top level, nothing changes.
			if (_history.Count == 0)
				return;

			HierarchyStep previous = _history.Pop();

			// Copies the saved rows into the current list object instead of swapping lists and
			// gives each row this owner again. Title and current member come back from the step,
			// while search mode is left as it is.
			Members.Clear();
			previous.Members.ForEach(delegate(HierarchyMember member)
			{
				member.Owner = this;
				Members.Add(member);
			});

			this.Title = previous.Title;
			this.CurrentMember = previous.CurrentMember;
		}
		/// <summary>
		/// Home is a drilldown to a null key: it asks the query handler for the top rows and still
		/// records the level it leaves.
		/// </summary>
		public void GoHome()
		{
			Drilldown(null, false);
		}
		/// <summary>
		/// Passes the raw parameters to the edit handler and does nothing when there is none; edit
		/// mode and rows are left unchanged.
		/// </summary>
		public void CommitEdit(string parameters)
		{
			if (EditHandler != null)
				EditHandler(parameters);
		}
		/// <summary>
		/// The search handler's result takes the place of the rows, in search mode until the next drilldown.
		/// </summary>
		public void DoSearch(string criteria)
		{
			// Criteria and search mode are recorded even without a search handler, and in that
			// case the current rows stay.
			_lastCriteria = criteria;
			_searchMode = true;
			if (SearchHandler != null)
			{
				Members.Clear();
				FillMembers(SearchHandler(criteria));
			}
		}
		/// <summary>
		/// Resolves the file against ImageDir, so "/images/" and "edit.gif" give
		/// "/images/edit.gif"; with no directory the bare file name is used.
		/// </summary>
		internal string MapImage(string filename)
		{
			return !string.IsNullOrEmpty(ImageDir) ? VirtualPathUtility.Combine(ImageDir, filename) : filename;
		}
		/// <summary>
		/// Same rule as MapImage, applied to ScriptDir.
		/// </summary>
		internal string MapScript(string filename)
		{
			return !string.IsNullOrEmpty(ScriptDir) ? VirtualPathUtility.Combine(ScriptDir, filename) : filename;
		}
		public void Render(HtmlTextWriter o)
		{
			// With no writer, the content is rendered now and stored as text in the session for a
			// later call with a writer to emit.
			if (o == null)
			{
				System.Web.HttpContext ctx = System.Web.HttpContext.Current;
				ctx.Session["CurrentHierarchyList"] = RenderContent();
				return;
			}

			// Reads the text stored by the writerless call; when nothing was stored, the div is
			// written empty.
			string innerText = HttpContext.Current.Session["CurrentHierarchyList"] as string;
			o.WriteBeginTag("script");
			o.WriteAttribute("language", "javascript");
			o.WriteAttribute("src", MapScript("hierarchy.js") + "?v=1.2");
			o.Write(HtmlTextWriter.TagRightChar);
			o.WriteLine();
			o.WriteEndTag("script");
			o.WriteLine();
			o.WriteBeginTag("div");
			o.WriteAttribute("id", "Hierarchy");
			o.Write(HtmlTextWriter.TagRightChar);
			o.WriteLine();
			o.Write(innerText);
			o.WriteEndTag("div");
			o.WriteLine();

			// The client variables are written again here, after the stored content.
			o.WriteFullBeginTag("script");

			// 获取当前树结构
			RenderScript(o, string.Format("$.Hierarchy.Current = {0};", HttpUtility.JavaScriptStringEncode(CurrentKey, true)));

			// 获取会话中查询类型
			RenderScript(o, string.Format("$.Hierarchy.SearchMode = {0};", SearchMode ? "true" : "false"));

			// 获取会话中是否最终生成
			RenderScript(o, string.Format("$.Hierarchy.EditMode = {0};", EditMode ? "true" : "false"));

			// 是否可编辑
			RenderScript(o, string.Format("$.Hierarchy.EditHandler = {0};", (_editHandler != null) ? "true" : "false"));

			// 获取存储的查询条件
			RenderScript(o, string.Format("$.Hierarchy.LastCriteria = '{0}';", HttpUtility.JavaScriptStringEncode(_lastCriteria)));

			o.WriteEndTag("script");
		}
		/// <summary>
		/// 渲染树头部，包含标题和按钮
		/// </summary>
		/// <param name="o"></param>
		private void RenderHeader(HtmlTextWriter o)
		{
			// The header row holds the title and a search link on the left, and on the right the
			// edit or commit icon, the edit-state text, the back icon and an optional home icon.
			o.WriteBeginTag("table");
			o.WriteAttribute("id", "Header");
			o.WriteAttribute("class", Style.TitleCssClass);
			o.Write(HtmlTextWriter.TagRightChar);
			o.WriteBeginTag("tr");
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteBeginTag("td");
			o.WriteAttribute("class", "Header");
			o.WriteAttribute("nowrap", null);
			o.Write(HtmlTextWriter.TagRightChar);
			o.Write(Title);
			o.Write(" - [<a href=\"#\" onclick=\"$.Hierarchy.Search(); \">查询</a>]");
			o.WriteEndTag("td");
			o.WriteLine();

			o.WriteBeginTag("td");
			o.WriteAttribute("style", "text-align: right; margin: 0px");
			o.Write(HtmlTextWriter.TagRightChar);

			// The edit and commit icons need a Member-type current member, no search mode and a
			// commit icon. In edit mode the commit icon shows; otherwise the edit icon shows only
			// when an edit handler exists.
			if (CurrentMember.Type == MemberType.Member)
			{
				if (!this.SearchMode && !string.IsNullOrEmpty(_commitButtonIcon))
				{
					if (_editMode)
					{
						o.WriteBeginTag("img");
						o.WriteAttribute("src", MapImage(_commitButtonIcon));
						o.WriteAttribute("title", _commitButtonText);
						o.WriteAttribute("hspace", "3");
						o.WriteAttribute("onclick", "$.Hierarchy.Commit()");
						o.Write(HtmlTextWriter.SelfClosingTagEnd);
					}
					else if (_editHandler != null)
					{
						o.WriteBeginTag("img");
						o.WriteAttribute("src", MapImage("edit.gif"));
						o.WriteAttribute("title", _editText);
						o.WriteAttribute("hspace", "3");
						o.WriteAttribute("onclick", "$.Hierarchy.Edit()");
						o.Write(HtmlTextWriter.SelfClosingTagEnd);
					}
				}
			}

			// The edit-state markup is written as it stands, without encoding.
			if (_editMode)
			{
				o.Write(_editStateSelected);
			}
			else
			{
				o.Write(_editStateNormal);
			}

			// The back icon is always drawn, even when the history is empty.
			o.WriteLine(string.Format("<img src=\"{0}\" title=\"{1}\" hspace=\"3\" onclick=\"$.Hierarchy.Drillup()\">"
									, MapImage("navback.gif"), _backText));

			// The home icon takes its image from HomeIcon and its tooltip from the list title.
			if (_enableHomeButton)
			{
				o.WriteLine(string.Format("<img src=\"{0}\" title=\"{1}\" onclick=\"$.Hierarchy.Drillto()\">",
										  MapImage(_homeIcon), Title));
			}

			o.WriteEndTag("td");

			o.WriteEndTag("tr");

			o.WriteEndTag("table");
			o.WriteLine();
		}
		private void RenderSearchBox(HtmlTextWriter o)
		{
			// The search panel starts hidden and holds the last criteria in its text box, next to
			// an empty SearchResult div.
			o.WriteBeginTag("div");
			o.WriteAttribute("id", "Search");
			o.WriteAttribute("class", "SearchInfo");
			o.WriteAttribute("style", "display:none");
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteBeginTag("table");
			o.WriteAttribute("style", "width:100%");
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteBeginTag("tr");
			o.WriteAttribute("style", "background-color:" + ColorTranslator.ToHtml(this.Style.Background));
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteBeginTag("td");
			o.WriteAttribute("style", "height:30px");
			o.WriteAttribute("align", "center");
			o.Write(HtmlTextWriter.TagRightChar);

			// The previous-query label appears only when earlier criteria exist.
			if (!string.IsNullOrEmpty(_lastCriteria))
			{
				o.WriteBeginTag("div");
				o.WriteAttribute("style", "float:left;width:20%;font-size:12px;text-align:right");
				o.Write(HtmlTextWriter.TagRightChar);
				o.Write("现上一次查询内容：");
				o.WriteEndTag("div");
			}

			o.WriteBeginTag("div");
			o.WriteAttribute("style", "float:left;width:60%;font-size:12px");
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteBeginTag("input");
			o.WriteAttribute("value", _lastCriteria);
			o.WriteAttribute("style", "font-size:12px;width:130px");
			o.WriteAttribute("id", "SearchText");
			o.WriteAttribute("textMode", "SingleLine");
			o.WriteAttribute("type", "text");
			o.Write(HtmlTextWriter.SelfClosingTagEnd); o.WriteLine();

			o.WriteBeginTag("input");
			o.WriteAttribute("type", "button");
			o.WriteAttribute("onclick", "$.Hierarchy.DoSearch()");
			o.WriteAttribute("style", "width: 40px; font-size: 12px");
			o.WriteAttribute("value", "查询");
			o.Write(HtmlTextWriter.SelfClosingTagEnd); o.WriteLine();

			o.WriteBeginTag("input");
			o.WriteAttribute("type", "button");
			o.WriteAttribute("onclick", "$.Hierarchy.Cancel()");
			o.WriteAttribute("style", "width: 40px; font-size: 12px");
			o.WriteAttribute("value", _cancelText);
			o.Write(HtmlTextWriter.SelfClosingTagEnd); o.WriteLine();

			o.WriteEndTag("div");

			o.WriteBeginTag("div");
			o.WriteAttribute("id", "SearchResult");
			o.WriteAttribute("class", "SearchResult");
			o.Write(HtmlTextWriter.TagRightChar);
			o.WriteEndTag("div");

			o.WriteEndTag("td");
			o.WriteEndTag("tr");

			o.WriteEndTag("table");
			o.WriteEndTag("div");

			o.WriteLine();
		}
		/// <summary>
		/// Each row gets its own table row; the edit form is used only when edit mode is on, the
		/// list has an edit handler and the row is Editable.
		/// </summary>
		private void RenderMembers(HtmlTextWriter o)
		{
			o.WriteBeginTag("table");
			o.WriteAttribute("style", "width:100%; background-color: rgba(0,0,0, 0.0);");
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteLine();
			foreach (HierarchyMember member in Members)
			{
				o.WriteBeginTag("tr");
				o.Write(HtmlTextWriter.TagRightChar);

				if (_editMode && Editable && member.Editable)
				{
					member.RenderEditable(o);
				}
				else
				{
					member.Render(o);
				}

				o.WriteEndTag("tr");
				o.WriteLine();
			}
			o.WriteEndTag("table");
			o.WriteLine();
		}
		/// <summary>
		/// The footer is a table with one empty cell, styled by FooterCssClass.
		/// </summary>
		private void RenderFooter(HtmlTextWriter o)
		{
			o.WriteBeginTag("table");
			o.WriteAttribute("class", Style.FooterCssClass);
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteBeginTag("tr");
			o.Write(HtmlTextWriter.TagRightChar);
			o.WriteBeginTag("td");
			o.WriteAttribute("align", "left");
			o.Write(HtmlTextWriter.TagRightChar);
			o.WriteEndTag("td");
			o.WriteEndTag("tr");

			o.WriteEndTag("table");
			o.WriteLine();
		}
		/// <summary>
		/// Writes one script statement per line.
		/// </summary>
		private void RenderScript(HtmlTextWriter o, string script)
		{
			o.WriteLine(script);
		}
		/// <summary>
		/// The HTML goes through a StringWriter, and the script element through a separate UTF-16
		/// stream, written without a byte-order mark. That stream is decoded with the same encoding
		/// so the two parts can be joined as strings.
		/// </summary>
		public string RenderContent()
		{
			System.IO.StringWriter sw = new System.IO.StringWriter();
			HtmlTextWriter swo = new HtmlTextWriter(sw);

			// 渲染树头部，包含标题和按钮
			RenderHeader(swo);

			// 搜索框
			RenderSearchBox(swo);

			// 开始渲染树主体
			swo.WriteBeginTag("div");
			swo.WriteAttribute("class", Style.BodyCssClass);
			swo.Write(HtmlTextWriter.TagRightChar);

			RenderMembers(swo);

			swo.WriteEndTag("div");
			swo.WriteLine();
			// 渲染树主体 结束

			// 渲染尾部
			RenderFooter(swo);

			MemoryStream ms = new MemoryStream();
			StreamWriter streamWriter = new StreamWriter(ms, new UnicodeEncoding(false, false));
			HtmlTextWriter scriptWriter = new HtmlTextWriter(streamWriter);

			// 添加JS变量
			scriptWriter.WriteFullBeginTag("script");
			// CurrentKey is escaped and wrapped in double quotes, so a null key is written as an
			// empty string literal. LastCriteria is escaped without quotes and placed inside
			// single quotes.
			RenderScript(scriptWriter, string.Format("$.Hierarchy.Current = {0};", HttpUtility.JavaScriptStringEncode(CurrentKey, true)));
			RenderScript(scriptWriter, string.Format("$.Hierarchy.SearchMode = {0};", SearchMode ? "true" : "false"));
			RenderScript(scriptWriter, string.Format("$.Hierarchy.EditMode = {0};", EditMode ? "true" : "false"));
			RenderScript(scriptWriter, string.Format("$.Hierarchy.EditHandler = {0};", (_editHandler != null) ? "true" : "false"));
			RenderScript(scriptWriter, string.Format("$.Hierarchy.LastCriteria = '{0}';", HttpUtility.JavaScriptStringEncode(_lastCriteria)));
			scriptWriter.WriteEndTag("script");
			// Flush moves the writer's buffered text into the memory stream; without it, ToArray
			// could miss part of the script.
			scriptWriter.Flush();

			// The header, search box, body and footer come first, followed by the script element.
			return sw.ToString() + Encoding.Unicode.GetString(ms.ToArray());
		}
		#endregion
	}
}
