namespace PelraNex.Controls{
	/// <summary>
	/// Sender is typed as the navigate collection.
	/// </summary>
	public delegate void NavigateEventHandler(NavigateCollection c, NavigateEventArgs e);
}
