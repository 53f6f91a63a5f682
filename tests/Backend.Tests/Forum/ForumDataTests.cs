/*
 * Exercises the forum's data layer directly, without views: boards through Forums, posts through
 * Posts, topic lists through Topics, role entries through Permissions and keyword search through
 * Searchs, all against the shared test database. NewTopic and NewReply build posts the way the
 * posting code does and are reused by the view tests. Ids flattens a result table to one integer
 * column, so order and membership can be compared as arrays. Tests that read counters back after
 * writing call NewRequest again first.
 */
using System.Collections;
using System.Data;
using System.Linq;
using DorreTor.Components;
using DorreTor.Components.Providers;
using PelraNex.Security;
using Permission = DorreTor.Components.Permission;
using AccessControlEntry = PelraNex.Security.AccessControlEntry;
using Xunit;

namespace Backend.Tests
{
    // Boards, posts, topics, permissions and search over the real database, through the forum's
    // Forums, Posts, Topics, Permissions and Searchs as its views call them.
    [Collection("Forum database")]
    public class ForumDataTests
    {
        public ForumDataTests(ForumDatabase db)
        {
            ForumDatabase.NewRequest();
        }

        /// <summary>
        /// Casts each row's value to int, so the column must hold non-null integers; an empty table
        /// gives an empty array. The array keeps the table's row order, which several assertions
        /// depend on.
        /// </summary>
        internal static int[] Ids(DataTable dt, string column)
        {
            return dt.Rows.Cast<DataRow>().Select(r => (int)r[column]).ToArray();
        }

        /// <summary>
        /// A topic is a level-1 post with no parent or topic id set; the paging test shows that
        /// AddPost gives it its own id as both TopicId and ParentId, and the stored post it returns
        /// carries those ids.
        /// </summary>
        internal static Post NewTopic(int forumId, string subject, User author)
        {
            Post p = new Post();
            p.ForumId = forumId;
            p.PostLevel = 1;
            p.Subject = subject;
            p.Body = subject + " body";
            p.IsApproved = true;
            return Posts.AddPost(p, author);
        }

        // As PostData.AddPost builds a reply.
        internal static Post NewReply(Post post, User author, bool approved)
        {
            Post p = new Post();
            p.ForumId = post.ForumId;
            p.ParentId = post.PostId;
            p.PostLevel = post.PostLevel + 1;
            p.TopicId = post.TopicId;
            // Places the reply after the topic's current posts: a topic with TotalPosts 0 gives
            // its first reply SortOrder 1. Topic is read after TopicId has been assigned on the
            // line above.
            p.SortOrder = p.Topic.TotalPosts + 1;
            p.Subject = "Re:" + post.Subject;
            p.Body = "reply";
            // A reply passed false stays in the moderation queue, which the approval tests rely
            // on.
            p.IsApproved = approved;
            return Posts.AddPost(p, author);
        }

        [Fact]
        public void BoardIsCreatedListedUnderItsParentAndReordered()
        {
            // The last argument makes Talk a group at the top level (-1); Cooking and Travel are
            // plain boards under it.
            int group = Forums.CreateForum("Talk", ForumType.Forum, -1, true);
            int a = Forums.CreateForum("Cooking", ForumType.Forum, group, false);
            int b = Forums.CreateForum("Travel", ForumType.Forum, group, false);
            // The assertions fix what each call returns: groups of a given type with 1, none for
            // the other type with 2, a parent's boards in order with 0, and nothing with 1.
            Assert.Contains(group, Ids(Forums.GetForumGroup(ForumType.Forum, 1), "ForumId"));
            Assert.DoesNotContain(group, Ids(Forums.GetForumGroup(ForumType.News, 2), "ForumId"));
            Assert.Equal(new[] { a, b }, Ids(Forums.GetForumGroup(group, 0), "ForumId"));
            Assert.Empty(Ids(Forums.GetForumGroup(group, 1), "ForumId"));

            // Moving Travel up swaps it with Cooking; moving it up again when it is already first
            // leaves the order as it is instead of failing.
            Forums.ChangeForumSortOrder(b, true);
            Assert.Equal(new[] { b, a }, Ids(Forums.GetForumGroup(group, 2), "ForumId"));
            Forums.ChangeForumSortOrder(b, true);
            Assert.Equal(new[] { b, a }, Ids(Forums.GetForumGroup(group, 2), "ForumId"));

            Forum board = Forums.GetForum(a);
            Assert.Equal(group, board.ParentId);
            Assert.False(board.IsGroup);
            // A new board starts with four permission entries.
            Assert.Equal(4, Permissions.GetPermissions(a).Count);
        }

