using System.Configuration;
using PelraNex;


namespace DorreTor.Components
{
	/// <summary>
	/// Stores an error message in the session under "LastErr" and shows it through
	/// Messages.RedirectErrorPage: the page named by the "errorpage" app setting, or the message
	/// page when that is empty.
	/// </summary>
	public class ErrMsg
	{
		static string key="LastErr";
		/// <summary>
		/// 显示错误信息
		/// </summary>
		/// <param name="msg">信息内容</param>
		public static  void ShowMessage(string msg)
		{
			ContextData context=ContextData.Current;
			context.Context.Session[key]=msg;
			// RedirectErrorPage ends the current request, so the message must be stored before it.
			Messages.RedirectErrorPage(msg);
		}

	}
}
