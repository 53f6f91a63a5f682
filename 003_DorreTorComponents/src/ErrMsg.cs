using System.Configuration;
using PelraNex;


namespace DorreTor.Components
{
	/// <summary>
	/// Stores an error message in the session under "LastErr" and redirects to the page named by
	/// the "errpage" app setting.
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
			// Response.Redirect ends the current request, so the message must be stored before the
			// redirect.
			context.Context.Response.Redirect(ConfigurationManager.AppSettings.Get("errpage"));
		}

	}
}