        [Fact]
        public void TopicsArePagedAndCountedAndRepliesFollowTheirTopic()
        {
            User author = ForumDatabase.NewUser("poster");
            int board = Forums.CreateForum("Board", ForumType.Forum, -1, false);
            Post first = NewTopic(board, "first", author);
            Post second = NewTopic(board, "second", author);
            Assert.Equal(first.PostId, first.TopicId);
            Assert.Equal(first.PostId, first.ParentId);

            int total = 0;
            // Read as page size then page number, size 1 and page 2 gives one row; that row is
            // first, so the list is newest first with second on page 1. total receives the count
            // of all topics, 2. Column 10 of the row holds the subject.
            DataTable page = Topics.GetTopics(ref total, 1, 2, board);
            Assert.Equal(2, total);
            Assert.Equal(new[] { first.PostId }, Ids(page, "PostId"));
            Assert.Equal("first", page.Rows[0][10]);

            Post reply = NewReply(first, author, true);
            Assert.Equal(2, reply.PostLevel);
            Assert.Equal(first.TopicId, reply.TopicId);
            Assert.Equal(new[] { first.PostId, reply.PostId }, Ids(Posts.GetPosts(first.PostId), "PostId"));
            // After a new request the topic's TotalPosts counts the reply only (1), the earlier
            // topic is row 1 in the newest-first list, and the author's stored TotalPosts property
            // reads 3: two topics plus the reply.
            ForumDatabase.NewRequest();
            Assert.Equal(1, Posts.GetPost(reply.PostId).Topic.TotalPosts);
            Assert.Equal(1, (int)Topics.GetTopics(ref total, 10, 1, board).Rows[1]["TotalPosts"]);
            Assert.Equal("3", Users.Provider.GetUser(author.UserId).Propertys["TotalPosts"]);
        }

        [Fact]
        public void PostIsUpdatedApprovedAndDeleted()
        {
            User author = ForumDatabase.NewUser("editor");
            int board = Forums.CreateForum("Moderated", ForumType.Forum, -1, false);
            Post topic = NewTopic(board, "draft", author);
            Post reply = NewReply(topic, author, false);
            // The unapproved reply is listed for moderation and left out of GetPosts, while
            // GetAdminPosts returns both rows.
            Assert.Equal(new[] { reply.PostId }, Ids(Posts.GetNoApprovedPosts(board), "postid"));
            Assert.Equal(new[] { topic.PostId }, Ids(Posts.GetPosts(topic.PostId), "postid"));
            Assert.Equal(2, Posts.GetAdminPosts(topic.PostId).Rows.Count);

            Posts.Approve(reply.PostId);
            Assert.Empty(Ids(Posts.GetNoApprovedPosts(board), "postid"));

            topic.Subject = "final";
            topic.IsLocked = true;
            Posts.UpdatePost(topic);
            ForumDatabase.NewRequest();
            // Passing true counts a view, so TotalViews reads 1 after this single call; the
            // subject and lock come back as stored.
            Post read = Posts.GetPost(topic.PostId, true);
            Assert.Equal("final", read.Subject);
            Assert.True(read.IsLocked);
            Assert.Equal(1, read.TotalViews);

            // Deleting the topic removes it from the list and sets total from the -1 it was seeded
            // with to 0; the reply goes with it.
            Posts.DeletePost(topic.PostId);
            int total = -1;
            Assert.Equal(0, Topics.GetTopics(ref total, 10, 1, board).Rows.Count);
            Assert.Equal(0, total);
            Assert.Empty(Ids(Posts.GetAdminPosts(reply.PostId), "postid"));
        }

        [Fact]
        public void HotTopicsAreTheMostViewed()
        {
            User author = ForumDatabase.NewUser("hot");
            int news = Forums.CreateForum("Headlines", ForumType.News, -1, false);
            Post calm = NewTopic(news, "calm", author);
            Post hot = NewTopic(news, "hot", author);
            // Two counted reads give hot 2 views against calm's 0, which decides the order.
            Posts.GetPost(hot.PostId, true);
            Posts.GetPost(hot.PostId, true);

            DataTable byBoard = Topics.GetHotTopics(news, 10);
            Assert.Equal(new[] { hot.PostId, calm.PostId }, Ids(byBoard, "postid"));
            // The row holds views, board id, post id, subject and board name, in that order.
            Assert.Equal(new object[] { 2, news, hot.PostId, "hot", "Headlines" }, byBoard.Rows[0].ItemArray);
            Assert.Equal(hot.PostId, (int)Topics.GetHotTopics(ForumType.News, 1).Rows[0][2]);
        }

