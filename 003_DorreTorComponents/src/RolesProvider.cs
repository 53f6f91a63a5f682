/*
 * Role store built on two tables reached through DataProvider: ms_Roles holds the roles and
 * ms_usersinroles links user ids to role ids. The constructor calls Initialize, so both providers
 * exist before any method runs. Names are turned into ids with scalar lookups on ms_users and
 * ms_roles, and filter strings are built by hand after EscapeSql doubles single quotes. Several
 * methods collect names into a comma-joined string and split it back, which is why user and role
 * names are checked for commas.
 */
using System;
using System.Data;
using Meta.Data;
using PelraNex.Security;
using Meta.Data.Config;
using Meta.Data.Member;
using DorreTor.Components.Providers;
namespace DorreTor.Components
{
	namespace Providers
	{
		public class RolesProvider : IRolesProvider
		{	
			#region Field

			private string _Name;
			
			/// <summary>
			/// _DataProvider works on ms_Roles, and _UsersInRoles works on the user-to-role link
			/// table.
			/// </summary>
			private DataProvider _DataProvider;
			
			private DataProvider  _UsersInRoles;

			#endregion

			#region Constructor
			public RolesProvider ()
			{
				Initialize();
			}

			#endregion

			public void Initialize ()
			{
				_DataProvider = new DataProvider("ms_Roles");
				_UsersInRoles = new DataProvider("ms_usersinroles");
			}

			public RoleCollection GetRoleCollection ()
			{
				DataTable dt = GetRoles ();
				RoleCollection roles = new RoleCollection ();
				foreach(DataRow dr in dt.Rows )
					roles.Add(FormatRole(dr));
				return roles;
			}

			public DataTable GetRoles ()
			{
				return  _DataProvider.GetData().DefaultTable;
			}

			public Role GetRole(string name)
			{
				// EscapeSql turns a name such as O'Neil into O''Neil inside the quoted literal.
				// The first matching row is returned, or null when no row matches.
				DataTable dt = _DataProvider.GetData("rolename = '" + EscapeSql(name)  + "'").DefaultTable;
				if(dt.Rows.Count > 0)
				{
					return FormatRole(dt.Rows[0]);
				}
				return null;
			}

			public Role GetRole(int roleId)
			{
				DataTable dt = _DataProvider.GetData(" roleid = " + roleId).DefaultTable;
				if(dt.Rows.Count > 0)
				{
					return FormatRole(dt.Rows[0]);
				}
				return null;
			}

			public void UpdateRole(Role role)
			{
				// An unknown role id leaves nothing to update and the method returns quietly.
				// Propertys is stored as its ValueString text.
				CommonData data = _DataProvider.GetData(" roleid = " + role.RoleId);
			    if(data.Count == 0)
				    return;
			
			    DataRow dr  = data[0];
			    dr["rolename"]  =   role.RoleName;
			    dr["description"]   =   role.Description;
				dr["Propertys"]   =   role.Propertys .ValueString;
			    _DataProvider.Update(data);
			}

			public bool CanEdit (int roleid ) 
			{
				// A role counts as editable only when no link row and no permission row refer to
				// it. For example, two members give usersCount 2, and the result is false.
				string countSql = "select count(*) from {0} where roleid = {1}";
				int usersCount = (int)DataProvider.Execute (string.Format (countSql , "ms_UsersInRoles",roleid));
				int permissioncount = (int)DataProvider.Execute (string.Format (countSql ," ms_Permissions",roleid));
				return usersCount == 0 && permissioncount == 0;
			}
			/// <summary>
			/// roleid and rolename are cast directly, so a null in either throws. description and
			/// Propertys go through ToString, so a database null becomes empty text.
			/// </summary>
			public  static Role FormatRole(DataRow dr)
			{
				Role r				= new Role();
				r.RoleId			= (int)dr["roleid"];
				r.RoleName			= (string)dr["rolename"];
				r.Description		= dr["description"].ToString();
				r.Propertys .AppendText  (dr["Propertys"].ToString());
				return r;
			}

