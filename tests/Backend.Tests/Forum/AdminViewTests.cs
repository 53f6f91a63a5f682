/*
 * Drives the administration views through ViewPage's Get and Post helpers as a signed-in system
 * administrator, then checks both the rendered HTML and the forum's stores (Roles, Forums,
 * Resources) for the change the form made. Each test makes its administrator with Admin, usually
 * fetches the page first, and feeds that HTML back through Back so the post carries the view's own
 * state along with the command button's name. Redirect holds where a successful command sent the
 * browser. The last two tests show the same views refusing a user outside that role: once as an
 * exception, and once, with session and timeout state prepared, as the rendered message page.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using DorreTor.Components;
using DorreTor.Components.Controls;
using DorreTor.Components.Controls.Views;
using Backend.Tests.Controls;
using PelraNex.Security;
using Xunit;
using static Backend.Tests.ViewPage;

namespace Backend.Tests
{
    // The administration screens with the site's skins, as a system administrator uses them,
    // and refused to a signed-in user who is none.
    [Collection("Forum database")]
    public class AdminViewTests
    {
        /// <summary>
        /// Runs before every test, so each one starts from the request state NewRequest sets up; db
        /// is taken only so xUnit creates the collection's shared fixture first.
        /// </summary>
        public AdminViewTests(ForumDatabase db)
        {
            ForumDatabase.NewRequest();
        }

        /// <summary>
        /// Creates the account in the SystemAdministrator role and hands back the same name, so one
        /// call both sets up the user and gives the name that Get and Post sign in with.
        /// </summary>
        static string Admin(string name)
        {
            ForumDatabase.NewUser(name, "SystemAdministrator");
            return name;
        }

        [Fact]
        public void RoleIsCreatedAndAnExistingNameIsRefused()
        {
            string root = Admin("rolemaker");
            string url = "http://127.0.0.1/admin/security/ManageRoles.aspx";
            string html = Get(url, root, View<ManageRoles>);
            // Reads the role list once before the create; its result is not checked.
            Roles.GetAllRoles();
            // Back joins the fetched page's state to these fields, so the post reaches the first
            // repeater row's RoleName box and Create button under the names the rendered page gave
            // them.
            string create = Back(html, Form("RolesRepeater$ctl00$RoleName", "Curators", "RolesRepeater$ctl00$Create", "创建角色"));
            html = Post(url, create, root, View<ManageRoles>);
            Assert.Contains("Curators", Roles.GetAllRoles());
            Assert.Contains(">Curators</a>", html);
            // Posting the same form again tries to create Curators a second time; the failure
            // escapes the page and arrives wrapped as HttpUnhandledException.
            Assert.Throws<HttpUnhandledException>(() => Post(url, create, root, View<ManageRoles>));
        }

        [Fact]
        public void RoleIsRenamedAndDeleted()
        {
            string root = Admin("roleeditor");
            // The role is made directly through Roles, and its numeric RoleId goes into the query
            // string that RoleAdmin reads.
            Roles.CreateRole("Proofreaders");
            int id = Roles.GetRole("Proofreaders").RoleId;
            string url = "http://127.0.0.1/admin/security/RoleAdmin.aspx?roleid=" + id;
            Roles.GetAllRoles();
            Post(url, Form("TextName", "Copy editors", "TextDescription", "read twice", "CommandUpdate", "更新"), root, View<RoleAdmin>);
            // The double slash after the host is part of the redirect string as the view builds
            // it, so it is compared exactly.
            Assert.Equal("http://127.0.0.1//admin/security/ManageRoles.aspx", Redirect);
            Assert.Equal("read twice", Roles.Provider.GetRole(id).Description);
            Assert.Contains("Copy editors", Roles.GetAllRoles());

            // No Back here: the delete command alone, with roleid in the query, removes the role,
            // and checking the new name shows it was the renamed role that went.
            Post(url, Form("CommandDelete", "删除"), root, View<RoleAdmin>);
            Assert.False(Roles.Provider.RoleExists("Copy editors"));
        }

        [Fact]
        public void UserIsPutIntoARoleAndTakenOut()
        {
            string root = Admin("usermanager");
            User user = ForumDatabase.NewUser("climber", "Registered Users");
            string url = "http://127.0.0.1/admin/security/UserRolesAdmin.aspx?userid=" + user.UserId;
            string html = Get(url, root, View<UserRolesAdmin>);
            // One change takes two posts: CmdAdd moves the chosen role into the page's list and
            // the returned HTML carries that state, then CmdUpdate with that HTML saves it; the
            // role check comes only after the second post.
            html = Post(url, Back(html, Form("RoleList", "ForumAdministrator", "CmdAdd", "加入 >>")), root, View<UserRolesAdmin>);
            Post(url, Back(html, Form("CmdUpdate", "保存")), root, View<UserRolesAdmin>);
            Assert.Equal("http://127.0.0.1//admin/security/ManageUser.aspx", Redirect);
            Assert.Contains("ForumAdministrator", Roles.GetRolesForUser("climber"));

            // A second user starts in both roles so that removal can be checked; after CmdRem and
            // CmdUpdate only Registered Users is left.
            User other = ForumDatabase.NewUser("faller", "Registered Users", "ForumAdministrator");
            url = "http://127.0.0.1/admin/security/UserRolesAdmin.aspx?userid=" + other.UserId;
            html = Get(url, root, View<UserRolesAdmin>);
            html = Post(url, Back(html, Form("InUserList", "ForumAdministrator", "CmdRem", "<< 移出")), root, View<UserRolesAdmin>);
            Post(url, Back(html, Form("CmdUpdate", "保存")), root, View<UserRolesAdmin>);
            Assert.Equal(new[] { "Registered Users" }, Roles.GetRolesForUser("faller"));
        }

        [Fact]
        public void BoardsAreCreatedMovedAndASubLevelOpened()
        {
            string root = Admin("boardmaker");
            string url = "http://127.0.0.1/admin/forums/ManageForums.aspx";
            string html = Get(url, root, View<ManageForums>);
            // Name prefix of the first repeater row, which on this page holds the create fields.
            string header = "ForumRepeater$ctl00$";
            Post(url, Back(html, Form(header + "ForumName", "Workshop", header + "TypeList", "论坛", header + "isGroup", "on", header + "CreateForum", "创建版块")), root, View<ManageForums>);
            // The new group's id is found by name among the top-level rows (parent -1); Single
            // fails if the create added no Workshop row or more than one.
            int group = Forums.GetForumGroup(-1, 2).Rows.Cast<DataRow>().Where(r => (string)r["Name"] == "Workshop").Select(r => (int)r["ForumId"]).Single();
            int lathe = Forums.CreateForum("Lathe", ForumType.Forum, group, false);
            int drill = Forums.CreateForum("Drill", ForumType.Forum, group, false);
            // On the top-level page a group's row links to ManageForums with parent set to that
            // group's id.
            Assert.Contains("ManageForums.aspx?parent=" + group, Get(url, root, View<ManageForums>));

            url += "?parent=" + group;
            html = Get(url, root, View<ManageForums>);
            Assert.Contains("/admin/forums/forumadmin.aspx?forumid=" + lathe + "\">Lathe</a>", html);
            // With ctl00 again holding the create row, Lathe is ctl01 and Drill ctl02; an image
            // button posts its click as .x and .y coordinates, and clicking Drill's MoveUp puts it
            // first, giving the order drill, lathe.
            Post(url, Back(html, Form("ForumRepeater$ctl02$MoveUp.x", "1", "ForumRepeater$ctl02$MoveUp.y", "1")), root, View<ManageForums>);
            Assert.Equal(new[] { drill, lathe }, Forums.GetForumGroup(group, 2).Rows.Cast<DataRow>().Select(r => (int)r["ForumId"]).ToArray());
        }

        [Fact]
        public void ContentBlockIsAddedEditedListedAndDeleted()
        {
            string root = Admin("editorinchief");
            string url = "http://127.0.0.1/admin/resources/resourceadmin.aspx";
            // Without an id in the query the page adds a new block; the check expects Style 1
            // after a post with ckShow on.
            Post(url, Form("txtTitle", "Opening hours", "txtCode", "hours", "DataText", "<p>9 to 5</p>", "ckShow", "on", "btOk", "保存"), root, View<ResourceAdmin>);
            Assert.Equal("http://127.0.0.1//admin/resources/manageresources.aspx", Redirect);
            Resource block = Resources.GetResource("hours");
            Assert.Equal(1, block.Style);

            url += "?id=" + block.Id;
            // With the id in the query the same form updates that block instead of adding another,
            // so reading it back by id returns the new text.
            Post(url, Form("txtTitle", "Opening hours", "txtCode", "hours", "txtOrder", "3", "DataText", "<p>10 to 4</p>", "btOk", "保存"), root, View<ResourceAdmin>);
            Assert.Equal("<p>10 to 4</p>", Resources.GetResource(block.Id).Text);

            url = "http://127.0.0.1/admin/resources/manageresources.aspx";
            string html = Get(url, root, View<ManageResource>);
            // The list shows the title and the code joined by a non-breaking space; Target turns
            // the control beside that text into its postback fields, and posting them deletes the
            // block.
            Assert.Contains("Opening hours&nbsp;编码:hours", html);
            Post(url, Back(html, Target(html, "Opening hours&nbsp;编码:hours")), root, View<ManageResource>);
            Assert.Null(Resources.GetResource(block.Id));
        }

        // forumadmin.aspx sets each picker to the role's stored entry when its list is bound.
        [Fact]
        public void BoardPermissionPickerShowsTheEntrySetOnIt()
        {
            // Allow should check the first option of View's list (index 0) and NotSet the third of
            // Post's (index 2); the regex collects the id of every checked input in render order.
            PertmissionSet view = new PertmissionSet { ID = "View" };
            view.AccessControlEntry = DorreTor.Components.AccessControlEntry.Allow;
            PertmissionSet post = new PertmissionSet { ID = "Post" };
            post.AccessControlEntry = DorreTor.Components.AccessControlEntry.NotSet;
            string html = ControlPage.Render(view, post);
            Assert.Equal(new[] { "View_ctl00_0", "Post_ctl00_2" }, Regex.Matches(html, "id=\"(\\w+)\"[^>]*checked").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void SiteAdminListsTheThemeFolders()
        {
            // The theme picker is expected to select default and also to offer DorreTor, so both
            // folder names must appear as options.
            string html = Get("http://127.0.0.1/admin/default.aspx", Admin("webmaster"), View<Admin>);
            Assert.Contains("<option selected=\"selected\" value=\"default\">default</option>", html);
            Assert.Contains("value=\"DorreTor\"", html);
        }

        [Fact]
        public void SignedInUserWhoIsNoAdministratorIsRefused()
        {
            User member = ForumDatabase.NewUser("intruder", "Registered Users");
            // The query carries both roleid and userid, so every view that reads either one finds
            // a value.
            Func<Control>[] pages = { View<Admin>, View<ManageRoles>, View<ManageForums>, View<ManageResource>, View<ResourceAdmin>, View<RoleAdmin>, View<UserRolesAdmin> };
            foreach (Func<Control> page in pages)
            {
                Exception refused = Record.Exception(() => Get("http://127.0.0.1/admin/default.aspx?roleid=1&userid=" + member.UserId, "intruder", page));
                // The refusal may come bare or wrapped by the page, so the inner exception is
                // checked whenever there is one.
                Assert.IsType<UnauthorizedAccessException>(refused.InnerException ?? refused);
            }
        }

        // With the site's session the refusal answers with the message page (appSettings
        // errorpage is empty) and nothing of the refused page. Run as on the host: Response.End
        // aborts the thread (timeouts possible), on a thread that caught an earlier exception
        // above the page, below which Mono does not raise a caught abort again at the end of
        // its catch. A thread of its own, so an abort left pending does not stop the tests.
        [Fact]
        public void RefusedVisitorGetsTheMessagePage()
        {
            // Written by the request thread and read only after Join, which orders the write
            // before the read.
            string html = null;
            Thread request = new Thread(() =>
            {
                // Throwing and catching here puts the thread in the state the comment above
                // describes, with an exception already caught before the page runs.
                try { throw new HttpException(404, "an earlier request's error"); } catch { }
                html = ControlPage.RenderWith(delegate
                {
                    // Before the view renders, this delegate creates the site's context data,
                    // attaches an in-process session with a 20-minute timeout, and sets the
                    // timeout-possible flag through reflection, since that method is not public.
                    PelraNex.ContextData.Create(HttpContext.Current);
                    SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer(
                        "s1", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                        HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                    typeof(HttpContext).GetMethod("BeginTimeoutPossible", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(HttpContext.Current, null);
                }, View<Admin>());
            });
            // The test waits for the request to finish, and any abort stays on that thread.
            request.Start();
            request.Join();
            // The message paragraph must be present and themeList absent, so none of the refused
            // page's own output was written.
            Assert.Contains("<p>没有访问权限</p>", html);
            Assert.DoesNotContain("themeList", html);
        }
    }
}
