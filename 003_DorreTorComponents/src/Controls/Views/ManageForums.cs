/*
 * Admin view that lists the forums under one parent and lets an admin reorder them or add a new
 * one. OnLoad checks the ManageForums admin role and binds only on the first request.
 * AttachChildControls stores the parent query value in parentId, which later binds and creates
 * use. ItemCreated wires per-row DataBinding handlers that fill links and put the forum id into
 * the move buttons' CommandArgument. ItemCommand reads that id back, and each change rebinds the
 * repeater.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex.Security;
using PelraNex;
using PelraNex.Controls.Template;
namespace DorreTor.Components.Controls.Views
{
	public class ManageForums : BaseTemplateControl
	{
		private Repeater ForumRepeater;
		/// <summary>
		/// -1 means no parent was given; the header's type list then stays editable.
		/// </summary>
		int parentId = -1;
	
		protected override void OnLoad(EventArgs e)
		{
			// The role check comes before any binding. On postback the repeater is not rebound
			// here, so its items are rebuilt from view state and their command events can still be
			// raised.
			if(!AdminSettings.InAdminRoles("ManageForums"))
				ForumPermission.RedirectOrExcpetion ();
			if(!this.Page.IsPostBack)
				DataBind();

			base.OnLoad (e);
		}
		
		protected override void AttachChildControls()
		{
			ForumRepeater	= this.FindControl("ForumRepeater") as Repeater;
			ForumRepeater.ItemCommand		+= new RepeaterCommandEventHandler(ForumRepeater_ItemCommand);
			ForumRepeater.ItemCreated += new RepeaterItemEventHandler(ForumRepeater_ItemCreated);
			Context.Items.Add ("pagetitle","管理版块");
			// parentId scopes the listing and every new forum. For example, ?parent=5 lists and
			// creates under forum 5, and a missing value gives -1.
			parentId = ContextData.Current.GetIntFromQueryString ("parent" , -1);
		}
		
		public override void DataBind()
		{
			base.DataBind ();
			DataBindForums();
		}
		
		protected void DataBindForums()
		{
			ForumRepeater.DataSource = Forums.GetForumGroup(parentId, 2);
			ForumRepeater.DataBind();
		}
		
		/// <summary>
		/// Each move writes the new sort order and rebinds at once, so the same response already
		/// shows the changed order.
		/// </summary>
		protected virtual void MoveForumUp(int forumId)
		{
			Forums.ChangeForumSortOrder(forumId, true);
			DataBindForums();
		}
		
		protected virtual void MoveForumDown(int forumId)
		{
			Forums.ChangeForumSortOrder(forumId, false);
			DataBindForums();
		}
		
		private void ForumRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			// For moves, CommandArgument holds the forum id set by MoveUp_DataBinding or
			// MoveDown_DataBinding. CreateForum reads the header inputs through the clicked
			// button's naming container. The dropdown's SelectedIndex is cast straight to
			// ForumType, so the list items must follow the enum's order.
			switch(e.CommandName)
			{
				case "MoveUp":
				MoveForumUp(Convert.ToInt32(e.CommandArgument));
				break;
				case "MoveDown":
				MoveForumDown(Convert.ToInt32(e.CommandArgument));
				break;
				case "CreateForum":
				Control ctrl = (Control)e.CommandSource;
				TextBox forumName = ctrl.NamingContainer.FindControl("ForumName") as TextBox;
				DropDownList dl = ctrl.NamingContainer.FindControl("TypeList") as DropDownList;
				CheckBox isGroup = ctrl.NamingContainer.FindControl("isGroup") as CheckBox;
				CreateForum(forumName.Text,(ForumType)dl.SelectedIndex,isGroup.Checked);
				break;
			}
		}
		
		/// <summary>
		/// Handlers are attached when each item is created, so they run when that item binds.
		/// </summary>
		private void ForumRepeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
			HyperLink forumAdminLink = (HyperLink)e.Item.FindControl("ForumAdminLink");
			forumAdminLink.DataBinding+= new EventHandler(ForumAdminLink_DataBinding);
			HyperLink subFormsLink = (HyperLink)e.Item.FindControl("subFormsLink");
			subFormsLink.DataBinding+= new EventHandler(subFormsLink_DataBinding);
			Literal forumDescription	= (Literal)e.Item.FindControl("ForumDescription");
			forumDescription.DataBinding+=new EventHandler(ForumDescription_DataBinding);
			ImageButton moveUp			= (ImageButton)e.Item.FindControl("MoveUp");
			moveUp.DataBinding			+= new EventHandler(MoveUp_DataBinding);
				ImageButton moveDown			= (ImageButton)e.Item.FindControl("MoveDown");
			moveDown.DataBinding			+= new EventHandler(MoveDown_DataBinding);
			}
			else if (e.Item.ItemType == ListItemType.Header)
			{
				Button createForum = (Button)e.Item.FindControl("CreateForum");
				// Under a parent, the type list is locked to the parent's ForumType, so a new
				// child forum gets the same type.
				if(parentId > -1)
				{
					DropDownList dl = e.Item.FindControl("TypeList") as DropDownList;
					dl.Enabled=false;
					dl.SelectedIndex = (int)Forums.GetForum (parentId).ForumType ;
				}
				createForum.DataBinding+= new EventHandler(CreateForum_DataBinding);
			}
		}
		
		private void ForumAdminLink_DataBinding(object sender	, EventArgs e)
		{
			HyperLink forumAdmin			= (HyperLink)sender;
			RepeaterItem ri								= (RepeaterItem)forumAdmin.NamingContainer;
			forumAdmin.Text								= Convert.ToString(DataBinder.Eval(ri.DataItem,"Name"));
			forumAdmin.NavigateUrl

				=PelraNex.Globals.UrlBase+"/admin/forums/forumadmin.aspx?forumid=" + Convert.ToInt32(DataBinder.Eval(ri.DataItem,"Forumid"));
		}
		
		private void subFormsLink_DataBinding(object sender	, EventArgs e)
		{
			HyperLink link			= (HyperLink)sender;
			RepeaterItem ri								= (RepeaterItem)link.NamingContainer;
			// Only group rows get the sub-forum link text and URL; other rows keep what the
			// template gives them.
			if((bool)DataBinder.Eval(ri.DataItem,"IsGroup"))
			{
				link.Text								= "查看子版块";
				link.NavigateUrl

				="~/admin/forums/ManageForums.aspx?parent=" + Convert.ToInt32(DataBinder.Eval(ri.DataItem,"Forumid"));
			}
		}
		
		private void MoveUp_DataBinding(object sender, EventArgs e)
		{
			ImageButton moveUp = (ImageButton)sender;
			RepeaterItem ri		= (RepeaterItem)moveUp.NamingContainer;
			moveUp.CommandName	= "MoveUp";
			moveUp.CommandArgument = Convert.ToString(DataBinder.Eval(ri.DataItem,"ForumId"));
		}
		private void MoveDown_DataBinding(object sender, EventArgs e)
		{
			ImageButton moveDown = (ImageButton)sender;
			RepeaterItem ri		= (RepeaterItem)moveDown.NamingContainer;
			moveDown.CommandName	= "MoveDown";
			moveDown.CommandArgument = Convert.ToString(DataBinder.Eval(ri.DataItem,"ForumId"));
		}
		private void ForumDescription_DataBinding(object sender, EventArgs e)
		{
			Literal text	= (Literal)sender;
			RepeaterItem ri	= (RepeaterItem)text.NamingContainer;
			
			string Description = Convert.ToString(DataBinder.Eval(ri.DataItem,"Description"));
			if(Description != null)
				text.Text	= Context.Server.HtmlEncode (Description);
		}
		
		private void CreateForum(string name, ForumType type, bool isGroup)
		{
			Forums.CreateForum(name,type ,parentId ,isGroup );
			DataBindForums();
		}
		
		private void CreateForum_DataBinding(object sender, EventArgs e)
		{
			Button btn = (Button)sender;
			// Sets the command name that ItemCommand matches to create a forum from the header
			// inputs.
			btn.CommandName = "CreateForum";
		}

	}
}
