/*
 * Builds image thumbnails in one of two modes, chosen by Function. In Client mode the control
 * renders an img tag whose src points at the ImagePageUrl handler, with src, width, height and
 * style as query parameters. In Server mode OnPreRender reads those same parameters from the
 * current request, and MakeThumbnail writes the scaled image as JPEG bytes into the response. All
 * settings live in ViewState with fallback defaults, and a NavigateUrl wraps the img in an anchor.
 * CreateThumbnail does the same scaling but saves the result to disk.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing;
using System.Net;
using PelraNex.Controls.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;

namespace PelraNex.Controls
{
    /// <summary>
    /// 缩略图控件
    /// </summary>
    [ToolboxBitmap(typeof(Thumbnail), "Resource.Control.bmp")]
    [ToolboxData("<{0}:Thumbnail runat=server></{0}:Thumbnail>")]
    [Designer(typeof(DefaultDesginer))]
    public class Thumbnail : WebControl
    {
        #region property

        /// <summary>
        /// 处理方式
        /// </summary>
        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public Function Function
        {
            get
            {
                object obj = this.ViewState["Function"];
                // With no stored value the control works in Client mode, emitting a link to the
                // handler rather than image bytes.
                return obj == null ? Function.Client : (Function)obj;
            }
            set { this.ViewState["Function"] = value; }
        }

        /// <summary>
        /// 缩略图处理页地址
        /// </summary>
        [
        PersistenceMode(PersistenceMode.Attribute),
        Category("Appearance"),
        DefaultValue(""),
        Editor(typeof(UrlEditor), typeof(UITypeEditor)),
        ]
        public string ImagePageUrl
        {
            get
            {
                object obj = this.ViewState["ImagePageUrl"];
                // The default handler path is app-relative and goes through ResolveUrl when
                // rendering.
                return obj == null ? "~/tumbnail.ashx" : obj.ToString();
            }
            set { this.ViewState["ImagePageUrl"] = value; }
        }

        /// <summary>
        /// 替换图片来源
        /// </summary>
        [
        PersistenceMode(PersistenceMode.Attribute),
        Category("Appearance"),
        DefaultValue(""),
        Editor(typeof(UrlEditor), typeof(UITypeEditor)),
        ]
        public string AlternateImageUrl
        {
            get
            {
                object obj = this.ViewState["AlternateImageUrl"];
                // GetQueryStringSrc uses this as the fallback src when the request has none or the
                // local file is missing. An empty value then makes MakeThumbnail return without
                // drawing.
                return obj == null ? "" : obj.ToString();
            }
            set { this.ViewState["AlternateImageUrl"] = value; }
        }

        /// <summary>
        /// 缩略图样式
        /// </summary>
        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public ThumbnailStyle ThumbnailStyle
        {
            get
            {
                object obj = this.ViewState["ThumbnailStyle"];
                // Defaults to Proportion, which keeps the aspect ratio. GetQueryStringStyle falls
                // back to this value when the request's style is out of range.
                return obj == null ? ThumbnailStyle.Proportion : (ThumbnailStyle)obj;
            }
            set { this.ViewState["ThumbnailStyle"] = value; }
        }

        /// <summary>
        /// 原图地址
        /// </summary>
        [
        PersistenceMode(PersistenceMode.Attribute),
        Category("Appearance"),
        DefaultValue(""),
        Editor(typeof(UrlEditor), typeof(UITypeEditor)),
        ]
        public string ImageUrl
        {
            get
            {
                object obj = this.ViewState["ImageUrl"];
                return obj == null ? "" : obj.ToString();
            }
            set { this.ViewState["ImageUrl"] = value; }
        }

        /// <summary>
        /// 设置链接
        /// </summary>
        [
        PersistenceMode(PersistenceMode.Attribute),
        Category("Appearance"),
        DefaultValue(""),
        Editor(typeof(UrlEditor), typeof(UITypeEditor))
        ]
        public string NavigateUrl
        {
            get
            {
                object obj = this.ViewState["NavigateUrl"];
                return obj == null ? "" : obj.ToString();
            }
            set { this.ViewState["NavigateUrl"] = value; }
        }

        /// <summary>
        /// 输出图片宽度
        /// </summary>
        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public double ImageWidth
        {
            get
            {
                object obj = this.ViewState["ImageWidth"];
                // Width and height default to 100 pixels. In Client mode they are sent to the
                // handler as query values and define the target box.
                return obj == null ? 100d : (double)obj;
            }
            set { this.ViewState["ImageWidth"] = value; }
        }

        /// <summary>
        /// 输出图片高度
        /// </summary>
        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public double ImageHeight
        {
            get
            {
                object obj = this.ViewState["ImageHeight"];
                return obj == null ? 100d : (double)obj;
            }
            set { this.ViewState["ImageHeight"] = value; }
        }

        /// <summary>
        /// 打开窗口
        /// </summary>
        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string Target
        {
            get
            {
                object obj = this.ViewState["Target"];
                return obj == null ? "" : (string)obj;
            }
            set { this.ViewState["Target"] = value; }
        }

        #endregion

        #region protected

        /// <summary>
        /// 设置输出容器
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            // Renders as an img element, so the control's own attributes land on the image tag.
            get { return HtmlTextWriterTag.Img; }
        }

        /// <summary>
        /// 预呈现
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Only Server mode produces image bytes here. The current request's query string, not
            // ImageUrl, ImageWidth or ImageHeight, supplies the inputs; only AlternateImageUrl and
            // ThumbnailStyle serve as fallbacks.
            if (this.Function == Function.Server)
            {
                string src = GetQueryStringSrc();
                double width = GetQueryStringWidth();
                double height = GetQueryStringHeight();
                ThumbnailStyle style = GetQueryStringStyle();
                MakeThumbnail(src, width, height, style);
            }
        }

        /// <summary>
        /// 输出开始标记
        /// </summary>
        /// <param name="writer">输出器</param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // The anchor markup is written before base.RenderBeginTag opens the img, and
            // RenderEndTag closes it after the img, so the link encloses the image.
            if (!string.IsNullOrEmpty(NavigateUrl))
            {
                string url = "";
                if (NavigateUrl.ToLower().IndexOf("http://") > -1)
                {
                    url = NavigateUrl;
                }
                else
                {
                    url = this.ResolveUrl(NavigateUrl);
                }

                string s = "<a href='" + url + "'";

                if (!string.IsNullOrEmpty(Target))
                {
                    s += " target='" + Target + "'";
                }

                s += ">";
                writer.Write(s);
            }
            base.RenderBeginTag(writer);
        }

        /// <summary>
        /// 输出结束标记
        /// </summary>
        /// <param name="writer">输出器</param>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            // The closing anchor must follow the img end tag, and it uses the same NavigateUrl
            // test as RenderBeginTag so that the tags pair.
            base.RenderEndTag(writer);
            if (!string.IsNullOrEmpty(NavigateUrl))
            {
                writer.Write("</a>");
            }
        }

        /// <summary>
        /// 添加属性
        /// </summary>
        /// <param name="writer">输出器</param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Only Client mode adds a src attribute. It has to be added before
            // base.AddAttributesToRender, which writes the Attributes collection onto the tag.
            if (this.Function == Function.Client)
            {
                string src = "";
                if (ImageUrl.ToLower().IndexOf("http://") > -1 || ImageUrl.ToLower().IndexOf("https://") > -1)
                {
                    src = ImageUrl;
                }
                else
                {
                    src = this.ResolveUrl(ImageUrl);
                }

                string handler = "";
                if (ImagePageUrl.ToLower().IndexOf("http://") > -1 || ImagePageUrl.ToLower().IndexOf("https://") > -1)
                {
                    handler = ImagePageUrl;
                }
                else
                {
                    handler = this.ResolveUrl(ImagePageUrl);
                }
                // Example: ImageUrl ~/img/a.jpg in a root application, with the default handler
                // and sizes, gives /tumbnail.ashx?src=/img/a.jpg&width=100&height=100&style=
                // followed by the integer value of ThumbnailStyle.
                string parms = src + "&width=" + ImageWidth + "&height=" + ImageHeight + "&style=" + (int)ThumbnailStyle;

                // Joins with ? or & depending on whether the handler URL already has a query
                // string, so a handler such as /t.ashx?k=1 keeps its own parameters.
                if (handler.IndexOf('?') < 0)
                {
                    handler += "?";
                }
                else
                {
                    handler += "&";
                }

                Attributes.Add("src", handler + "src=" + parms);
            }
            base.AddAttributesToRender(writer);
        }

        #endregion

        /// <summary>
        /// 获取Src
        /// </summary>
        /// <returns></returns>
        private string GetQueryStringSrc()
        {
            // Returns the request's src unchanged when it is a remote URL or an existing local
            // file. A missing src, or a local path with no file on disk, falls back to
            // AlternateImageUrl.
            string src = this.Context.Request.QueryString["src"];
            if (src != null)
            {
                if (src.ToLower().IndexOf("http://") == -1 && src.ToLower().IndexOf("https://") == -1)
                {
                    // MapPath resolves ~/ and relative paths against the application, so the
                    // existence test checks the physical file.
                    string path = this.Context.Server.MapPath(src);
                    if (!File.Exists(path))
                    {
                        src = AlternateImageUrl;
                    }
                }
            }
            else
            {
                src = AlternateImageUrl;
            }
            return src;
        }

        /// <summary>
        /// 获取style
        /// </summary>
        /// <returns></returns>
        private ThumbnailStyle GetQueryStringStyle()
        {
            // Only 0, 1 and 2 are taken as a style. Any other value from
            // MContext.Current.GetIntFromQueryString falls back to the control's ThumbnailStyle.
            int s = MContext.Current.GetIntFromQueryString("style");
            return s > -1 && s < 3 ? (ThumbnailStyle)s : this.ThumbnailStyle;
        }

        /// <summary>
        /// 获取宽度
        /// </summary>
        /// <returns></returns>
        private double GetQueryStringWidth()
        {
            string width = this.Context.Request.QueryString["width"];
            width = width == null ? "" : width;

            // A missing, empty or unparsable width keeps the 100 pixel default, because
            // double.Parse throws and the exception is swallowed. For example, width=abc gives 100
            // and width=250 gives 250.
            double w = 100;
            try
            {
                w = double.Parse(width);
            }
            catch { }
            return w;
        }

        /// <summary>
        /// 获取高度
        /// </summary>
        /// <returns></returns>
        private double GetQueryStringHeight()
        {
            string height = this.Context.Request.QueryString["height"];
            height = height == null ? "" : height;

            // Same fallback as for width: any parse failure yields 100.
            double h = 100;
            try
            {
                h = double.Parse(height);
            }
            catch { }
            return h;
        }

        #region 生成缩略图
        /// <summary>
        /// Exscind 剪切样式
        /// </summary>
        /// <param name="src"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void MakeThumbnail(string src, double width, double height, ThumbnailStyle style)
        {
            // Writes a JPEG of the source, scaled into a width-by-height box, straight into the
            // current response. Nothing is written when src is empty or a local file cannot be
            // loaded.
            System.Drawing.Image image;
            double towidth = width;
            double toheight = height;

            if (string.IsNullOrEmpty(src))
            {
                return;
            }

            if (src.ToLower().IndexOf("http://") == -1 && src.ToLower().IndexOf("https://") == -1)
            {
                try
                {
                    src = HttpContext.Current.Server.MapPath(src);//整个图片地址  
                    image = System.Drawing.Image.FromFile(src, true);
                }
                catch
                {
                    return;
                }
            }
            else//网络图像路径
            {
                // A remote host that resolves to a loopback or private address is refused before
                // any request is sent. Failures of the request itself are not caught here and
                // reach the caller.
                if (IsInternalAddress(src))
                {
                    return;
                }
                HttpWebRequest myRequest = (HttpWebRequest)HttpWebRequest.Create(src);
                myRequest.Method = "GET";
                myRequest.AllowAutoRedirect = false;//转向的地址未经检查
                HttpWebResponse Response = (HttpWebResponse)myRequest.GetResponse();
                Stream streamResponse = Response.GetResponseStream();

                //图像在绘制时还要读它的流，所以先读到内存里
                MemoryStream memory = new MemoryStream();
                streamResponse.CopyTo(memory);
                image = System.Drawing.Image.FromStream(memory);
                // Closing the response is fine once the bytes are in memory, since the image now
                // reads only from the MemoryStream.
                Response.Close();
                streamResponse.Close();
            }

            // Proportion fits the image inside the box. For example, 800x600 into 100x100 gives
            // ratios 8 and 6, so width governs and the height becomes 600*(100/800)=75, for a
            // 100x75 result; a 600x800 image gives 75x100. Other styles keep the full box size.
            if (style == ThumbnailStyle.Proportion)
            {
                if ((image.Width / width) > (image.Height / height))
                {
                    toheight = image.Height * (towidth / image.Width);//按宽 缩略
                }
                else
                {
                    towidth = toheight / image.Height * image.Width; //按高 缩略
                }
            }
            // Sizes are truncated to whole pixels, and a size of 0 makes new Bitmap throw, outside
            // the try below.
            Size size = new Size((int)towidth, (int)toheight);
            System.Drawing.Image bitmap = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.InterpolationMode = InterpolationMode.High;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // The white fill gives transparent or uncovered areas a white background, as JPEG has
            // no alpha channel.
            g.Clear(System.Drawing.Color.White);
            try
            {
                int nx = 0; //选择 的 x 位置
                int ny = 0;
                int nw = image.Width;//选择 的 宽度
                int nh = image.Height;

                // Exscind crops the centre of the source to the box's aspect ratio before scaling.
                // For 800x600 into 100x100, xb=8 and yb=6, so the else branch takes a strip 600
                // pixels wide starting at nx=(800-600)/2=100, covering x 100 to 700.
                if (style == ThumbnailStyle.Exscind)
                {
                    double xb = image.Width / width;
                    double yb = image.Height / height;

                    if (xb < yb)
                    {
                        ny = (int)(Math.Abs(image.Height - height * xb) / 2);
                        nh = (int)(height * xb);
                    }
                    else
                    {
                        nx = (int)(Math.Abs(image.Width - width * yb) / 2);
                        nw = (int)(width * yb);
                    }
                }
                // The source rectangle nx,ny,nw,nh is stretched onto the whole bitmap. For
                // Proportion it is the full image, so only scaling happens.
                g.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), new Rectangle(nx, ny, nw, nh), GraphicsUnit.Pixel);

                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    // The bytes are appended to the current response; setting the content type or
                    // ending the response is left to the caller.
                    HttpContext.Current.Response.BinaryWrite(stream.ToArray());
                }
            }
            catch { }
            finally
            {
                // Disposal runs on every path once the bitmap exists, including when drawing or
                // saving throws and the error is swallowed.
                bitmap.Dispose();
                image.Dispose();
                g.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 地址的主机是否在本机、内网或链路本地网段：这样的地址不代访问者去取
        /// </summary>
        internal static bool IsInternalAddress(string url)
        {
            // Every address the host resolves to is checked, and a single internal address is
            // enough to refuse. A malformed URL or an unresolvable host throws from Uri or Dns to
            // the caller.
            foreach (IPAddress address in Dns.GetHostAddresses(new Uri(url).DnsSafeHost))
            {
                IPAddress ip = address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address;
                byte[] b = ip.GetAddressBytes();
                // In the byte tests, (b[0] & 0xFE) == 0xFC matches the IPv6 fc and fd prefixes.
                // (b[1] & 0xF0) == 16 matches 172.16 to 172.31: for 172.20, 20 & 0xF0 = 16, while
                // 172.32 gives 32.
                if (IPAddress.IsLoopback(ip) || ip.IsIPv6LinkLocal || ip.IsIPv6SiteLocal
                    || (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 && (b[0] & 0xFE) == 0xFC)
                    || (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
                        && (b[0] == 0 || b[0] == 10 || (b[0] == 172 && (b[1] & 0xF0) == 16) || (b[0] == 192 && b[1] == 168) || (b[0] == 169 && b[1] == 254))))
                    return true;
            }
            return false;
        }

        #region 生成缩略图,保存化
        /// <summary>
        /// 返回缩略图文件名
        /// <remarks>Exscind 剪切样式</remarks>
        /// </summary>
        /// <param name="src"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="style">Proportion 等比缩小,Exscind 剪切</param>
        /// <returns></returns>
        public static string CreateThumbnail(string src, double width, double height, ThumbnailStyle style, string filePath, string name)
        {
            // Same loading and scaling as MakeThumbnail, but the result is saved to a file under
            // filePath and the file name is returned. Every handled failure returns an empty
            // string.
            System.Drawing.Image image;
            double towidth = width;
            double toheight = height;
            if (string.IsNullOrEmpty(src))
            {
                return "";
            }

            if (src.ToLower().IndexOf("http://") == -1 && src.ToLower().IndexOf("https://") == -1)
            {
                try
                {
                    src = HttpContext.Current.Server.MapPath(src);//整个图片地址  
                    image = System.Drawing.Image.FromFile(src, true);
                }
                catch
                {
                    return "";
                }
            }
            else//网络图像路径
            {
                // Remote failures other than the internal-address check are not caught here, so
                // they reach the caller instead of yielding an empty string.
                if (IsInternalAddress(src))
                {
                    return "";
                }
                HttpWebRequest myRequest = (HttpWebRequest)HttpWebRequest.Create(src);
                myRequest.Method = "GET";
                myRequest.AllowAutoRedirect = false;//转向的地址未经检查
                HttpWebResponse Response = (HttpWebResponse)myRequest.GetResponse();
                Stream streamResponse = Response.GetResponseStream();

                //图像在绘制时还要读它的流，所以先读到内存里
                MemoryStream memory = new MemoryStream();
                streamResponse.CopyTo(memory);
                image = System.Drawing.Image.FromStream(memory);
                Response.Close();
                streamResponse.Close();
            }

            if (style == ThumbnailStyle.Proportion)
            {
                if ((image.Width / width) > (image.Height / height))
                {
                    toheight = image.Height * (towidth / image.Width);//按宽 缩略
                }
                else
                {
                    towidth = toheight / image.Height * image.Width; //按高 缩略
                }
            }
            Size size = new Size((int)towidth, (int)toheight);
            System.Drawing.Image bitmap = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.InterpolationMode = InterpolationMode.High;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.Clear(System.Drawing.Color.White);

            try
            {
                int nx = 0; //选择 的 x 位置
                int ny = 0;
                int nw = image.Width;//选择 的 宽度
                int nh = image.Height;

                if (style == ThumbnailStyle.Exscind)
                {
                    double xb = image.Width / width;
                    double yb = image.Height / height;

                    if (xb < yb)
                    {
                        ny = (int)(Math.Abs(image.Height - height * xb) / 2);
                        nh = (int)(height * xb);
                    }
                    else
                    {
                        nx = (int)(Math.Abs(image.Width - width * yb) / 2);
                        nw = (int)(width * yb);
                    }
                }
                g.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), new Rectangle(nx, ny, nw, nh), GraphicsUnit.Pixel);

                // Without a name, the file is named from the current time in file-time ticks plus
                // the extension of src.
                string fileName = string.IsNullOrEmpty(name) ? DateTime.Now.ToFileTime() + Path.GetExtension(src) : name;
                // filePath and the name are joined with / and mapped through
                // MContext.Current.MapPath. The target directory must already exist; a failing
                // Save is caught and returns an empty string.
                string path = MContext.Current.MapPath(filePath + "/" + fileName);
                bitmap.Save(path);
                return fileName;
            }
            catch { return ""; }
            finally
            {
                bitmap.Dispose();
                image.Dispose();
                g.Dispose();
            }
        }
        #endregion
    }
}
