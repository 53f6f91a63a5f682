/*
 * Static facade over a role provider read from configuration. It adds a ten-minute cache for role
 * names, for each user's roles and for each role's users. Reads check CacheData first and fill it
 * from the provider on a miss. Writes go straight to the provider and then drop only the cache
 * keys tied to the names they were given. Permission, also declared here, checks single operations
 * against an allow mask and a deny mask.
 */
using System;
using System.Data;

using System.Configuration;
using System.Security.Principal;
using System.Web.Caching;

namespace PelraNex.Security
{
	/// <summary>
	/// 代理Roles对象的提供者模式
	/// </summary>
	public class Roles
	{
		/// <summary>
		/// Resolved on first access from the "Security/RolesProvider" section. Assigning Provider
		/// overrides the configured one.
		/// </summary>
		private static IRolesProvider _Provider;
		/// <summary>
		///  获取或设置当前用户的角色提供者。
		/// </summary>
		public static IRolesProvider Provider
		{
			get
			{
				if (_Provider == null)
				{
					// If the section is absent the field stays null and is looked up again on the
					// next access. Every member except Propertys calls Provider without a null
					// check.
					_Provider = (IRolesProvider)ConfigurationManager.GetSection("Security/RolesProvider");
				}
				return _Provider;
			}
			set
			{
				_Provider = value;
			}
		}

		/// <summary>
		/// 指定角色的操作权限
		/// </summary>
		/// <param name="rolename">角色名称</param>
		/// <returns>CustomPropertys</returns>
		public static CustomPropertys Propertys(string rolename)
		{
			// The set is built on every call, from the role named in that call.
			CustomPropertys propertys = new CustomPropertys();
			// With no provider the set is empty.
			if (Provider != null)
			{
				propertys.AppendText(Provider.Permissions(rolename));
			}
			return propertys;
		}

		/// <summary>
		/// 返回所有角色的集合
		/// </summary>
		public static RoleCollection GetRoleCollection()
		{
			// Not cached, unlike GetAllRoles; each call reaches the provider.
			return Provider.GetRoleCollection();
		}

		/// <summary>
		/// 返回所有角色列表
		/// </summary>
		public static DataTable GetRoles()
		{
			return Provider.GetRoles();
		}

		/// <summary>
		/// 根据名称返回角色
		/// </summary>
		/// <param name="name">名称</param>
		/// <returns>Role</returns>
		public static Role GetRole(string name)
		{
			// Lookups by name and by id both go straight to the provider; Permission.RoleName uses
			// the id form.
			return Provider.GetRole(name);
		}

		/// <summary>
		/// 根据编号返回角色
		/// </summary>
		/// <param name="roleId">编号</param>
		/// <returns>Role</returns>
		public static Role GetRole(int roleId)
		{
			return Provider.GetRole(roleId);
		}

		/// <param name="role">Role</param>
		public static void UpdateRole(Role role)
		{
			Provider.UpdateRole(role);
			// Drops only the cached name list; per-user and per-role lists keep their entries
			// until they expire.
			CacheData.Remove("RoleNames");
		}
		/// <summary>
		/// 检测用户组是否可以编辑
		/// </summary>
		/// <param name="roleid">role's int Id</param>
		/// <returns>true or false</returns>
		public static bool CanEdit(int roleid)
		{

			// Decided by the provider alone; nothing here caches the answer.
			return Provider.CanEdit(roleid);
		}


		/// <summary>
		/// 添加角色到用户
		/// </summary>
		/// <param name="usernames">用户名array</param>
		/// <param name="roleName">角色名称</param>
		public static void AddUsersToRole(string[] usernames, string roleName)
		{
			// The single-role and single-user wrappers build one-element arrays, so the provider
			// only ever sees the array forms.
			Provider.AddUsersToRoles(usernames, new string[] { roleName });
		}

		/// <summary>
		/// 添加角色到用户
		/// </summary>
		/// <param name="usernames">用户名array</param>
		/// <param name="roleNames">角色名称array</param>
		public static void AddUsersToRoles(string[] usernames, string[] roleNames)
		{
			// Neither this nor AddUsersToRole drops any cache entry, so each user's cached role
			// list can lag for up to ten minutes.
			Provider.AddUsersToRoles(usernames, roleNames);
		}

