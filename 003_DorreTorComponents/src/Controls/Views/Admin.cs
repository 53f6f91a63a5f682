/*
 * Admin settings view that lets users in the roles of the "Default" tool pick the site theme and
 * the site name. Before any controls are wired, a user outside those roles is sent to
 * ForumPermission.RedirectOrExcpetion. On the first request it fills the theme list from the
 * subfolder names of the application's "theme" directory, preselects the current theme, and shows
 * the "sitename" app setting. Each button writes one value back through Settings.
 */
using System;
using System.Web.UI.WebControls;
using PelraNex.Configuration;
using PelraNex.Security;
using PelraNex.Controls.Template;
using System.Configuration;

namespace DorreTor.Components.Controls.Views
{
    public class Admin : BaseTemplateControl
    {
        private Button btOk;
        private DropDownList themeList;
        private Button btSetname;
        private TextBox txtName;

        protected override void AttachChildControls()
        {
            bool inRole = AdminSettings.InAdminRoles("Default");
            if (!inRole)
            {
                ForumPermission.RedirectOrExcpetion();
            }

            btOk = this.FindControl("btOk") as Button;
            btOk.Click += new EventHandler(btOk_Click);

            themeList = this.FindControl("themeList") as DropDownList;
            btSetname = this.FindControl("btSetname") as Button;
            txtName = this.FindControl("txtName") as TextBox;
            btSetname.Click += new EventHandler(btSetname_Click);

            if (!Page.IsPostBack)
            {
                // Each subdirectory name under <app root>/theme becomes a list item, so adding a
                // folder adds a choice.
                string path = System.IO.Path.Combine(System.Web.HttpContext.Current.Request.PhysicalApplicationPath, "theme");
                string[] th = System.IO.Directory.GetDirectories(path, "*");
                foreach (string t in th)
                {
                    themeList.Items.Add(System.IO.Path.GetFileName(t));
                }
                // Reduces the stored form to a bare name: "theme/Blue/" becomes "theme/blue/",
                // then "blue/", then "blue".
                string nowtheme = Settings.Theme.ToLower().Replace("theme/", "");
                nowtheme = nowtheme.Replace("/", "");
                ListItem li = themeList.Items.FindByText(nowtheme);
                if (li != null)
                {
                    themeList.SelectedIndex = themeList.Items.IndexOf(li);
                }

                txtName.Text = System.Configuration.ConfigurationManager.AppSettings.Get("sitename");

            }
        }

        void btSetname_Click(object sender, EventArgs e)
        {
            Settings.SetAppValue("sitename", txtName.Text);
        }

        void btOk_Click(object sender, EventArgs e)
        {
            // Stores the selection as "theme/<name>/", the form that the first-load code strips
            // back down.
            Settings.Theme = "theme/" + themeList.SelectedValue + "/";
        }


    }
}
