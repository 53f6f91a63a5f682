using System;
using System.Collections;
using System.Collections.Generic;
using Meta.Data;
using Meta.Data.Bases;
using PelraNex.Configuration;
using PelraNex.Security.Provider;
using PelraNex;
using System.Web.UI;
using PelraNex.UI;
namespace PelraNex.Security
{
	public class Users
	{

		public static readonly string DataProviderName = "UsersDataProvider";
		public static readonly string AnonymousUser = "Anonymous";

		public static int MinRequiredPasswordLength
		{
			get
			{
				int r = GeneralConfig.GetIntFromSettings("MinRequiredPasswordLength");
				if (r >= 0)
					return r;
				return 6;
			}
		}

		private static IUsersDataProvider _provider = null;
		public static IUsersDataProvider Provider
		{
			get
			{
				if (_provider == null)
				{
					_provider = MCache.Get(DataProviderName) as IUsersDataProvider;
						if (_provider == null)
						{
							_provider = ProviderManager.Instance(DataProviderName) as IUsersDataProvider;
							MCache.Max(DataProviderName, _provider);
						}
				}
				return _provider;
			}
			set
			{
				_provider = value;
			}
		}


		public static int UserIsOnlineTimeWindow
		{
			get
			{
				int r = GeneralConfig.GetIntFromSettings("UserIsOnlineTimeWindow");
				if (r >= 0)
					return r;
				return 60;
			}
		}

		/// <summary>
		/// 获取当前用户名
		/// </summary>
		/// <returns></returns>
		public static string GetLoggedOnUsername()
		{
			MContext _context = MContext.Current ;
			if (_context.UserName == string.Empty)
			{
				return AnonymousUser;
			}
			else
			{
				return _context.UserName;
			}
		}

		/// <summary>
		/// 获取当前用户ID
		/// </summary>
		/// <returns></returns>
		public static int GetLoggedOnUserId()
		{
			MContext _context = MContext.Current;
			if (string.IsNullOrEmpty(_context.UserName)|| _context.UserName == AnonymousUser)
			{
				return -1;
			}
			else
			{
				return _context.User.UserId;
			}
		}


		public static User GetAnonymousUser()
		{
			return new User(-1, Users.AnonymousUser,Users.AnonymousUser,string.Empty);
		}


		#region User Create

		/// <summary>
		/// 用户注册，可选择是否加密密码
		/// </summary>
		public static User CreateUser(string username, string nickname, string password, string email, string passwordQuestion, string passwordAnswer, int groupid, bool encrypt, out UserCreateStatus status)
		{

			string md5Password = encrypt ? PelraNex.Utils.MD5(password) : password;

			User userInfo = Provider.CreateUser(username, nickname, md5Password, email, passwordQuestion, passwordAnswer, groupid, out status);


			if (status == UserCreateStatus.Success)
			{
				UpdateCounts(StatisticsKey.Register, 1, userInfo.UserName);
			}

			return userInfo;
		}

		/// <summary>
		/// 用户注册
		/// </summary>
		public static User CreateUser(string username, string nickname, string password, string email, string passwordQuestion, string passwordAnswer, int groupid, out UserCreateStatus status)
		{

			string md5Password = PelraNex.Utils.MD5(password);

			User userInfo = Provider.CreateUser(username, nickname, md5Password, email, passwordQuestion, passwordAnswer, groupid, out status);


			if (status == UserCreateStatus.Success)
			{
				UpdateCounts(StatisticsKey.Register, 1, userInfo.UserName);
			}

			return userInfo;
		}

		#endregion

		#region  Query

		public static bool DeleteUser(string userName)
		{
			return Provider.DeleteUser(userName);
		}

		public static bool DeleteUser(int userId)
		{
			return Provider.DeleteUser(userId);
		}



		public static List<User> GetAllUsers(out int count)
		{
			return Provider.GetAllUsers(out count);
		}

		public static List<User> GetUsers(int groupId, int pageSize, int pageIndex, out int totalCount)
		{
			return Provider.GetUsers(groupId, pageSize, pageIndex, out totalCount);
		}

		/// <summary>
		/// 更新用户的指定属性
		/// </summary>
		/// <param name="userName"></param>
		/// <param name="propertyName"></param>
		/// <param name="value"></param>
		public static void ChangeProperty(string userName, string propertyName, object value)
		{
			Provider.ChangeProperty(userName, propertyName, value);
		}
		/// <summary>
		/// 获得在线的总人数
		/// </summary>
		/// <returns></returns>
		public static int GetNumberOfUsersOnline()
		{
			return Provider.GetNumberOfUsersOnline();
		}


		public static User GetUser()
		{
			return GetUser(GetLoggedOnUsername());
			
		}

		public static User GetUser(int userId)
		{
			if (userId < 0)
				return GetAnonymousUser();
			return Provider.GetUser(userId);
		}

		/// <summary>
		/// 读取用户信息,如果不在缓存中则信缓存读取
		/// </summary>
		/// <param name="username"></param>
		/// <returns></returns>
		public static User GetUser(string username)
		{
			User user = null;

			//获取当前用户,如果在context里存在,用context里的用户,避免重复获取
			MContext _context = MContext.Current;

			Hashtable ht = MCache.Get("UserLookupTable") as Hashtable;

			if (ht == null)
			{
				ht = new Hashtable();
				MCache.Insert("UserLookupTable", ht, 3 * MCache.Minute);
			}

			string cachekey = "User-" + username;
			user = _context.Items[cachekey] as User;
			if (user != null)
			{
				return user;
			}
			if (ht[cachekey] != null)
			{
				//缓存里已经有该用户
				CachedUser _record = (CachedUser)ht[cachekey];
				//如果缓存时间超过在线时间窗口,则更新
				if (_record.Created > DateTime.Now.AddSeconds(-UserIsOnlineTimeWindow))
				{
					return _record.User;
				}
				else
				{
					ht[cachekey] = null;
				}
			}


			user = Provider.GetUser(username);
			if (user == null)
			{
				user = new User();
				return user;
			}
			_context.Items[cachekey] = user;

			CachedUser cachedUser = new CachedUser();
			cachedUser.User = user;
			cachedUser.Created = DateTime.Now;

			ht[cachekey] = cachedUser;
			return user;
		}

		/// <summary>
		/// 更新用户信息
		/// </summary>
		/// <param name="user"></param>
		public static void UpdateUser(User user)
		{
			Provider.UpdateUser(user);
		}

		public static bool ValidateUser(string username, string password)
		{
			string md5Password = PelraNex.Utils.MD5(password);
			return Provider.ValidateUser(username, md5Password);
		}


		#endregion

		/// <summary>
		/// 统计信息更新
		/// </summary>
		/// <param name="key"></param>
		/// <param name="count"></param>
		/// <param name="value"></param>
		public static void UpdateCounts(StatisticsKey key, int count, string value)
		{
			Provider.UpdateCounts(key, count, value);
		}

	}
}