		/// <summary>
		/// 添加角色到指定用户
		/// </summary>
		/// <param name="username">用户名array</param>
		/// <param name="roleName">角色名称</param>
		public static void AddUserToRole(string username, string roleName)
		{
			Provider.AddUsersToRoles(new string[] { username }, new string[] { roleName });
			// Only this user's role list is dropped; the UsersInRole entry for the role is kept.
			CacheData.Remove("RolesForUser:" + username);
		}

		/// <summary>
		/// 添加角色到指定用户
		/// </summary>
		/// <param name="username">用户名array</param>
		/// <param name="roleNames">角色名称array</param>
		public static void AddUserToRoles(string username, string[] roleNames)
		{
			// Same as AddUserToRole but for several roles; again only this user's cached list is
			// dropped.
			Provider.AddUsersToRoles(new string[] { username }, roleNames);
			CacheData.Remove("RolesForUser:" + username);
		}

		/// <summary>
		/// 创建新角色
		/// </summary>
		/// <param name="roleName">角色名称</param>
		public static void CreateRole(string roleName)
		{
			Provider.CreateRole(roleName);
			// Dropping RoleNames makes the next GetAllRoles call reload the list, now including
			// the new role.
			CacheData.Remove("RoleNames");
		}

		/// <summary>
		/// 删除角色
		/// </summary>
		/// <param name="roleName">角色名称</param>
		public static void DeleteRole(string roleName)
		{
			// The true flag goes to the provider unchanged. Only RoleNames is dropped, so cached
			// user lists that name this role stay until they expire.
			Provider.DeleteRole(roleName, true);
			CacheData.Remove("RoleNames");
		}

		/// <summary>
		/// 返回所有角色名称
		/// </summary>
		/// <returns>所有角色名称的string array</returns>
		public static string[] GetAllRoles()
		{
			// Role names are cached for ten minutes (MinuteFactor * 10); CreateRole, UpdateRole and
			// DeleteRole here drop the entry.
			string key = "RoleNames";
			string[] roleList = CacheData.Get(key) as string[];
			if (roleList == null)
			{
				roleList = Provider.GetAllRoles();
				CacheData.Insert(key, roleList, CacheData.MinuteFactor * 10);
			}

			return roleList;

		}

		/// <summary>
		/// 返回登录用户的角色
		/// </summary>
		/// <returns>用户的角色</returns>
		public static string[] GetRolesForUser()
		{
			// Uses the logged-on user's name, so it shares cache entries with the named overload.
			return GetRolesForUser(Users.GetLoggedOnUsername());
		}

		/// <summary>
		/// 返回指定用户的角色列表
		/// </summary>
		/// <param name="username">用户名</param>
		/// <returns>用户的角色列表</returns>
		public static string[] GetRolesForUser(string username)
		{
			// Cached per user under "RolesForUser:" plus the name for ten minutes. Adding or
			// removing one user's roles through this class drops the entry.
			string key = "RolesForUser:" + username;
			// The as cast reads a missing entry, or one of another type, as null, and that
			// triggers a provider call.
			string[] roleList = CacheData.Get(key) as string[];
			if (roleList == null)
			{
				try
				{
					roleList = Provider.GetRolesForUser(username);
					CacheData.Insert(key, roleList, CacheData.MinuteFactor * 10);
				}
				catch (Exception e)
				{
					// A provider failure propagates and nothing is cached.
					throw e;
				}
			}
			return roleList;
		}

		/// <summary>
		///  转换获取特定角色下的所有用户
		/// </summary>
		/// <param name="roleName">角色名称</param>
		/// <returns>账户列表</returns>
		public static string[] GetUsersInRole(string roleName)
		{
			string un = Users.GetLoggedOnUsername();
			// Cached per role for ten minutes under "UsersInRole:" plus the role name.
			string key = "UsersInRole:" + roleName;
			// No method in this class drops UsersInRole entries, so membership changes show up
			// here only after the entry expires.
			string[] userList = CacheData.Get(key) as string[];
			if (userList == null)
			{
				try
				{
					userList = Provider.GetUsersInRole(roleName);
					CacheData.Insert(key, userList, CacheData.MinuteFactor * 10);
				}
				catch (Exception e)
				{
					throw e;
				}
			}
			return userList;
			
		}

