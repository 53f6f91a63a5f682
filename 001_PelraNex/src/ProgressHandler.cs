/*
 * Renders a progress page for the key in the query string. The page refreshes itself each second
 * until the value reaches the maximum, then closes its window.
 */
using System;
using System.Web;
using System.Text;

namespace PelraNex
{
	public class ProgressHandler : IHttpHandler
	{
		#region IHttpHandler 成员

		public bool IsReusable
		{
			get
			{
				return true;
			}
		}

		public void ProcessRequest(HttpContext context)
		{
			string progressKey=context.Request.QueryString["k"];
			InitProgress(progressKey);
		}
		#endregion
		#region 进度条处理
		/// <summary>
		/// 初始化进度条
		/// </summary>
		/// <param name="progressKey"></param>
		public void InitProgress(string progressKey)
		{
			Progress p=Progress.GetProgress(progressKey);
			StringBuilder html=WebHelper.GetHtml("Progress.page");
			// While incomplete, the percentage and its remainder fill the template; for example,
			// 40 gives 60 remaining.
			if(p.Value<p.Maximum)
			{
			string value=Progress.GetPercentage(progressKey);
			html.Replace("${status}$",p.StatusText);
			html.Replace("${UploadProgress}$",value);
			html.Replace("${SurplusProgress}$",Convert.ToString(100-int.Parse(value)));
			html.Replace("${BtnOK}$","disabled");
				
			// The key is URL-encoded for the query string, then attribute-encoded for the meta tag
			// it sits in.
			html.Replace("${Refresh}$",@"<meta http-equiv=""Refresh"" content=""1;URL=progress.ashx?k="+HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(progressKey))+@""">");
			html.Replace("${tag_status}$",@"当前状态");
			html.Replace("${tag_BtnOK}$",@"确定");
			html.Replace("${Script}$",@"");
			}
			else
			{
				// On completion only the script placeholder is replaced, and the rest of the
				// template is left as is.
				html.Replace("${Script}$",@"<script>window.opener=self;window.close();</script>");
			}
			HttpContext context=WebHelper.GetContext();
			context.Response.Expires = 0;
			context.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
			context.Response.ContentEncoding= Encoding.Default;
			context.Response.ContentType="text/html";
			// Clear drops anything buffered before the page is written.
			context.Response.Clear();
			context.Response.Write(html.ToString());
		}
		#endregion

	}
}
