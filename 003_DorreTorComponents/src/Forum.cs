/*
 * Describes one forum or forum group and resolves a user's permission in it by merging every
 * permission that CommonDataProvider returns for that forum and user.
 */
using PelraNex.Security;
using DorreTor.Components.Providers;

namespace DorreTor.Components
{
	/// <summary>
	/// 版块（IsGroup 为分组）。IsActive：版块中的帖子须审核
	/// </summary>
	public class Forum
	{
		public Forum()
		{
		}

		#region 属性定义
		private int _ForumId;
		public int ForumId
		{
			get { return _ForumId; }
			set { _ForumId = value; }
		}

		/// <summary>
		/// -1 为顶层
		/// </summary>
		private int _ParentId = -1;
		public int ParentId
		{
			get { return _ParentId; }
			set { _ParentId = value; }
		}

		private string _Name;
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		private string _Description;
		public string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}

		private ForumType _ForumType;
		public ForumType ForumType
		{
			get { return _ForumType; }
			set { _ForumType = value; }
		}

		private bool _IsGroup;
		public bool IsGroup
		{
			get { return _IsGroup; }
			set { _IsGroup = value; }
		}

		private bool _IsActive;
		public bool IsActive
		{
			get { return _IsActive; }
			set { _IsActive = value; }
		}
		#endregion

		/// <summary>
		/// 用户在本版块的权限：其所在角色与 Everyone 的权限合并，允许优先
		/// </summary>
		public ForumPermission ResolvePermission(User user)
		{
			// Starts empty with only ForumId set, so when nothing is returned the user gets
			// whatever an unset ForumPermission allows.
			ForumPermission fp = new ForumPermission();
			fp.ForumId = ForumId;
			// user.UserId is read here, so a null user throws NullReferenceException.
			foreach (ForumPermission p in CommonDataProvider.GetUserPermissions(ForumId, user.UserId))
				fp.Merge(p);
			return fp;
		}
	}
}
