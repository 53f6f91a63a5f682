/*
 * Two layout directions; MenubarItem renders vertical items as separate table rows.
 */
namespace PelraNex.Controls{
	public enum Orientation{
		Horizontal,Vertical
	}
}
