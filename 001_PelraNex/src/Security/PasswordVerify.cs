/*
 * Carries a password verification record: a random token string, the user it belongs to, when it
 * was made and a request counter. CreateVerify fills in a new record and stores it through
 * Users.Provider before returning it. GetPasswordVerify fetches a record by its token and passes
 * the updateRequest flag on to the provider.
 */
using System.Resources;
using System;

namespace PelraNex.Security
{
    public class PasswordVerify
    {

        private string verifyStr;
        private int userId;
        private DateTime createDate;
        private int request;

        public string VerifyStr
        {
            get
            {
                return verifyStr;
            }
            set
            {
                verifyStr = value;
            }
        }

        public int UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }

        public DateTime CreateDate
        {
            get
            {
                return createDate;
            }
            set
            {
                createDate = value;
            }
        }

        public int Request
        {
            get
            {
                return request;
            }
            set
            {
                request = value;
            }
        }

        public static PasswordVerify CreateVerify(int userId)
        {
            PasswordVerify verify = new PasswordVerify();
            // The token is a new GUID in its default hyphenated string form; the timestamp is
            // local time from DateTime.Now.
            Guid key = Guid.NewGuid();
            verify.VerifyStr = key.ToString();
            verify.UserId = userId;
            verify.CreateDate = DateTime.Now;
            verify.Request = 0;
            Users.Provider.CreatePasswordVerify(verify);
            return verify;
        }

        public static PasswordVerify GetPasswordVerify(string verify, bool updateRequest)
        {
            return Users.Provider.GetPasswordVerify(verify, updateRequest);
        }
    }
}