		/// <summary>
		/// 检测登录用户是否是指定角色
		/// </summary>
		/// <param name="roleName">角色名称</param>
		/// <returns>是 返回true，</returns>
		public static bool IsUserInRole( string roleName)
		{
			// Not cached, so every call reaches the provider.
			return Provider.IsUserInRole(Users.GetLoggedOnUsername(), roleName);
		}

		/// <summary>
		/// 检测指定用户是否是指定角色
		/// </summary>
		/// <param name="username">帐号</param>
		/// <param name="roleName">角色名称</param>
		/// <returns>是 返回true，</returns>
		public static bool IsUserInRole(string username,string roleName)
		{
			// After a bulk add or remove this can disagree with GetRolesForUser(username) for up
			// to ten minutes, since only that method is cached.
			return Provider.IsUserInRole(username, roleName);
		}

		/// <summary>
		/// 用户退出角色
		/// </summary>
		/// <param name="username">用户名</param>
		/// <param name="roleName">角色名称</param>
		public static void RemoveUserFromRole(string username, string roleName)
		{
			Provider.RemoveUsersFromRoles(new string[] { username }, new string[] { roleName });
			CacheData.Remove("RolesForUser:" + username);
		}

		/// <summary>
		/// 用户退出角色
		/// </summary>
		/// <param name="username">用户名</param>
		/// <param name="roleNames">角色名称array</param>
		public static void RemoveUserFromRoles(string username, string[] roleNames)
		{
			Provider.RemoveUsersFromRoles(new string[] { username } , roleNames);
			// The multi-role remove drops the user's cached list just as the single-role one does;
			// the username-array forms below drop nothing.
			CacheData.Remove("RolesForUser:" + username);
		}

		/// <summary>
		/// 用户退出角色
		/// </summary>
		/// <param name="usernames">用户名array</param>
		/// <param name="roleName">角色名称</param>
		public static void RemoveUsersFromRole(string[] usernames, string roleName)
		{
			Provider.RemoveUsersFromRoles(usernames, new string[] { roleName });
		}

		/// <summary>
		/// 用户退出角色
		/// </summary>
		/// <param name="usernames">用户名array</param>
		/// <param name="roleNames">角色名称array</param>
		public static void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
		{
			Provider.RemoveUsersFromRoles(usernames, roleNames);
		}

		/// <summary>
		/// 检测角色是否存在
		/// </summary>
		/// <param name="roleName">角色名称</param>
		/// <returns>true表示存在</returns>
		public static bool RoleExists(string roleName)
		{
			return Provider.RoleExists(roleName);
		}
	}
}

namespace PelraNex.Security
{
    /// <summary>
    /// Contains the permission of role, with allow and deny mask.
    /// </summary>
    public class Permission
    {
        private int roleId;
        private string roleName;
        /// <summary>
        /// Set only through PermissionId. Neither constructor assigns it, so it starts at 0.
        /// </summary>
        private int permId;

        private PermissionAccess allowMask;		//- the permission access mark
        private PermissionAccess denyMask;		//- the permission deny mask


