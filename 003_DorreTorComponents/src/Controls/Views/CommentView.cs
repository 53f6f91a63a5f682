/*
 * Renders the comment page for one post. AttachChildControls loads the post named by the PostId
 * query value, checks view access, and fills the template's post text, reply heading and comment
 * list. The reply form and its heading are hidden when the post is locked or the user lacks reply
 * permission. It then appends the post and a comments node to the page's breadcrumb. ShowComment
 * formats each comment row.
 */
using System.Web;
using System.Web.UI;
using System.Data;
using PelraNex;
using PelraNex.Controls;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;
using PelraNex.Controls.MasterPages;
using Content = PelraNex.Controls.Content;

namespace DorreTor.Components.Controls.Views
{
	public class CommentView : BaseTemplateControl
	{
		private TemplateContainer subContainer;
		int PostId;
		ContextData context;
		Post post;
		PostData replyForm=null;
		System.Web.UI.WebControls.Literal comment;
		PostText postText;
		protected override void AttachChildControls()
		{
			context=ContextData.Current;
			PostId=context.GetIntFromQueryString("PostId",-1);
			post=Posts.GetPost(PostId,true);
			Context.Items.Add("pagetitle",HttpUtility.HtmlEncode(post.Subject)+"-评论");
			Permissions.AccessCheck(post.Forum,Permission.View,context.User,post);
			ForumPermission fp=post.Forum.ResolvePermission(context.User);
			replyForm=(PostData)FindControl("RPost");
			comment=(System.Web.UI.WebControls.Literal)FindControl("comment");
			postText=(PostText)FindControl("postText");
			postText.Title=HttpUtility.HtmlEncode(post.Subject);
			postText.Text=post.Body;
			postText.HeaderNavigates.Add(HttpUtility.HtmlEncode(post.Author)+"&nbsp;"+post.PostDate,"");
			comment.Text="<HR width=\"100%\" SIZE=\"1\">";
			comment.Text+="<B>发表关于\""+HttpUtility.HtmlEncode(post.Subject)+"\"的评论<B>";
			comment.Text+="<HR width=\"100%\" SIZE=\"1\">";
			if(post.IsLocked||!fp.Reply)
			{
				replyForm.Visible=false;
				comment.Visible=false;
			}

			DataTable dt=Posts.GetPosts(PostId);
			subContainer=(TemplateContainer)FindControl("subContainer");
			DataTable newDT=dt.Copy();
			// Row 0 is dropped from a copy, so the list starts at the second row and dt itself
			// stays as loaded.
			newDT.Rows[0].Delete();
			subContainer.ListItems[0].DataSource=newDT;
			subContainer.ListItems[0].ListBinding+=new ListBindingHander(ShowComment);
			subContainer.Header.Text="共"+post.Topic.TotalPosts.ToString()+"条评论";
			/////操作mappath
			ContentContainer content=(ContentContainer)this.Page.FindControl("Container");
			Content mc=null;
			foreach(Content c in content.Items)
			{
				if(c.ID=="MapPathRegion")
				{
					mc=c;
					break;
				}
			}
			if(mc!=null)
			{
				MapPath mp=(MapPath)mc.FindControl("mapPath");
				mp.Nodes.Add(HttpUtility.HtmlEncode(post.Subject),Globals.UrlBase+"/ShowOfficialPost.aspx?postid="+post.PostId.ToString());
				mp.Nodes.Add("评论","");
			}
		}

		/// <summary>
		/// The list HTML-encodes the values it formats, but a comment's body is stored as HTML
		/// (InnerText), so each row is written whole into the row's tag: author, date and subject
		/// encoded, then the body as it is.
		/// </summary>
		private bool ShowComment(object sender,ListBindingEventArgs e)
		{
			object[] row=(object[])e.Data;
			((ListView)sender).RowTag=HttpUtility.HtmlEncode(row[9]+" "+row[10]+" "+row[7]+"：")+row[8];
			return true;
		}
	}
}
