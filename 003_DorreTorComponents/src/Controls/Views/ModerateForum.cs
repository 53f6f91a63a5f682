/*
 * Lists the not-yet-approved posts of the forum given by "forumid" and lets a moderator approve,
 * edit or delete each one. OnInit requires the "Moderates" admin role and then rebuilds the grid
 * on every request. DataBind uses ModerateData, which AttachChildControls assigns, so the child
 * controls must be attached before DataBind runs. Approve and Delete change the post and bind the
 * grid again. Edit redirects to the post admin page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex.Configuration;
using PelraNex.Controls.Commands;
using PelraNex.Controls.Template;
using PelraNex;

namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for ModerateForum.
	/// </summary>
	public class ModerateForum : BaseTemplateControl
	{
		private Literal Foruminfo;
		private DataGrid ModerateData;
		protected override void OnInit(EventArgs e)
		{
			if (!AdminSettings.InAdminRoles("Moderates"))
			{
				ForumPermission.RedirectOrExcpetion();
			}
			// Base initialisation comes before DataBind, so the grid and literal must already be
			// found by the time the list is bound.
			base.OnInit (e);
			this.DataBind();
		}
		protected override void AttachChildControls()
		{
			// A missing or unreadable forumid becomes -1.
			int  forumid=ContextData.Current.GetIntFromQueryString("forumid",-1);
			Forum forum=Forums.GetForum(forumid);
			Foruminfo=this.FindControl("Foruminfo") as Literal;
			Foruminfo.Text="<b>"+forum.Name+"</B><br>"+forum.Description;
			ModerateData=this.FindControl("ModerateData") as DataGrid;
			ModerateData.ItemCommand+=new DataGridCommandEventHandler(ModerateData_ItemCommand);
			Context.Items.Add("pagetitle","审核");
		}
		public override void DataBind()
		{
			base.DataBind ();
			// Clearing the columns first stops each rebind, such as the one after approving or
			// deleting, from adding a duplicate set of columns.
			ModerateData.Columns.Clear();
			HyperLinkColumn subjectColumn=new HyperLinkColumn();
			subjectColumn.DataNavigateUrlField="postid";
			// {0} receives the row's postid; for postid 42 the link ends in
			// showpost.aspx?postid=42.
			subjectColumn.DataNavigateUrlFormatString=PelraNex.Globals.UrlBase+"/forum/showpost.aspx?postid={0}";
			subjectColumn.DataTextField="Subject";
			subjectColumn.HeaderText="标题";
			ModerateData.Columns.Add(subjectColumn);
			HyperLinkColumn authorColumn=new HyperLinkColumn();
			authorColumn.DataNavigateUrlField="userid";
			authorColumn.DataNavigateUrlFormatString="";
			authorColumn.DataTextField="PostAuthor";
			authorColumn.HeaderText="作者";
			authorColumn.ItemStyle.HorizontalAlign=HorizontalAlign.Center;
			ModerateData.Columns.Add(authorColumn);
			BoundColumn dateColumn=new BoundColumn();
			dateColumn.HeaderText="发表时间";
			dateColumn.DataField="PostDate";
			dateColumn.ItemStyle.HorizontalAlign=HorizontalAlign.Center;
			ModerateData.Columns.Add(dateColumn);
		
			ButtonColumn Approve=new ButtonColumn();
			Approve.CommandName="Approve";
			Approve.Text="批准";
            Approve.ItemStyle.HorizontalAlign=HorizontalAlign.Center;
			ModerateData.Columns.Add(Approve);

			ButtonColumn Edits=new ButtonColumn();
			Edits.CommandName="Edit";
			Edits.Text="编辑";
			Edits.ItemStyle.HorizontalAlign=HorizontalAlign.Center;
			ModerateData.Columns.Add(Edits);

			ButtonColumn Del=new ButtonColumn();
			Del.CommandName="Delete";
			Del.Text="删除";
			Del.ItemStyle.HorizontalAlign=HorizontalAlign.Center;
			ModerateData.Columns.Add(Del);
			int forumid=ContextData.Current.GetIntFromQueryString("forumid",-1);
			// Keys each row by postid, which ModerateData_ItemCommand reads back through DataKeys.
			ModerateData.DataKeyField="postid";
			ModerateData.DataSource=Posts.GetNoApprovedPosts(forumid);
			ModerateData.DataBind();
		
		}
		private void ModerateData_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// The row's post id comes from the keys saved when the list was shown, not from the table
			// fetched again for this request.
			int postid=(int)ModerateData.DataKeys[e.Item.ItemIndex];
			switch(e.CommandName)
			{
				case "Approve":
					Posts.Approve(postid);
					// Binding again fetches the unapproved list after the change.
					this.DataBind();
					break;
				case "Edit":
					Page.Response.Redirect(PelraNex.Globals.UrlBase+"/admin/forums/PostAdmin.aspx?postid="+postid.ToString());
					break;
				case "Delete":
					// Rebinding after the delete refreshes the list.
					Posts.DeletePost(postid);
					this.DataBind();
					break;
				default:
					break;
			}
		}
	}
}