			private static string EscapeSql(string value)
			{
				return value == null ? null : value.Replace("'", "''");
			}

			public string Name
			{
				get
				{
					return  _Name;
				}
				set
				{
					_Name = value;
				}
			}
			
			public void AddUsersToRoles(string[] usernames, string[] rolenames)
			{
				// Every role, every user name and every existing membership is checked before any
				// row is built. A failure therefore throws before anything is written.
				foreach(string rolename in rolenames)
				{
					if(!RoleExists(rolename))
					{
						throw new Exception("Role name not found.");
					}
				}
			
				foreach(string username in usernames)
				{
					if(username.IndexOf(',') > 0)
					{
						throw new Exception("User names cannot contain commas.");
					}
					foreach(string rolename in rolenames)
					{
						if(IsUserInRole(username, rolename))
						{
							throw new Exception("User is already in role.");
						}
					}
				}

				CommonData data = _UsersInRoles.CreateEmptyData();

				// One link row is made per user and role pair, holding the ids looked up by name.
				// For example, 2 users and 3 roles give 6 rows, all saved by one Update.
				foreach(string username in usernames)
				{
					foreach(string rolename in rolenames)
					{
						DataRow dr = data.DefaultTable .NewRow ();
						dr["UserId"] = DataProvider.Execute("select userid from ms_users where username = '" + EscapeSql(username) + "'");
						dr["roleId"] =  DataProvider.Execute("select roleid from ms_roles where rolename = '" + EscapeSql(rolename) + "'"); 
						data.DefaultTable .Rows .Add (dr);
					}
				}
				_UsersInRoles.Update(data);
			}
			
			public bool RoleExists(string roleName)
			{
				try
				{
					DataTable dt = _DataProvider.GetData("Rolename = '" + EscapeSql(roleName) + "'").DefaultTable;
					return dt.Rows.Count > 0;
				}
				catch (Exception e)
				{
					throw e;
				}
			}
			
			public string Permissions(string roleName)
			{
				DataTable dt = _DataProvider.GetData("Rolename = '" + EscapeSql(roleName) + "'").DefaultTable;
				// An unknown role throws here instead of returning empty text.
				if(dt.Rows.Count == 0) throw new Exception("Role name not found.");
				return dt.Rows[0]["propertys"].ToString ();
			}
			
			public void RemoveUsersFromRoles(string[] usernames, string[] rolenames)
			{
				foreach(string rolename in rolenames)
				{
					if(!RoleExists(rolename))
					{
						throw new Exception("Role name not found.");
					}
				}
			
				foreach(string username in usernames)
				{
					foreach(string rolename in rolenames)
					{
						// Both ids come from subqueries on the names, so a pair with no membership
						// deletes nothing.
						DataProvider.Execute ("delete  from ms_usersinroles where userid = (select userid from ms_users where username = '" + EscapeSql(username) + "') and  roleid = (select roleid from ms_roles where rolename = '" + EscapeSql(rolename) + "')");
					}
				}	
			}
			
			public bool IsUserInRole(string username, string rolename)
			{
				try
				{
					// Any exception from the lookups or the query is caught and reported as false
					// rather than thrown to the caller.
					int userid = (int)DataProvider.Execute ("select userid from ms_users where username = '" + EscapeSql(username) + "'");
					int roleid  = (int)DataProvider.Execute ("select roleid from ms_roles where rolename = '" + EscapeSql(rolename) + "'");
					DataTable dt = _UsersInRoles.GetData("userid = " + userid + " and Roleid ='" + roleid + "'").DefaultTable;		
					return dt.Rows.Count > 0;
				}
				catch
				{
					return false;
				}
			}
			
