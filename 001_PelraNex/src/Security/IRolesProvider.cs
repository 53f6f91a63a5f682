/*
 * Contract for a role store. It covers creating, deleting and updating roles, and looking them up
 * by name or id. It assigns users to roles in batches and lists roles as strings, a RoleCollection
 * or a DataTable. It also gives a permission string per role and an edit check by id.
 */
using System.Data;
namespace PelraNex.Security {
	public interface IRolesProvider {
		string Name{get;set;}
		string Permissions(string roleName);
		void AddUsersToRoles(string[] usernames, string[] roleNames);
		void RemoveUsersFromRoles(string[] usernames, string[] roleNames);
		void CreateRole(string roleName);
		bool DeleteRole(string roleName, bool throwOnPopulatedRole);
		bool RoleExists(string roleName);
		bool IsUserInRole(string username, string roleName);
		string[] GetUserRoleNames(string username);
		string[] GetAllRoles();
		string[] GetRolesForUser(string username);
		string[] GetUsersInRole(string roleName);
		RoleCollection GetRoleCollection();
		DataTable GetRoles();
		Role GetRole(string name);
		Role GetRole(int roleId);
		void UpdateRole(Role role);
		bool CanEdit(int roleid);
	}
}
