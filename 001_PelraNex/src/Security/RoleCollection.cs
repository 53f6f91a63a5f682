using System;
using System.Collections;

namespace PelraNex.Security
{
	/// <summary>
	/// Collection of Role objects.
	/// </summary>
	[Serializable]
	public class RoleCollection : CollectionBase
	{
		public Role this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if anything other than a Role was put in
				// the list through the base CollectionBase members.
				return (Role) this.List[index];
			}
		}

		/// <summary>
		/// 新增角色
		/// </summary>
		/// <param name="role"></param>
		public void Add(Role role)
		{
			List.Add(role);
		}

		/// <summary>
		/// 移除角色
		/// </summary>
		/// <param name="role"></param>
		public void Remove(Role role)
		{
			// Only the first matching entry is removed; an absent role is ignored.
			List.Remove(role);
		}
	}
}
