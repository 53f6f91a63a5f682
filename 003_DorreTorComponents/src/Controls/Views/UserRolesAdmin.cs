/*
 * Admin page for one user's roles. The constructor requires the "ManageUser" admin role and loads
 * the user from "userid", ending the response when none is found. On first load, the left list
 * holds roles the user lacks and the right list holds roles they have. The add and remove buttons
 * only move items between the two lists. The update button writes the result back and redirects to
 * the user manager.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;	

namespace DorreTor.Components.Controls.Views
{
	public class UserRolesAdmin: PelraNex.Controls.Template.BaseTemplateControl 
	{
		ListBox RoleList, InUserList ;
		Button CmdUpdate, CmdAdd, CmdRem;
		PelraNex.Security.User user;

		PelraNex.ContextData context = PelraNex.ContextData.Current;

		public UserRolesAdmin()
		{
			bool inAdmin = AdminSettings.InAdminRoles("ManageUser");
			if(!inAdmin)ForumPermission.RedirectOrExcpetion();
			user = PelraNex.Security.Users.GetUser(context.GetIntFromQueryString("userid",-1));
			if(user == null)context.Context.Response.End();
			
		}

		protected override void AttachChildControls()
		{
			RoleList = this.FindControl("RoleList") as ListBox;
			InUserList = this.FindControl("InUserList") as ListBox;
			CmdUpdate = this.FindControl("CmdUpdate") as Button;
			CmdAdd = this.FindControl("CmdAdd") as Button;
			CmdRem = this.FindControl("CmdRem") as Button;
			CmdUpdate.Command +=new CommandEventHandler(CmdUpdate_Command);
			CmdAdd.Command +=new CommandEventHandler(CmdAdd_Command);
			CmdRem.Command +=new CommandEventHandler(CmdRem_Command);
			// The lists are filled only on first load. On postback their items come from view
			// state, which keeps the moves made by the add and remove buttons.
			if(!this.Page.IsPostBack)
			{
				string[] roles = PelraNex.Security.Roles.GetAllRoles();
				string[] ins = PelraNex.Security.Roles.GetRolesForUser(user.UserName);
				foreach(string s in roles)
				{
					if(!PelraNex.Security.Roles.IsUserInRole(user.UserName,s))
					{
						RoleList.Items.Add(new ListItem(s));
					}
				}
				this.InUserList.DataSource =ins;
				this.InUserList.DataBind();
			}
			this.Context.Items.Add("pagetitle","会员角色设置");
		}

	
		/// <summary>
		/// Removes the user from every role left in RoleList, then adds the InUserList roles the
		/// user is not yet in. Those roles are joined into a comma string and split back into an
		/// array. For example, InUserList {A,B} with the user already in A adds only B.
		/// </summary>
		private void CmdUpdate_Command(object sender, CommandEventArgs e)
		{
			string[] roles = new string[this.RoleList.Items.Count];
			for(int i =  0;i<roles.Length;i++)
			{
				roles[i] = this.RoleList.Items[i].Text;
			}
			PelraNex.Security.Roles.RemoveUserFromRoles(user.UserName,roles);
			string tempRoles = string.Empty;

			for(int i = 0 ;i<InUserList.Items.Count;i++)
			{
				
				if(!PelraNex.Security.Roles.IsUserInRole(user.UserName,InUserList.Items[i].Text))
				{
					if(tempRoles.Length > 0) tempRoles += ",";
					tempRoles += this.InUserList.Items[i].Text;

				}
			
			}
			if(tempRoles != string.Empty)
			{
				roles = tempRoles.Split(',');
				PelraNex.Security.Roles.AddUserToRoles(user.UserName,roles);
			
			}
			context.Context.Response.Redirect(PelraNex.Globals.UrlBase+"/admin/security/ManageUser.aspx");
			
	
		}

		/// <summary>
		/// Moves the selected role from the available list to the assigned list. Nothing is saved
		/// until the update button is pressed.
		/// </summary>
		private void CmdAdd_Command(object sender, CommandEventArgs e)
		{
			//add
			if(this.RoleList.SelectedIndex > -1)
			{
				string text = this.RoleList.SelectedItem.Text;
				RoleList.Items.Remove(text);
				InUserList.Items.Add(new ListItem(text));
			
			}
		}

		private void CmdRem_Command(object sender, CommandEventArgs e)
		{
			//remove
			if(this.InUserList.SelectedIndex > -1)
			{
				string text = this.InUserList.SelectedItem.Text;
				this.InUserList.Items.Remove(text);
				this.RoleList.Items.Add(new ListItem(text));
			
			}
		}
	}
}
