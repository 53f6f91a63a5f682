/*
 * Edit and delete page for a single role. The constructor checks the ManageRoles tool roles, loads
 * the role from the roleid query value, and ends the response when none is found. Every later step
 * can therefore assume role is non-null. AttachChildControls fills the fields, disables delete for
 * built-in role names, and locks the whole form when the provider reports the role cannot be
 * edited. The handlers update or delete through Roles and then redirect to the role list.
 */
using System;
using System.Web.UI.WebControls;
using PelraNex.Controls.Template;
using DorreTor.Components.Providers;
using PelraNex.Security;
using PelraNex;
namespace DorreTor.Components.Controls.Views
{
	/// <summary>
	/// Summary description for RoleAdmin.
	/// </summary>
	public class RoleAdmin:BaseTemplateControl
	{
        private Label IdLabel;
        private TextBox TextName;
        private TextBox TextDescription;
        private Button CommandUpdate;
        private Button CommandDelete;

        private Role role;
        private RolesProvider rp;
        /// <summary>
        /// Captured once when the control is created and shared by the constructor and both
        /// handlers.
        /// </summary>
        ContextData context = ContextData.Current;

		/// <summary>
		/// The permission and role lookups run on construction, before the child controls exist.
		/// </summary>
		public RoleAdmin()
		{
            bool inRole = AdminSettings.InAdminRoles("ManageRoles");
            if (!inRole)
            {
                ForumPermission.RedirectOrExcpetion();
            }
            rp = new RolesProvider();
            role = rp.GetRole(context.GetIntFromQueryString("roleid", -1));
            inRole = (role != null);
            if (!inRole)
            {
                // Response.End stops the request when roleid is missing (-1) or names no role.
                context.Context.Response.End();
            }

		}

        protected override void AttachChildControls()
        {
            IdLabel = this.FindControl("IdLabel") as Label;
            TextName = this.FindControl("TextName") as TextBox;
            TextDescription = this.FindControl("TextDescription") as TextBox;
            CommandUpdate = this.FindControl("CommandUpdate") as Button;
            CommandDelete = this.FindControl("CommandDelete") as Button;
            CommandUpdate.Command+=new CommandEventHandler(CommandUpdate_Command);
            CommandDelete.Command+=new CommandEventHandler(CommandDelete_Command);
            // Built-in roles keep their delete button disabled. The delete handler checks again on
            // the server side.
            if (defaultRole(role)) CommandDelete.Enabled = false;
            IdLabel.Text = role.RoleId.ToString();
            TextName.Text = role.RoleName;
            TextDescription.Text = role.Description;

            // When CanEdit is false, both fields become read-only and both buttons are disabled,
            // including delete for non-built-in roles.
            bool canEdit = rp.CanEdit(role.RoleId);
            if (!canEdit)
            {
                TextName.ReadOnly = true;
                TextDescription.ReadOnly = true;
                CommandUpdate.Enabled = false;
                CommandDelete.Enabled = false;
            }
            Context.Items.Add("pagetitle", "角色设置");
        }

        private void CommandUpdate_Command(object sender, CommandEventArgs e)
		{
            role.RoleName = TextName.Text;
            role.Description = TextDescription.Text;

            PelraNex.Security.Roles.UpdateRole(role);
            context.Context.Response.Redirect(PelraNex.Globals.UrlBase + "/admin/security/ManageRoles.aspx");
		}

        private void CommandDelete_Command(object sender, CommandEventArgs e)
        {
            // Repeats the built-in check so a posted delete command cannot remove a protected
            // role.
            if (defaultRole(role)) return;
            PelraNex.Security.Roles.DeleteRole(role.RoleName);
            context.Context.Response.Redirect(PelraNex.Globals.UrlBase + "/admin/security/ManageRoles.aspx");
		}

        private bool defaultRole(Role r)
 		{
            // After lowercasing, names are compared exactly against four fixed names; the last
            // literal includes its trailing space.
            string rn = r.RoleName.ToLower();
            if (rn == "systemadministrator" || rn == "forumadministrator" || rn == "everyone" || rn == "registered users ") return true;
            return false;
        }
	}
}
