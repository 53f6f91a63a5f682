/*
 * Stores users in the ms_Users table and their extended fields in ms_Profile, each reached through
 * its own DataProvider. Lookups build filter strings with Quote and turn rows into User objects,
 * putting profile columns into the Propertys collection. Updates read the row back, change it and
 * save it through the same provider. Passwords are written only through HashPassword and checked
 * only through VerifyPassword, so the two must keep the same format, salt size, iteration count
 * and output length.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web.Security;

using PelraNex;
using PelraNex.Security;

using Meta.Data;
using Meta.Data.Member;

namespace DorreTor.Components.Providers
{
	/// <summary>
	/// Provides a Data Access Layer to interface with the Users tables within the database
	/// </summary>
	public class UsersProvider : IUsersProvider
	{
		private DataProvider _DataProvider;
		
		private DataProvider _Profile;
		
		private string _Name;
		
		/// <summary>
		/// Static, so a value set through any instance applies to every UsersProvider.
		/// </summary>
		private static int _MinRequiredPasswordLength = 4;

		private static int _UserIsOnlineTimeWindow;
		
		public UsersProvider()
		{
			_DataProvider = new DataProvider("ms_Users");
			_Profile = new DataProvider("ms_Profile");
		}
		
		private static string Quote( string value )
		{
			// Doubles each single quote so the value fits inside a quoted SQL string; null stays
			// null.
			return value == null ? null : value.Replace( "'", "''" );
		}
		
		//密码存为加盐的 PBKDF2："pbkdf2:盐:哈希"（Base64）
		private static string HashPassword( string password )
		{
			// A fresh 16-byte salt on each call means the same password yields a different string
			// each time, so stored values can only be compared through VerifyPassword.
			byte[] salt = new byte[16];
			using( RandomNumberGenerator rng = RandomNumberGenerator.Create() )
				rng.GetBytes( salt );
			return "pbkdf2:" + Convert.ToBase64String( salt ) + ":" + Convert.ToBase64String( new Rfc2898DeriveBytes( password, salt, 10000 ).GetBytes( 32 ) );
		}
		
		//以前存下的明文密码仍按原样比较
		private static bool VerifyPassword( string password, string stored )
		{
			// Only a value of exactly three colon-separated parts starting with pbkdf2 is treated
			// as a hash. Its stored salt is decoded and the derivation is repeated with 10000
			// iterations and 32 bytes.
			string[] parts = stored.Split( ':' );
			if( parts.Length != 3 || parts[0] != "pbkdf2" )
				return stored == password;
			return Convert.ToBase64String( new Rfc2898DeriveBytes( password, Convert.FromBase64String( parts[1] ), 10000 ).GetBytes( 32 ) ) == parts[2];
		}
		
		public DataTable GetUsers()
		{
			return _DataProvider.GetData().DefaultTable;
		}
		
		public static bool ExistNick( string nick )
		{
			string s = "select count(*) from ms_Users where nickname = '{0}'";
			// The count comes back as an object and is unboxed straight to int.
			return ((int)DataProvider.Execute( string.Format(s, Quote(nick)) )) > 0;
		}
		
		public static void UpdatePassword( int userId, string password )
		{
			DataProvider.Execute( string.Format("update ms_Users set password = '{0}' where userid = {1}", Quote(HashPassword(password)), userId) );
		}
		
		public bool ValidateUser( string username, string password )
		{
			DataTable dt = _DataProvider.GetData(new string[]{ "username = '" + Quote(username) + "'"} ).DefaultTable;
			// The last-login date is written before the password is checked, so it changes on
			// every attempt for that user name, failed ones included.
			DataProvider.Execute( "update ms_Users set LastLoginDate = '" + DateTime.Now.ToString()
					+ "' where username='" + Quote(username) + "'" );
			// Exactly one matching row is required; zero or several rows return false.
			return dt.Rows.Count == 1 && VerifyPassword( password, dt.Rows[0]["password"].ToString() );
		}
		
		public string GetUserNameByEmail( string email )
		{
			DataTable dt = _DataProvider.GetData(new string[]{ "email = '" + Quote(email) + "'" } ).DefaultTable;
			if( dt.Rows.Count > 0 )
				return dt.Rows[0]["username"].ToString();
			return string.Empty;
		}
		
		#region IUsersProvider 成员
		
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name = value;
			}
		}
		
		#region MembershipUser GetUser

		//从数据中得到User，使用Property保存扩展属性，然后在MembershipUser类中重写get/set信息
		private User GetUser( DataRow row )
		{
			User user = null;
			// Any exception is swallowed. A failure while building the User returns null, while a
			// failure in the profile lookup, such as a missing profile row, returns the User with
			// only the properties copied so far.
			try
			{
				user = new User( (int)row["userid"], row["username"].ToString(), row["nickname"].ToString()
					, row["email"].ToString(), DateTime.Parse(row["creationdate"].ToString())
					,DateTime.Parse(row["lastlogindate"].ToString())
					,DateTime.Parse(row["lastactivitydate"].ToString())) ;
				
				DataTable dt = _Profile.GetData(new string[]{ "userid = "+row["userid"].ToString() } ).DefaultTable;
				SetPropertys( user.Propertys, dt.Rows[0] );
			}
			catch
			{
			}
			return user;
		}

		//扩展属性放到Property字典中保存
		private void SetPropertys( NameValueCollection nv, DataRow row )
		{
			// Copies every field in the profile provider's schema, so the row must carry each of
			// those columns.
			FieldCollection fc = _Profile.Fields;
			for( int i=0; i < fc.Count; i++ )
			{
				Field field = fc[i];
				nv.Add( field.Name, row[field.Name].ToString() );
			}
		}
		
		public User GetUser( string username, bool userIsOnline )
		{
			DataTable dt = _DataProvider.GetData(new string[]{ "username = '" + Quote(username) + "'"} ).DefaultTable;
			if( dt.Rows.Count > 0 )
				return GetUser( dt.Rows[0] );
			return null;
		}
		
		public User GetUser(int userid)
		{
			DataTable dt = _DataProvider.GetData(new string[]{ "userid = " + userid } ).DefaultTable;
			if( dt.Rows.Count > 0 )
				return GetUser( dt.Rows[0] );
			return null;
		}

		#endregion


		private void UpdatePropertys( NameValueCollection propertys )
		{
			// The userid entry selects the profile row and is skipped, case-insensitively, when
			// writing back. A user without a profile row is left unchanged.
			string userid = propertys["userid"];
			CommonData profile = _Profile.GetData( new string[]{"userid="+userid } );
			if( profile.DefaultTable.Rows.Count == 0 )
				return;
			DataRow row = profile.DefaultTable.Rows[0];
			
			foreach ( string key in propertys )
			{
				if( key.ToLower() != "userid" )
				{
					row[key] = propertys[key];
				}
			}
			_Profile.Update(profile);
		}
		
		#region void UpdateUser

		public void UpdateUser(User user)
		{
			//更新扩展信息
			this.UpdatePropertys( user.Propertys );

			//更新用户基本信息
			CommonData cd = _DataProvider.GetData(new string[]{ "userid = " + user.UserId });
			// Only the email, the online flag and the two dates are written back; user name,
			// nickname and password stay as stored.
			if(cd.DefaultTable.Rows.Count == 0)
				return;
			DataRow dr = cd.DefaultTable.Rows[0];
			dr["email"] = user.Email;
			dr["isonline"] = user.IsOnline;
			dr["LastLoginDate"] = user.LastLoginDate;
			dr["LastActivityDate"] = user.LastActivityDate;

			_DataProvider.Update(cd);
		}
		
		#endregion

		#region CreateUserStatus CreateUser

		public int MinRequiredPasswordLength
		{
			get
			{
				return _MinRequiredPasswordLength;
			}
			set
			{
				_MinRequiredPasswordLength = value;
			}
		}

		public User CreateUser( string username, string nickname, string password, string email, out UserCreateStatus status )
		{
			status = UserCreateStatus.Unknown;
			
			// Both duplicate checks always run, so when the user name and nickname are both taken
			// the status ends as DuplicateNick.
			if( 
				int.Parse(DataProvider.Execute( string.Format( " select count(*) from ms_users where {0}='{1}'", "username", Quote(username)) ).ToString())
				> 0 )
			{
				status = UserCreateStatus.DuplicateUserName;
			}
			if( 
				int.Parse(DataProvider.Execute( string.Format( " select count(*) from ms_users where {0}='{1}'", "nickname", Quote(nickname)) ).ToString())
				> 0 )
			{
				status = UserCreateStatus.DuplicateNick;
			}
			
			if( status != UserCreateStatus.Unknown )
				return null;

			// Values are passed by position and must follow the table's column order; the password
			// goes in already hashed.
			int id = (int)_DataProvider.Insert( username, "", nickname, HashPassword(password), email, DateTime.Now, DateTime.Now, DateTime.Now, 1  );
			// A profile row is created with the new id so that GetUser's profile lookup finds a
			// row.
			_Profile.Insert( id, 0, 0,0,0, "" );
			status = UserCreateStatus.Success;
			return GetUser( username, true );
		}
		
		#endregion
		
		public UserCollection GetAllUsers( out int totalRecords )
		{
			DataTable dt = _DataProvider.GetData().DefaultTable;
			// totalRecords counts every row, since the whole table is loaded without paging; rows
			// that GetUser fails on are added as null.
			totalRecords = dt.Rows.Count;

			UserCollection users = new UserCollection();
			for( int i=0; i < dt.Rows.Count; i++ )
			{
				users.Add( GetUser( dt.Rows[i] ) );
			}
			return users;
		}
		
		public string GetPassword( string username )
		{
			DataTable dt = _DataProvider.GetData(new string[]{ "username = '" + Quote(username) + "'"} ).DefaultTable;
			if( dt.Rows.Count > 0 )
				return dt.Rows[0]["password"].ToString();
			return null;
		}

		public bool DeleteUser( string username, bool deleteAllRelatedData )
		{
			return
				_DataProvider.Delete( new string[]{"username = '" + Quote(username) + "'"} ) == 1;
		}
		
		public bool ChangePassword( string username, string oldPassword, string newPassword )
		{
			CommonData cd = _DataProvider.GetData(new string[]{ "username = '" + Quote(username) + "'"} );
			if( cd.DefaultTable.Rows.Count != 1 || !VerifyPassword( oldPassword, cd.DefaultTable.Rows[0]["password"].ToString() ) )
				return false;
			// The new value is always a freshly salted hash, even when the old one was stored in
			// the earlier plain form.
			cd.DefaultTable.Rows[0]["password"] = HashPassword(newPassword);
			_DataProvider.Update( cd );
			return true;
		}

		public int GetNumberOfUsersOnline()
		{
			return 0;
		}
		
		public int UserIsOnlineTimeWindow
		{
			get
			{
				return _UserIsOnlineTimeWindow;
			}
			set
			{
				_UserIsOnlineTimeWindow = value;
			}
		}

		#endregion
	}
}
