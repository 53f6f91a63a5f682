/*
 * Renders the label controls and the function-linked Menubar items through ControlPage and checks
 * their text and client calls. This covers the date written in year/month/day form, the AM/PM time
 * and the links built from SiteUrl or from the request's own address. ResourceLabelTests sits in
 * the "Forum database" xUnit collection, so it shares that collection's fixture and does not run
 * in parallel with the collection's other tests.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using PelraNex;
using PelraNex.Controls;
using Xunit;

namespace Backend.Tests.Controls
{
    public class LabelTests
    {
        [Fact]
        public void LabelsWriteTheirTextAndClientCalls()
        {
            DateLabel date = new DateLabel();
            TimeLabel time = new TimeLabel();
            time.ID = "clock";
            BackLabel back = new BackLabel();
            HomepageLabel home = new HomepageLabel();
            home.SiteUrl = "http://127.0.0.1/";
            FavoriteLabel favorite = new FavoriteLabel();
            favorite.SiteUrl = "http://127.0.0.1/";
            favorite.Name = "Site";
            Helpicon help = new Helpicon();
            help.ID = "help";
            help.HelpText = "Some help, isn't it";
            help.Text = "Date:";

            string html = ControlPage.Render(date, time, back, home, favorite, help);

            DateTime today = DateTime.Today;
            // The date is written as year年month月day日 without zero padding, for example 2024年3月9日.
            Assert.Contains(today.Year + "年" + today.Month + "月" + today.Day + "日", html);
            Assert.Contains("function showtime(id)", html);
            // TimeLabel passes its own ID to showtime, so the script updates that element.
            Assert.Contains("showtime('clock')", html);
            Assert.Contains("javascript:window.history.go(-1)", html);
            Assert.Contains("返回", html);
            // Quotes inside the onclick attribute come out HTML-encoded as &#39;.
            Assert.Contains("behavior=&#39;url(#default#homepage)&#39;", html);
            Assert.Contains("setHomePage(&#39;http://127.0.0.1/&#39;)", html);
            Assert.Contains("addFavorite(&#39;http://127.0.0.1/&#39;,&#39;Site&#39;)", html);
            Assert.Contains("return escape(&#39;Some help, isn\\u0027t it&#39;)", html);
            Assert.Contains(">Date:<img", html);
            Assert.Contains("WebResource.axd", html);

            // Without SiteUrl the site's own address, from a request over https on its default port.
            html = ControlPage.RenderAt("https://127.0.0.1/controls.aspx", new FavoriteLabel { Name = "Site" });
            // The derived address has no trailing slash and omits the default https port.
            Assert.Contains("addFavorite(&#39;https://127.0.0.1&#39;,&#39;Site&#39;)", html);
        }

        [Fact]
        public void TimeLabelShowsTheHoursFromNoonOnAsPm()
        {
            string html = ControlPage.Render(new TimeLabel());

            // The server writes the time now; the client's showtime() ticks on from it.
            Match shown = Regex.Match(html, "<span>(\\d\\d):\\d\\d:\\d\\d  ([AP]M)</span>");
            // The hour read from the span decides the suffix: for example, "14:05:00  PM" pairs an
            // hour of 12 or more with PM, and any lower hour must show AM. There are two spaces
            // before the suffix.
            Assert.Equal(int.Parse(shown.Groups[1].Value) >= 12 ? "PM" : "AM", shown.Groups[2].Value);
            // The client script applies the same noon rule as it ticks.
            Assert.Contains("if (h>=12)   dn = 'PM';", html);
        }

        [Fact]
        public void MenuItemsOfTheForumFunctionsLinkToTheGroupAndForumLists()
        {
            Menubar bar = new Menubar();
            bar.ID = "top";
            MenubarItem groups = new MenubarItem();
            // FunctionLabel alone picks the link: ShowGroupList goes to /default.aspx and
            // ShowForumList to /forum/default.aspx.
            groups.FunctionLabel = FunctionLabel.ShowGroupList;
            groups.Text = "";
            MenubarItem forums = new MenubarItem();
            forums.FunctionLabel = FunctionLabel.ShowForumList;
            forums.Text = "";
            bar.Items.Add(groups);
            bar.Items.Add(forums);

            string html = ControlPage.Render(bar);

            Assert.Contains("href=\"/default.aspx\"", html);
            Assert.Contains("href=\"/forum/default.aspx\"", html);
        }
    }

    // The label's language is the user's, looked up through the users provider (in the tests'
    // own database); the anonymous user takes the site's language from general.config.
    [Collection("Forum database")]
    public class ResourceLabelTests
    {
        [Fact]
        public void ResourceLabelShowsTheTextOfItsNameInTheUsersLanguage()
        {
            ResourceLabel save = new ResourceLabel();
            save.ResourceName = "Save";

            // Each request gets its ContextData, as the rewriter module gives it on the site.
            string html = ControlPage.RenderWith(() => ContextData.Create(HttpContext.Current), save);

            // "保存" is the text of the "Save" resource in the language the lookup picks.
            Assert.Contains("<span>保存</span>", html);
        }
    }
}