        /// <summary>
        /// Constructor.
        /// </summary>
        public Permission()
        {
            // A new permission allows nothing and has every deny bit set, because -1 cast to the
            // enum has all bits on.
            allowMask = 0;
            denyMask = (PermissionAccess)(-1);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="role">Role</param>
        /// <param name="allow">Allow mask</param>
        /// <param name="deny">Deny mask</param>
        public Permission(int role, string name, PermissionAccess allow, PermissionAccess deny, bool impliedPermissions)
        {
            roleId = role;
            roleName = name;
            allowMask = allow;
            denyMask = deny;
        }

        /// <summary>
        /// Role of the permission
        /// </summary>
        public int RoleId
        {
            get
            {
                return roleId;
            }
            // Setting RoleId doesn't clear a role name that RoleName has already cached.
            set
            {
                roleId = value;
            }
        }

        /// <summary>
        /// Id of the permission
        /// </summary>
        public int PermissionId
        {
            get
            {
                return permId;
            }
            set
            {
                permId = value;
            }
        }

        /// <summary>
        /// Contains the bits that should be allowed.
        /// </summary>
        public PermissionAccess AllowMask
        {
            get
            {
                return allowMask;
            }
            set
            {
                allowMask = value;
            }
        }

        /// <summary>
        /// Contains the bits that should be denied.
        /// </summary>
        public PermissionAccess DenyMask
        {
            get
            {
                return denyMask;
            }
            set
            {
                denyMask = value;
            }
        }

        /// <summary>
        /// Name of the role
        /// </summary>
        public string RoleName
        {
            get
            {
                // Resolved once from Roles.GetRole(RoleId). An unknown id caches empty, so the
                // lookup isn't repeated.
                if (roleName == null)
                {
                    Role role = Roles.GetRole(RoleId);

                    if (role == null)
                        roleName = "";
                    else
                        roleName = role.RoleName;
                }

                return roleName;
            }
            set
            {
                roleName = value;
            }
        }

        /// <summary>
        /// Gets bit of the requested mask.
        /// </summary>
        /// <param name="mask">Permission mask</param>
        /// <returns>True if bit is set</returns>
        public bool GetBit(PermissionAccess mask)
        {
            // The result depends only on allowMask: it is true exactly when every bit of mask is
            // in allowMask. Example: with allow Read and deny Read|Post, GetBit(Read) is true, and
            // GetBit(Read|Post) is false because Post isn't allowed.
            bool access = false;

            // - apply the deny policy first
            if ((denyMask & mask) == mask)
                access = false;

            // - then apply the allow policy
            if ((allowMask & mask) == mask)
                access = true;

            return access;
        }

        /// <summary>
        /// Sets a bit for the permission
        /// </summary>
        /// <param name="mask">Permission mask</param>
        /// <param name="accessControl">Access control entry</param>
        public void SetBit(PermissionAccess mask, AccessControlEntry accessControl)
        {
            // Allow sets the bits in allowMask and clears them in denyMask; NotSet clears them in
            // both. Any other value reaches the default label, which sets them in denyMask and
            // clears them in allowMask. Masking with -1 leaves mask unchanged, and the position of
            // default among the cases doesn't affect matching.
            switch (accessControl)
            {
                case AccessControlEntry.Allow:
                    allowMask |= (mask & (PermissionAccess)(-1));
                    denyMask &= ~(mask & (PermissionAccess)(-1));
                    break;

                default:
                    allowMask &= ~(mask & (PermissionAccess)(-1));
                    denyMask |= (mask & (PermissionAccess)(-1));
                    break;

                case AccessControlEntry.NotSet:
                    allowMask &= ~(mask & (PermissionAccess)(-1));
                    denyMask &= ~(mask & (PermissionAccess)(-1));
                    break;
            }
        }

        /// <summary>
        /// Merges another permission with the current permission
        /// </summary>
        /// <param name="permission">Permission to merge</param>
        public void Merge(Permission permission)
        {
            // Because GetBit reads only allowMask, a bit allowed by either side is allowed after
            // merging. The OR into denyMask matters only to code that reads DenyMask.
            allowMask |= permission.AllowMask;
            denyMask |= permission.DenyMask;
        }

        /// <summary>
        /// Each flag property checks one bit through GetBit. They are virtual, so a subclass can
        /// change a single check.
        /// </summary>
        public virtual bool View
        {
            get { return GetBit(PermissionAccess.View); }
        }

        public virtual bool Read
        {
            get { return GetBit(PermissionAccess.Read); }
        }

        public virtual bool Post
        {
            get { return GetBit(PermissionAccess.Post); }
        }

        public virtual bool Reply
        {
            get { return GetBit(PermissionAccess.Reply); }
        }

        public virtual bool Edit
        {
            get { return GetBit(PermissionAccess.Edit); }
        }

        public virtual bool Delete
        {
            get { return GetBit(PermissionAccess.Delete); }
        }

        public virtual bool Administer
        {
            get { return GetBit(PermissionAccess.Administer); }
        }
    }
}
