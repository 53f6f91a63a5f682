/*
 * Enumerates eight function labels; None is first and so is the default value.
 */
namespace PelraNex.Controls{
	public enum FunctionLabel{
		None,Date,Homepage,Favorite,Back,Clock,ShowGroupList,ShowForumList
	}
}
