/*
 * A ListView that renders every data item as its own table of three rows: title, text and info.
 * Each row has its own TableItemStyle and its own NavigateCollection, which writes the item's
 * values into the cell. The three collections take part in view state alongside the base control.
 * SaveViewState packs them into a four-slot array, LoadViewState unpacks the array in the same
 * order, and TrackViewState starts tracking on all of them. The styles are created once in the
 * constructor and are not saved to view state here.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using PelraNex.Controls.Design;

namespace PelraNex.Controls
{
    [
    ToolboxData("<{0}:SearchList runat=server></{0}:SearchList>"),
    ToolboxBitmap(typeof(SearchList), "Resource.List.bmp"),
    DefaultProperty("Text"),
    Designer(typeof(Design.DefaultDesginer)),
    ]
    public class SearchList : ListView
    {
        /// <summary>
        /// The styles have getters only, so markup inner properties fill these constructor-created
        /// instances rather than replacing them.
        /// </summary>
        private TableItemStyle _TitleStyle;
        private TableItemStyle _TextStyle;
        private TableItemStyle _InfoStyle;
        /// <summary>
        /// Unlike the styles, the collections can be replaced through their setters, which keep
        /// view-state tracking consistent.
        /// </summary>
        private NavigateCollection _titleNavigates;
        private NavigateCollection _textNavigates;
        private NavigateCollection _infoNavigates;
        #region 构造
        public SearchList()
        {
            _TitleStyle = new TableItemStyle();
            _TextStyle = new TableItemStyle();
            _InfoStyle = new TableItemStyle();
            _titleNavigates = new NavigateCollection();
            _textNavigates = new NavigateCollection();
            _infoNavigates = new NavigateCollection();
        }
        #endregion
        #region 属性
        [
        Category("Styles"),
        PersistenceMode(PersistenceMode.InnerProperty),
        ]
        public TableItemStyle TitleStyle
        {
            get
            {
                return _TitleStyle;
            }
        }
        [
        Category("Styles"),
        PersistenceMode(PersistenceMode.InnerProperty),
        ]
        public TableItemStyle TextStyle
        {
            get
            {
                return _TextStyle;
            }
        }
        [
        Category("Styles"),
        PersistenceMode(PersistenceMode.InnerProperty),
        ]
        public TableItemStyle InfoStyle
        {
            get
            {
                return _InfoStyle;
            }
        }
        [
        Category("Data"),
        PersistenceMode(PersistenceMode.Attribute),
        DefaultValue(typeof(NavigateCollection), ""),
        ]
        public NavigateCollection TitleNavigates
        {
            get
            {
                return _titleNavigates;
            }
            set
            {
                // A collection assigned before tracking starts is not tracked here. The control's
                // TrackViewState picks it up later through the getter.
                _titleNavigates = value;
                if (IsTrackingViewState)
                {
                    ((IStateManager)_titleNavigates).TrackViewState();
                    // track changes after view state tracking is turned on
                    _titleNavigates.Dirty = true;
                }
            }
        }
        [
        Category("Data"),
        PersistenceMode(PersistenceMode.Attribute),
        DefaultValue(typeof(NavigateCollection), ""),
        ]
        public NavigateCollection TextNavigates
        {
            get
            {
                return _textNavigates;
            }
            set
            {
                // Same handling as TitleNavigates: tracking is turned on for the replacement only
                // when the control is already tracking.
                _textNavigates = value;
                if (IsTrackingViewState)
                {
                    ((IStateManager)_textNavigates).TrackViewState();
                    // track changes after view state tracking is turned on
                    _textNavigates.Dirty = true;
                }
            }
        }
        [
        Category("Data"),
        PersistenceMode(PersistenceMode.Attribute),
        DefaultValue(typeof(NavigateCollection), ""),
        ]
        public NavigateCollection InfoNavigates
        {
            get
            {
                return _infoNavigates;
            }
            set
            {
                // Same handling as TitleNavigates, applied to the info row's collection.
                _infoNavigates = value;
                if (IsTrackingViewState)
                {
                    ((IStateManager)_infoNavigates).TrackViewState();
                    // track changes after view state tracking is turned on
                    _infoNavigates.Dirty = true;
                }
            }
        }
        #endregion
        /// <summary>
        /// Each item gets a full-width table carrying the control's own attributes, with fixed
        /// border 0, cellspacing 1 and cellpadding 0.
        /// </summary>
        private void RenderBeginTable(HtmlTextWriter writer)
        {
            AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "1");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
        }
        private void RenderEndTable(HtmlTextWriter writer)
        {
            writer.RenderEndTag();
        }
        /// <summary>
        /// Rows are emitted in the fixed order title, text, info. base.RenderItem runs only after
        /// this item's table is closed, so anything it writes follows the table.
        /// </summary>
        protected override void RenderItem(HtmlTextWriter writer, object[] src)
        {
            RenderBeginTable(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            // Raised after the first tr opens and before the title cell, with the writer and the
            // item's values. Anything a handler writes lands at that point.
            OnListBinding(this, new ListBindingEventArgs(writer, src));
            TitleStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // The title is formatted without a length limit, while the text and info rows are
            // passed MaxLenght.
            TitleNavigates.RenderFormat(writer, src);
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            TextStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            TextNavigates.RenderFormat(writer, src, MaxLenght);
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            InfoStyle.AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            InfoNavigates.RenderFormat(writer, src, MaxLenght);
            writer.RenderEndTag();
            writer.RenderEndTag();
            RenderEndTable(writer);

            base.RenderItem(writer, src);
        }
        #region 状态
        /// <summary>
        /// Slot order must match SaveViewState. A null state skips everything, including
        /// base.LoadViewState.
        /// </summary>
        protected override void LoadViewState(Object savedState)
        {
            if (savedState != null)
            {
                Object[] myState = (Object[])savedState;
                base.LoadViewState(myState[0]);
                ((IStateManager)TitleNavigates).LoadViewState(myState[1]);
                ((IStateManager)TextNavigates).LoadViewState(myState[2]);
                ((IStateManager)InfoNavigates).LoadViewState(myState[3]);
            }
        }
        // Method: SaveViewState, saves all the changes that have been made
        // to the viewstate since marked dirty. Called every time the
        // viewstate is automatically saved
        protected override Object SaveViewState()
        {
            // Slot 0 holds the base state, and slots 1–3 hold the title, text and info
            // collections.
            Object[] myState = new Object[4];
            myState[0] = base.SaveViewState();
            myState[1] = ((IStateManager)TitleNavigates).SaveViewState();
            myState[2] = ((IStateManager)TextNavigates).SaveViewState();
            myState[3] = ((IStateManager)InfoNavigates).SaveViewState();

            // If all four slots are null, null is returned so no state is stored for this control.
            // On the next request LoadViewState then receives null and leaves everything as
            // constructed.
            foreach (Object o in myState)
            {
                if (o != null) return myState;
            }
            return null;
        }
        /// <summary>
        /// Tracking starts for the base state and for whichever collections are assigned at this
        /// moment. A collection assigned later is started by its own setter.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            ((IStateManager)TitleNavigates).TrackViewState();
            ((IStateManager)TextNavigates).TrackViewState();
            ((IStateManager)InfoNavigates).TrackViewState();
        }
        #endregion
    }
}