			public string[] GetRolesForUser(string username)
			{
				string rolenames = "";
				string userid = Users.GetUser (username).UserId.ToString ();
				try
				{
					DataTable dt = _UsersInRoles.GetData("userid = " + userid).DefaultTable;
					foreach(DataRow dr in dt.Rows )
					{
						string roleid = dr["roleid"].ToString ();
						// Each link row costs one more query to fetch its role name. The trailing
						// comma is cut before the split, so "a,b," becomes ["a","b"].
						rolenames = rolenames  + DataProvider.Execute("select rolename from ms_roles where roleid = " + roleid  ).ToString() + ",";
					}
				}
				
				catch(Exception e)
				{
					throw e;
				}
				if(rolenames.Length > 0)
				{
					rolenames = rolenames.Substring(0,rolenames.Length-1);
					return rolenames.Split(',');
				}
				return new string[0];
			}
			
			public string[] GetUsersInRole(string roleName)
			{
				string users="";
				// GetRole returns null for an unknown name, and reading RoleId then throws.
				string roleid = GetRole(roleName).RoleId.ToString ();
				try
				{
					DataTable dt = _UsersInRoles.GetData("RoleId = " + roleid).DefaultTable;
					foreach(DataRow dr in dt.Rows )
					{
						int userid = int.Parse(dr["userid"].ToString ());
						users = users  + Users.GetUser(userid).UserName + ",";
					}
				}
				
				catch(Exception e)
				{
					throw e;
				}
				if(users.Length > 0)
				{
					users = users.Substring(0,users.Length-1);
					return users.Split(',');
				}
				return new string[0];
			}
			
			public void CreateRole(string roleName)
			{
				if(roleName.IndexOf(',') > 0)
				{
					throw new Exception("Role names cannot contain commas.");
				}
			
				if(RoleExists(roleName))
				{
					throw new Exception("Role name already exists.");
				}
				
				CommonData data = _DataProvider.CreateEmptyData ();
				DataRow dr	= data.NewRow();
				dr["roleid"]			= 0;
				dr["rolename"]			= roleName;
				data.AddRow (dr);
				_DataProvider.Update (data);	
			}
			
			public string[] GetAllRoles()
			{
				string roles = "";	
				try
				{
					DataTable dt = _DataProvider.GetData().DefaultTable;
					foreach(DataRow dr in dt.Rows)
					{
						roles = roles + (string)dr["rolename"] + ",";
					}
				}
				catch(Exception e)
				{
					throw e;
				}
				if(roles.Length > 0)
				{
					roles = roles.Substring(0,roles.Length-1);
					return roles.Split(',');
				}
				return new string[0];
			}
			
			public bool DeleteRole(string roleName, bool throwOnPopulatedRole)
			{
				// An unknown role throws, while the populated check runs only when
				// throwOnPopulatedRole is true. Permissions are removed before the role row, and
				// then any link rows whose role id is no longer in ms_roles are deleted. A failure
				// in these three steps returns false.
				if(!RoleExists(roleName))
				{
					throw new Exception("Role does not exist.");
				}
			
				if(throwOnPopulatedRole)
				{
					if(GetUsersInRole(roleName).Length > 0)
					{
						throw new Exception("Cannot delete a populated role.");
					}
				}
			
				try
				{
					DorreTor.Components.Permissions.RemovePermission(GetRole(roleName));
					_DataProvider.Delete("Rolename = '" + EscapeSql(roleName) + "'"); 
					_UsersInRoles.Delete("roleid not in (select roleid from ms_roles)"); 
   				}
				catch
				{
					return false;
				}
				return true;
			}
			
			public string[] GetUserRoleNames(string username)
			{
				// Unlike GetRolesForUser, all names come from one join query, with the user name
				// passed to Query as an argument rather than joined into the text.
				string roles = "";
				try
				{
					// The link table holds ids only, so the names come from ms_roles.
					DataTable dt = DataProvider.Query("select r.rolename from ms_roles r join ms_usersinroles u on u.roleid = r.roleid join ms_users s on s.userid = u.userid where s.username = {0}", username);
					foreach(DataRow dr in dt.Rows)
					{
						roles = roles + (string)dr["rolename"] + ",";
					}
				}
				catch(Exception e)
				{
					throw e;
				}
				if(roles.Length > 0)
				{
					roles = roles.Substring(0,roles.Length-1);
					return roles.Split(',');
				}
				return new string[0];
			}
		}
	}
}
