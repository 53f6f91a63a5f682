/*
 * Declares the user-account contract. It creates users with a status result and finds them by
 * name, id or email. It validates and changes passwords, deletes and updates users, lists them,
 * and counts who is online within a time window.
 */
using System.Data;
namespace PelraNex.Security {
	/// <summary>
	/// Reported through CreateUser's out parameter; Success is not the first member, so the enum's
	/// default value is DuplicateEmail.
	/// </summary>
	public enum UserCreateStatus{
		DuplicateEmail, 
		DuplicateProviderUserKey, 
		DuplicateUserName, 
		InvalidEmail, 
		InvalidPassword, 
		InvalidUserName, 
		Success, 
		UserRejected,
		DuplicateNick,
		Unknown
	}
	public interface IUsersProvider {
		User CreateUser(string username, string nickname, string password, string email, out UserCreateStatus status);
		User GetUser(string username, bool userIsOnline);
		User GetUser(int userId);
		UserCollection GetAllUsers(out int totalRecords);
		bool DeleteUser(string username, bool deleteAllRelatedData);
		bool ChangePassword(string username, string oldPassword, string newPassword);
		bool ValidateUser(string username, string password);
		string GetPassword(string username);
		string GetUserNameByEmail(string email);
		int GetNumberOfUsersOnline();
		int UserIsOnlineTimeWindow{get;}
		int MinRequiredPasswordLength{get;}
		void UpdateUser(User user);
		DataTable GetUsers();
	}
}
