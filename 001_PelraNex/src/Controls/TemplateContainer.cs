namespace PelraNex.Controls
{
	/// <summary>
	/// A boxed container with lists and a skinned data handler: the name the views use for
	/// CustomContainer.
	/// </summary>
	public class TemplateContainer : CustomContainer
	{
	}
}
