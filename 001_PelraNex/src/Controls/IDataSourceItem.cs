/*
 * Exposes an item's values as an object array through ItemArray.
 */
namespace PelraNex.Controls{
	public interface IDataSourceItem{
		object[] ItemArray{get;}
	}
}
