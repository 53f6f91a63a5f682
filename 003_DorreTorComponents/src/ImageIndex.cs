/*
 * Plain data holder for an image attached to a post: the post id, image URL, subject, comment and
 * post date, each exposed through a get/set property with no checks.
 */
using System;

namespace DorreTor.Components
{
    public class ImageIndex
    {
        private int postId;
        private string url;
        private string subject;
        private string comment;
        private DateTime postDate;

        public int PostId
        {
            get { return postId; }
            set { postId = value; }
        }

        /// <summary>
        /// The property name differs from its backing field, url.
        /// </summary>
        public string ImageUrl
        {
            get { return url; }
            set { url = value; }
        }

        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public DateTime PostDate
        {
            get { return postDate; }
            set { postDate = value; }
        }
    }
}
