/*
 * Front for the user provider: most methods pass straight through, while GetUser adds caching by
 * id or by name. A lookup checks the current request's items, then a shared synchronized table
 * held in the data cache, then the provider. A user found at the provider is stored in both the
 * request items and the shared table. Id and name lookups use separate keys in the same table, so
 * one user can be cached twice. UpdateUser touches neither entry, so a changed user keeps its old
 * cached values until the entry ages out or the table is evicted.
 */
using System;
using System.Configuration;

namespace PelraNex.Security {

	/// <summary>
	/// Static access to the configured IUsersProvider, with per-request and shared caching of user
	/// lookups.
	/// </summary>
	public class Users {
		/// <summary>
		/// Name given to requests without a user; this class pairs it with id -1.
		/// </summary>
		public const string AnonymousUser = "Anonymous";
		private static IUsersProvider _Provider;

		// Properties
		public static int MinRequiredPasswordLength {
			get { return Provider.MinRequiredPasswordLength; }
		}

		public static IUsersProvider Provider {            
			get {

				// Loaded on first use from the "Security/UsersProvider" section; the section must
				// yield an IUsersProvider or the cast throws. Setting the property replaces the
				// provider for the whole application domain.
				if (_Provider == null) {
                    _Provider = (IUsersProvider)ConfigurationManager.GetSection("Security/UsersProvider");
				}
                return _Provider;
			}
			set {
				_Provider = value;
			}
		}

		/// <summary>
		/// Also sets how many seconds a cached lookup stays usable in GetUser.
		/// </summary>
		public static int UserIsOnlineTimeWindow {
			get { return Provider.UserIsOnlineTimeWindow; }
		}

		// Methods
		public static string GetLoggedOnUsername() {

			ContextData context = ContextData.Current;
			// An empty user name in the context means the anonymous user.
			if (context.UserName == string.Empty)
				return AnonymousUser;
			else
				return context.UserName;
		}

		/// <summary>
		/// 获取当前用户ID
		/// </summary>
		/// <returns></returns>
		public static int GetLoggedOnUserId()
		{
			MContext _context = MContext.Current;
			// Both an empty name and the anonymous name give -1, the id GetAnonymousUser uses and
			// the one GetUser(int) maps back to the anonymous user.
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
			// A new object on each call, never cached; -1 matches the negative-id rule in
			// GetUser(int).
			return new User(-1, Users.AnonymousUser,Users.AnonymousUser,string.Empty);
		}

        public System.Data.DataTable GetUsers()
         {
            return Provider.GetUsers();
         }
		
		public static User CreateUser(string username, string nickname, string password, string email, out UserCreateStatus status) {
			return Provider.CreateUser(username, nickname, password, email, out status);
		}

		public static bool DeleteUser(string username) {
			return Provider.DeleteUser(username, false);
		}

		public static UserCollection GetAllUsers(out int count) {		    
		    return Provider.GetAllUsers(out count);
		}

		public static int GetNumberOfUsersOnline() {
			return Provider.GetNumberOfUsersOnline();
		}

        public static User GetUser()
		{
			// For an anonymous request this asks for the name Anonymous. GetUser(string) does not
			// special-case that name, so it reaches the cache and the provider like any other
			// name.
			return GetUser(GetLoggedOnUsername());
		}

		public static User GetUser(int userId)
		{
			User user = null;

            // Negative ids mean the anonymous user.
            if (userId < 0)
			{
				user = GetAnonymousUser();
				return user;
			}
			
			ContextData context = ContextData.Current;                        
			// The shared lookup table is cached for three times MinuteFactor; once evicted, a new
			// empty table replaces it.
			System.Collections.Hashtable cachedUsers = CacheData.Get("UserLookupTable") as System.Collections.Hashtable;
			if (cachedUsers == null)
			{
				// Synchronized because the table is shared by concurrent requests through the
				// cache.
				cachedUsers = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
				CacheData.Insert("UserLookupTable", cachedUsers, (CacheData.MinuteFactor * 3));
			}

			// Not "User-" + id: that is the key of the user whose name is that number.
			string cachedKey = "UserId-" + userId.ToString();
			// Lookup order: request items, then the shared table, then the provider.
			user = context.Items[cachedKey] as User;
			if (user != null)
				return user;
																																	
			if (cachedUsers[cachedKey] != null)
			{
				CachedUser item = (CachedUser)cachedUsers[cachedKey];
				// An entry is reused only while younger than UserIsOnlineTimeWindow seconds; with
				// 15, one created 20 seconds ago is reloaded.
				if (item.Created > DateTime.Now.AddSeconds(-UserIsOnlineTimeWindow))
					return item.User;
				
					// Storing null keeps the key, but the non-null check above treats it as
					// absent.
					cachedUsers[cachedKey] = null;
			}
			
			user = Provider.GetUser(userId);
			// An unknown user yields an empty User and nothing is cached, so the provider is asked
			// again next time.
			if (user == null)
			{				
				return new User();
			}

			// The same User object goes into both caches, so a change one caller makes to it is
			// seen by later readers of either.
			context.Items[cachedKey] = user;
			CachedUser cachedUser = new CachedUser();
			cachedUser.User = user;
			cachedUser.Created = DateTime.Now;
			cachedUsers[cachedKey] = cachedUser;

			return user;
		}
		
		public static User GetUser(string username)
		{
			User user = null;
			ContextData context = ContextData.Current;                                                
			System.Collections.Hashtable cachedUsers = CacheData.Get("UserLookupTable") as System.Collections.Hashtable;
			if (cachedUsers == null)
			{
				cachedUsers = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
				CacheData.Insert("UserLookupTable", cachedUsers, (CacheData.MinuteFactor * 3));
			}
			
			// Same three-level lookup as GetUser(int), keyed by name, with the same freshness and
			// eviction rules.
			string cachedKey = "User-" + username;
			user = context.Items[cachedKey] as User;
			if (user != null)
				return user;

			if (cachedUsers[cachedKey] != null)
			{
				CachedUser item = (CachedUser)cachedUsers[cachedKey];
				if (item.Created > DateTime.Now.AddSeconds(-UserIsOnlineTimeWindow))
					return item.User;
				
					cachedUsers[cachedKey] = null;
			}
			
			// An unknown name likewise returns an empty User and caches nothing.
			user = Provider.GetUser(username, true);
			if (user == null)
			{				                
				return new User();
			}
			
			context.Items[cachedKey] = user;
			CachedUser cachedUser = new CachedUser();
			cachedUser.User = user;
			cachedUser.Created = DateTime.Now;
			cachedUsers[cachedKey] = cachedUser;
			
			return user;
		}

		public static string GetUserNameByEmail(string emailToMatch) {
			return Provider.GetUserNameByEmail(emailToMatch);
		}

		public static void UpdateUser(User user) {
			Provider.UpdateUser(user);
		}

		public static bool ValidateUser(string username, string password) {
			return Provider.ValidateUser(username, password);
		}
	}

}
