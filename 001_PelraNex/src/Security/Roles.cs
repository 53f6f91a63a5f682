namespace PelraNex.Security
{
    /// <summary>
    /// a Role of a Forum or a Thread.
    /// </summary>
    public class Role
    {
        private int roleId;
        private string roleName;
        private string description;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Role()
        {
        }

        /// <summary>
        /// Constructor of a role
        /// </summary>
        /// <param name="id">Id of the role</param>
        /// <param name="name">Name of role</param>
        /// <param name="des">Discription of role</param>
        public Role(int id, string name, string des)
        {
            roleId = id;
            roleName = name;
            description = des;
        }

        /// <summary>
        /// Id of the role.
        /// </summary>
        public int RoleId
        {
            get
            {
                return roleId;
            }
            set
            {
                roleId = value;
            }
        }

        /// <summary>
        /// Name of the role.
        /// </summary>
        public string RoleName
        {
            get
            {
                return roleName;
            }
            set
            {
                roleName = value;
            }
        }

        /// <summary>
        /// Description of the role.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

    }

    /// <summary>
    /// Contains the permission of role, with allow and deny mask.
    /// </summary>
    public class Permission
    {
        private int roleId;
        private string roleName;
        private int permId;

        private PermissionAccess allowMask;		//- the permission access mark
        private PermissionAccess denyMask;		//- the permission deny mask


        /// <summary>
        /// Constructor.
        /// </summary>
        public Permission()
        {
            allowMask = 0;
            denyMask = (PermissionAccess)(long)-1;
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
            switch (accessControl)
            {
                case AccessControlEntry.Allow:
                    allowMask |= (mask & (PermissionAccess)(long)-1);
                    denyMask &= ~(mask & (PermissionAccess)(long)-1);
                    break;

                default:
                    allowMask &= ~(mask & (PermissionAccess)(long)-1);
                    denyMask |= (mask & (PermissionAccess)(long)-1);
                    break;

                case AccessControlEntry.NotSet:
                    allowMask &= ~(mask & (PermissionAccess)(long)-1);
                    denyMask &= ~(mask & (PermissionAccess)(long)-1);
                    break;
            }
        }

        /// <summary>
        /// Merges another permission with the current permission
        /// </summary>
        /// <param name="permission">Permission to merge</param>
        public void Merge(Permission permission)
        {
            allowMask |= permission.AllowMask;
            denyMask |= permission.DenyMask;
        }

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
