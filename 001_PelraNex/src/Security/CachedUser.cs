/*
 * Pairs a User with the time its cache entry was created.
 */
using System;
namespace PelraNex.Security {
	internal struct CachedUser {
		public User    User;
		public DateTime Created;
	};
}
