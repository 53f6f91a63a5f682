namespace PelraNex.Controls{
	public enum DialogStyle{
		/// <summary>
		/// Written by name into the features of a modal dialog (status, resizable, scroll).
		/// </summary>
		No,Yes
	}
}
