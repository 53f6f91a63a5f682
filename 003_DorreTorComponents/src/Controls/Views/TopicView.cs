/*
 * Lists the topics of one forum in a GridView whose columns are built in code, paged by a
 * Pagination control. AttachChildControls loads the forum from the forumid query value, runs
 * AccessCheck and ResolvePermission, hides the post bar for users without Post rights, and stores
 * the grid and pagination fields. DataBind uses those fields: it rebuilds the columns, asks
 * Topics.GetTopics for one page using the pagination size and index, and passes the total back to
 * the pagination. OnInit binds on the first request, and a page change binds again.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace DorreTor.Components.Controls.Views
{
    public class TopicView : PelraNex.Controls.Template.BaseTemplateControl 
	{
		private MapPath mapPath;
        private PelraNex.Controls.Menubar bar;

        private Forum forum;
        private int forumId;

        private GridView TopicGrid;
        private PelraNex.Controls.Pagination pagination;
        protected override void AttachChildControls()
        {
            PelraNex.ContextData context = PelraNex.ContextData.Current;
            forumId = context.GetIntFromQueryString("forumid", -1);
            forum = Forums.GetForum(forumId);

            Context.Items.Add("pagetitle", forum.Name);

            // Checks View access before any control is touched. No post is passed, so the check is
            // forum-level only.
            Permissions.AccessCheck(forum, Permission.View, context.User, null);

            mapPath = this.FindControl("mapPath") as MapPath;
            mapPath.TopNode = 1;
            bar = this.FindControl("bar") as PelraNex.Controls.Menubar;
            // The first menubar item becomes the "add post" link for this forum.
            bar.Items[0].NavigateUrl = "~/forum/addpost.aspx?forumid="+forumId;
            
            ForumPermission fp=forum.ResolvePermission(context.User);

            // A user without View rights is redirected or gets an exception; without Post rights,
            // only the post bar is hidden.
            if(!fp.View)ForumPermission.RedirectOrExcpetion();
            if(!fp.Post)bar.Visible=false;

            pagination = this.FindControl("Pagination") as PelraNex.Controls.Pagination;
            TopicGrid = this.FindControl("TopicGrid") as GridView;
            TopicGrid.PageIndexChanging+=new GridViewPageEventHandler(TopicGrid_PageIndexChanging);
        }

        private void TopicGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            TopicGrid.PageIndex = e.NewPageIndex;
            DataBind();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Binds only on the first request; postbacks rebind through the page-change handler.
            if (!Page.IsPostBack)
            {
                DataBind();
            }
        }

        public override void DataBind()
        {
            base.DataBind ();

            // Clearing first keeps repeated DataBind calls from piling up duplicate columns.
            TopicGrid.Columns.Clear();

            HyperLinkField subjectField = new HyperLinkField();
            subjectField.DataNavigateUrlFields = new string[] { "PostId" };
            // {0} is filled from the PostId column, so each subject links to its own post.
            subjectField.DataNavigateUrlFormatString = PelraNex.Globals.UrlBase + "/forum/showpost.aspx?postid={0}";
            subjectField.DataTextField = "Subject";
            subjectField.HeaderText = "主题";
            TopicGrid.Columns.Add(subjectField);

            HyperLinkField authorField = new HyperLinkField();
            authorField.DataNavigateUrlFields = new string[] { "UserId" };
            authorField.DataNavigateUrlFormatString = PelraNex.Globals.UrlBase+"/user/showprofile.aspx?userid={0}";
            authorField.DataTextField = "PostAuthor";
            authorField.HeaderText = "作者";
            authorField.ItemStyle.Width = 200;
            TopicGrid.Columns.Add(authorField);

            BoundField viewsField = new BoundField();
            viewsField.HeaderText="浏览";
            viewsField.DataField = "TotalViews";
            viewsField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            viewsField.ItemStyle.Width = 100;
            TopicGrid.Columns.Add(viewsField);	

            BoundField repliesField = new BoundField();
            repliesField.HeaderText="回复";
            repliesField.DataField = "TotalPosts";
            repliesField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            repliesField.ItemStyle.Width = 100;
            TopicGrid.Columns.Add(repliesField);

            int totalCount=0;
            // GetTopics writes the total across all pages into totalCount through ref, and the
            // pagination uses that total.
            DataTable data = Topics.GetTopics(ref totalCount, pagination.PageSize, pagination.PageIndex, forumId);
            pagination.TotalData = totalCount;
            TopicGrid.DataSource = data;
            TopicGrid.DataBind();
        }
	}
}
