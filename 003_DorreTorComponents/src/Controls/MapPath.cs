/*
 * Builds a breadcrumb trail from the forumid, parent and postid query values. OnInit resolves the
 * starting forum, walks its ParentId chain up to the top, and adds the nodes to Nodes starting
 * from the root. TopNode, kept in view state, picks which set of page URLs the links use.
 */
using System;
using PelraNex;
using System.Collections.Specialized;
using PelraNex.Configuration;
using PelraNex.Controls;
using Meta.Common;
	 
namespace DorreTor.Components.Controls
{
	public class MapPath:PelraNex.Controls.MapPathbar
	{
		public MapPath()
		{

			BorderColor = System.Drawing.Color.Sienna;
			BorderStyle = System.Web.UI.WebControls.BorderStyle.Dotted;
			BorderWidth = 1;
			Text = "&nbsp你现在的位置:&nbsp";
			CssClass = "default";
		}

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit (e);
			ContextData context=ContextData.Current;
			int forumId=context.GetIntFromQueryString("forumid",-1);
			int parentId=context.GetIntFromQueryString("parent",-1);
			int postId=context.GetIntFromQueryString("postid",-1);
			if(forumId==-1&&postId>-1)
				forumId=Posts.GetPost(postId).ForumId;
			// Both ids default to -1, so the sum is -2 when neither is given and no trail is
			// built. For example, forumId 5 with no parent gives 4, which passes.
			if(forumId+parentId>-1)
			{
				Forum forum=forumId>-1?Forums.GetForum(forumId):Forums.GetForum(parentId);
				Nodes.Clear();
				if(this.TopNode==0)
					Nodes.Add("首页",Globals.UrlBase+"/default.aspx");
				else
					Nodes.Add("论坛",Globals.UrlBase+"/forum/default.aspx");
				NameValueCollection nvc=new NameValueCollection();
				if(postId>-1)
				{
					if(this.TopNode==0)//判断是否在首页调用
						nvc.Add(forum.Name,Globals.UrlBase+"/showlist.aspx?forumid="+forum.ForumId);
					else
						nvc.Add(forum.Name,Globals.UrlBase+"/forum/showforum.aspx?forumid="+forum.ForumId);
				}
			    else
					nvc.Add(forum.Name,"");
				while(forum.ParentId>-1)
				{
					forum=Forums.GetForum(forum.ParentId);
					if(this.TopNode==0)
						nvc.Add(forum.Name,Globals.UrlBase+"/showgrouplist.aspx?parent="+forum.ForumId);
					else
						nvc.Add(forum.Name,Globals.UrlBase+"/forum/default.aspx?parent="+forum.ForumId);
				}
				// nvc was filled starting from the leaf forum, so it is read backwards. For
				// example, forum 7 under group 3 gives nvc [7, 3] and the nodes root, 3, 7.
				for(int i=nvc.Keys.Count-1;i>-1;i--)
					Nodes.Add(nvc.Keys[i],nvc[nvc.Keys[i]]);
			}
		}

		public int TopNode
		{
			get
			{
				object obj=ViewState["TopNode"];
				return obj==null?0:(int) obj;
			}
			set
			{
				ViewState["TopNode"]=value;
			}
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			writer.Write("<br>");
			base.Render (writer);
			writer.Write("<br>");
		}
	}
}
