/*
 * Static facade with no logic of its own. Access checks are forwarded to ForumPermission. Reading,
 * adding, updating and removing stored permissions are forwarded to CommonDataProvider. Removal
 * can be by a permission object, a forum id, or a role. Lookups return all permissions of a forum
 * or the one for a forum and role pair.
 */
using System.Collections;

using System.Web.Security;
using Meta.Data;
using PelraNex.Security;
using PelraNex.Configuration;
using PelraNex;
using DorreTor.Components.Providers;

namespace DorreTor.Components
{
	/// <summary>
	/// Summary description for Permissions.
	/// </summary>
	public class Permissions
	{
		public Permissions()
		{
		}

        public static bool ValidatePermissions(Forum forum, Permission permission, User user)
        {
            return ForumPermission.Validate(forum, permission, user);
        }

        public static void AccessCheck(Forum forum, Permission permission, User user)
        {
            // The three-argument form checks with a null post.
            AccessCheck(forum, permission, user , null);
        }
        public static void AccessCheck(Forum forum, Permission permission, User user , Post post)
        {
            ForumPermission.AccessCheck(forum, permission, user, post);
        }
        public static void UpdatePermission(ForumPermission fp)
        {
            CommonDataProvider.UpdatePermission(fp);
        }
        public static void RemovePermission(ForumPermission fp)
        {
            CommonDataProvider.RemovePermission(fp);
        }
        public static void RemovePermission(int forumId)
        {
            CommonDataProvider.RemovePermission(forumId);
        }
        public static void RemovePermission(Role r)
        {
            CommonDataProvider.RemovePermission(r);
        }

        public static void AddPermission(ForumPermission fp)
        {
            CommonDataProvider.AddPermission(fp);
        }

        public static ArrayList GetPermissions(int forumId)
        {
            return CommonDataProvider.GetPermissions(forumId);
        }

        /// <summary>
        /// Fetches the permission for one forum and role pair.
        /// </summary>
        public static ForumPermission GetPermission(int forumId , int roleId)
        {
            return CommonDataProvider.GetPermission(forumId, roleId);
        }
	}
}
