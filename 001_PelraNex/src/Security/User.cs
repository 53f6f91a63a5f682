/*
 * Holds one member account's profile as plain settable properties, plus a bag of extra named
 * values. Only three behaviours go beyond storage: ChangePassword passes the change to
 * Users.Provider, Theme and Language fall back to the site-wide GeneralConfig values, and
 * IsAnonymousUser compares the name with Users.AnonymousUser. The properties are virtual so a
 * subclass can override them.
 */
namespace PelraNex.Security
{
    using PelraNex.Configuration;
    using System;
    using System.Collections.Specialized;

    public class User
    {
        /// <summary>
        /// The field is protected so subclasses can fill it directly. The string indexer and
        /// Propertys both expose this same collection.
        /// </summary>
        protected NameValueCollection customProperties = new NameValueCollection();
        private string _email;
        private string creationIP;
        private DateTime creationDate;
        private int groupId;
        private string language;
        private DateTime lastActivityDate;
        private string lastloginIP;
        private DateTime lastLoginDate;
        private int integral;
        private bool isOnline;
        private string nickName;
        private string password;
        private string passwordQuestion;
        private string passwordAnswer;
        private int state;
        /// <summary>
        /// Stays empty until it is set or first read through Theme, which then fills it.
        /// </summary>
        private string theme;
        private int userId;
        private string userName;

        /// <summary>
        /// Leaves every field at its default, for a caller or provider to fill through the setters.
        /// </summary>
        public User()
        {
        }

        /// <summary>
        /// Dates that are not passed stay at DateTime.MinValue, and other fields keep their type
        /// defaults, until they are set.
        /// </summary>
        public User(int id, string name, string nick, string email)
        {
            this.userId = id;
            this.userName = name;
            this.nickName = nick;
            this._email = email;
        }

        public User(int id, string name, string nick, string email, DateTime creationDate, DateTime lastLoginDate, DateTime lastActivityDate)
            : this(id, name, nick, email)
        {
            this.creationDate = creationDate;
            this.lastLoginDate = lastLoginDate;
            this.lastActivityDate = lastActivityDate;
        }

        /// <summary>
        /// The call uses this.userName, so the name must be set first. The result is whatever the
        /// provider returns, and no field of this object is updated.
        /// </summary>
        public virtual bool ChangePassword(string oldPassword, string newPassword)
        {
            // The provider checks the typed old password and stores the new one salted and hashed.
            return Users.Provider.ChangePassword(this.userName, oldPassword, newPassword);
        }

        /// <summary>
        /// 扩展属性（用户资料表的各列），由用户提供者填充与保存
        /// </summary>
        public NameValueCollection Propertys
        {
            get
            {
                return this.customProperties;
            }
        }

        public virtual string _Password
        {
            get
            {
                // Returns whatever value was last assigned; this class neither hashes nor checks
                // it.
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        public virtual string CreationIP
        {
            get
            {
                return this.creationIP;
            }
            set
            {
                this.creationIP = value;
            }
        }

        public virtual string LastloginIP
        {
            get
            {
                return this.lastloginIP;
            }
            set
            {
                this.lastloginIP = value;
            }
        }

        public virtual string PasswordQuestion
        {
            get
            {
                return this.passwordQuestion;
            }
            set
            {
                this.passwordQuestion = value;
            }
        }

        public virtual string PasswordAnswer
        {
            get
            {
                return this.passwordAnswer;
            }
            set
            {
                this.passwordAnswer = value;
            }
        }

        public virtual int State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        public virtual int Integral
        {
            get
            {
                return this.integral;
            }
            set
            {
                this.integral = value;
            }
        }

        public virtual int GroupId
        {
            get
            {
                return this.groupId;
            }
            set
            {
                this.groupId = value;
            }
        }

        /// <summary>
        /// These are plain stored values. Nothing in this class updates the login and activity
        /// dates or IsOnline.
        /// </summary>
        public virtual DateTime LastLoginDate
        {
            get
            {
                return this.lastLoginDate;
            }
            set
            {
                this.lastLoginDate = value;
            }
        }

        public virtual DateTime LastActivityDate
        {
            get
            {
                return this.lastActivityDate;
            }
            set
            {
                this.lastActivityDate = value;
            }
        }

        public virtual DateTime CreationDate
        {
            get
            {
                return this.creationDate;
            }
            set
            {
                this.creationDate = value;
            }
        }

        public virtual bool IsOnline
        {
            get
            {
                return this.isOnline;
            }
            set
            {
                this.isOnline = value;
            }
        }

        public virtual string Email
        {
            get
            {
                return this._email;
            }
            set
            {
                this._email = value;
            }
        }

        public virtual int UserId
        {
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        /// <summary>
        /// ChangePassword and IsAnonymousUser both depend on this value.
        /// </summary>
        public virtual string UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                this.userName = value;
            }
        }

        public virtual string NickName
        {
            get
            {
                return this.nickName;
            }
            set
            {
                this.nickName = value;
            }
        }

        public virtual string Theme
        {
            get
            {
                // The config value is copied into the field on the first read, so later reads keep
                // it even if GeneralConfig changes. Assigning null or an empty string brings back
                // the fallback.
                if (string.IsNullOrEmpty(this.theme))
                {
                    this.theme = GeneralConfig.Theme;
                }
                return this.theme;
            }
            set
            {
                this.theme = value;
            }
        }

        public virtual string Language
        {
            get
            {
                // Uses the same lazy fallback as Theme, taking its value from
                // GeneralConfig.Language.
                if (string.IsNullOrEmpty(this.language))
                {
                    this.language = GeneralConfig.Language;
                }
                return this.language;
            }
            set
            {
                this.language = value;
            }
        }

        public string this[string name]
        {
            get
            {
                // Keys are lowercased, so user["Email"] and user["email"] reach the same entry. A
                // null name throws NullReferenceException, and a missing key reads as null.
                return this.customProperties[name.ToLower()];
            }
            set
            {
                // Assigning replaces any values already stored under that key rather than adding
                // another.
                this.customProperties[name.ToLower()] = value;
            }
        }

        public bool IsAnonymousUser
        {
            get
            {
                // This is an ordinary ordinal string comparison, so letter case must match
                // exactly. A null UserName counts as anonymous only if AnonymousUser is also null.
                return (this.UserName == PelraNex.Security.Users.AnonymousUser);
            }
        }
    }
}
