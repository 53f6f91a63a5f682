/*
 * Tests role and user storage against a real forum database, through RolesProvider and
 * UsersProvider instances and the static Roles and Users helpers. Every test class in the "Forum
 * database" collection shares one ForumDatabase fixture, so xUnit runs these tests one after
 * another on the same data. Each test creates the users and roles it needs and asserts on exact
 * result arrays, which assumes no other test has left matching rows behind.
 */
using System;
using DorreTor.Components.Providers;
using PelraNex.Security;
using Xunit;

namespace Backend.Tests
{
    // Roles and users over the real database, through the forum's RolesProvider and UsersProvider.
    [Collection("Forum database")]
    public class SecurityDataTests
    {
        /// <summary>
        /// Taking the ForumDatabase parameter makes xUnit inject the collection fixture; xUnit
        /// builds a new instance per test, so NewRequest runs before every test.
        /// </summary>
        public SecurityDataTests(ForumDatabase db)
        {
            ForumDatabase.NewRequest();
        }

        [Fact]
        public void RoleIsCreatedReadUpdatedAndDeleted()
        {
            RolesProvider roles = new RolesProvider();
            roles.CreateRole("Editors");
            // Assert.Throws matches the exact type, so a duplicate role name must raise a plain
            // Exception, not a subclass.
            Assert.Throws<Exception>(() => roles.CreateRole("Editors"));

            Role role = roles.GetRole("Editors");
            // A newly created role is editable, unlike the built-in "Registered Users" checked in
            // the next test.
            Assert.True(roles.CanEdit(role.RoleId));
            role.Description = "edit the news";
            role.Propertys["ManageResources"] = "1";
            roles.UpdateRole(role);
            // The role is read back by id rather than by name, so the round trip goes through a
            // second lookup path.
            Role read = roles.GetRole(role.RoleId);
            Assert.Equal("edit the news", read.Description);
            Assert.Equal("1", read.Propertys["ManageResources"]);
            // Each role's permissions are its own, whichever role was asked first.
            Assert.Null(Roles.Propertys("Everyone")["ManageResources"]);
            Assert.Equal("1", Roles.Propertys("Editors")["ManageResources"]);
            Assert.Contains("Editors", roles.GetAllRoles());

            // After deletion the role must be gone by name, and DeleteRole reports success with
            // true.
            Assert.True(roles.DeleteRole("Editors", true));
            Assert.False(roles.RoleExists("Editors"));
        }

        [Fact]
        public void UsersArePutIntoAndTakenOutOfRoles()
        {
            ForumDatabase.NewUser("rose");
            RolesProvider roles = new RolesProvider();
            // One user is added to two roles in a single call, and the user also gets the cross
            // product of both lists.
            roles.AddUsersToRoles(new[] { "rose" }, new[] { "Registered Users", "ForumAdministrator" });
            Assert.True(roles.IsUserInRole("rose", "ForumAdministrator"));
            // Sorted makes the assertion independent of the order the provider returns; ordinal
            // order puts "ForumAdministrator" before "Registered Users" because 'F' sorts before
            // 'R'.
            Assert.Equal(new[] { "ForumAdministrator", "Registered Users" }, Sorted(roles.GetRolesForUser("rose")));
            Assert.Equal(new[] { "ForumAdministrator", "Registered Users" }, Sorted(roles.GetUserRoleNames("rose")));
            Assert.Equal(new[] { "rose" }, roles.GetUsersInRole("Registered Users"));
            // Adding a membership that already exists throws rather than being ignored.
            Assert.Throws<Exception>(() => roles.AddUsersToRoles(new[] { "rose" }, new[] { "Registered Users" }));
            // "Registered Users" already existed in the database and is not editable, unlike a
            // role the test created.
            Assert.False(roles.CanEdit(roles.GetRole("Registered Users").RoleId));

            // Removing one role leaves the other membership untouched, as the single-element
            // result below shows.
            roles.RemoveUsersFromRoles(new[] { "rose" }, new[] { "ForumAdministrator" });
            Assert.False(roles.IsUserInRole("rose", "ForumAdministrator"));
            Assert.Equal(new[] { "Registered Users" }, roles.GetRolesForUser("rose"));
        }

        [Fact]
        public void UserIsCreatedValidatedUpdatedAndDeleted()
        {
            UsersProvider users = new UsersProvider();
            UserCreateStatus status;
            User user = users.CreateUser("lily", "Lily", "secret", "lily@example.org", out status);
            Assert.Equal("Lily", user.NickName);
            // A new user starts with the TotalPosts property set to "0".
            Assert.Equal("0", user.Propertys["TotalPosts"]);
            // A taken user name makes CreateUser return null and report DuplicateUserName through
            // the out status.
            Assert.Null(users.CreateUser("lily", "Lily2", "x", "", out status));
            Assert.Equal(UserCreateStatus.DuplicateUserName, status);
            // A new user name with a nickname already in use is also refused, with DuplicateNick,
            // so nicknames are unique on their own.
            Assert.Null(users.CreateUser("lily2", "Lily", "x", "", out status));
            Assert.Equal(UserCreateStatus.DuplicateNick, status);

            Assert.True(users.ValidateUser("lily", "secret"));
            Assert.False(users.ValidateUser("lily", "wrong"));
            // The password is stored salted and hashed, not as typed.
            Assert.DoesNotContain("secret", users.GetPassword("lily"));

            user.Email = "lily@example.net";
            user.Propertys["sex"] = "2";
            // A property whose key is literally "Propertys" is stored and read back like any other
            // key.
            user.Propertys["Propertys"] = "qq=123";
            users.UpdateUser(user);
            User read = users.GetUser(user.UserId);
            Assert.Equal("lily@example.net", read.Email);
            Assert.Equal("2", read.Propertys["sex"]);
            Assert.Equal("qq=123", read.Propertys["Propertys"]);
            // The provider's ChangePassword needs the current password and succeeds only when it
            // matches.
            Assert.True(users.ChangePassword("lily", "secret", "new"));
            Assert.True(users.ValidateUser("lily", "new"));
            // User.ChangePassword checks the old password the user typed.
            Assert.False(read.ChangePassword("wrong", "newer"));
            Assert.True(read.ChangePassword("new", "newer"));
            Assert.True(users.ValidateUser("lily", "newer"));
            Assert.DoesNotContain("newer", users.GetPassword("lily"));
            // A password stored as typed before still signs in.
            Meta.Data.DataProvider.Execute("update ms_users set password = 'plain' where username = 'lily'");
            Assert.True(users.ValidateUser("lily", "plain"));

            // DeleteUser returns true on success, and afterwards GetUser by name returns null.
            Assert.True(users.DeleteUser("lily", true));
            Assert.Null(users.GetUser("lily", false));
        }

        [Fact]
        public void UserIsLookedUpByIdAndByNameApart()
        {
            // The second user's name is the first user's id as text; if that id were 7, GetUser(7)
            // must find "numbered" while GetUser("7") must find the user named "7".
            User first = ForumDatabase.NewUser("numbered");
            User named = ForumDatabase.NewUser(first.UserId.ToString());
            Assert.Equal("numbered", Users.GetUser(first.UserId).UserName);
            Assert.Equal(named.UserId, Users.GetUser(first.UserId.ToString()).UserId);
        }

        /// <summary>
        /// Sorts the given array in place and returns that same array.
        /// </summary>
        static string[] Sorted(string[] names)
        {
            Array.Sort(names, StringComparer.Ordinal);
            return names;
        }
    }
}
