/*
 * Renders a tab strip of forum groups of the chosen type. Each tab links to its group or forum
 * page and holds a list of that forum's hot topics. The tabs are built during Render from the
 * group table, and Forumtype decides both the tab links and the post link format in each list.
 */
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using PelraNex;
using PelraNex.Controls;
using PelraNex.Configuration;
using Meta.Common;

namespace DorreTor.Components.Controls.Views
{
    public class HotPostsTab : TabPanel
    {
        public string ListCss
        {
            get
            {
                object obj = ViewState["ListCss"];
                if (obj == null)
                    return string.Empty;
                return (string)obj;
            }
            set
            {
                ViewState["ListCss"] = value;
            }
        }

        /// <summary>
        /// Defaults to ForumType.Forum when not set. Forum links go under /forum, and any other
        /// type uses the site-root list pages.
        /// </summary>
        public ForumType Forumtype
        {
            get
            {
                object obj = ViewState["Forumtype"];
                if (obj == null)
                    return ForumType.Forum;
                return (ForumType)obj;
            }
            set
            {
                ViewState["Forumtype"] = value;
            }
        }
        protected override void Render(HtmlTextWriter writer)
        {
            DataTable t = Forums.GetForumGroup(Forumtype, 2);
            int i = 0;
            foreach (DataRow r in t.Rows)
            {
                Forum f = DorreTor.Components.Providers.CommonDataProvider.FormatForum(r);
                TabItem ti = new TabItem();
                ti.Text = f.Name;
                if (Forumtype == ForumType.Forum)
                {
                    if (f.IsGroup)
                        ti.NavigateUrl = Globals.UrlBase + "/forum/default.aspx?parent=" + f.ForumId.ToString();
                    else
                        ti.NavigateUrl = Globals.UrlBase + "/forum/showforum.aspx?forumid=" + f.ForumId.ToString();
                }
                else
                {
                    if (f.IsGroup)
                        ti.NavigateUrl = Globals.UrlBase + "/showgrouplist.aspx?parent=" + f.ForumId.ToString();
                    else
                        ti.NavigateUrl = Globals.UrlBase + "/showlist.aspx?forumid=" + f.ForumId.ToString();
                }

                ti.PageControl = GetList(f.ForumId);
                Items.Add(ti);
                // The count is checked after adding, so at most seven tabs are made: the seventh
                // tab makes i 7 and breaks.
                i++;
                if (i > 6)
                    break;
            }

            base.Render(writer);
        }

        /// <summary>
        /// Builds a SimpleList that shows up to PageSize (10) hot topics for the forum. The same
        /// value is passed to GetHotTopics as the count to fetch, and ListCss is applied only when
        /// it is non-empty.
        /// </summary>
        private ListView GetList(int forumId)
        {
            SimpleList list = new SimpleList();
            if (ListCss != string.Empty)
                list.CssClass = ListCss;
            list.Navigates.Add("<FONT face = \"宋体\">", "");
            if (Forumtype == ForumType.Forum)
            {
                list.Navigates.Add("{3}", Globals.UrlBase + "/forum/showpost.aspx?postid={2}");
                list.Navigates.Add("({0})", "");
            }
            else
                list.Navigates.Add("{3}", Globals.UrlBase + "/ShowOfficialPost.aspx?postid={2}");
            list.Navigates.Add("</FONT>", "");
            list.PageSize = 10;
            list.MaxLenght = 20;
            list.DataSource = Topics.GetHotTopics(forumId, list.PageSize);

            return list;
        }
    }
}
