using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;

namespace PelraNex.Controls
{
    /// <summary>
    /// Numbered pager that renders summary text and page links as query-string links on the current
    /// URL, using a "page" parameter.
    /// </summary>
    [
    ToolboxData("<{0}:Pagination runat=server></{0}:Pagination>"),
    ToolboxBitmap(typeof(Pagination), "Resource.Control.bmp"),
    ]
    public class Pagination : WebControl
    {

        /// <summary>
        /// Kept only in a field, not in view state, and updated only by the TotalData and PageSize
        /// setters, so it stays 0 on a postback until one of them is set again.
        /// </summary>
        private int _pageCount;

        private string _pageUrl;

        public Pagination()
        {
        }

        #region 数据属性
        [
        Browsable(false),
        ]
        public virtual int PageCount
        {
            get
            {
                return _pageCount;
            }
        }
        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        [DefaultValue("1")]
        public virtual int PageIndex
        {
            get
            {
                // The "page" value in the request wins over view state, so a pager link overrides
                // any PageIndex set in code.
                return GetPageIndex();
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }
        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        [DefaultValue("")]
        public virtual int TotalData
        {
            get
            {
                object o = ViewState["TotalData"];
                return o == null ? 0 : (int)o;
            }
            set
            {
                ViewState["TotalData"] = value;
                // Ceiling division, for example 45 records at 20 per page gives (44 / 20) + 1 = 3
                // pages; 0 records gives (-1 / 20) + 1 = 1 page because integer division truncates
                // toward zero.
                _pageCount = (value - 1) / PageSize + 1;
            }
        }
        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        [DefaultValue("20")]
        public virtual int PageSize
        {
            get
            {
                object o = ViewState["PageSize"];
                return o == null ? 20 : (int)o;
            }
            set
            {
                ViewState["PageSize"] = value;
                // Same ceiling formula with the new size; a size of 0 throws
                // DivideByZeroException.
                _pageCount = (TotalData - 1) / value + 1;
            }
        }
        [Category("Appearance")]
        [DefaultValue("10")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public virtual int PageButtonCount
        {
            get
            {
                // The key has a trailing space and must match the setter exactly; several keys
                // below do the same and must each be kept identical in their getter and setter.
                object o = ViewState["PageButtonCount "];
                return o == null ? 10 : (int)o;
            }
            set
            {
                ViewState["PageButtonCount "] = value;
            }
        }
        #endregion
        #region 文字属性

        [Category("PageSettings")]
        [DefaultValue("首页")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string FirstPageText
        {
            get
            {
                object o = ViewState["FirstPageText"];
                return o == null ? "首页" : (string)o;
            }
            set
            {
                ViewState["FirstPageText"] = value;
            }
        }

        [Category("PageSettings")]
        [DefaultValue("末页")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string LastPageText
        {
            get
            {
                object o = ViewState["LastPageText "];
                return o == null ? "末页" : (string)o;
            }
            set
            {
                ViewState["LastPageText "] = value;
            }
        }
        [Category("PageSettings")]
        [DefaultValue("下一页")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string NextPageText
        {
            get
            {
                object o = ViewState["NextPageText "];
                return o == null ? "下一页" : (string)o;
            }
            set
            {
                ViewState["NextPageText "] = value;
            }
        }
        [Category("PageSettings")]
        [DefaultValue("上一页")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string PreviousPageText
        {
            get
            {
                object o = ViewState["PreviousPageText "];
                return o == null ? "上一页" : (string)o;
            }
            set
            {
                ViewState["PreviousPageText "] = value;
            }
        }
        #endregion
        #region 图标属性
        [Category("PageSettings")]
        [DefaultValue("")]
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string FirstPageImageUrl
        {
            get
            {
                object o = ViewState["FirstPageImageUrl "];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["FirstPageImageUrl "] = value;
            }
        }
        [Category("PageSettings")]
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string LastPageImageUrl
        {
            get
            {
                object o = ViewState["LastPageImageUrl  "];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["LastPageImageUrl  "] = value;
            }
        }
        [Category("PageSettings")]
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string NextPageImageUrl
        {
            get
            {
                object o = ViewState["NextPageImageUrl  "];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["NextPageImageUrl  "] = value;
            }
        }
        [Category("PageSettings")]
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string PreviousPageImageUrl
        {
            get
            {
                object o = ViewState["PreviousPageImageUrl  "];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["PreviousPageImageUrl  "] = value;
            }
        }
        #endregion
        #region 颜色属性
        [Category("Appearance")]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public Color SelectedNumberColor
        {
            get
            {
                object o = ViewState["SelectedNumberColor"];
                return o == null ? Color.Empty : (Color)o;
            }
            set
            {
                ViewState["SelectedNumberColor"] = value;
            }
        }
        #endregion
        #region 表格属性
        [Category("Appearance")]
        [DefaultValue(0)]
        [PersistenceMode(PersistenceMode.Attribute)]
        public int Cellpadding
        {
            get
            {
                object o = ViewState["Padding"];
                return o == null ? 0 : (int)o;
            }
            set
            {
                ViewState["Padding"] = value;
            }
        }
        [Category("Appearance")]
        [DefaultValue(0)]
        [PersistenceMode(PersistenceMode.Attribute)]
        public int Cellspacing
        {
            get
            {
                object o = ViewState["Margin"];
                return o == null ? 0 : (int)o;
            }
            set
            {
                ViewState["Margin"] = value;
            }
        }
        [Category("Appearance")]
        [DefaultValue(HorizontalAlign.Center)]
        [PersistenceMode(PersistenceMode.Attribute)]
        public HorizontalAlign Align
        {
            get
            {
                object o = ViewState["Align"];
                return o == null ? HorizontalAlign.Center : (HorizontalAlign)o;
            }
            set
            {
                ViewState["Align"] = value;
            }
        }
        #endregion

        private int GetPageIndex()
        {
            object o = ViewState["PageIndex"];
            // Defaults to 1 when no value is stored; a "page" value that cannot be parsed also
            // resets to 1 instead of throwing.
            int ret = o == null ? 1 : (int)o;
            try
            {
                string val = Context.Request["page"];
                ret = val == null || val == string.Empty ? ret : int.Parse(val);
            }
            catch
            {
                ret = 1;
            }
            return ret;
        }


        /// <summary>
        /// Built once per instance and cached; {0} is later replaced with the target page number.
        /// </summary>
        private string GetPageUrl()
        {
            if (_pageUrl == null)
            {
                if (Context != null)
                {
                    string url = Context.Request.Url.ToString();
                    int index = 0;
                    // Everything from the character just before "page=" onward is cut off, so the
                    // old page parameter and its "?" or "&" are dropped, along with any parameters
                    // after it.
                    if ((index = url.IndexOf("page=")) > 0)
                    {
                        url = url.Substring(0, index - 1);
                    }
                    // Adds "&" when a query string is still left and "?" otherwise, for example
                    // "/list.aspx?page=3" becomes "/list.aspx?page={0}".
                    if (url.IndexOf("?") > 0)
                        _pageUrl = url + "&page={0}";
                    else
                        _pageUrl = url + "?page={0}";
                }
                else
                {
                    // Without an HTTP context, such as in the designer, the format is empty and
                    // every link href becomes an empty string.
                    _pageUrl = string.Empty;
                }
            }
            return _pageUrl;
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            // -1 leaves the attribute out, so the browser default applies.
            if (Cellspacing != -1)
                writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, Cellspacing.ToString ());
            if (Cellpadding != -1)
                writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, Cellpadding.ToString ());
            if (Align != HorizontalAlign.NotSet)
                writer.AddAttribute(HtmlTextWriterAttribute.Align, Align.ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
        }

        /// <summary>
        /// Closes the row and then the table that RenderBeginTag opened, in reverse order.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer) 
        {
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Valign, "middle");
            writer.AddAttribute(HtmlTextWriterAttribute.Align, "left");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            const string format = "记录总数: {0} 总页数: {1} 当前页: {2}";
            writer.Write(string.Format(format, TotalData, PageCount, PageIndex));
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Width, "30");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Valign, "middle");
            writer.AddAttribute(HtmlTextWriterAttribute.Align, "right");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // With a single page only the empty right cell is written, and no navigation links are
            // rendered.
            if (PageCount == 1)
            {
                writer.RenderEndTag();
                return;
            }
            int begin = 1;
            // end is exclusive. With the default 10 buttons and 25 pages, end starts at 11, so
            // pages 1 to 10 are shown.
            int end = PageCount > PageButtonCount ? PageButtonCount + 1 : PageCount + 1;
            int length = PageButtonCount / 2 + 1;
            // Past the middle of the window, the window slides to keep the current page near its
            // centre. For example, page 15 of 25 with 10 buttons gives end 21 and begin 11, so
            // pages 11 to 20 are shown.
            if (PageIndex > length)
            {
                end = PageIndex + length;
                if (end <= PageButtonCount) end = PageButtonCount + 1;
                // Clamped at the last page, so page 24 of 25 gives end 26 and begin 16.
                if (PageCount < end) end = PageCount + 1;
                begin = end - PageButtonCount;
                begin = begin < 1 ? 1 : begin;
            }
            // First and previous links appear only past page 1, and next and last links only
            // before the final page.
            if (PageIndex > 1)
            {
                RendImage(writer, FirstPageImageUrl, 1);
                RendText(writer, FirstPageText, 1);
                RendImage(writer, PreviousPageImageUrl, PageIndex - 1);
                RendText(writer, PreviousPageText, PageIndex - 1);
            }
            for (int index = begin; index < end; index++)
            {
                RendText(writer, index.ToString(), index);
            }
            if (PageIndex < PageCount)
            {
                RendImage(writer, NextPageImageUrl, PageIndex + 1);
                RendText(writer, NextPageText, PageIndex + 1);
                RendImage(writer, LastPageImageUrl, PageCount);
                RendText(writer, LastPageText, PageCount);
            }
            writer.RenderEndTag();

        }

        /// <summary>
        /// Nothing is rendered when no image URL is set, so text-only or image-only navigation is
        /// chosen just by leaving a property empty.
        /// </summary>
        private void RendImage(HtmlTextWriter writer, string url, int toPage)
        {
            if (url == string.Empty) return;
            // Targets outside 1 to PageCount get no href, so the anchor is still rendered but
            // cannot be followed.
            if (toPage > 0 && toPage <= PageCount)
                writer.AddAttribute(HtmlTextWriterAttribute.Href, string.Format(GetPageUrl(), toPage));
            writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingLeft, "2");
            writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, "2");
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, Util.ResolveUrl(url, this));
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        private void RendText(HtmlTextWriter writer, string text, int toPage)
        {
            if (text == string.Empty) return;
            if (toPage > 0 && toPage <= PageCount)
                writer.AddAttribute(HtmlTextWriterAttribute.Href, string.Format(GetPageUrl(), toPage));
            // Only the link whose target equals the current page is coloured, which includes the
            // number button and any text link pointing to the same page.
            if (toPage == PageIndex && SelectedNumberColor != Color.Empty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Color, Util.ColorToHexString(SelectedNumberColor));
            writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingLeft, "2");
            writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, "2");
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.Write(text);
            writer.RenderEndTag();
        }
    }
}
