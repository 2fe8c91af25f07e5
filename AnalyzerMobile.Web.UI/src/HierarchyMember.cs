/*
 * Describes one row of a drill-down list and writes it as an HTML table cell. A row is either a
 * member, drawn as a link followed by an icon, or a separator, drawn as a horizontal rule. The
 * owning list supplies the colors, the edit mode and the image paths, so Owner must be set before
 * any render method runs. A member's click either calls the client drilldown function with its key
 * or follows its redirect URL and client script. RenderEditable draws the same link in the
 * member's own color and leaves out the icon.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;

namespace AnalyzerMobile.Web.UI
{
	/// <summary>
	/// Represents a accessable member.
	/// </summary>
	public class HierarchyMember
	{
		#region Constructors
		/// <summary>
		/// Sets only the type and leaves key, caption and click action at their defaults.
		/// </summary>
		public HierarchyMember(MemberType type)
		{
			this.Type = type;
		}
		/// <summary>
		/// Defaults the click to Drilldown, so a click sends this member's key to the client
		/// drilldown function.
		/// </summary>
		public HierarchyMember(string key, string caption)
		{
			this.Key = key;
			this.Caption = caption;
			this.ClickAction = MemberClickAction.Drilldown;
		}
		public HierarchyMember(string key, string caption, MemberClickAction clickAction)
			: this(key, caption, null, clickAction)
		{
		}
		public HierarchyMember(string key, string caption, string icon, MemberClickAction clickAction)
		{
			this.Key = key;
			this.Caption = caption;
			this.Icon = icon;
			this.ClickAction = clickAction;
		}
		#endregion
		#region Properties
		public MemberType Type { get; set; }
		public string Key { get; set; }
		/// <summary>
		/// The name a member list finds the member by: its key.
		/// </summary>
		public string HierarchyAlias { get { return Key; } }
		public string Caption { get; set; }
		public bool Editable { get; set; }
		public bool IsLeaf { get; set; }
		public string Icon { get; set; }
		public Color BackgroundColor { get; set; }
		public MemberClickAction ClickAction { get; set; }
		public string RedirectUrl { get; set; }
		public string ClientScript { get; set; }
		public InternalHierarchyList Owner { get; set; }
		#endregion
		#region Methods
		public void Render(HtmlTextWriter o)
		{
			// Any type other than Member renders as a separator.
			if (Type == MemberType.Member)
				RenderMember(o);
			else
				RenderSeperator(o);
		}
		private void RenderMember(HtmlTextWriter o)
		{
			o.WriteBeginTag("td");
			// The class follows the owner's edit mode, so Owner must not be null when this runs.
			o.WriteAttribute("class", this.Owner.EditMode ? "Editable" : string.Empty);
			o.WriteAttribute("align", "left");
			// ColorTranslator.ToHtml writes named colors by name and others as hex, so an ARGB of
			// 255,0,0 gives "#FF0000", and an unset style color gives an empty value.
			o.WriteAttribute("bgcolor", ColorTranslator.ToHtml(this.Owner.Style.Member));
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteBeginTag("a");
			// A redirect is used only for a non-drilldown member that has a URL, and the true flag
			// HTML-encodes it; every other case gets "#", so the onclick decides what happens.
			if (ClickAction != MemberClickAction.Drilldown && !string.IsNullOrEmpty(RedirectUrl))
				o.WriteAttribute("href", RedirectUrl, true);
			else
				o.WriteAttribute("href", "#");
			// The key is escaped for a JavaScript string and then HTML-encoded as an attribute, so
			// a quote in the key stays inside the single-quoted argument.
			if (ClickAction == MemberClickAction.Drilldown)
				o.WriteAttribute("onclick", string.Format("$.Hierarchy.Drilldown('{0}')", HttpUtility.JavaScriptStringEncode(Key)), true);
			else if (!string.IsNullOrEmpty(ClientScript))
				o.WriteAttribute("onclick", ClientScript, true);
			o.WriteAttribute("style", "width:90%");
			o.Write(HtmlTextWriter.TagRightChar);

			// The caption is HTML-encoded, so any markup in it shows as text.
			o.Write(HttpUtility.HtmlEncode(Caption));

			o.WriteEndTag("a");
			o.WriteBeginTag("img");
			o.WriteAttribute("style", "width:20px;height:100%;horizontalalign:right");
			o.WriteAttribute("hspace", "3");
			// Leaves get the leaf image and other members the arrow image, both resolved against
			// the owner's image directory.
			o.WriteAttribute("src", Owner.MapImage(IsLeaf ? "leaf_value.gif" : "navout_value.gif"));
			o.WriteAttribute("border", "0");
			o.Write(HtmlTextWriter.SelfClosingTagEnd);

			o.WriteEndTag("td");
			o.WriteLine();
		}
		/// <summary>
		/// A separator is a centered rule on the owner's background color and has no link or click.
		/// </summary>
		private void RenderSeperator(HtmlTextWriter o)
		{
			o.WriteBeginTag("td");
			o.WriteAttribute("align", "center");
			o.WriteAttribute("bgcolor", ColorTranslator.ToHtml(this.Owner.Style.Background));
			o.Write(HtmlTextWriter.TagRightChar);
			o.WriteBeginTag("hr");
			o.Write(HtmlTextWriter.SelfClosingTagEnd);
			o.WriteEndTag("td");
			o.WriteLine();
		}
		/// <summary>
		/// This is the edit-mode form of a member. It keeps the same href and onclick rules as
		/// RenderMember, but it writes no class, lets the link fill the cell and draws no icon.
		/// </summary>
		public void RenderEditable(HtmlTextWriter o)
		{
			o.WriteBeginTag("td");
			o.WriteAttribute("align", "left");
			o.WriteAttribute("bgcolor", ColorTranslator.ToHtml(this.Owner.Style.Member));
			o.Write(HtmlTextWriter.TagRightChar);

			o.WriteBeginTag("a");
			if (ClickAction != MemberClickAction.Drilldown && !string.IsNullOrEmpty(RedirectUrl))
				o.WriteAttribute("href", RedirectUrl, true);
			else
				o.WriteAttribute("href", "#");
			if (ClickAction == MemberClickAction.Drilldown)
				o.WriteAttribute("onclick", string.Format("$.Hierarchy.Drilldown('{0}')", HttpUtility.JavaScriptStringEncode(Key)), true);
			else if (!string.IsNullOrEmpty(ClientScript))
				o.WriteAttribute("onclick", ClientScript, true);
			o.WriteAttribute("style", "width:100%");
			o.Write(HtmlTextWriter.TagRightChar);

			// Only the caption is encoded. The color comes from this member's BackgroundColor, so
			// Color.Empty gives an empty color attribute.
			o.Write(string.Format("<font color=\"{0}\" >{1}</font> ",
				ColorTranslator.ToHtml(this.BackgroundColor),
				HttpUtility.HtmlEncode(Caption)));

			o.WriteEndTag("a");

			o.WriteEndTag("td");
			o.WriteLine();
		}
		#endregion
	}
}
