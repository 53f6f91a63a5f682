/*
 * A ListView that wraps the whole list in one div and renders each item as nested divs, with an
 * optional image, a title area filled by TitleNavigates and a text area filled by TextNavigates.
 * The Orientation value selects CSS float and clear rules for the layout. The two navigate
 * collections share the control's view state lifecycle: they are saved, loaded and tracked
 * together with the base state in a fixed array order.
 */
namespace PelraNex.Controls {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;
    using PelraNex.Controls.Design;
    [
        DefaultProperty("Text"),
        ToolboxData("<{0}:SpecialList runat=server></{0}:SpecialList>"),
        ToolboxBitmap(typeof(SpecialList), @"Resource.List.bmp"),
        Designer(typeof(DefaultDesginer))
    ]
    public class SpecialList : ListView {
        #region Construction
        /// <summary>
        /// inite componnent
        /// </summary>
        public SpecialList()
            : base() {
            // TitleStyle and TextStyle are created once here and exposed get-only. SaveViewState
            // does not include them.
            _TitleStyle = new Style();
            _TextStyle = new Style();
            _titleNavigates = new NavigateCollection();
            _textNavigates = new NavigateCollection();
        }
        #endregion

        #region filed
        private Style _TitleStyle;

        private Style _TextStyle;

        private NavigateCollection _titleNavigates;

        private NavigateCollection _textNavigates;


        #endregion

        #region Properties

        /// <summary>
        /// GET OR SET TITLE CONTAINER STYLE
        /// </summary>
        [DefaultValue(""), Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public Style TitleStyle {
            get {
                return _TitleStyle;
            }
        }

        /// <summary>
        /// GET OR SET TEXT CONTAINER STYLE
        /// </summary>
        [DefaultValue(""), Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public Style TextStyle {
            get {
                return _TextStyle;
            }
        }

        /// <summary>
        /// GET OR SET TITLE NAVIGATES
        /// </summary>
        [DefaultValue(typeof(NavigateCollection), ""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public NavigateCollection TitleNavigates {
            get {
                return _titleNavigates;
            }
            set {
                _titleNavigates = value;
                // A collection assigned after tracking started would not be reached by
                // TrackViewState, so it begins tracking here and is marked Dirty.
                if (this.IsTrackingViewState) {
                    ((IStateManager)_titleNavigates).TrackViewState();
                    _titleNavigates.Dirty = true;
                }
            }
        }
        /// <summary>
        /// GET OR SET TEXT NAVIGATES
        /// </summary>
        [DefaultValue(typeof(NavigateCollection), ""), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public NavigateCollection TextNavigates {
            get {
                return _textNavigates;
            }
            set {
                _textNavigates = value;
                if (this.IsTrackingViewState) {
                    ((IStateManager)_textNavigates).TrackViewState();
                    _textNavigates.Dirty = true;
                }
            }
    }
        #endregion

        #region Render Codes
        /// <summary>
        /// Render the subclass begin code
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderBeginTag(HtmlTextWriter writer) {
            // The control's own attributes are queued before the div starts, so they apply to the
            // wrapping div. RenderEndTag closes it.
            this.AddAttributesToRender(writer);

            writer.RenderBeginTag(HtmlTextWriterTag.Div);
        }

        /// <summary>
        /// Render the subclass end code
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderEndTag(HtmlTextWriter writer) {
            writer.RenderEndTag();
        }

        /// <summary>
        /// RENDER THE ITEM
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="src"></param>
        protected override void RenderItem(HtmlTextWriter writer, object[] src) {
            #region render container
            // ItemStyle goes on each item's outer div.
            ItemStyle.AddAttributesToRender(writer);
            bool vertical = Orientation == Orientation.Vertical;
            // In Vertical mode the outer div floats left, so items sit beside each other and their
            // parts stack inside. In Horizontal mode each item clears both sides and starts on its
            // own line.
            if (vertical) {
                writer.AddStyleAttribute("float", "left");
            } else {
                writer.AddStyleAttribute("clear", "both");
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // Raised after the outer div is open, so any attribute a handler adds through the
            // writer applies to the image div that opens next.
            OnListBinding(this, new ListBindingEventArgs(writer, src));
            // In Horizontal mode the image div floats left, so the title and text sit beside the
            // image.
            if (!vertical) {
                writer.AddStyleAttribute("float", "left");
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            #region RENDER THE IMAGE TAG
            // The img tag is only written when a format is set; the image div around it is
            // rendered either way.
            if (ImageUrlFormat != string.Empty) {
                writer.AddAttribute(HtmlTextWriterAttribute.Src, Util.GetFormatValue(ImageUrlFormat, src));
                writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
            #endregion
            writer.RenderEndTag();

            // In Horizontal mode the title and text share one left-floating div, which is closed
            // further down.
            if (!vertical) {
                writer.AddStyleAttribute("float", "left");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
            }

            #region RENDER INTO THE TITLE
            TitleStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // The title is rendered without a length limit; the text below is cut to MaxLenght.
            TitleNavigates.RenderFormat(writer, src);
            writer.RenderEndTag();

            #endregion

            #region RENDER INTO THE TEXT
            TextStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            TextNavigates.RenderFormat(writer, src, this.MaxLenght);
            writer.RenderEndTag();
            #endregion
            // This close matches the wrapper opened only in Horizontal mode.
            if (!vertical) {
                writer.RenderEndTag();
            }
            // Closes the item's outer div.
            writer.RenderEndTag();
            #endregion
        }

        #endregion
        #region ATTRIBUTE
        #region ORIENTATION
        /// <summary>
        /// GET OR SET RENDER ORIENTATION FOR THE LIST CONTROL
        /// </summary>
        [DefaultValue(Orientation.Horizontal), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute)]
        public Orientation Orientation {
            get {
                object a = ViewState["Orientation"];
                // When unset, the value reads as Horizontal, matching the DefaultValue attribute.
                return a == null ? Orientation.Horizontal : (Orientation)a;
            }
            set {
                ViewState["Orientation"] = value;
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
                // An empty value disables the img tag in RenderItem.
                return a == null ? string.Empty : (string)a;
            }
            set {
                ViewState["ImageUrlFormat"] = value;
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
                object[] stateArray = (object[])savedState;
                // Slots 1 and 2 hold the title and text collections, in the order SaveViewState
                // writes them.
                base.LoadViewState(stateArray[0]);
                ((IStateManager)TitleNavigates).LoadViewState(stateArray[1]);
                ((IStateManager)TextNavigates).LoadViewState(stateArray[2]);
            }
        }

        /// <summary>
        /// Save the control progress view state
        /// </summary>
        /// <returns></returns>
        protected override object SaveViewState() {
            object[] state = new object[] { base.SaveViewState(), ((IStateManager)TitleNavigates).SaveViewState(), ((IStateManager)TextNavigates).SaveViewState() };
            // Null is returned only when all three parts are null, so nothing is stored in that
            // case.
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
            // Both collections start tracking together with the base, so their later changes are
            // saved.
            base.TrackViewState();
            ((IStateManager)TitleNavigates).TrackViewState();
            ((IStateManager)TextNavigates).TrackViewState();
        }
        #endregion
    }
}
