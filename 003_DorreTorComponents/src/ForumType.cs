namespace DorreTor.Components
{
	/// <summary>
	/// Summary description for ForumType.
	/// </summary>
	public enum ForumType
	{
		Forum,
		News,
		Custom
	}
    
}
