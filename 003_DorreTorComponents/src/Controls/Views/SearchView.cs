/*
 * Runs a search from the query values sty (forum id), keywords and mode, and binds the resulting
 * table to a SearchList with auto paging. It also shows the result count and sets the title link
 * target by mode. The keywords are HTML-encoded before they go into the page title.
 */
using System.Data;
using System.Web.UI.WebControls;

using PelraNex;
using PelraNex.Controls;

using DorreTor.Components;

namespace DorreTor.Components.Controls.Views
{
    public class SearchView : PelraNex.Controls.Template.BaseTemplateControl
    {

        private ContextData context = ContextData.Current;

        private SearchList searchList;
        private Literal SearchInfo;

        protected override void AttachChildControls()
        {
            // Both numeric values fall back to -1 when absent.
            int forumId = context.GetIntFromQueryString("sty", -1);
            string keywords = context.QueryString["keywords"];
            int mode = context.GetIntFromQueryString("mode", -1);

            DataTable dt = Searchs.GetSearchData(forumId, keywords, mode);

            searchList = this.FindControl("searchList") as SearchList;

            SearchInfo = this.FindControl("SearchInfo") as Literal;

            searchList.DataSource = dt;
            searchList.AutoPaging = true;

            // The count is the number of rows in the whole result table, not in the current page.
            SearchInfo.Text = "&nbsp;&nbsp;&nbsp;<b><font face='宋体' color = '#ffffff'>结果约" + dt.Rows.Count + "条</font></b>";

            searchList.TitleNavigates.Clear();
            // Mode 0 links titles to the forum post page. Any other mode, including the -1
            // fallback, links to the official post page.
            if (mode == 0)
                searchList.TitleNavigates.Add("{7}", PelraNex.Globals.UrlBase + "/forum/showpost.aspx?postid={0}");
            else
                searchList.TitleNavigates.Add("{7}", PelraNex.Globals.UrlBase + "/ShowOfficialPost.aspx?postid={0}");

            this.Context.Items.Add("pagetitle", "搜索-" + System.Web.HttpUtility.HtmlEncode(keywords));
        }

    }
}
