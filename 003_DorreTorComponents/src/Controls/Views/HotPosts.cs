/*
 * Renders a titled list of hot topics. Render sets the header text from ForumType and builds a
 * SimpleList whose link entries also depend on ForumType. It fetches rows by ForumId when one is
 * set, or by ForumType otherwise, then adds the list to ListItems before the base container
 * renders.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex;
using DorreTor.Components.Controls;
using PelraNex.Controls;
using PelraNex.Render;
using PelraNex.Controls.Template;
namespace DorreTor.Components.Controls.Views
{
	public class HotPosts : TemplateContainer 
	{
		public string ListCss
		{
			get{
				// Settings live in ViewState so they survive postbacks. An unset ListCss reads as
				// empty, and Render then leaves the list's own CSS class alone.
				object o	= ViewState["ListCss"];
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				this.ViewState["ListCss"]	= value;
			}
		}
		public int ForumId
		{
			get{
				object o	= this.ViewState["ForumId"];
				// -1 is the unset value; Render takes it as the cue to fetch hot topics by
				// ForumType instead of by forum.
				return o == null ? -1 : (int)o;
			}
			set
			{
				this.ViewState["ForumId"]	= value;
			}
		}
		
		public int ForumType
		{
			get{
				object o	= this.ViewState["ForumType"];
				return o == null ? 0 : (int)o;
			}
			set
			{
				this.ViewState["ForumType"]	= value;
			}
		}
		
		
		protected override void Render(HtmlTextWriter writer)
		{
			if(ForumType == 0)
				this.Header.Text = "论坛热帖";
			else
				this.Header.Text = "热点新闻";
			SimpleList	hotPosts = new SimpleList();
			if(ListCss != string.Empty)
				hotPosts.CssClass = ListCss;
			// Entries with an empty URL are plain markup around the bracketed forum link.
			// ForumType 0 points the forum and post links at the forum pages, and any other type
			// points them at the list and official post pages.
			hotPosts.Navigates.Add("<FONT face=\"宋体\">[","");
			if(ForumType==0)
				hotPosts.Navigates.Add("{4}",	Globals.UrlBase + "/forum/showforum.aspx?forumid={1}");
				else
				hotPosts.Navigates.Add("{4}",	Globals.UrlBase + "/showlist.aspx?forumid={1}");
				
			hotPosts.Navigates.Add("]</FONT>","");
			
			if(ForumType==0)
				hotPosts.Navigates.Add("{3}",	Globals.UrlBase + "/forum/showpost.aspx?postid={2}");
			else
				hotPosts.Navigates.Add("{3}",	Globals.UrlBase + "/ShowOfficialPost.aspx?postid={2}");

			if(ForumType==0)
				hotPosts.Navigates.Add("{0}",	"");
			
			if(ForumId == -1)
				hotPosts.DataSource	= Topics.GetHotTopics ((DorreTor.Components.ForumType)this.ForumType,hotPosts.PageSize);
			else
				hotPosts.DataSource	= Topics.GetHotTopics (ForumId,hotPosts.PageSize);
			hotPosts.PageSize	= 10; 
			hotPosts.MaxLenght	= 35;
			this.ListItems.Add (hotPosts);
			base.Render (writer);
		}
	}
}
