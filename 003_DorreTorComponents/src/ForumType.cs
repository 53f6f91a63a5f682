/*
 * Forum kinds numbered 0 to 2; Information shares Forum's value 0.
 */
namespace DorreTor.Components
{
	/// <summary>
	/// Summary description for ForumType.
	/// </summary>
	public enum ForumType
	{
		Forum,
		News,
		Custom,
		/// <summary>
		/// 论坛与资讯类版块的分界：大于它的是资讯类版块
		/// </summary>
		Information = Forum
	}
    
}
