/*
 * Checks forum permissions. Validate tests one bit of the user's resolved permission. AccessCheck
 * also refuses edits and deletes of an existing post unless the user administers the forum or
 * wrote the post, and then reports the refusal.
 */
using System;
using System.Web;
using PelraNex.Security;

namespace DorreTor.Components
{
	/// <summary>
	/// 一个角色在一个版块的权限（允许、拒绝掩码）
	/// </summary>
	public class ForumPermission : PelraNex.Security.Permission
	{
		public ForumPermission()
		{
		}

		private int _ForumId;
		public int ForumId
		{
			get { return _ForumId; }
			set { _ForumId = value; }
		}

		/// <summary>
		/// 无权访问：在请求中转到错误页，否则抛出异常
		/// </summary>
		public static void RedirectOrExcpetion()
		{
			// Outside a request, or in one without session state, the refusal becomes an
			// UnauthorizedAccessException; otherwise ErrMsg.ShowMessage handles it.
			if (HttpContext.Current == null || HttpContext.Current.Session == null)
				throw new UnauthorizedAccessException("没有访问权限");
			ErrMsg.ShowMessage("没有访问权限");
		}

		public static bool Validate(Forum forum, Permission permission, User user)
		{
			// The Permission value is cast unchanged to a PermissionAccess bit.
			return forum.ResolvePermission(user).GetBit((PermissionAccess)permission);
		}

		/// <summary>
		/// 编辑、删除他人的帖子还须有管理权限
		/// </summary>
		public static void AccessCheck(Forum forum, Permission permission, User user, Post post)
		{
			ForumPermission fp = forum.ResolvePermission(user);
			bool allowed = fp.GetBit((PermissionAccess)permission);
			// A post with PostId 0 or less skips the owner check.
			if (allowed && post != null && post.PostId > 0 && (permission == Permission.Edit || permission == Permission.Delete))
				allowed = fp.Administer || post.UserId == user.UserId;
			if (!allowed)
				RedirectOrExcpetion();
		}
	}
}
