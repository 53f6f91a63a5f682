/*
 * Hooks every request of the web application. On begin, it answers cross-host requests for
 * protected extensions or folders, and maps missing top-level .aspx pages onto rewrite folders. On
 * authorize, it records the user name and tracks the user. On error, it logs the exception and
 * writes a message page. Init also starts the task manager when tasks are enabled and resets the
 * cache factor.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;

using PelraNex.Configuration;
using PelraNex.Security;
using PelraNex.Diagnostics;

namespace PelraNex
{
	using IHttpModule=System.Web.IHttpModule;
	
	public class MetaHttpModule:IHttpModule
	{
		public virtual void Init(HttpApplication app)
		{
			app.AuthorizeRequest += new EventHandler(AuthorizeRequest);
			app.BeginRequest+=new EventHandler(app_OnBeginRequest);
			app.Error+=new EventHandler(Application_OnError);

			// The Started check skips this block once the task manager runs. When tasks are
			// disabled it is never started, so the cache factor is reset on every Init.
			if(!TaskManager.Instance().Started)
			{
				if(TaskConfiguration.GetConfig().Enabled)
				{
					TaskManager.Instance().Start();
				}
				MCache.ResetFactor(GeneralConfig.CacheFactor);
			}
		}

		private void app_OnBeginRequest(object sender, EventArgs e)
		{
			HttpApplication app=(HttpApplication)sender;
			HttpContext context=app.Context;
			//防止盗链 

			if (context.Request.UrlReferrer != null && 
				!context.Request.UrlReferrer.Host.Equals(context.Request.Url.Host,StringComparison.InvariantCultureIgnoreCase))
			{
				// Reached only when the referrer names a different host; requests without a
				// referrer skip protection.
				Uri uri=context.Request.Url;
				string imageExts=GeneralConfig.FileProtect;

				string ext=System.IO.Path.GetExtension(uri.AbsolutePath);
				// GetExtension keeps the leading dot, for example .jpg for /img/a.jpg.
				if(Utils.InArray(ext,imageExts.Split(new Char[]{','}),true))
				{
					Rewrite(context); return;
				}
				string folderProtect=GeneralConfig.FolderProtect;
				// Substring(1) drops the leading slash, and the split lets any folder segment
				// along the path match a protected name.
				string folder=context.Request.CurrentExecutionFilePath.Substring(1);
				if(Utils.InArray(folder.Split(new char[]{'\\','/'}),folderProtect.Split(new char[]{','}),true))
				{
					Rewrite(context); return;
				}
			}

			//页面别名
			// Lowercased as the request path is, and ending in "/", so what follows it is the page alone.
			string path=context.Request.ApplicationPath.ToLower().TrimEnd('/')+"/";
			string requestPath=context.Request.Path.ToLower();
			string fileExt=System.IO.Path.GetExtension(requestPath).ToLower();
			// Only missing .aspx pages are aliased; existing files and other types are served
			// unchanged.
			if(fileExt!=".aspx") return;
			if(File.Exists(context.Server.MapPath(context.Request.Path))) return;
			// For example, with application path /app, /app/news.aspx qualifies, while
			// /app/sub/news.aspx does not, since only one segment may follow.
			if(requestPath.StartsWith(path) && requestPath.Substring(path.Length).IndexOf("/")==-1)
			{
				string rewritePath=GeneralConfig.GetValue("rewritepath");
				if(File.Exists(MContext.Current.MapPath(rewritePath+System.IO.Path.GetFileName(requestPath))))
				{
					context.RewritePath(rewritePath+System.IO.Path.GetFileName(requestPath)+context.Request.Url.Query);
					return;
				}
				// When the configured folder lacks the page, the default rewrite path is used
				// without checking that the file exists.
				rewritePath= GeneralConfig.DefaultRewritePath;
				context.RewritePath(rewritePath+System.IO.Path.GetFileName(requestPath)+context.Request.Url.Query);
			}  

		}

		public virtual void Dispose()
		{

		}

		private void Rewrite(HttpContext context)
		{
			// A configured replacement is served by rewriting. Otherwise a 300 by 100 JPEG showing
			// the site title is written and the request is completed.
			if(!String.IsNullOrEmpty(GeneralConfig.ProtectImage))
			{
				context.RewritePath(GeneralConfig.ProtectImage);
				return;
			}

			//重写
			Size size=new Size(300,100);
			Image image=new Bitmap(size.Width,size.Height);
			Graphics g=Graphics.FromImage(image);
			try
			{
				g.InterpolationMode=InterpolationMode.High;
				g.SmoothingMode=SmoothingMode.HighQuality;
				g.Clear(Color.White);
				StringFormat format=new StringFormat();
				format.Alignment=StringAlignment.Center;
				format.LineAlignment=StringAlignment.Center;
				g.DrawString(GeneralConfig.SiteTitle,new Font("Arial",12),new SolidBrush(Color.Black),new RectangleF(0,0,300,100),format);
				using(MemoryStream ms=new MemoryStream())
				{
					image.Save(ms,ImageFormat.Jpeg);
					context.Response.ContentType="image/jpeg";
					context.Response.BinaryWrite(ms.ToArray());
					context.ApplicationInstance.CompleteRequest();
				}
			}
			catch{}
			finally
			{
				image.Dispose();
				g.Dispose();
			}
		}
		protected virtual void AuthorizeRequest(object sender, EventArgs e)
		{
			HttpApplication application = (HttpApplication) sender;
			HttpContext context = application.Context;
			// Stores the name so Application_OnError can put it in the log.
			PelraNex.MContext.Current.UserName = context.User.Identity.Name;
			UsersTracking.Tracking(context);
		}

		public void Application_OnError(object sender, EventArgs e)
		{
			HttpApplication app=(HttpApplication)sender;
			HttpContext context=app.Context;
			StringBuilder html=WebHelper.GetHtml("Message.page");

			string refer=context.Request.UrlReferrer==null?"":context.Request.UrlReferrer.ToString();
			//记录日志
			Log.WriteError(@"-------------------------------------------------------
datetime: "+DateTime.Now.ToString()+@"
username:   "+MContext.Current.UserName+@"
ipaddress:   "+context.Request.UserHostAddress+@"
url:      "+context.Request.Url.ToString()+@"

"+HttpUtility.HtmlEncode(context.Server.GetLastError().ToString())+@"

");
			// Without a referrer there is nowhere to send the user back, so a plain message
			// replaces the redirecting page.
			if(refer!="")
			{
				Formatting f=new Formatting();
				f.Add("title","发生错误");
				f.Add("second","10");
				f.Add("href",refer);
				f.Add("body","详细信息请查看日志文件.");
				f.Add("tip",@"如果您的浏览器没有自动跳转，请点击这里");
				context.Response.Write(f.Format(html.ToString()));
			}
			else
			{
				context.Response.Write("请求的页面不可访问");
			}
			context.Response.End();
		}
	}
}
