/*
 * A strongly typed list of User objects built on CollectionBase, with a read-only indexer plus Add
 * and Remove that pass straight through to the inner list.
 */
using System;
using System.Collections;

namespace PelraNex.Security
{
	/// <summary>
	/// 用户实体的集合，可以强类型化处理
	/// </summary>
	[Serializable()]
	public sealed class UserCollection : CollectionBase
	{
		public User this[int index]
		{
			get
			{
				return (User)List[index];
			}
		}

		/// <summary>
		/// 从用户集合里增加一个用户
		/// </summary>
		public void Add(User user)
		{
			List.Add(user);
		}

		/// <summary>
		/// 从用户集合里删除一个用户
		/// </summary>
		public void Remove(User user)
		{
			List.Remove(user);
		}
	}
}
