namespace PelraNex.Controls{
	public enum AsyncTaskInfoStyle{
		/// <summary>
		/// How much of a running task is shown.
		/// </summary>
		Least,Detailed,Image
	}
}
