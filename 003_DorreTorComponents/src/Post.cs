/*
 * Plain holder for one forum post, filled and saved by CommonDataProvider, with lazy links to
 * related objects. User is loaded once from UserId and then cached in _User until it is replaced
 * through its setter, while Forum and Topic run a fresh lookup on every read. Replies have a
 * PostLevel above 1 and point to their thread through TopicId.
 */
using System;
using PelraNex.Security;

namespace DorreTor.Components
{
	/// <summary>
	/// 帖子。PostLevel 为 1 的是主题，其 TopicId、ParentId 即其 PostId
	/// </summary>
	public class Post
	{
		public Post()
		{
		}

		#region 属性定义
		private int _PostId;
		public int PostId
		{
			get { return _PostId; }
			set { _PostId = value; }
		}

		private int _ForumId;
		public int ForumId
		{
			get { return _ForumId; }
			set { _ForumId = value; }
		}

		/// <summary>
		/// 所回复的帖子
		/// </summary>
		private int _ParentId;
		public int ParentId
		{
			get { return _ParentId; }
			set { _ParentId = value; }
		}

		private int _TopicId;
		public int TopicId
		{
			get { return _TopicId; }
			set { _TopicId = value; }
		}

		private int _PostLevel;
		public int PostLevel
		{
			get { return _PostLevel; }
			set { _PostLevel = value; }
		}

		private int _SortOrder;
		public int SortOrder
		{
			get { return _SortOrder; }
			set { _SortOrder = value; }
		}

		private int _TotalViews;
		public int TotalViews
		{
			get { return _TotalViews; }
			set { _TotalViews = value; }
		}

		private string _Subject;
		public string Subject
		{
			get { return _Subject; }
			set { _Subject = value; }
		}

		private string _Body;
		public string Body
		{
			get { return _Body; }
			set { _Body = value; }
		}

		/// <summary>
		/// 作者（来源）名称
		/// </summary>
		private string _Author;
		public string Author
		{
			get { return _Author; }
			set { _Author = value; }
		}

		private DateTime _PostDate;
		public DateTime PostDate
		{
			get { return _PostDate; }
			set { _PostDate = value; }
		}

		private bool _IsLocked;
		public bool IsLocked
		{
			get { return _IsLocked; }
			set { _IsLocked = value; }
		}

		private bool _IsApproved;
		public bool IsApproved
		{
			get { return _IsApproved; }
			set { _IsApproved = value; }
		}

		private int _UserId;
		public int UserId
		{
			get { return _UserId; }
			set { _UserId = value; }
		}

		/// <summary>
		/// 作者
		/// </summary>
		private User _User;
		public User User
		{
			get
			{
				// The user is cached after the first load, and changing UserId later does not
				// refresh it, so set User as well or the old author stays.
				if (_User == null)
					_User = Users.GetUser(_UserId);
				return _User;
			}
			set { _User = value; }
		}

		public Forum Forum
		{
			// Not cached: each access calls Forums.GetForum again.
			get { return Forums.GetForum(_ForumId); }
		}

		public Topic Topic
		{
			// Also uncached; it reads through Topics.GetTopic on every access.
			get { return Topics.GetTopic(_TopicId); }
		}
		#endregion
	}
}
