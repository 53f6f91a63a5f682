/*
 * Pairs a forum with a post count; the parameterless constructor leaves the forum null and the
 * count at 0.
 */
namespace DorreTor.Components
{
	public class ForumPost
	{
		public ForumPost()
		{
		}
		public ForumPost(Forum f, int c)
		{
			forum = f;
			postCount = c;
		}
		
		private Forum forum;
		
		private int postCount = 0;

		public Forum Forum
		{
			get
			{
				return forum;
			}
			set
			{
				forum = value;
			}
		}
		public int Count
		{
			get
			{
				return postCount;
			}
			set
			{
				postCount = value;
			}
		}
	}
}
