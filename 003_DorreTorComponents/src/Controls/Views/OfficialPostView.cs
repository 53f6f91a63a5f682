/*
 * Shows one post chosen by "postid", with a header line for source, date and view count, and a
 * footer link to its comments. Edit and delete links are added only for forum administrators or
 * the post's author, each also gated by its own permission flag. The comment form and its heading
 * are hidden when the post is locked or replies are not permitted. When the page's "Container"
 * holds a "MapPathRegion", the post subject is appended to that region's breadcrumb.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using PelraNex.Controls;
using PelraNex.Configuration;
using PelraNex.Controls.MasterPages;
using Content = PelraNex.Controls.Content;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;
using PelraNex;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for OfficialPostView.
	/// </summary>
	public class OfficialPostView : BaseTemplateControl
	{
		/// <summary>
		/// Read when the control is constructed, so it holds the context of the request that built
		/// the control.
		/// </summary>
		private PelraNex.ContextData context=ContextData.Current;
		private PostData replyForm ;
		private Literal comment;
		private PostText postText;
		private PelraNex.Security.User user;
		private Post post;

		protected override void AttachChildControls()
		{
			user=context.User;
				int  postid=context.GetIntFromQueryString("postid",-1);
			
				post=Posts.GetPost(postid,true);
				
				replyForm=(PostData) this.FindControl("RPost");
				comment=(Literal) this.FindControl("comment");
				postText=(PostText)this.FindControl("postText");
				comment.Text="<HR width=\"100%\" SIZE=\"1\">";
				// The subject is HTML-encoded here, in the page title and in the breadcrumb,
				// because it is inserted into markup.
				comment.Text+="<B>发表关于\""+HttpUtility.HtmlEncode(post.Subject)+"\"的评论<B>";
				comment.Text+="<HR width=\"100%\" SIZE=\"1\">";
				postText.Title=HttpUtility.HtmlEncode(post.Subject);
				postText.Text=post.Body;
				// This opening font tag and the closing one added after the view count wrap the
				// header entries; both have empty URLs.
				postText.HeaderNavigates.Add("<font face=\"宋体\">","");
				postText.HeaderNavigates.Add("来源:"+HttpUtility.HtmlEncode(post.Author),"");
				postText.HeaderNavigates.Add("&nbsp;日期:"+post.PostDate,"");
				postText.HeaderNavigates.Add("&nbsp;点击:"+post.TotalViews.ToString(),"");
				postText.HeaderNavigates.Add("</font>","");
				ForumPermission p=post.Forum.ResolvePermission(context.User);
				if (!p.View) 
					ForumPermission.RedirectOrExcpetion();
				
				// Example: an author whose permission has Edit but not Delete gets only the edit
				// link.
				if (p.Administer || context.User.UserId==post.User.UserId)
				{
					if (p.Edit)
						postText.HeaderNavigates.Add("<img src=\""+PelraNex.Globals.UrlBase+"/"+Settings.Theme+ "images/edit.gif\" border=0 width=\"16\" height=\"16\" hspace=\"1\" align=\"absmiddle\"/>编辑",PelraNex.Globals.UrlBase+"/admin/forums/PostAdmin.aspx?postid="+post.PostId.ToString());
					if (p.Delete)
						postText.HeaderNavigates.Add("<img src=\""+PelraNex.Globals.UrlBase+"/"+Settings.Theme+ "images/del.gif\" border=0 width=\"16\" height=\"16\" hspace=\"1\" align=\"absmiddle\"/>删除",PelraNex.Globals.UrlBase+"/forum/deletepost.aspx?postid="+post.PostId.ToString());
				}
				postText.FooterNavigates.Add("查看评论>>",PelraNex.Globals.UrlBase+"/showcomment.aspx?postid="+post.PostId.ToString());
				// Hides both the form and its heading; the form's mode is still set below.
				if (post.IsLocked || !p.Reply)
				{
					replyForm.Visible=false;
					comment.Visible=false;		
				}
				replyForm.Mode=PostMode.ReplyToPost;
				Context.Items.Add("pagetitle",HttpUtility.HtmlEncode(post.Subject));
			ContentContainer con=(ContentContainer)this.Page.FindControl("Container");
			Content mapPathRegion=null;
			// Takes the first content item whose ID is "MapPathRegion"; if none matches, the
			// breadcrumb is left unchanged.
			foreach(Content cc in con.Items)
			{
				if (cc.ID=="MapPathRegion")
				{
					mapPathRegion=cc;
					break;
				}
			}
			if (mapPathRegion!=null)
			{
				MapPath m=(MapPath)mapPathRegion.FindControl("mapPath");
				m.Nodes.Add(HttpUtility.HtmlEncode(post.Subject),"");
				
			}
		}
	}
}
