namespace PelraNex.Controls.MasterPages
{
	/// <summary>
	/// HtmlHeader 的摘要说明。
	/// </summary>
	public class HtmlHeader : PelraNex.Controls.HtmlHeader
	{
	}
}
