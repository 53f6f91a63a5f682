/*
 * Drives one post form in three modes: new post, reply, or edit. The constructor picks the mode
 * from the query string and loads the target post. AttachChildControls then binds the template's
 * fields and button, adds breadcrumb nodes and a page title, and calls Display to check
 * permissions and prefill the form. On click, cmdEidt_Click builds or reuses a Post, AddPost fills
 * the fields for the mode and saves it, and the user is redirected.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PelraNex;
using PelraNex.Controls;
using DorreTor.Components;
using PelraNex.Security;

namespace DorreTor.Components.Controls.Views
{
	public class PostData : PelraNex.Controls.Template.BaseTemplateControl
	{
		private System.Web.UI.WebControls.TextBox PostSubject;
		private PelraNex.Controls.InnerTextBox PostBody;
		private System.Web.UI.WebControls.Button cmdEidt;
		private MapPathbar mapPath;
		private CheckBox IsLock;
		private PelraNex.Security.User user;
		private Post post;
		private Forum forum;
		private PelraNex.ContextData context = PelraNex.ContextData.Current;

		public PostData() : base()
		{
			user = context.User;

			// The checks run in order and the last match wins: postid=5 gives ReplyToPost,
			// postid=5&forumid=2 gives NewPost, and neither leaves EditPost with no post loaded.
			Mode = PostMode.EditPost;
			int postid;
			if ((postid = context.GetIntFromQueryString("postid", -1)) > 0)
			{
				post = Posts.GetPost(postid);
				Mode = PostMode.ReplyToPost;
			}
			if (context.GetIntFromQueryString("forumid", -1) > 0)
			{
				Mode = PostMode.NewPost;
			}
		}
		protected override void AttachChildControls()
		{
			PostSubject = this.FindControl("PostSubject") as TextBox;
			PostBody = this.FindControl("PostBody") as InnerTextBox;
			IsLock = this.FindControl("IsLock") as CheckBox;
			cmdEidt = this.FindControl("cmdEidt") as Button;
			cmdEidt.Click += new EventHandler ( cmdEidt_Click );

			// RegionWidth and RegionHeight read as -1 when unset, so the template's own sizes are
			// kept.
			if (RegionWidth.Value > 0) 
			{
				PostSubject.Width = this.RegionWidth;
				PostBody.Width = this.RegionWidth;
			}
			if (RegionHeight.Value > 0)
				PostBody.Height = this.RegionHeight;

			mapPath = this.Parent.Parent.FindControl("mapPath") as MapPath;
			string pagetitle = "发表";
			if ( mapPath != null )
			{
				if (Mode == PostMode.NewPost)
				{
					forum = Forums.GetForum(context.GetIntFromQueryString("forumid", -1));
					mapPath.Nodes.Add ( pagetitle="发表新文章", "" );
				}
				else
				{
					// The breadcrumb links back to the post's parent, and forum is resolved here
					// so Display can reuse it.
					forum = Forums.GetForum(post.ForumId);
					mapPath.Nodes.Add (HttpUtility.HtmlEncode(post.Subject), PelraNex.Globals.UrlBase + "/forum/showpost.aspx?postid=" + post.ParentId);
					if (Mode == PostMode.ReplyToPost)
						mapPath.Nodes.Add ( pagetitle="评论", "" );
					else
						mapPath.Nodes.Add ( pagetitle="编辑文章", "" );
				}
			}
			if ( this.Context.Items[ "pagetitle" ] == null )
				this.Context.Items.Add ( "pagetitle", pagetitle );

			Display();
		}

		private void Display()
		{
			if (Mode == PostMode.ReplyToPost)
			{
				Permissions.AccessCheck(post.Forum, Permission.Reply, context.User, post);
				// A locked post cannot be replied to; Response.End stops the page before the form
				// is filled.
				if ( post.IsLocked )
				{
					context.Context.Response.Redirect("#");
					context.Context.Response.End();
				}
				PostSubject.Text = "Re:" + post.Subject;
			}
			else if (Mode == PostMode.EditPost)
			{
				Permissions.AccessCheck(post.Forum, Permission.Edit, context.User, post);
				PostSubject.Text = post.Subject;
				PostBody.Text = HttpUtility.HtmlDecode(post.Body.Replace("<br>", "\r\n").Replace("&nbsp;", " "));	//存的是InnerText的HTML，还原为输入的文本
				IsLock.Checked = post.IsLocked;
			}
			else if (Mode == PostMode.NewPost)
			{
				post = new Post();
				if (forum == null) forum = Forums.GetForum(context.GetIntFromQueryString("forumid", -1));	//页面没有 mapPath 时
				Permissions.AccessCheck(forum, Permission.Post, context.User, post);
			}

			if ( forum == null ) forum = post.Forum;
			ForumPermission fp = forum.ResolvePermission ( context.User );
			// The lock box shows only for new or edited top-level posts (PostLevel 1), and only
			// when the user has both Administer and Edit on the forum.
			IsLock.Visible = Mode != PostMode.ReplyToPost && fp.Administer && fp.Edit && post.PostLevel == 1;
		}


		private void cmdEidt_Click(object sender, EventArgs e)
		{
			Post postToAdd = new Post();
			// Editing reuses the loaded post so its PostId and other stored fields survive the
			// update; the other modes start from a new Post.
			if (Mode == PostMode.EditPost)
			{
				postToAdd = post;
			}
			
			postToAdd.User = user;
			postToAdd.Subject = PostSubject.Text;
			postToAdd.Body = PostBody.InnerText;
			postToAdd.IsLocked = IsLock.Checked;				//回复的话会被覆盖，编辑帖子则为上一步修改的状态值
			
			postToAdd = AddPost(postToAdd, Mode);
			
			// Response.Redirect with one argument ends the response, so for these forum types the
			// switch below never runs and the user returns to the same page.
			if (postToAdd.Forum.ForumType > ForumType.Information)
			{
			  this.Page.Response.Redirect(this.Page.Request.Url.ToString());
			}
			switch(Mode)
			{
				case PostMode.EditPost:
					this.Page.Response.Redirect(Globals.UrlBase + "/forum/showpost.aspx?postid=" + post.ParentId);
					break;
				case PostMode.NewPost:
					this.Page.Response.Redirect(Globals.UrlBase + "/forum/showforum.aspx?forumid=" + context.GetIntFromQueryString("forumid", -1));
					break;
				case PostMode.ReplyToPost:
					this.Page.Response.Redirect(Globals.UrlBase + "/forum/showpost.aspx?postid=" + post.ParentId);
					break;
			}
		}

		private Post AddPost(Post p, PostMode mode)
		{
			Post result = null;
			
			switch (mode)
			{
				case PostMode.NewPost:
					p.ForumId = context.GetIntFromQueryString("forumid", -1);
					p.PostLevel = 1;		//一定是从发表新文章处添加，所以第一定为1(若离开发表页面也将由于cookie被清除后无法取消)
					p.TotalViews = 0;		//同上
					p.SortOrder = 0;		//!=null
					// The post is approved only when the forum is inactive and site-wide approval
					// is off; if either flag is set, the post waits for approval.
					p.IsApproved = ! (p.Forum.IsActive || SiteSettings.Approve);
					
					result = Posts.AddPost( p );
					break;
					
				case PostMode.ReplyToPost:
					p.ForumId = post.ForumId;
					p.ParentId = post.PostId;				//parentid		= 评论的文章编号
					p.TotalViews = 0;						//value of totalviews column in database of ForumPost(association to post table by postid)
					p.PostLevel = post.PostLevel + 1;		//postlevel		= 评论的文章的level + 1
					p.TopicId = post.TopicId;
					// A topic holding 3 posts gives the reply SortOrder 4, and a reply to a
					// level-1 post gets PostLevel 2.
					p.SortOrder = p.Topic.TotalPosts+1;		//sortorder		= TopicPost表中讨论主题中的文章总数
					p.IsApproved = ! (post.Forum.IsActive || SiteSettings.Approve);
					
					result = Posts.AddPost( p );
					break;
					
				case PostMode.EditPost:
					Posts.UpdatePost( p );
					// When the post was loaded earlier in the same request, GetPost returns the
					// instance cached in the request items, so the result can be the edited object
					// itself.
					result = Posts.GetPost( p.PostId );
					break;
			}
			
			return result;
		}

		public Unit RegionWidth
		{
			get
			{
				object obj = this.ViewState["Width"];
				if (obj != null)
				{
					return (Unit)obj;
				}
				// The int -1 converts implicitly to a -1 pixel Unit, which the Value > 0 checks
				// treat as unset.
				return -1;
			}
			set
			{
				this.ViewState["Width"] = value;
			}
		}
		public Unit RegionHeight
		{
			get
			{
				object obj = this.ViewState["Height"];
				if (obj != null)
				{
					return (Unit)obj;
				}
				return -1;
			}
			set
			{
				this.ViewState["Height"] = value;
			}
		}

		public PostMode Mode
		{
			get
			{
				object obj = this.ViewState["Mode"];
				if (obj != null)
				{
					return (PostMode)obj;
				}
				return PostMode.NewPost;
			}
			set
			{
				this.ViewState["Mode"] = value;
			}
		}
	}
}
