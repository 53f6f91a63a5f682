/*
 * Runs the account pages end to end against the forum database fixture. Each test posts a form or
 * gets a page through ViewPage's Post and Get, giving a signed-in user name and view factories
 * that build the rendering controls. It then checks the rendered HTML, the Redirect target, the
 * response cookies, or what the user and role providers now store. ForumDatabase.NewUser creates
 * the accounts the tests sign in with.
 */
using System;
using System.Web;
using DorreTor.Components.Controls;
using DorreTor.Components.Controls.Views;
using PelraNex.Security;
using Xunit;
using static Backend.Tests.ViewPage;

namespace Backend.Tests
{
    // The account screens, each run with the site's skin: register, sign in and out, the
    // signed-in box and menu, profiles and the password.
    [Collection("Forum database")]
    public class AccountViewTests
    {
        /// <summary>
        /// The fixture is taken so that xUnit creates the shared database before these tests run;
        /// the instance itself is not used.
        /// </summary>
        public AccountViewTests(ForumDatabase db)
        {
        }

        [Fact]
        public void RegisteringMakesARegisteredUserAndATakenNameIsRefused()
        {
            // Form pairs field names with values; the ctl00 entry carries the submit button's
            // value.
            string form = Form("UserName", "newcomer", "NickName", "Newcomer", "Password", "secret", "Email", "n@example.org", "ctl00", "注册");
            // The third argument is the signed-in user name; an empty one posts as an anonymous
            // visitor.
            Post("http://127.0.0.1/user/createuser.aspx", form, "", View<CreateUserData>);
            Assert.Equal("/default.aspx", Redirect);
            Assert.True(Roles.Provider.IsUserInRole("newcomer", "Registered Users"));

            // The same user name again, with a different nickname and no email: the page does not
            // redirect and shows the taken-name message.
            form = Form("UserName", "newcomer", "NickName", "Another", "Password", "secret", "Email", "", "ctl00", "注册");
            string html = Post("http://127.0.0.1/user/createuser.aspx", form, "", View<CreateUserData>);
            Assert.Null(Redirect);
            Assert.Contains("用户已存在", html);
        }

        [Fact]
        public void SigningInSetsTheCookieAndAWrongPasswordIsRefused()
        {
            // NewUser gives each account the password pw, which both sign-in attempts below rely
            // on.
            ForumDatabase.NewUser("walker");
            Post("http://127.0.0.1/login.aspx", Form("UserId", "walker", "Password", "pw", "ctl00", "登录"), "", View<LoginData>);
            Assert.Equal("http://127.0.0.1/", Redirect);
            // The forms ticket is decrypted from the response cookie to show it names the user who
            // signed in.
            Assert.Equal("walker", System.Web.Security.FormsAuthentication.Decrypt(HttpContext.Current.Response.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName].Value).Name);

            string html = Post("http://127.0.0.1/login.aspx", Form("UserId", "walker", "Password", "wrong", "ctl00", "登录"), "", View<LoginData>);
            Assert.Null(Redirect);
            Assert.Contains("登录信息错误", html);
        }

        [Fact]
        public void SignedInUserGetsTheGreetingBoxAndTheAccountMenu()
        {
            User user = ForumDatabase.NewUser("sitter", "Registered Users");
            // Two controls render into one page: the top bar, and a Login box whose skin for a
            // signed-in user is LoginNavigation.ascx rather than the LoginData form.
            string html = Get("http://127.0.0.1/default.aspx", "sitter", () => new TopBar(), () =>
            {
                Login box = new Login();
                box.SkinFileUrl = "skins/LoginData.ascx";
                box.IsLoginSink = "skins/LoginNavigation.ascx";
                return box;
            });
            // The nickname is the user name with -nick appended, as NewUser creates it.
            Assert.Contains("sitter-nick,您好", html);
            Assert.Contains("/admin/security/password.aspx?userid=" + user.UserId, html);
            Assert.Contains("/logout.aspx", html);
            Assert.DoesNotContain("/login.aspx", html);
            // A registered user without an administrator role gets no admin link.
            Assert.DoesNotContain("/admin/default.aspx", html);
        }

        [Fact]
        public void SigningOutExpiresTheCookie()
        {
            WebHost.Begin("http://127.0.0.1/logout.aspx", null, "walker");
            // Only the constructor runs here, and the cookie is already expired afterwards.
            new Logout();
            Assert.True(HttpContext.Current.Response.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName].Expires < DateTime.Now);
        }

        [Fact]
        public void OwnProfileIsEditedAndShown()
        {
            User user = ForumDatabase.NewUser("writer");
            // The selected sex is stored in Propertys as the code 2, not as the posted text.
            string form = Form("txtEmail", "w@example.net", "txtZone", "Lisbon", "txtQQ", "12345", "listSex", "女", "btOK", "保存");
            string html = Post("http://127.0.0.1/user/EditProfile.aspx", form, "writer", View<Profile>);
            Assert.Contains("/admin/security/password.aspx?userid=" + user.UserId + "\"", html);
            User read = Users.Provider.GetUser(user.UserId);
            Assert.Equal("w@example.net", read.Email);
            Assert.Equal("2", read.Propertys["sex"]);

            // An anonymous visitor can view a profile by its userid.
            html = Get("http://127.0.0.1/user/showprofile.aspx?userid=" + user.UserId, "", View<ProfileView>);
            Assert.Contains("writer-nick", html);
            Assert.Contains("Lisbon", html);
            Assert.Contains("12345", html);
        }

        [Fact]
        public void PasswordIsChangedWithTheOldOneOnly()
        {
            User user = ForumDatabase.NewUser("keeper");
            string url = "http://127.0.0.1/admin/security/password.aspx?userid=" + user.UserId;
            // A wrong old password leaves the stored password unchanged, which ValidateUser
            // confirms.
            string html = Post(url, Form("txtOld", "wrong", "txtNew", "fresh", "txtRnew", "fresh", "btOk", "更改"), "keeper", View<ChangePassword>);
            Assert.Contains("旧密码输入不正确", html);
            Assert.False(Users.ValidateUser("keeper", "fresh"));

            // The right old password with a two-letter new one trips the length rule.
            html = Post(url, Form("txtOld", "pw", "txtNew", "ab", "txtRnew", "ab", "btOk", "更改"), "keeper", View<ChangePassword>);
            Assert.Contains("密码长度必须大于4", html);

            html = Post(url, Form("txtOld", "pw", "txtNew", "fresh", "txtRnew", "fresh", "btOk", "更改"), "keeper", View<ChangePassword>);
            Assert.DoesNotContain("旧密码输入不正确", html);
            Assert.True(Users.ValidateUser("keeper", "fresh"));
            // The stored password does not contain the plain text, so it is kept in a changed
            // form.
            Assert.DoesNotContain("fresh", Users.Provider.GetPassword("keeper"));
        }

        [Fact]
        public void AdministratorSeesTheNameOfTheUserWhosePasswordIsSet()
        {
            ForumDatabase.NewUser("gatekeeper", "SystemAdministrator");
            User user = ForumDatabase.NewUser("forgetter");
            // An administrator opens another user's password page by userid, and the page names
            // that account.
            string html = Get("http://127.0.0.1/admin/security/password.aspx?userid=" + user.UserId, "gatekeeper", View<ChangePassword>);
            Assert.Contains("帐号[forgetter]", html);
        }
    }
}
