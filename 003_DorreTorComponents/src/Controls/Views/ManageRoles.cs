/*
 * Admin page control that lists roles and creates new ones. OnLoad checks ManageRoles access and
 * binds the repeater on the first request. The repeater's header holds a name box and a Create
 * button, and each row shows the role name, an encoded description and a member link. Row controls
 * are filled through DataBinding handlers wired in ItemCreated, and creating a role triggers a
 * fresh bind so it shows up at once.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PelraNex;
using Meta.Data;
using PelraNex.Controls.Template;
using DorreTor.Components.Providers;
using PelraNex.Configuration;
using PelraNex.Mail;
using PelraNex.Security;

namespace DorreTor.Components.Controls.Views
{
    public class ManageRoles : BaseTemplateControl
    {
        Repeater RolesRepeater;

        protected override void OnLoad(EventArgs e)
        {
            bool inRoles = AdminSettings.InAdminRoles("ManageRoles");
            if (!inRoles)
            {
                ForumPermission.RedirectOrExcpetion();
            }

            if (!this.Page.IsPostBack)
            {
                DataBind();
            }
            base.OnLoad(e);
        }

        protected override void AttachChildControls()
        {
            RolesRepeater = (Repeater)this.FindControl("RolesRepeater");
            RolesRepeater.ItemCommand += new RepeaterCommandEventHandler(RolesRepeater_ItemCommand);
            RolesRepeater.ItemCreated += new RepeaterItemEventHandler(RolesRepeater_ItemCreated);

            Context.Items.Add("pagetitle", "管理角色");
        }

        /// <summary>
        /// Binds the control's own expressions through base.DataBind and then the roles list, so a
        /// single call refreshes both.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            DataBindRoles();
        }

        protected void DataBindRoles()
        {
            // A new RolesProvider is made on each bind, and the repeater gets the whole role list
            // with no paging.
            RolesRepeater.DataSource = new RolesProvider().GetRoles();
            RolesRepeater.DataBind();
        }

        /// <summary>
        /// The Create command comes from the header's button. Its naming container is the header
        /// item, which is where the RoleName text box is found.
        /// </summary>
        private void RolesRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Create":
                    Control control = (Control)e.CommandSource;
                    TextBox roleName = control.NamingContainer.FindControl("RoleName") as TextBox;
                    CreateRole(roleName.Text);
                    break;
            }
        }

        private void RolesRepeater_ItemCreated(object sender, RepeaterItemEventArgs e)
        {
            // Handlers are attached by item type because data rows and the header hold different
            // controls; footer and separator items get none.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                HyperLink link = (HyperLink)e.Item.FindControl("RoleAdminLink");
                link.DataBinding += new EventHandler(RoleAdminLink_DataBinding);
                Literal description = (Literal)e.Item.FindControl("Description");
                description.DataBinding += new EventHandler(Description_DataBinding);
                HyperLink mlink = (HyperLink)e.Item.FindControl("MemberLink");
                mlink.DataBinding += new EventHandler(MemberLink_DataBinding);
            }
            else if (e.Item.ItemType == ListItemType.Header)
            {
                Button create = (Button)e.Item.FindControl("Create");
                create.DataBinding += new EventHandler(Create_DataBinding);
            }
        }

        private void RoleAdminLink_DataBinding(object sender, EventArgs e)
        {
            HyperLink link = (HyperLink)sender;
            RepeaterItem ri = (RepeaterItem)link.NamingContainer;

            link.Text = Convert.ToString(DataBinder.Eval(ri.DataItem, "RoleName"));
            // Both the name link and the member link open RoleAdmin.aspx for the row's RoleId,
            // e.g. roleid=3.
            link.NavigateUrl = Globals.UrlBase + "/admin/security/RoleAdmin.aspx?roleid=" + DataBinder.Eval(ri.DataItem, "RoleId");
        }

        private void MemberLink_DataBinding(object sender, EventArgs e)
        {
            HyperLink link = (HyperLink)sender;
            RepeaterItem ri = (RepeaterItem)link.NamingContainer;

            link.Text = "查看会员";
            link.NavigateUrl = Globals.UrlBase + "/admin/security/RoleAdmin.aspx?roleid=" + DataBinder.Eval(ri.DataItem, "RoleId");
        }

        private void Description_DataBinding(object sender, EventArgs e)
        {
            Literal description = (Literal)sender;
            RepeaterItem ri = (RepeaterItem)description.NamingContainer;
            string value = Convert.ToString(DataBinder.Eval(ri.DataItem, "Description"));
            // The description is HTML-encoded before display, so any markup in it shows as text.
            if (value != null)
                description.Text = this.Context.Server.HtmlEncode(value);
        }

        private void CreateRole(string name)
        {
            Roles.CreateRole(name);
            DataBindRoles();
        }

        /// <summary>
        /// Giving the button its CommandName at bind time is what routes its click to
        /// RolesRepeater_ItemCommand as Create.
        /// </summary>
        private void Create_DataBinding(object sender, EventArgs e)
        {
            Button control = (Button)sender;
            control.CommandName = "Create";
        }
    }
}
