using System;

namespace PelraNex.Security
{
	/// <summary>
	/// 权限位，Permission 的允许与拒绝掩码由它组成
	/// </summary>
	[Flags]
	public enum PermissionAccess : long
	{
		View = 1,
		Read = 2,
		Post = 4,
		Reply = 8,
		Edit = 16,
		Delete = 32,
		Administer = 64
	}

	/// <summary>
	/// 一个权限位的设置：未设、允许或拒绝
	/// </summary>
	public enum AccessControlEntry
	{
		NotSet,
		Allow,
		Deny
	}
}
