/*
 * Deletes the post named by the postid query value while the control is being constructed, after a
 * permission check, and then redirects. With no post loaded it goes to the forum home; otherwise
 * it goes to the forum or list page, chosen by the post's forum type.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PelraNex;

namespace DorreTor.Components.Controls.Views
{
	public class DeletePost : System.Web.UI.WebControls.WebControl
	{
		private PelraNex.Security.User user;

		private Post post;

		private PelraNex.ContextData context = PelraNex.ContextData.Current;
		
		public DeletePost()
		{
			//得到登录的用户信息
			user = context.User;
			
			//得到被删除的post
			int id;
			// Ids of zero or below, including the -1 default for a missing value, skip deletion
			// and leave post null.
			if ((id = context.GetIntFromQueryString("postid", -1)) > 0)
			{
				post = Posts.GetPost(id);

				//检查权限
				Permissions.AccessCheck(post.Forum, Permission.Delete, user, post);
				
				//删除post
				Posts.DeletePost(id);
			}

			//界面跳转；没有要删除的post时回到论坛首页
			if(post == null)
				this.Context.Response.Redirect(PelraNex.Globals.UrlBase + "/forum/default.aspx");
			else if(post.Forum.ForumType == ForumType.Forum)
				this.Context.Response.Redirect(PelraNex.Globals.UrlBase + "/forum/showforum.aspx?forumid=" + post.ForumId.ToString());
			else
				this.Context.Response.Redirect(PelraNex.Globals.UrlBase + "/showlist.aspx?forumid=" + post.ForumId.ToString());
		}
	}
}
