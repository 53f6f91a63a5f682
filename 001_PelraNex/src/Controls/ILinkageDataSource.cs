namespace PelraNex.Controls{
	/// <summary>
	/// Data of linked lists: the items of a level, and the children of an item.
	/// </summary>
	public interface ILinkageDataSource{
		object GetList(string id);
		object GetChildList(string id);
	}
}
