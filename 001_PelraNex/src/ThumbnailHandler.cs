/*
 * Serves a JPEG thumbnail of a local or remote image. InitPage reads src, width, height and style
 * from the query string, then MakeThumbnail loads the image, sizes it by the chosen style and
 * writes the JPEG bytes to the response. Missing local files fall back to a placeholder image, and
 * load or drawing failures leave the response empty.
 */
namespace PelraNex
{
	using System;
	using System.Net;
	using System.Drawing;
	using System.IO;
	using System.Web;
	using PelraNex.Configuration;

	/// <summary>
	/// 生成缩略图的HttpHandler
	/// </summary>
	public class ThumbnailHandler : IHttpHandler
	{
		public bool IsReusable
		{
			// No per-request state is kept in fields, so one instance can serve many requests.
			get { return true; }
		}
		public void ProcessRequest(HttpContext context)
		{
			InitPage();
		}
		public void InitPage()
		{
			HttpContext ctx = WebHelper.GetContext();
			ctx.Response.Expires=0;
			ctx.Response.Cache.SetCacheability(HttpCacheability.NoCache);
			ctx.Response.ContentEncoding = System.Text.Encoding.Default;
			ctx.Response.ContentType = "image/jpeg";

			string src=GetQueryStringSrc();
			double width=GetQueryStringWidth();
			double height=GetQueryStringHeight();
			ThumbnailStyle style=GetQueryStringStyle();
			MakeThumbnail(src,width,height,style);
		}
		/// <summary>
		/// 取得图片地址
		/// </summary>
		/// <returns></returns>
		private string GetQueryStringSrc()
		{
			HttpContext ctx = WebHelper.GetContext();
			string src=ctx.Request.QueryString["src"];
			string p=ctx.Request.QueryString["p"];
			// Unless p is "1", src is taken as relative to GeneralConfig.FileUrl.
			if(p!="1")
				src=GeneralConfig.FileUrl+src;
			if(!string.IsNullOrEmpty(src))
			{
				// Only local paths are checked for existence; http and https addresses pass
				// through unchanged.
				if(src.ToLower().IndexOf("http://")==-1 && src.ToLower().IndexOf("https://")==-1)
				{
					string path = ctx.Server.MapPath(src);
					if(!System.IO.File.Exists(path))
					{
						src="/images/thumbnail.gif";
					}
				}
			}
			else
			{
				src="/images/thumbnail.gif";
			}
			return src;
		}
		/// <summary>
		/// 取得缩略图模式
		/// </summary>
		/// <returns></returns>
		private ThumbnailStyle GetQueryStringStyle()
		{
			int style=MContext.Current.GetIntFromQueryString("style");

			// Values 0 to 2 map to a style; anything else falls back to Proportion.
			if(style>-1 && style<3)
			{
				return (ThumbnailStyle)style;
			}
			return ThumbnailStyle.Proportion;
		}
		/// <summary>
		/// 取得缩略图宽度
		/// </summary>
		/// <returns></returns>
		private double GetQueryStringWidth()
		{
			string widthStr=WebHelper.GetContext().Request.QueryString["width"];
			widthStr=widthStr==null?"":widthStr;
			double width=0;
			try
			{
				// A missing or unparsable value leaves 0, which MakeThumbnail treats as no size
				// given.
				width=double.Parse(widthStr);
			}
			catch
			{
			}
			return width;
		}
		/// <summary>
		/// 取得缩略图高度
		/// </summary>
		/// <returns></returns>
		private double GetQueryStringHeight()
		{
			string heightStr=WebHelper.GetContext().Request.QueryString["height"];
			heightStr=heightStr==null?"":heightStr;
			double height=0;
			try
			{
				height=double.Parse(heightStr);
			}
			catch
			{
			}
			return height;
		}
		private void MakeThumbnail(string src,double width,double height,ThumbnailStyle style)
		{
			Image image;
			double owidth=width;
			double oheight=height;
			if(string.IsNullOrEmpty(src))
			{
				return;
			}
			if(src.ToLower().IndexOf("http://")==-1 && src.ToLower().IndexOf("https://")==-1)
			{
				try
				{
					src=HttpContext.Current.Server.MapPath(src);
					image=Image.FromFile(src, true);
				}
				catch
				{
					return;
				}

			}
			else
			{
				// Remote addresses that IsInternalAddress flags get no response body.
				if(PelraNex.Controls.Thumbnail.IsInternalAddress(src))
				{
					return;
				}
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(src);
				request.Method = "GET";
				request.AllowAutoRedirect = false;//转向的地址未经检查
				HttpWebResponse response=(HttpWebResponse)request.GetResponse();
				Stream stream=response.GetResponseStream();
				//图像在绘制时还要读它的流，所以先读到内存里
				MemoryStream memory=new MemoryStream();
				stream.CopyTo(memory);
				image=Image.FromStream(memory);
				response.Close();
				stream.Close();
			}
			/* 没有设置宽高 */
			if(width==0 || height==0)
			{
				try 
				{
					using (MemoryStream ms = new MemoryStream())
                    {
                        image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                    }
                } 
				catch
				{
				} 
				finally 
				{
					image.Dispose();
				}
				return;
			}
			/* 等比例 */
			if(style==ThumbnailStyle.Proportion)
			{	
				// Fits inside the box: for an 800x600 image into 200x200, 800/200 = 4 beats
				// 600/200 = 3, so height becomes 600*(200/800) = 150 and the thumbnail is 200x150.
				if( (image.Width/width) > (image.Height/height)  )
				{
					oheight = image.Height *( owidth / image.Width );
				}
				else
				{
					owidth = (oheight / image.Height)*image.Width;
				}
			}
			
			/* 生成缩略图 */
			Size thumbnailSize =new Size((int)owidth,(int)oheight);
			Image thumbnail = new System.Drawing.Bitmap(thumbnailSize.Width, thumbnailSize.Height);
			Graphics gsc = Graphics.FromImage(thumbnail);
			gsc.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High; 
			gsc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality; 
            gsc.Clear(System.Drawing.Color.White); 
			try 
			{
				// By default the whole image is the source rectangle, so a style other than
				// Proportion or Exscind stretches it to exactly width by height.
				int sx=0,sy=0,swidth=image.Width,sheight=image.Height;
				/* 裁剪模式 */				
				if(style==ThumbnailStyle.Exscind)
				{
					// Crops to the box's shape around the centre: for 800x600 into 200x200, fx = 4
					// and fy = 3, so the source width is cut to 200*3 = 600 starting at sx =
					// (800-600)/2 = 100.
					double fx = image.Width/width;
					double fy = image.Height/height;
					if(fx<fy)
					{
						sy=(int)Math.Abs((image.Height-height*fx)/2);
						sheight=(int)(height*fx);
					}
					else
					{
						sx=(int)Math.Abs((image.Width-width*fy)/2);
						swidth=(int)(width*fy);
					}
				}
				gsc.DrawImage(image,new Rectangle(0,0,thumbnail.Width,thumbnail.Height), new Rectangle(sx,sy,swidth,sheight),GraphicsUnit.Pixel);

                using (MemoryStream ms = new MemoryStream())
                {
                    thumbnail.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                } 
			}
			catch 
			{
			} 
			finally
			{
				thumbnail.Dispose();
				image.Dispose();
				gsc.Dispose();
			}
		}
		
	}
}
