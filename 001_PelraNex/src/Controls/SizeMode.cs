namespace PelraNex.Controls{
	public enum SizeMode{
		/// <summary>
		/// Fixed keeps each tab its own size; Fill stretches the tabs across the control.
		/// </summary>
		Fixed,Fill
	}
}
