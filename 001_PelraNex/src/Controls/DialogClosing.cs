namespace PelraNex.Controls{
	/// <summary>
	/// Returns the value handed back when a dialog closes.
	/// </summary>
	public delegate string DialogClosing();
}
