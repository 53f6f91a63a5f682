/*
 * Shows one level of the forum tree, chosen by the parent query value. It lists a grid of
 * sub-groups and a grid of forums under that parent, or under the top level when parent is absent.
 * AttachChildControls sets the page title and a breadcrumb built by walking up ParentId. OnInit
 * binds both grids, whose columns are rebuilt on each bind.
 */
using System.Web.UI.WebControls;
using System;
using System.Data;
using System.Collections.Specialized;
using PelraNex;
using PelraNex.Controls;
using PelraNex.Configuration;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;
using System.ComponentModel;
using Meta.Common;
using System.Web.UI;
using System.Data.SqlClient;

namespace DorreTor.Components.Controls.Views
{
	public class ForumGroup : BaseTemplateControl
	{
		/// <summary>
		/// -1 means no parent was given, so the top level is listed.
		/// </summary>
		int parent=-1;
		private GridView ForumGrid;
		private GridView GroupGrid;
		private MapPath mappath;
		protected override void AttachChildControls()
		{
			parent=ContextData.Current.GetIntFromQueryString("parent",-1);
			ForumGrid=this.FindControl("ForumGrid") as GridView;
			GroupGrid=this.FindControl("GroupGrid") as GridView;
			this.mappath=this.FindControl("mappath") as MapPath;
			mappath.Nodes.Clear();
			mappath.Nodes.Add("论坛","default.aspx");
			if(parent>-1)
			{
				Forum forum=Forums.GetForum(parent);
				Context.Items.Add("pagetitle",forum.Name);
				// Filled from the parent forum upward, then added in reverse so the trail runs
				// from the top down. For example, parent 5 under 2 gives nvc [5, 2] and the nodes
				// forum, 2, 5.
				NameValueCollection nvc=new NameValueCollection();
				nvc.Add(forum.Name,"default.aspx?parent="+forum.ForumId);
				while(forum.ParentId>-1)
				{
					forum=Forums.GetForum(forum.ParentId);
					nvc.Add(forum.Name,"default.aspx?parent="+forum.ForumId);
				}
				for(int i=nvc.Keys.Count-1;i>-1;i--)
					mappath.Nodes.Add(nvc.Keys[i],nvc[nvc.Keys[i]]);
			}
			else
			{
				Context.Items.Add("pagetitle","论坛");
			}
		}

		protected override void  OnInit(EventArgs e)
		{
			base.OnInit (e);
			DataBind();
		}

		/// <summary>
		/// Needs parent, GroupGrid and ForumGrid set by AttachChildControls beforehand.
		/// </summary>
		public override void DataBind()
		{
			base.DataBind ();
			DataTable dt=null;
			// Same query as the forum grid below except for the last argument, which is 1 here and
			// 0 there.
			if(parent==-1)
				dt=Forums.GetForumGroup(ForumType.Forum,1);
			else
				dt=Forums.GetForumGroup(parent,1);
			// With no rows, the whole group block is hidden rather than showing an empty grid.
			if(dt.Rows.Count==0)
				FindControl("groupDiv").Visible=false;
			else
			{
				// Columns are cleared first so that repeated DataBind calls do not stack duplicate
				// columns.
				GroupGrid.Columns.Clear();
				HyperLinkField hf=new HyperLinkField();
				hf.DataNavigateUrlFields=new string[]{"ForumId"};
				// {0} takes ForumId, so a group links back to this page with itself as parent, one
				// level down.
				hf.DataNavigateUrlFormatString="~/forum/default.aspx?parent={0}";
				hf.DataTextField="Name";
				hf.ItemStyle.Width=Unit.Pixel(250);
				hf.HeaderText="标题";
				GroupGrid.Columns.Add(hf);
				BoundField bf=new BoundField();
				bf.HeaderText="简介";
				bf.DataField="Description";
				GroupGrid.Columns.Add(bf);
				GroupGrid.DataSource=dt;
				GroupGrid.DataBind();
			}

			ForumGrid.Columns.Clear();
			HyperLinkField nameField=new HyperLinkField();
			nameField.DataNavigateUrlFields=new string[]{"ForumId"};
			nameField.DataNavigateUrlFormatString="~/forum/showforum.aspx?forumid={0}";
			nameField.DataTextField="Name";
			nameField.ItemStyle.Width=Unit.Pixel(250);
			nameField.HeaderText="标题";
			ForumGrid.Columns.Add(nameField);
			BoundField descriptionField=new BoundField();
			descriptionField.HeaderText="简介";
			descriptionField.DataField="Description";
			ForumGrid.Columns.Add(descriptionField);
			BoundField topicsField=new BoundField();
			topicsField.HeaderText="主题";
			topicsField.DataField="TotalTopics";
			topicsField.ItemStyle.HorizontalAlign=System.Web.UI.WebControls.HorizontalAlign.Center;
			topicsField.ItemStyle.Width=Unit.Pixel(100);

			ForumGrid.Columns.Add(topicsField);
			BoundField postsField=new BoundField();
			postsField.HeaderText="帖子";
			postsField.DataField="TotalPosts";
			postsField.ItemStyle.HorizontalAlign=System.Web.UI.WebControls.HorizontalAlign.Center;
			postsField.ItemStyle.Width=Unit.Pixel(100);
			ForumGrid.Columns.Add(postsField);

			// Top level when no parent is given, otherwise the forums under the parent.
			if(parent==-1)
				ForumGrid.DataSource=Forums.GetForumGroup(ForumType.Forum,0);
			else
				ForumGrid.DataSource=Forums.GetForumGroup(parent,0);
			ForumGrid.DataBind();
		}
	}
}
