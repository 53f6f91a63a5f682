/*
 * Admin page control that lists resource records with paging, edit links and delete buttons.
 * Access to ManageResources is checked in OnInit and again when child controls are attached. The
 * repeater is bound from Resources.GetResources only on the first request and again after each
 * delete. Per-row values come from DataBinding handlers that ItemCreated wires on each row
 * control; these read id, title, code, style and data from the row's data item.
 */
using System;
using System.Data;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using PelraNex;
using Meta.Data;
using PelraNex.Controls.Template;
using BaseTemplateControl = PelraNex.Controls.Template.BaseTemplateControl;
using DorreTor.Components.Providers;

using PelraNex.Configuration;
using PelraNex.Mail;
using PelraNex.Controls;

namespace DorreTor.Components.Controls.Views
{
    public class ManageResource : BaseTemplateControl
    {
        Button btAdd;
        Repeater RepeaterList;
        Pagination pager;

        protected override void AttachChildControls()
        {
            btAdd = this.FindControl("btAdd") as Button;
            btAdd.Click += new EventHandler(btAdd_Click);

            RepeaterList = this.FindControl("RepeaterList") as Repeater;
            RepeaterList.ItemCreated += new RepeaterItemEventHandler(RepeaterList_ItemCreated);
            RepeaterList.ItemCommand += new RepeaterCommandEventHandler(RepeaterList_ItemCommand);
            pager = this.FindControl("pager") as Pagination;

            // PageHead.Render picks this item up as the page title.
            Context.Items.Add("pagetitle", "基本资料");
            Literal literal = this.FindControl("Info") as Literal;
            literal.Text = "<b>管理机构基本资料</b>";

            bool inRoles = AdminSettings.InAdminRoles("ManageResources");
            if (!inRoles)
            {
                ForumPermission.RedirectOrExcpetion();
            }

            // On postback the repeater is rebuilt from view state, so binding only on first load
            // lets delete commands fire before the list is reloaded.
            if (!this.Page.IsPostBack)
            {
                RepeaterDataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            if (!AdminSettings.InAdminRoles("ManageResources"))
            {
                ForumPermission.RedirectOrExcpetion();
            }
            base.OnInit(e);
        }

        private void RepeaterDataBind()
        {
            int count = 0;
            // count is filled through ref and handed to the pager as its total, while PageSize and
            // PageIndex select the page.
            DataTable dt = Resources.GetResources(ref count, pager.PageSize, pager.PageIndex);
            pager.TotalData = count;
            RepeaterList.DataSource = dt;
            RepeaterList.DataBind();
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            Page.Response.Redirect(Globals.UrlBase + "/admin/resources/resourceadmin.aspx");
        }

        private void RepeaterList_ItemCreated(object sender, RepeaterItemEventArgs e)
        {
            HyperLink link = (HyperLink)e.Item.FindControl("EditLink");
            link.DataBinding += new EventHandler(EditLink_DataBinding);

            LinkButton dlink = (LinkButton)e.Item.FindControl("DelLink");
            dlink.DataBinding += new EventHandler(DelLink_DataBinding);

            Literal t = (Literal)e.Item.FindControl("LiteralTitle");
            t.DataBinding += new EventHandler(LiteralTitle_DataBinding);
            Literal td = (Literal)e.Item.FindControl("LiteralText");
            td.DataBinding += new EventHandler(LiteralText_DataBinding);
        }

        /// <summary>
        /// The Delete command carries the row's id as its argument, set in DelLink_DataBinding. The
        /// id is parsed back to int, the record is removed and the list is rebound so the row
        /// disappears.
        /// </summary>
        private void RepeaterList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Delete":
                    Resources.DeleteResource(int.Parse(e.CommandArgument.ToString()));
                    RepeaterDataBind();
                    break;
            }
        }

        private void EditLink_DataBinding(object sender, EventArgs e)
        {
            HyperLink link = (HyperLink)sender;
            RepeaterItem ri = (RepeaterItem)link.NamingContainer;

            link.NavigateUrl = Globals.UrlBase + "/admin/resources/resourceadmin.aspx?id=" + DataBinder.Eval(ri.DataItem, "id");
        }

        private void LiteralTitle_DataBinding(object sender, EventArgs e)
        {
            Literal literal = (Literal)sender;
            RepeaterItem ri = (RepeaterItem)literal.NamingContainer;

            // Example: title "Logo", code "A1" and style "2" give Logo&nbsp;编码:A1&nbsp;显示:2.
            literal.Text = DataBinder.Eval(ri.DataItem, "title").ToString();
            literal.Text += "&nbsp;编码:" + DataBinder.Eval(ri.DataItem, "code").ToString();
            literal.Text += "&nbsp;显示:" + DataBinder.Eval(ri.DataItem, "style").ToString();
        }

        private void LiteralText_DataBinding(object sender, EventArgs e)
        {
            Literal literal = (Literal)sender;
            RepeaterItem ri = (RepeaterItem)literal.NamingContainer;

            literal.Text = DataBinder.Eval(ri.DataItem, "data").ToString();
        }

        /// <summary>
        /// Setting CommandName and CommandArgument here makes the button's click bubble to
        /// RepeaterList_ItemCommand as Delete with this row's id.
        /// </summary>
        private void DelLink_DataBinding(object sender, EventArgs e)
        {
            LinkButton link = (LinkButton)sender;
            RepeaterItem ri = (RepeaterItem)link.NamingContainer;

            link.CommandArgument = DataBinder.Eval(ri.DataItem, "id").ToString();
            link.CommandName = "Delete";
        }
    }
}
