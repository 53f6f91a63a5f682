/*
 * Renders the reading views over data the tests make through Forums, Posts, Links, ImageIndexs and
 * Resources, and checks the HTML for the links, text and counts each view shows. Most views render
 * alone through ViewPage.Get; the post views also take Master, which supplies the breadcrumb
 * region they write into. Count counts literal occurrences of a piece of text. Links, image
 * entries and content blocks a test adds are removed in finally so later tests do not find them,
 * while boards and posts are left in place.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using DorreTor.Components;
using DorreTor.Components.Controls;
using DorreTor.Components.Controls.Views;
using PelraNex.Controls;
using PelraNex.Security;
using Xunit;
using static Backend.Tests.ViewPage;
using static Backend.Tests.ForumDataTests;

namespace Backend.Tests
{
    // The reading screens, each run with the site's skin over boards and posts made through the
    // forum's own calls.
    [Collection("Forum database")]
    public class ReadingViewTests
    {
        public ReadingViewTests(ForumDatabase db)
        {
            ForumDatabase.NewRequest();
        }

        // The page's master control with the breadcrumb region that the post views add to.
        static ContentContainer Master()
        {
            // The breadcrumb sits inside the region, and the region is added to the master's Items
            // rather than its Controls.
            ContentContainer master = new ContentContainer();
            master.ID = "Container";
            PelraNex.Controls.MasterPages.Content region = new PelraNex.Controls.MasterPages.Content();
            region.ID = "MapPathRegion";
            MapPath mapPath = new MapPath();
            mapPath.ID = "mapPath";
            region.Controls.Add(mapPath);
            master.Items.Add(region);
            return master;
        }

        static int Count(string html, string text)
        {
            // Escape makes the text match literally, so ? and . in URLs count as themselves;
            // matches never overlap.
            return Regex.Matches(html, Regex.Escape(text)).Count;
        }

        [Fact]
        public void BoardTopicListIsPaged()
        {
            User author = ForumDatabase.NewUser("noticer");
            int board = Forums.CreateForum("Notices", ForumType.News, -1, false);
            // Eleven topics give ten links on page 1 and the one left over on page 2, which fixes
            // the page size at ten.
            for (int i = 1; i <= 11; i++)
                NewTopic(board, "notice " + i, author);
            string html = Get("http://127.0.0.1/showlist.aspx?forumid=" + board, "", () => new TopicList());
            Assert.Contains("Notices", html);
            Assert.Equal(10, Count(html, "/ShowOfficialPost.aspx?postid="));
            html = Get("http://127.0.0.1/showlist.aspx?forumid=" + board + "&page=2", "", () => new TopicList());
            Assert.Equal(1, Count(html, "/ShowOfficialPost.aspx?postid="));
        }

        // The board and footer that site/default.aspx names, as a new database holds them.
        [Fact]
        public void HomePageBoxesShowTheFirstBoardAndTheFooter()
        {
            // Board 1 and the S-Footer block come from a new database and not from this test, so
            // the test makes no data of its own.
            string html = Get("http://127.0.0.1/default.aspx", "", () => new TopicList { ForumId = 1, AllowPaging = false }, () => new Footer { ResourceCode = "S-Footer" });
            Assert.Contains("/theme/default/images/folder.gif'>&nbsp;新闻", html);
            Assert.Contains("/showlist.aspx?forumid=1", html);
            Assert.Contains("DorreTor", html);
        }

        [Fact]
        public void ForumHomeListsGroupsAndBoardsAndAGroupItsBoards()
        {
            int group = Forums.CreateForum("Hobbies", ForumType.Forum, -1, true);
            int board = Forums.CreateForum("Knitting", ForumType.Forum, group, false);
            // The forum home lists groups but not the boards inside them; with parent set it lists
            // the group's boards and links the group's name back to its own page.
            string html = Get("http://127.0.0.1/forum/default.aspx", "", View<ForumGroup>);
            Assert.Contains("default.aspx?parent=" + group + "\">Hobbies</a>", html);
            Assert.DoesNotContain("Knitting", html);

            html = Get("http://127.0.0.1/forum/default.aspx?parent=" + group, "", View<ForumGroup>);
            Assert.Contains("showforum.aspx?forumid=" + board + "\">Knitting</a>", html);
            Assert.Contains("href=\"default.aspx?parent=" + group + "\">Hobbies</a>", html);
        }

        [Fact]
        public void BoardPageListsItsTopicsWithTheNewTopicLinkForMembers()
        {
            User author = ForumDatabase.NewUser("gardener", "Registered Users");
            int board = Forums.CreateForum("Gardens", ForumType.Forum, -1, false);
            Post topic = NewTopic(board, "Roses in winter", author);
            string url = "http://127.0.0.1/forum/showforum.aspx?forumid=" + board;
            // A member sees the new topic link; for a visitor who is not signed in the page has
            // none.
            string html = Get(url, "gardener", View<TopicView>);
            Assert.Contains("/forum/showpost.aspx?postid=" + topic.PostId + "\">Roses in winter</a>", html);
            Assert.Contains("/user/showprofile.aspx?userid=" + author.UserId, html);
            Assert.Contains("/forum/addpost.aspx?forumid=" + board, html);
            Assert.Contains(">> Gardens<", html);
            Assert.DoesNotContain("/forum/addpost.aspx", Get(url, "", View<TopicView>));
        }

        [Fact]
        public void HotPostsAndTheTabbedHotNewsListTheMostViewed()
        {
            User author = ForumDatabase.NewUser("reporter");
            int board = Forums.CreateForum("Chess", ForumType.Forum, -1, false);
            Post opening = NewTopic(board, "Sicilian opening", author);
            int news = Forums.CreateForum("Local news", ForumType.News, -1, false);
            Post story = NewTopic(news, "Bridge reopens", author);

            // No views are counted, yet the topic still appears: with a single topic on the board
            // it comes first whatever the counts.
            string html = Get("http://127.0.0.1/default.aspx", "", () => new HotPosts { ForumId = board });
            Assert.Contains("/forum/showpost.aspx?postid=" + opening.PostId + "\">Sicilian opening</a>", html);

            // For news the tab lists the news board under showlist and its topic under
            // ShowOfficialPost.
            html = Get("http://127.0.0.1/default.aspx", "", () => new HotPostsTab { Forumtype = ForumType.News });
            Assert.Contains("/showlist.aspx?forumid=" + news, html);
            Assert.Contains("/ShowOfficialPost.aspx?postid=" + story.PostId + "\">Bridge reopens</a>", html);
        }

        [Fact]
        public void FriendlyLinksAndFeaturedImagesAreListed()
        {
            // These entries are not tied to any board made here, so finally deletes them again,
            // the link by its title and the image entry by its post id.
            Links.AddLink("Mono project", "http://www.mono-project.com/");
            ImageIndex index = new ImageIndex();
            index.PostId = 7;
            index.ImageUrl = "7.jpg";
            index.Subject = "Lighthouse";
            index.Comment = "by night";
            index.PostDate = DateTime.Now;
            ImageIndexs.CreateIndex(index);
            try
            {
                string html = Get("http://127.0.0.1/default.aspx", "", () => new LinkList(), () => new IndexList());
                Assert.Contains("href=\"http://www.mono-project.com/\" target=\"_blank\">Mono project</a>", html);
                // The image URL is placed under /Resources/images/Index/.
                Assert.Contains("/Resources/images/Index/7.jpg", html);
                Assert.Contains("/ShowOfficialPost.aspx?postid=7\">Lighthouse</a>", html);
            }
            finally
            {
                // The link is found by its title in column 1, and its id is taken from column 0.
                Links.DeleteLink((int)Links.GetLinks().Rows.Cast<DataRow>().First(r => (string)r[1] == "Mono project")[0]);
                ImageIndexs.DeleteIndex(7);
            }
        }

        [Fact]
        public void ContentBlockIsShownOnItsPageAndInTheFooter()
        {
            Resource block = new Resource();
            // Footer is given this same code below and must show this block's text.
            block.Code = "S-footer";
            block.Title = "Imprint";
            block.Text = "<p>made in Porto</p>";
            block = Resources.AddResource(block);
            try
            {
                Assert.Contains("<p>made in Porto</p>", Get("http://127.0.0.1/default.aspx", "", () => new Footer { ResourceCode = "S-footer" }));
                string html = Get("http://127.0.0.1/showresource.aspx?id=" + block.Id, "", View<ResourceView>);
                Assert.Contains("Imprint", html);
                Assert.Contains("<p>made in Porto</p>", html);
            }
            finally
            {
                Resources.DeleteResource(block.Id);
            }
        }

        [Fact]
        public void SearchFindsATopicByKeyword()
        {
            User author = ForumDatabase.NewUser("zoologist");
            int board = Forums.CreateForum("Animals", ForumType.Forum, -1, false);
            Post topic = NewTopic(board, "Zebra stripes", author);
            string url = "http://127.0.0.1/search.aspx?sty=-1&keywords=zebra&mode=0";
            // sty -1 searches every board with the keyword, and mode 0 is the mode that finds
            // forum topics in the data tests; the page reports a result count of 1.
            string html = Get(url, "", View<SearchView>);
            Assert.Contains("结果约1条", html);
            Assert.Contains("/forum/showpost.aspx?postid=" + topic.PostId + "\">Zebra stripes</a>", html);
        }

        [Fact]
        public void NewsPostShowsWithItsCommentFormAndBreadcrumb()
        {
            User author = ForumDatabase.NewUser("columnist", "Registered Users");
            int news = Forums.CreateForum("Columns", ForumType.News, -1, false);
            Post post = NewTopic(news, "On bridges", author);
            string url = "http://127.0.0.1/ShowOfficialPost.aspx?postid=" + post.PostId;
            // Master comes before the view, so the breadcrumb region is there when the view adds
            // to it; rendered for its author, the page also links to PostAdmin for the post.
            string html = Get(url, "columnist", Master, View<OfficialPostView>);
            Assert.Contains("On bridges body", html);
            Assert.Contains("/showcomment.aspx?postid=" + post.PostId, html);
            Assert.Contains("/admin/forums/PostAdmin.aspx?postid=" + post.PostId, html);
            // The comment form's subject is filled in as Re: followed by the title.
            Assert.Contains("value=\"Re:On bridges\"", html);
            Assert.Contains("/showlist.aspx?forumid=" + news + "\">Columns</a>", html);

            // A subject with markup is shown as typed in the title and the comment line.
            post = NewTopic(news, "On <i>arches</i>", author);
            html = Get("http://127.0.0.1/ShowOfficialPost.aspx?postid=" + post.PostId, "columnist", Master, View<OfficialPostView>);
            Assert.Contains("发表关于\"On &lt;i&gt;arches&lt;/i&gt;\"的评论", html);
            // With the comment line escaped, a count of 1 means the raw markup appears in exactly
            // one place.
            Assert.Equal(1, Count(html, "<i>arches</i>"));
        }

        [Fact]
        public void NewsMenusListTheSectionsAndTheSiteMapTools()
        {
            // A news group with one section under it: the header links the group to showgrouplist
            // and the section to showlist, next to search and the forum home.
            int world = Forums.CreateForum("World", ForumType.News, -1, true);
            int europe = Forums.CreateForum("Europe", ForumType.News, world, false);
            string html = Get("http://127.0.0.1/default.aspx", "", View<Header>);
            Assert.Contains("/showgrouplist.aspx?parent=" + world, html);
            Assert.Contains("/showlist.aspx?forumid=" + europe, html);
            Assert.Contains("/search.aspx", html);
            Assert.Contains("/forum/default.aspx", html);
            // The admin settings file is expected at the site root.
            Assert.Equal("~/admin.config", AdminSettings.FileLocation);

            html = Get("http://127.0.0.1/showlist.aspx?forumid=" + europe, "", View<ChildHeader>);
            // The child header names the parent group and links the current section.
            Assert.Contains("World首页", html);
            Assert.Contains("/showlist.aspx?forumid=" + europe + "\">Europe</a>", html);
        }

        [Fact]
        public void ForumPostShowsWithItsReplies()
        {
            User author = ForumDatabase.NewUser("debater", "Registered Users");
            int board = Forums.CreateForum("Debates", ForumType.Forum, -1, false);
            Post topic = NewTopic(board, "Tabs or spaces", author);
            Post reply = NewReply(topic, author, true);
            // The reply is stored with &nbsp; and <br>, and the comment list shows it unchanged
            // after Re: and the subject.
            reply.Body = "one&nbsp;tab<br>two";
            Posts.UpdatePost(reply);
            string html = Get("http://127.0.0.1/showcomment.aspx?postid=" + topic.PostId, "debater", Master, View<CommentView>);
            Assert.Contains("debater&nbsp;", html);
            // IndexOf gives -1 when the text is missing, which falls below the range, so the topic
            // body must be present and come before the comment count line.
            Assert.InRange(html.IndexOf("Tabs or spaces body"), 0, html.IndexOf("共1条评论"));
            Assert.Contains("Re:Tabs or spaces：one&nbsp;tab<br>two</li>", html);
            Assert.Contains("value=\"Re:Tabs or spaces\"", html);
            Assert.Contains("/showlist.aspx?forumid=" + board + "\">Debates</a>", html);
        }
    }
}
