/*
 * Renders a pager as a one-row table. The left cell holds an optional summary of the totals, the
 * middle cell is an empty 30-wide spacer, and the right cell holds first/previous links, a sliding
 * window of numbered page links, and next/last links. Every link's href is built by formatting
 * GetPageUrl() with the target page number. RenderBeginTag opens table and tr, and RenderEndTag
 * closes both, so the two must always run as a pair around RenderContents.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;

namespace PelraNex.Controls
{
    public partial class Pagination : WebControl
    {
        public Pagination()
        {
        }

        #region 表格属性
        [Category("Appearance")]
        [DefaultValue(0)]
        [PersistenceMode(PersistenceMode.Attribute)]
        public int Cellpadding
        {
            get
            {
                // Stored under the view-state key "Padding" rather than the property name.
                // Cellspacing likewise uses "Margin".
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
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            // -1 suppresses the attribute. The default 0 is still written, as cellspacing="0".
            if (Cellspacing != -1)
                writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, Cellspacing.ToString ());
            if (Cellpadding != -1)
                writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, Cellpadding.ToString ());
            // Only NotSet omits align. Because the default is Center, align="Center" is written
            // unless Align is changed.
            if (Align != HorizontalAlign.NotSet)
                writer.AddAttribute(HtmlTextWriterAttribute.Align, Align.ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
        }

        /// <summary>
        /// Closes tr first and then table, the reverse of the order RenderBeginTag opened them.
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
            // Each format string receives exactly one value: the total, the page count and the
            // current page, joined by spaces.
            if (ShowPrecis)
                writer.Write(string.Format(TotalTextFormat, TotalData) + " " + string.Format(PageCountTextFormat, PageCount) + " " + string.Format(PageIndexTextFormat, PageIndex));
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Width, "30");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Valign, "middle");
            writer.AddAttribute(HtmlTextWriterAttribute.Align, "right");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // With a single page, the right cell is closed empty and no navigation is drawn.
            if (PageCount == 1)
            {
                writer.RenderEndTag();
                return;
            }
            int begin = 1;
            // end is exclusive. Pages begin through end-1 are shown, at most PageButtonCount of
            // them.
            int end = PageCount > PageButtonCount ? PageButtonCount + 1 : PageCount + 1;
            int length = PageButtonCount / 2 + 1;
            // Once PageIndex passes half the window, the window slides to keep the current page
            // near its middle. Example with PageButtonCount=10 and PageCount=30: length=6.
            // PageIndex=12 gives end=18 and begin=8, so pages 8–17 appear. PageIndex=28 gives
            // end=34, which is clamped to 31 with begin=21, so pages 21–30 appear.
            if (PageIndex > length)
            {
                end = PageIndex + length;
                if (end <= PageButtonCount) end = PageButtonCount + 1;
                if (PageCount < end) end = PageCount + 1;
                begin = end - PageButtonCount;
                begin = begin < 1 ? 1 : begin;
            }
            // First/previous links appear only when a lower page exists. Each is an optional image
            // followed by optional text, both pointing to the same page.
            if (PageIndex > 1)
            {
                RenderImage(writer, FirstPageImageUrl, 1);
                RenderText(writer, FirstPageText, 1);
                RenderImage(writer, PreviousPageImageUrl, PageIndex - 1);
                RenderText(writer, PreviousPageText, PageIndex - 1);
            }
            for (int index = begin; index < end; index++)
            {
                RenderText(writer, index.ToString(), index);
            }
            // Next/last links appear only when a higher page exists. They mirror the
            // first/previous pair.
            if (PageIndex < PageCount)
            {
                RenderImage(writer, NextPageImageUrl, PageIndex + 1);
                RenderText(writer, NextPageText, PageIndex + 1);
                RenderImage(writer, LastPageImageUrl, PageCount);
                RenderText(writer, LastPageText, PageCount);
            }
            writer.RenderEndTag();

        }

        /// <summary>
        /// An empty url renders nothing. A toPage outside 1..PageCount yields an anchor with no
        /// href.
        /// </summary>
        private void RenderImage(HtmlTextWriter writer, string url, int toPage)
        {
            if (url == string.Empty) return;
            // Attributes added before RenderBeginTag attach to that next tag, so href and padding
            // belong to the a element and src and border to the img.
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

        /// <summary>
        /// An empty text renders nothing. The link to the current page is colored with
        /// SelectedNumberColor unless that color is Empty.
        /// </summary>
        private void RenderText(HtmlTextWriter writer, string text, int toPage)
        {
            if (text == string.Empty) return;
            if (toPage > 0 && toPage <= PageCount)
                writer.AddAttribute(HtmlTextWriterAttribute.Href, string.Format(GetPageUrl(), toPage));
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
