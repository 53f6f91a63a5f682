/*
 * Three-valued enum: NotSet is 0, Allow is 1 and Deny is 2.
 */
namespace DorreTor.Components
{
	/// <summary>
	/// Summary description for AccessControlEntry.
	/// </summary>
	public enum AccessControlEntry
	{
		NotSet,
		Allow,
		Deny
	}
}
