/*
 * Post-form modes; OfficialPostView puts its reply form in ReplyToPost.
 */
namespace DorreTor.Components
{
	public enum PostMode
	{
		NewPost,
		ReplyToPost,
		EditPost
	}
}
