/*
 * Long-backed bit flags, one bit each, so they combine: View|Reply is 9.
 */
using PelraNex.Configuration;

namespace DorreTor.Components
{
	/// <summary>
	/// Summary description for Permission.
	/// </summary>
	public enum Permission:long
	{
		View=1,
		Read=2,
		Post=4,
		Reply=8,
		Edit=16,
		Delete=32,
		Administer=64
	}
}
