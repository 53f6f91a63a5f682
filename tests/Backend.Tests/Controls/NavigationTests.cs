/*
 * Renders the navigation controls (menu bars, flex menu, breadcrumb, title bar, tabs and pager)
 * and checks their links, generated client ids and scripts. Postback tests make their controls in
 * a lambda that runs once per request and render once to read the postback call or form. They then
 * send it back through ControlPage.Request and check the raised handler or the restored state.
 * Pagination takes the current page from the page query parameter and rebuilds its links, keeping
 * the URL's other parameters.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex.Controls;
using Xunit;

namespace Backend.Tests.Controls
{
    public class NavigationTests
    {
        [Fact]
        public void MenubarWritesItsItemsAndAHiddenSubmenuWithTheHoverScript()
        {
            Menubar bar = new Menubar();
            bar.ID = "menu";
            MenubarItem home = new MenubarItem();
            home.Text = "Home";
            // "~/" resolves against the application root, giving href="/default.aspx".
            home.NavigateUrl = "~/default.aspx";
            bar.Items.Add(home);
            MenubarItem more = new MenubarItem();
            more.Text = "More";
            bar.Items.Add(more);
            MenubarItem sub = new MenubarItem();
            sub.Text = "Sub";
            sub.NavigateUrl = "~/sub.aspx";
            more.ChildItems.Add(sub);
            // Margin and padding come out as pixel styles.
            bar.Margin = 4;
            bar.Padding = 2;

            string html = ControlPage.Render(bar);

            Assert.Contains("function UnHover(m,o,css)", html);
            Assert.Contains("<a href=\"/default.aspx\">Home</a>", html);
            // The item at index 1 has children, so hovering it shows a div whose id joins the
            // bar's ID, MenuItem plus the index, and "_items".
            Assert.Contains("onmouseover=\"Hover(this,menu_MenuItem1_items,0,", html);
            Assert.Contains("<div id=\"menu_MenuItem1_items\"", html);
            Assert.Contains("<a href=\"/sub.aspx\">Sub</a>", html);
            Assert.Contains("margin:4px;padding:2px;", html);
        }

        [Fact]
        public void MenubarItemsBuiltBeforeTheirParentTakeItsIdAsPrefix()
        {
            Menubar bar = new Menubar();
            bar.ID = "menu";
            // As the page parser builds items declared in markup: an item gets its children first.
            foreach (string text in new[] { "Files", "Help" })
            {
                MenubarItem sub = new MenubarItem { Text = text + " more" };
                sub.ChildItems.Add(new MenubarItem { Text = "Leaf", NavigateUrl = "~/leaf.aspx" });
                MenubarItem top = new MenubarItem { Text = text };
                top.ChildItems.Add(sub);
                bar.Items.Add(top);
            }

            string html = ControlPage.Render(bar);

            // Both levels' indexes appear in the id, such as top item 0 with sub-item 0. This
            // shows that children added before their parent joined the bar still get the bar's
            // prefix.
            Assert.Contains("<div id=\"menu_MenuItem0_MenuItem0_items\"", html);
            Assert.Contains("<div id=\"menu_MenuItem1_MenuItem0_items\"", html);
        }

        [Fact]
        public void MenubarWithAutoPostBackRaisesClickForTheItemClicked()
        {
            string clicked = null;
            // Each request gets a new bar, and its handler records the clicked item's Text in the
            // shared variable clicked.
            System.Func<Control[]> build = () =>
            {
                Menubar bar = new Menubar { ID = "menu", AutoPostBack = true };
                bar.Items.Add(new MenubarItem { Text = "Save" });
                bar.Items.Add(new MenubarItem { Text = "Print" });
                bar.Click += (sender, e) => clicked = ((MenubarItem)sender).Text;
                return new Control[] { bar };
            };

            string html = ControlPage.Render(build());
            // The second item's onclick holds __doPostBack with an HTML-encoded event target and
            // argument, which groups 1 and 2 capture.
            Match click = Regex.Match(html, "id=\"menu_MenuItem1\"[^>]*onclick=\"__doPostBack\\(&#39;(\\w*)&#39;,&#39;(\\w*)&#39;\\)");
            // They are posted as __EVENTTARGET and __EVENTARGUMENT, the fields that __doPostBack
            // fills, so the bar raises Click for the second item.
            ControlPage.Request("http://127.0.0.1/controls.aspx", "__VIEWSTATE=&__EVENTTARGET=" + click.Groups[1].Value
                + "&__EVENTARGUMENT=" + click.Groups[2].Value, null, build);

            Assert.Equal("Print", clicked);
        }

        [Fact]
        public void FlexMenuWritesEachItemAsATitleWithItsChildLinks()
        {
            FlexMenu menu = new FlexMenu();
            menu.ID = "flex";
            FlexItem group = new FlexItem();
            group.Text = "Group";
            menu.Items.Add(group);
            FlexItem child = new FlexItem();
            child.Text = "Child";
            child.NavigateUrl = "child.aspx";
            group.ChildItems.Add(child);

            string html = ControlPage.Render(menu);

            // A parent item's Text becomes the <dt> title, and its children are written as links
            // under it.
            Assert.Contains(">Group</dt>", html);
            Assert.Contains("child.aspx", html);
            Assert.Contains("Child", html);
            // Closing the panels clears the link highlights of item panels only, not the classes
            // of the controls in the child-controls panel.
            Assert.Contains("if (p.tagName=='SPAN') itemClick (array[i],-1,'');", html);

            // A hidden menu, never rendered, saves its state too.
            ControlPage.Render(new FlexMenu { ID = "hidden", Visible = false });
        }

        [Fact]
        public void BreadcrumbLinksEachNodeAndLeavesTheLastPlain()
        {
            MapPathbar bar = new MapPathbar();
            bar.Text = "You are at:";
            // Nodes maps text to URL, and an empty URL makes that node plain text.
            bar.Nodes.Add("Forum", "/forum/default.aspx");
            bar.Nodes.Add("Post", "");
            bar.Margin = 3;

            string html = WebHost.Render(bar);

            Assert.Contains("You are at:", html);
            Assert.Contains("<a href=\"/forum/default.aspx\">Forum</a>", html);
            Assert.Contains("Post", html);
            // There is no empty href: the last node, which has an empty URL, is not wrapped in a
            // link.
            Assert.DoesNotContain("href=\"\"", html);
            Assert.Contains("margin:3px;", html);

            // A node taken out through IList by its position.
            ((System.Collections.IList)bar.Nodes).RemoveAt(0);
            // After index 0 is removed, only the "Post" key remains.
            Assert.Equal("Post", Assert.Single(bar.Nodes.Keys));
        }

        [Fact]
        public void TitleBarWritesItsImageAndText()
        {
            TitleBar bar = new TitleBar();
            bar.Text = "News";
            bar.ImageUrl = "/images/dot.gif";

            string html = ControlPage.Render(bar);

            Assert.Contains("News", html);
            Assert.Contains("/images/dot.gif", html);
        }

        [Fact]
        public void TabControlShowsTheFirstPageAndHidesTheOthers()
        {
            TabControl tabs = new TabControl();
            tabs.ID = "tabs";
            TabPage first = new TabPage();
            first.Title = "First";
            first.Controls.Add(new Literal { Text = "first body" });
            TabPage second = new TabPage();
            second.Title = "Second";
            second.Controls.Add(new Literal { Text = "second body" });
            tabs.TabPages.Add(first);
            tabs.TabPages.Add(second);
            // A hidden page, whose elements are not rendered, is left out of the script's pages.
            tabs.TabPages.Add(new TabPage { Title = "Third", Visible = false });

            string html = ControlPage.Render(tabs);

            // Each tab title posts back with the control's ID as the target and the tab's title as
            // the argument.
            Assert.Contains("__doPostBack(&#39;tabs&#39;,&#39;Second&#39;)", html);
            Assert.Contains("first body", html);
            // Every page except the one shown gets display:none on its content.
            Assert.Contains("_content\" style=\"display:none;\">", html);
            // ClientID is read after rendering, when the pages sit in the control tree, so it
            // matches what was written. Note the two spaces after "=".
            Assert.Contains("var tabs_items =  new Array('" + first.ClientID + "','" + second.ClientID + "');", html);

            // A tab control without pages renders without them.
            ControlPage.Render(new TabControl { ID = "empty" });

            // A page chosen by a posted button is kept over the one the state cookie remembers.
            Func<Control[]> build = () =>
            {
                // The cookie named "TabMenuBar:" plus the control ID remembers tab 0. Adding it in
                // the builder puts it on each request's context.
                HttpContext.Current.Request.Cookies.Add(new HttpCookie("TabMenuBar:tabs", "0"));
                TabControl again = new TabControl { ID = "tabs" };
                again.TabPages.Add(new TabPage { Title = "First" });
                again.TabPages.Add(new TabPage { Title = "Second" });
                again.TabPages[0].Controls.Add(new Literal { Text = "first body" });
                again.TabPages[1].Controls.Add(new Literal { Text = "second body" });
                return new Control[] { again };
            };
            // The first request, with no body, renders the form.
            html = ControlPage.Request("http://127.0.0.1/controls.aspx", null, null, build);
            // The posted field tabs:Second (%3A is the colon) stands for the Second tab's button.
            // Its page must win over the cookie's 0.
            html = ControlPage.Request("http://127.0.0.1/controls.aspx", ViewPage.Back(html, "__VIEWSTATE=&tabs%3ASecond=Second"), null, build);
            Assert.Matches("_content\">\\s*second body", html);
        }

        [Fact]
        public void TabPanelWritesItsTabsAsLinks()
        {
            TabPanel panel = new TabPanel();
            panel.ID = "panel";
            TabItem a = new TabItem();
            a.Text = "Forum";
            a.NavigateUrl = "forum.aspx";
            panel.Items.Add(a);
            // A tab with an ID of its own takes the id that changeTab looks for.
            panel.Items.Add(new TabItem { Text = "News" });
            panel.Items[1].ID = "news";

            string html = ControlPage.Render(panel);

            // changeTab gets the prefix panel_Tab, the tab's index 0 and the tab count 2.
            Assert.Contains("changeTab(&#39;panel_Tab&#39;,0,2,", html);
            Assert.Contains("Forum</a>", html);
            Assert.Contains("id=\"panel_Tab0_content\"", html);
            Assert.Contains("id=\"panel_Tab1\"", html);
            Assert.Contains("id=\"panel_Tab1_content\"", html);
        }

        [Fact]
        public void PaginationLinksThePagesAroundTheCurrentOne()
        {
            Pagination pager = new Pagination();
            // 45 records at 10 per page make 5 pages, so the last-page link points to page=5.
            pager.PageSize = 10;
            pager.TotalData = 45;

            string html = ControlPage.RenderAt("http://127.0.0.1/controls.aspx?page=2", pager);

            Assert.Contains("记录总数:45 总页数:5 当前页:2", html);
            Assert.Contains("href=\"http://127.0.0.1/controls.aspx?page=5\"", html);
            // "首页" is the first-page link.
            Assert.Contains(">首页</a>", html);

            // The other parameters of the query stay, before or after the page, whatever their names.
            html = ControlPage.RenderAt("http://127.0.0.1/controls.aspx?page=2&forumid=7&startpage=1", new Pagination { PageSize = 10, TotalData = 45 });
            // The page parameter moves to the end, and the other parameters keep their order; & is
            // written as &amp; inside the attribute.
            Assert.Contains("href=\"http://127.0.0.1/controls.aspx?forumid=7&amp;startpage=1&amp;page=5\"", html);
        }

        [Fact]
        public void PaginationWritesItsSummaryInItsOwnFormatsWhenShown()
        {
            // TotalTextFormat replaces the record-total part, so "共 {0} 条" with 45 reads "共 45 条".
            // The default PageSize gives 5 pages here.
            Pagination pager = new Pagination { TotalData = 45, TotalTextFormat = "共 {0} 条" };
            Pagination quiet = new Pagination { TotalData = 45, ShowPrecis = false };

            string html = ControlPage.Render(pager, quiet);

            Assert.Contains("共 45 条 总页数:5 当前页:1", html);
            // ShowPrecis set to false hides the quiet pager's summary, so "总页数" (total pages)
            // appears only once.
            Assert.Single(Regex.Matches(html, "总页数"));
        }

        [Fact]
        public void PaginationKeepsItsPagesAfterAPostback()
        {
            Pagination first = new Pagination { ID = "pager" };
            // Set on the first request, as a page does in Page_Load.
            first.Load += delegate { first.TotalData = 57; first.PageSize = 7; };
            string form = ControlPage.Render(first);

            string html = ControlPage.Request("http://127.0.0.1/controls.aspx", ViewPage.Back(form, ViewPage.FormOf("")), null,
                () => new Control[] { new Pagination { ID = "pager" } });

            // 57 records at 7 per page make 8 full pages plus 1 record, which is 9 pages, so the
            // last link is page=9.
            Assert.Contains("记录总数:57 总页数:9", html);
            Assert.Contains("?page=9\"", html);
        }
    }
}
