/*
 * Renders the posting views inside ViewPage together with the controls their pages hold, posts
 * their forms, and checks the stored posts and the redirect each view chose. Editor and Breadcrumb
 * build the PostEditer and MapPath as the page places them; the editor's field names follow from
 * those IDs and the skin, and Fields sends them under that prefix. Deleting goes through the
 * DeletePost constructor after WebHost.Begin sets up the request, and moderation through
 * ModerateForum's postbacks. One test swaps the static settings SiteSettings keeps and restores
 * them in finally, so later tests see the values as before.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using DorreTor.Components;
using DorreTor.Components.Controls;
using DorreTor.Components.Controls.Views;
using PelraNex.Security;
using Xunit;
using static Backend.Tests.ViewPage;
using static Backend.Tests.ForumDataTests;

namespace Backend.Tests
{
    // The posting screens with the site's skins: new topic, reply and edit through the post
    // editor, deleting a post, and approving posts on the moderation screen.
    [Collection("Forum database")]
    public class PostingViewTests
    {
        public PostingViewTests(ForumDatabase db)
        {
            ForumDatabase.NewRequest();
        }

        // The post editor as the page places it.
        static PostEditer Editor()
        {
            // The ID v and the skin path decide the names the editor's inputs render under;
            // changing either changes the names Fields has to send.
            PostEditer editor = new PostEditer();
            editor.ID = "v";
            editor.SkinFileUrl = "skins/PostData.ascx";
            return editor;
        }

        // The breadcrumb the editor's page holds, which the editor adds to.
        static MapPath Breadcrumb()
        {
            // The editor adds its entries to this control, so the tests place it ahead of the
            // editor.
            MapPath mapPath = new MapPath();
            mapPath.ID = "mapPath";
            mapPath.TopNode = 1;
            return mapPath;
        }

        // The editor's fields: subject, body and the send button.
        static string Fields(string subject, string body)
        {
            // Every field name gets the ctl00$ctl00$ prefix, for example ctl00$ctl00$PostSubject,
            // and cmdEidt is the send button as the skin spells it.
            return FormOf("ctl00$ctl00$", "PostSubject", subject, "PostBody", body, "cmdEidt", "发表");
        }

        [Fact]
        public void TopicIsPostedAndRepliedToAndAnonymousIsRefused()
        {
            ForumDatabase.NewUser("scribe", "Registered Users");
            int board = Forums.CreateForum("Letters", ForumType.Forum, -1, false);
            string url = "http://127.0.0.1/forum/addpost.aspx?forumid=" + board;
            // With forumid in the query the editor starts a new topic and sends the browser back
            // to the board.
            Post(url, Fields("Dear editor", "a letter"), "scribe", Breadcrumb, Editor);
            Assert.Equal("http://127.0.0.1//forum/showforum.aspx?forumid=" + board, Redirect);
            int total = 0;
            DataRow topic = Topics.GetTopics(ref total, 10, 1, board).Rows[0];
            Assert.Equal("Dear editor", topic["Subject"]);

            int topicId = (int)topic["PostId"];
            url = "http://127.0.0.1/forum/addpost.aspx?postid=" + topicId;
            // With postid it replies to that topic and redirects to the topic's page; the reply is
            // the second row GetPosts returns.
            Post(url, Fields("Re:Dear editor", "answer"), "scribe", Breadcrumb, Editor);
            Assert.Equal("http://127.0.0.1//forum/showpost.aspx?postid=" + topicId, Redirect);
            Assert.Equal("answer", Posts.GetPosts(topicId).Rows[1]["Body"]);

            url = "http://127.0.0.1/forum/addpost.aspx?forumid=" + board;
            // With no user signed in the editor refuses on the GET itself, and the refusal comes
            // wrapped by the page.
            HttpUnhandledException refused = Assert.Throws<HttpUnhandledException>(() => Get(url, "", Breadcrumb, Editor));
            Assert.IsType<UnauthorizedAccessException>(refused.InnerException);

            // A page without the breadcrumb posts a new topic too.
            Post(url, Fields("Second letter", "b"), "scribe", Editor);
            Assert.Equal("http://127.0.0.1//forum/showforum.aspx?forumid=" + board, Redirect);

            // Images typed in the body keep their place and the text between them, with their
            // source and size only.
            Post(url, Fields("Pictures", "<img src=\"/a.gif\" width=\"20\" style=\"float:left\"/> and <img src=\"/b.gif\"/>"), "scribe", Editor);
            int pictures = (int)Topics.GetTopics(ref total, 10, 1, board).Select("Subject = 'Pictures'")[0]["PostId"];
            // The stored body keeps both images with only src and width, drops the style, and
            // turns the spaces around the word into &nbsp;.
            Assert.Equal("<img src=\"/a.gif\" width=\"20\"/>&nbsp;and&nbsp;<img src=\"/b.gif\"/>", Posts.GetPost(pictures).Body);
        }

        [Fact]
        public void PostIsEditedByItsAuthor()
        {
            User author = ForumDatabase.NewUser("redrafter", "Registered Users");
            int board = Forums.CreateForum("Drafts", ForumType.Forum, -1, false);
            Post topic = NewTopic(board, "First draft", author);
            // The body is stored with &nbsp; and <br>, which the editor shows in its textarea as a
            // plain space and a line break.
            topic.Body = "first&nbsp;draft<br>end";
            // The lock is set beforehand so the test can check that an edit by the author keeps
            // it.
            topic.IsLocked = true;
            Posts.UpdatePost(topic);
            string url = "http://127.0.0.1/admin/forums/PostAdmin.aspx?postid=" + topic.PostId;
            // A factory, so each request builds a new editor in EditPost mode.
            Func<Control> edit = () =>
            {
                PostEditer editor = Editor();
                editor.Mode = PostMode.EditPost;
                return editor;
            };
            Assert.Contains("first draft\r\nend</textarea>", Get(url, "redrafter", Breadcrumb, edit));
            Post(url, Fields("Final draft", "final"), "redrafter", Breadcrumb, edit);
            Assert.Equal("http://127.0.0.1//forum/showpost.aspx?postid=" + topic.PostId, Redirect);
            ForumDatabase.NewRequest();
            Assert.Equal("Final draft", Posts.GetPost(topic.PostId).Subject);
            Assert.True(Posts.GetPost(topic.PostId).IsLocked);
        }

        // System/Approve at 1 (in place of the section SiteSettings has read) makes a new topic wait.
        [Fact]
        public void PostWaitsForApprovalWhenTheSiteSaysSo()
        {
            ForumDatabase.NewUser("applicant", "Registered Users");
            int board = Forums.CreateForum("Applications", ForumType.Forum, -1, false);
            // settings is a private static field, read and replaced through reflection; shipped
            // keeps the original so finally can put it back even if a post throws.
            FieldInfo settings = typeof(SiteSettings).GetField("settings", BindingFlags.NonPublic | BindingFlags.Static);
            object shipped = settings.GetValue(null);
            settings.SetValue(null, new NameValueCollection { { "Approve", "1" } });
            try
            {
                Post("http://127.0.0.1/forum/addpost.aspx?forumid=" + board, Fields("Let me in", "please"), "applicant", Breadcrumb, Editor);
                // Without the setting a new topic does not wait.
                settings.SetValue(null, new NameValueCollection());
                Post("http://127.0.0.1/forum/addpost.aspx?forumid=" + board, Fields("Walk in", "freely"), "applicant", Breadcrumb, Editor);
            }
            finally
            {
                settings.SetValue(null, shipped);
            }
            // Only the topic posted while Approve was 1 waits; the second, posted with an empty
            // collection, does not.
            Assert.Equal(new object[] { "Let me in" }, Posts.GetNoApprovedPosts(board).Rows.Cast<DataRow>().Select(r => r["Subject"]));
        }

        [Fact]
        public void PostIsDeletedByAnAdministratorOnly()
        {
            User author = ForumDatabase.NewUser("litterer", "Registered Users");
            ForumDatabase.NewUser("sweeper", "ForumAdministrator");
            int board = Forums.CreateForum("Junk", ForumType.Forum, -1, false);
            Post topic = NewTopic(board, "Spam", author);
            string url = "http://127.0.0.1/forum/deletepost.aspx?postid=" + topic.PostId;
            // Begin sets up the request for this URL and user; the delete happens while DeletePost
            // is constructed, as the checks after each new show.
            WebHost.Begin(url, null, "litterer");
            // The author alone may not delete even their own topic.
            Assert.Throws<UnauthorizedAccessException>(() => new DeletePost());

            Post reply = NewReply(topic, author, true);
            Assert.Equal(2, Posts.GetPosts(topic.PostId).Rows.Count);
            WebHost.Begin("http://127.0.0.1/forum/deletepost.aspx?postid=" + reply.PostId, null, "sweeper");
            // Deleting the reply removes only that post, leaving the topic's one row.
            new DeletePost();
            Assert.Equal(1, Posts.GetPosts(topic.PostId).Rows.Count);

            WebHost.Begin(url, null, "sweeper");
            new DeletePost();
            // Deleting the topic sends the browser to its board, and the board's list is empty
            // afterwards.
            Assert.Equal("http://127.0.0.1//forum/showforum.aspx?forumid=" + board, Redirect);
            int total = 0;
            Assert.Equal(0, Topics.GetTopics(ref total, 10, 1, board).Rows.Count);

            // Without a post id nothing is deleted and the page goes back to the forum home.
            WebHost.Begin("http://127.0.0.1/forum/deletepost.aspx", null, "sweeper");
            new DeletePost();
            Assert.Equal("http://127.0.0.1//forum/default.aspx", Redirect);
        }

        [Fact]
        public void ModeratorApprovesAWaitingPostAndOthersAreRefused()
        {
            User author = ForumDatabase.NewUser("newbie", "Registered Users");
            ForumDatabase.NewUser("moderator", "ForumAdministrator");
            int board = Forums.CreateForum("Vetted", ForumType.Forum, -1, false);
            Post waiting = NewReply(NewTopic(board, "Hello", author), author, false);
            string url = "http://127.0.0.1/admin/forums/ModerateForum.aspx?forumid=" + board;
            string html = Get(url, "moderator", View<ModerateForum>);
            // The waiting reply is listed with a link to the post.
            Assert.Contains("/forum/showpost.aspx?postid=" + waiting.PostId + "\">Re:Hello</a>", html);

            // Target gives the postback fields of the control beside that link; posting them
            // approves the reply.
            Post(url, Target(html, ">Re:Hello</a>"), "moderator", View<ModerateForum>);
            Assert.Empty(Posts.GetNoApprovedPosts(board).Rows);

            // Another moderator approves the first post after the list was shown: the row clicked
            // is still the post approved.
            Post first = NewReply(NewTopic(board, "One", author), author, false);
            Post second = NewReply(NewTopic(board, "Two", author), author, false);
            Post third = NewReply(NewTopic(board, "Three", author), author, false);
            html = Get(url, "moderator", View<ModerateForum>);
            // With One approved, a row position taken from the page shown earlier would now point
            // at Three, yet the click on Two must still approve Two.
            Posts.Approve(first.PostId);
            Post(url, Back(html, Target(html, ">Re:Two</a>")), "moderator", View<ModerateForum>);
            Assert.Equal(new[] { third.PostId }, Ids(Posts.GetNoApprovedPosts(board), "postid"));

            // newbie is only a Registered User and is refused the moderation page.
            HttpUnhandledException refused = Assert.Throws<HttpUnhandledException>(() => Get(url, "newbie", View<ModerateForum>));
            Assert.IsType<UnauthorizedAccessException>(refused.InnerException);
        }
    }
}
