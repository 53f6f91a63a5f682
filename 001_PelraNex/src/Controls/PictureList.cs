/*
 * A ListView that renders its data source as a table grid of cells, with ColumnsCount cells in
 * each row. Each cell holds an optional image in its own styled table, which becomes a link when
 * LinkUrlFormat is set and an embed for .swf paths, followed by annotation text. A paging
 * navigator can follow the grid. View state is kept as an array of the base state followed by the
 * AnnotationLink state.
 */
namespace PelraNex.Controls {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;

    [ToolboxData("<{0}:PictureList runat=server></{0}:PictureList>")]
    [ToolboxBitmap(typeof(PictureList), "Resource.List.bmp")]
    [Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))]
    public class PictureList : ListView {
        #region CONSTRUCTION
        public PictureList()
            : base() {
            _AnnotationLink = new NavigateCollection();
            _ImageStyle = new TableStyle();
            _TextStyle = new Style();
        }

        #endregion

        #region RENDER CODE
        protected override void Render(HtmlTextWriter writer) {
            // Without a data source nothing is written, not even the paging navigator.
            if (_DataSource == null) return;
            #region RENDER TABLE CONTROL
            this.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "1");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            #region RENDER ITEM
            int beginIndex = 0;
            // Without auto paging, rendering starts at 0 and shows at most one page. For example,
            // PageSize 10 with 4 items gives indexes 0 to 3.
            int endIndex = this.Pagination.PageSize > _DataSource.Count ? _DataSource.Count : this.Pagination.PageSize;
            if (this.AllowPaging && this.AutoPaging) {
                // PageIndex is 1-based. For example, PageIndex 3, PageSize 10 and 25 items give
                // beginIndex 20 and endIndex 25. If beginIndex is past the end, the loop renders
                // no items.
                beginIndex = (this.PageIndex - 1) * this.Pagination.PageSize;
                endIndex = beginIndex + this.Pagination.PageSize > _DataSource.Count ? _DataSource.Count : beginIndex + this.Pagination.PageSize;
            }
            // This flag tracks a row that is still open when the items run out. For example, with
            // 3 columns and 5 items, the row holding items 4 and 5 is never closed inside the
            // loop.
            bool rowOpen = false;
            for (int index = beginIndex; index < endIndex; index++) {
                // Adding ColumnsCount does not change the remainder. m is the 1-based position in
                // the row, with 0 for the last cell. Example: with 3 columns, items 0, 1 and 2
                // give m = 1, 2, 0. Rows are counted from the item's index within the page.
                int cur = index - beginIndex + 1 + ColumnsCount;
                int m = ColumnsCount == 0 ? 0 : Math.Abs(cur % ColumnsCount);
                // With one column, cur % 1 is always 0, so m never equals 1. The ColumnsCount == 1
                // test is what gives each item its own row.
                if (ColumnsCount == 1 || m == 1) {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    rowOpen = true;
                }
                // RenderItem receives the entry as the object array returned by GetSrcItem.
                RenderItem(writer, GetSrcItem(_DataSource[index]));
                if (ColumnsCount == 1 || m == 0) {
                    writer.RenderEndTag();
                    rowOpen = false;
                }
            }
            // Closes a final, partly filled row so the table markup stays balanced.
            if (rowOpen) {
                writer.RenderEndTag();
            }
            // Closes the grid table; the navigator is written after it, outside the table.
            writer.RenderEndTag();
            #endregion

            #region RENDER PAGING NAVIGATOR
            if (this.AllowPaging) {
                RenderPaging(writer);
            }
            #endregion

            #endregion
        }

        /// <summary>
        /// RENDER THE LIST
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="src"></param>
        protected override void RenderItem(HtmlTextWriter writer, object[] src) {
            // Each item is one top-aligned, centered cell; the image and text parts below are both
            // optional.
            writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
            writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);

            #region RENDER IMAGE PROGRESS
            // The image part is only written when an image URL format is set. It is wrapped in a
            // one-cell table that carries ImageStyle.
            if (ImageUrlFormat != string.Empty) {
                ImageStyle.AddAttributesToRender(writer);
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                writer.AddAttribute(HtmlTextWriterAttribute.Valign, "top");
                writer.AddAttribute(HtmlTextWriterAttribute.Align, "center");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                bool hasLink = this.LinkUrlFormat != string.Empty;
                if (hasLink) {
                    // The link URL is built from LinkUrlFormat and the same src values as the
                    // image.
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, Util.GetFormatValue(LinkUrlFormat, src));
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                }
                string imgpath = Util.GetFormatValue(ImageUrlFormat, src);
                writer.AddAttribute(HtmlTextWriterAttribute.Src, imgpath);
                writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
                // Width and height are only emitted when set, so the browser otherwise uses the
                // image's own size.
                if (ImageWidth != string.Empty) writer.AddAttribute(HtmlTextWriterAttribute.Width, ImageWidth);
                if (ImageHeight != string.Empty) writer.AddAttribute(HtmlTextWriterAttribute.Height, ImageHeight);
                // The event is raised after the image attributes are queued and before the element
                // starts. Any attribute a handler adds through the writer therefore lands on the
                // img or embed tag.
                OnListBinding(this, new ListBindingEventArgs(writer, src));
                // The extension is lowercased, so a path ending in .SWF also renders as embed.
                if (Path.GetExtension(imgpath).ToLower() == ".swf") {
                    writer.RenderBeginTag(HtmlTextWriterTag.Embed);
                } else {
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                }
                // Closes the img or embed element; the anchor is closed next only if one was
                // opened.
                writer.RenderEndTag();
                if (hasLink) {
                    writer.RenderEndTag();
                }
                // These three closes end the inner cell, row and table, in reverse order of
                // opening.
                writer.RenderEndTag();
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            #endregion

            #region RENDER TEXT PROGRESS
            // Annotation text is only rendered when navigates are defined; RenderFormat receives
            // MaxLenght.
            if (AnnotationLink.Navigates != string.Empty) {
                TextStyle.AddAttributesToRender(writer);
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                AnnotationLink.RenderFormat(writer, src, MaxLenght);
                writer.RenderEndTag();
            }
            #endregion

            // Closes the item's outer cell, which was opened whether or not either part was
            // written.
            writer.RenderEndTag();
        }
        #endregion

        #region ATTRIBUTES
        #region IMAGEHEIGHT
        /// <summary>
        /// GET OR SET THE COMPONENT ID WITH FORMAT
        /// </summary>
        [DefaultValue(""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public string ImageHeight {
            get {
                // An unset value reads as an empty string, and the render code treats an empty
                // string as the feature being off.
                object a = ViewState["ImageHeight"];
                return a == null ? string.Empty : (string)a;
            }
            set {
                ViewState["ImageHeight"] = value;
            }
        }

        #endregion
        #region IMAGEWIDTH
        /// <summary>
        /// GET OR SET THE COMPONENT ID WITH FORMAT
        /// </summary>
        [DefaultValue(""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public string ImageWidth {
            get {
                object a = ViewState["ImageWidth"];
                return a == null ? string.Empty : (string)a;
            }
            set {
                ViewState["ImageWidth"] = value;
            }
        }

        #endregion
        #region ANNOTATIONLINK
        private NavigateCollection _AnnotationLink;

        /// <summary>
        /// GET OR SET THE COMPONENT ID WITH FORMAT
        /// </summary>
        [DefaultValue(typeof(NavigateCollection), ""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public NavigateCollection AnnotationLink {
            get {
                return _AnnotationLink;
            }
            set {
                _AnnotationLink = value;
                // A collection assigned after tracking has started would miss the call in
                // TrackViewState. So it is started here and flagged Dirty.
                if (this.IsTrackingViewState) {
                    ((IStateManager)_AnnotationLink).TrackViewState();
                    _AnnotationLink.Dirty = true;
                }
            }
        }

        #endregion
        #region IMAGEURLFORMAT
        /// <summary>
        /// GET OR SET THE COMPONENT ID WITH FORMAT
        /// </summary>
        [DefaultValue(""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public string ImageUrlFormat {
            get {
                object a = ViewState["ImageUrlFormat"];
                return a == null ? string.Empty : (string)a;
            }
            set {
                ViewState["ImageUrlFormat"] = value;
            }
        }

        #endregion
        #region LINKURLFORMAT
        /// <summary>
        /// GET OR SET THE COMPONENT ID WITH FORMAT
        /// </summary>
        [DefaultValue(""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public string LinkUrlFormat {
            get {
                object a = ViewState["LinkUrlFormat"];
                return a == null ? string.Empty : (string)a;
            }
            set {
                ViewState["LinkUrlFormat"] = value;
            }
        }

        #endregion
        #region COLUMNS
        /// <summary>
        /// RENDER COLUMNS DEFAULT 
        /// </summary>
        [DefaultValue(1), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public int ColumnsCount {
            get {
                object a = ViewState["ColumnsCount"];
                // Defaults to 1 column when never set, which puts each item in its own row.
                return a == null ? 1 : (int)a;
            }
            set {
                ViewState["ColumnsCount"] = value;
            }
        }

        #endregion

        #region IMAGESTYLE
        private System.Web.UI.WebControls.TableStyle _ImageStyle;
        
        /// <summary>
        /// Get-only and created in the constructor; markup sets it as an inner property. It is not
        /// part of SaveViewState, which only saves the base state and AnnotationLink.
        /// </summary>
        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableStyle ImageStyle {
            get {
                return _ImageStyle;
            }
        }
        #endregion

        #region TEXTSTYLE
        private System.Web.UI.WebControls.Style _TextStyle;
        
        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public Style TextStyle {
            get {
                return _TextStyle;
            }
        }
        #endregion

        #endregion

        #region View state Save and Load
        /// <summary>
        /// Load the control progress view state
        /// </summary>
        /// <param name="savedState"></param>
        protected override void LoadViewState(object savedState) {
            if (savedState != null) {
                // Slot 0 is the base state and slot 1 is AnnotationLink, matching the order
                // SaveViewState uses.
                object[] stateArray = (object[])savedState;
                base.LoadViewState(stateArray[0]);
                ((IStateManager)AnnotationLink).LoadViewState(stateArray[1]);
            }
        }

        /// <summary>
        /// Save the control progress view state
        /// </summary>
        /// <returns></returns>
        protected override object SaveViewState() {
            // The array order must stay in line with LoadViewState.
            object[] state = new object[] { base.SaveViewState(), ((IStateManager)AnnotationLink).SaveViewState() };
            // If both parts are null, null is returned so nothing is stored. LoadViewState then
            // skips a null savedState.
            foreach (object item in state) {
                if (item != null) {
                    return state;
                }
            }
            return null;
        }

        /// <summary>
        /// Tracking control progress view state
        /// </summary>
        protected override void TrackViewState() {
            // Starts tracking on the AnnotationLink collection as well, so its later changes go
            // into SaveViewState.
            base.TrackViewState();
            ((IStateManager)AnnotationLink).TrackViewState();
        }
        #endregion
    }
}
