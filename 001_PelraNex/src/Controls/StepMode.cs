namespace PelraNex.Controls{
	public enum StepMode{
		/// <summary>
		/// How the content padding steps: not at all, by the tab sizes, or by a fixed amount.
		/// </summary>
		None,Auto,Fixed
	}
}
