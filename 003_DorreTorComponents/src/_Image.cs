/*
 * Holds one uploaded image: id, creation time, client file name, storage file name, content type,
 * size and bytes. The constructors that take a posted file stamp the current time and copy the
 * type and length. They keep only the client file's name and assign a GUID-based storage name with
 * the same extension. Then they read the upload stream into Content. The static helpers map an
 * id-named folder under the "ImagePath" site setting to a physical path.
 */
using System;
using PelraNex.Security;

using System.IO;
using PelraNex;
using Meta.Data;

namespace DorreTor.Components
{
    public class _Image
    {
        private int _ImageId;
        private DateTime _CreationDate;
        private string _FileName;
        private string _RealFileName;
        private string _ContentType;
        private int _ContentSize;
        /// <summary>
        /// Starts as an empty array, so Content is non-null until something assigns it.
        /// </summary>
        private byte[] content = new byte[0];

        public _Image()
        {
        }

        public _Image(System.Web.HttpPostedFile postedFile)
        {
            // Uses the id of the user returned by Users.GetUser().
            DoPostImage(postedFile, PelraNex.Security.Users.GetUser().UserId);
        }

        public _Image(System.Web.HttpPostedFile postedFile, int userId)
        {
            DoPostImage(postedFile, userId);
        }

        private void DoPostImage(System.Web.HttpPostedFile postedFile, int userId)
        {
            _CreationDate = DateTime.Now;
            _ContentSize = postedFile.ContentLength;
            _ContentType = postedFile.ContentType;

            // Example: a client name "C:\pics\cat.png" is stored as FileName "cat.png", and
            // RealFileName becomes a new GUID plus ".png".
            _FileName = Path.GetFileName(postedFile.FileName);
            _RealFileName = Guid.NewGuid().ToString() + Path.GetExtension(postedFile.FileName);

            // The buffer is sized from the posted ContentLength copied just above.
            content = new byte[ContentSize];
            postedFile.InputStream.Read(content, 0, ContentSize);
        }

        public static string GetImagePath(int ForumId)
        {
            // With ImagePath "~/upload" and id 5, the combined path is "~/upload/5/", which
            // MapPath turns into a physical folder.
            string imagePath = Path.Combine(SiteSettings.Setting("ImagePath") + "/", ForumId.ToString() + "/");
            return System.Web.HttpContext.Current.Server.MapPath(imagePath);
        }

        public static string GetImagePath(int userId ,string filename)
        {
            // The integer is used as the folder id of the one-argument overload, and the file name
            // is appended to that folder.
            return Path.Combine(GetImagePath(userId), filename);
        }

        public byte[] Content
        {
            get
            {
                return content;
            }
            set { content = value; }
        }

        public int ContentSize
        {
            get
            {
                return _ContentSize;
            }
            set { _ContentSize = value; }
        }

        public string ContentType
        {
            get
            {
                return _ContentType;
            }
            set { _ContentType = value; }
        }

        public string FileName
        {
            get
            {
                return _FileName;
            }
            set { _FileName = value; }
        }

        public int ImageId
        {
            get
            {
                return _ImageId;
            }
            set { _ImageId = value; }
        }

        public string RealFileName
        {
            get
            {
                return _RealFileName;
            }
            set { _RealFileName = value; }
        }
        public DateTime CreationDate
        {
            get
            {
                return _CreationDate;
            }
            set { _CreationDate = value; }
        }
    }
}