        [Fact]
        public void PermissionsAreKeptPerRoleAndResolvedForAUsersRoles()
        {
            int board = Forums.CreateForum("Members", ForumType.Forum, -1, false);
            Forum forum = Forums.GetForum(board);
            User member = ForumDatabase.NewUser("member", "Registered Users");
            User anonymous = Users.GetAnonymousUser();
            // Before any role entry is added, anonymous may view but not post, and a Registered
            // Users member may post but not administer.
            Assert.True(Permissions.ValidatePermissions(forum, Permission.View, anonymous));
            Assert.False(Permissions.ValidatePermissions(forum, Permission.Post, anonymous));
            Assert.True(forum.ResolvePermission(member).Post);
            Assert.False(forum.ResolvePermission(member).Administer);

            // The role is made and the member added through RolesProvider, so the grant below
            // reaches the member through that role.
            RolesProvider roles = new RolesProvider();
            roles.CreateRole("Moderators");
            roles.AddUsersToRoles(new[] { "member" }, new[] { "Moderators" });
            ForumPermission fp = new ForumPermission();
            fp.ForumId = board;
            fp.RoleId = roles.GetRole("Moderators").RoleId;
            // Allow on Administer for the role's entry lets the member administer once the entry
            // is added.
            fp.SetBit(PermissionAccess.Administer, AccessControlEntry.Allow);
            Permissions.AddPermission(fp);
            Assert.True(forum.ResolvePermission(member).Administer);

            // Switching the same entry to Deny and updating turns Administer off both in the
            // stored entry and in the member's resolved result.
            fp.SetBit(PermissionAccess.Administer, AccessControlEntry.Deny);
            Permissions.UpdatePermission(fp);
            Assert.False(Permissions.GetPermission(board, fp.RoleId).Administer);
            Assert.False(forum.ResolvePermission(member).Administer);

            // Removing the entry leaves GetPermission null and the board back at its four default
            // entries.
            Permissions.RemovePermission(fp);
            Assert.Null(Permissions.GetPermission(board, fp.RoleId));
            Assert.Equal(4, Permissions.GetPermissions(board).Count);
        }

        [Fact]
        public void EditingAnotherUsersPostNeedsAdminister()
        {
            int board = Forums.CreateForum("Own posts", ForumType.Forum, -1, false);
            Forum forum = Forums.GetForum(board);
            User author = ForumDatabase.NewUser("author", "Registered Users");
            User other = ForumDatabase.NewUser("other", "Registered Users");
            Post post = NewTopic(board, "mine", author);
            // The author may edit their own post without Administer, and since a refusal is
            // thrown, this call passing is the check; another member may not edit it and anonymous
            // may not post.
            Permissions.AccessCheck(forum, Permission.Edit, author, post);
            Assert.Throws<System.UnauthorizedAccessException>(() => Permissions.AccessCheck(forum, Permission.Edit, other, post));
            Assert.Throws<System.UnauthorizedAccessException>(() => Permissions.AccessCheck(forum, Permission.Post, Users.GetAnonymousUser()));
        }

        [Fact]
        public void SearchFindsTopicsByKeywordInForumsOrNews()
        {
            User author = ForumDatabase.NewUser("searcher");
            int board = Forums.CreateForum("Databases", ForumType.Forum, -1, false);
            Post topic = NewTopic(board, "PostgreSQL tips", author);
            NewTopic(board, "Other things", author);

            // Arguments read as board id (-1 for all), keyword and mode. A lowercase keyword finds
            // PostgreSQL, so matching ignores case, and column 7 holds the subject. A null keyword
            // with a board id lists all of that board's topics, and mode 1 finds nothing for a
            // topic on a forum board.
            DataTable found = Searchs.GetSearchData(-1, "postgresql", 0);
            Assert.Equal(new[] { topic.PostId }, Ids(found, "postid"));
            Assert.Equal("PostgreSQL tips", found.Rows[0][7]);
            Assert.Equal(2, Searchs.GetSearchData(board, null, 0).Rows.Count);
            Assert.Empty(Ids(Searchs.GetSearchData(-1, "postgresql", 1), "postid"));
        }
    }
}
