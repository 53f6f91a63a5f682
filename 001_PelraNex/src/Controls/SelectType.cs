namespace PelraNex.Controls{
	public enum SelectType{
		/// <summary>
		/// The kind of select box a list renders.
		/// </summary>
		DropDownList,ListBox
	}
}
