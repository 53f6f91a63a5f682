namespace PelraNex.Controls{
	public enum Function{
		/// <summary>
		/// Where a control does its work: in the browser or on the server.
		/// </summary>
		Client,Server
	}
}
