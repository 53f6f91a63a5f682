/*
 * Static entry points for reading, creating and reordering forums; each passes its arguments to
 * CommonDataProvider and returns its result unchanged.
 */
using System.Data;
using DorreTor.Components.Providers;

namespace DorreTor.Components
{
	/// <summary>
	/// 版块
	/// </summary>
	public class Forums
	{
		public static Forum GetForum(int forumId)
		{
			return CommonDataProvider.GetForum(forumId);
		}

		/// <summary>
		/// 某类型的顶层版块；mode：0 版块，1 分组，2 两者
		/// </summary>
		public static DataTable GetForumGroup(ForumType type, int mode)
		{
			return CommonDataProvider.GetForumGroup(type, mode);
		}

		/// <summary>
		/// parentId 下的版块（-1 为所有顶层版块）；mode 同上
		/// </summary>
		public static DataTable GetForumGroup(int parentId, int mode)
		{
			return CommonDataProvider.GetForumGroup(parentId, mode);
		}

		/// <summary>
		/// moveUp only chooses the direction; how the order changes is up to CommonDataProvider.
		/// </summary>
		public static void ChangeForumSortOrder(int forumId, bool moveUp)
		{
			CommonDataProvider.ChangeForumSortOrder(forumId, moveUp);
		}

		public static int CreateForum(string name, ForumType type, int parentId, bool isGroup)
		{
			return CommonDataProvider.CreateForum(name, type, parentId, isGroup);
		}
	}
}
