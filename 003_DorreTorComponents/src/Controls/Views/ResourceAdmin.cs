/*
 * Editor for one resource entry, open only to the roles of the ManageResources tool. An id query
 * value above zero loads that resource and marks the page as editing. Any other id creates a new
 * Resource and hides the sort-order fields. The OK click copies the form into the res field,
 * updates or adds it based on IsEdit, and redirects to the resource list. Both res and IsEdit are
 * set in AttachChildControls, which must run before the click handler.
 */
using System;
using System.Web.UI.WebControls;
using PelraNex;
using PelraNex.Security;
using PelraNex.Controls.Template;

using FreeTextBoxControls;

namespace DorreTor.Components.Controls.Views
{
    public class ResourceAdmin : PelraNex.Controls.Template.BaseTemplateControl
	{
        private Button btOk;
        private FreeTextBox DataText;
        private TextBox txtTitle;
        private TextBox txtOrder;
        private TextBox txtCode;
        private Label lbOrder;
        private CheckBox ckShow;

        private Resource res;
		protected override void AttachChildControls()
		{
            bool inRole = AdminSettings.InAdminRoles("ManageResources");
            if (!inRole)
            {
                ForumPermission.RedirectOrExcpetion();
            }

            Literal Info = this.FindControl("Info") as Literal;
            Info.Text = "<b>编辑资料</b>";
            txtTitle = this.FindControl("txtTitle") as TextBox;
            txtOrder = this.FindControl("txtOrder") as TextBox;
            txtCode = this.FindControl("txtCode") as TextBox;
            DataText = this.FindControl("DataText") as FreeTextBox;
            lbOrder = this.FindControl("lbOrder") as Label;
            ckShow = this.FindControl("ckShow") as CheckBox;
            btOk = this.FindControl("btOk") as Button;

            btOk.Click+=new EventHandler(btOk_Click);

            Context.Items.Add("pagetitle", "设置资料");

            ContextData context = ContextData.Current;
            // -2 is the fallback, and any id of zero or below is treated as a new resource.
            int id = context.GetIntFromQueryString("id", -2);

            if (id > 0)
            {
                res = Resources.GetResource(id);
                txtTitle.Text = res.Title;
                DataText.Text = res.Text;
                txtOrder.Text = res.SortOrder.ToString();
                txtCode.Text = res.Code;
                // Codes longer than two characters that start with "S-" cannot be edited: "S-Top"
                // locks the box, while "S-" alone does not.
                if (res.Code.Length > 2  && res.Code.Substring(0,2) == "S-")
                    txtCode.Enabled = false;
                // Style 1 means the show box is checked; the save handler writes 1 or 0 back.
                ckShow.Checked = res.Style == 1;
                IsEdit = true;
            }
            else
            {
                res = new Resource();
                txtOrder.Visible = false;
                lbOrder.Visible = false;
            }
		}

        private bool IsEdit = false;

        private void btOk_Click(object sender, EventArgs e)
        {
            res.Title = txtTitle.Text;
            res.Text = DataText.Text;
            res.Code = txtCode.Text;
            res.Style = ckShow.Checked ? 1 : 0;
            try
            {
                // An empty order saves 0. A non-numeric order throws inside the try, leaving
                // SortOrder at its loaded value, or the default for a new resource.
                res.SortOrder = txtOrder.Text==string.Empty? 0: int.Parse(txtOrder.Text);
            }
            catch{}
            if (IsEdit)
                Resources.UpdateResource(res);
            else
                Resources.AddResource(res);

            // Redirects after saving in both the add and update cases.
            Page.Response.Redirect(PelraNex.Globals.UrlBase +"/admin/resources/manageresources.aspx");
        }
	}
}
