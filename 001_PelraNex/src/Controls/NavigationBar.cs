namespace PelraNex.Controls
{
	/// <summary>
	/// The earlier name of MapPathbar, kept for the controls that derive from it.
	/// </summary>
	public class NavigationBar : MapPathbar
	{
	}
}
