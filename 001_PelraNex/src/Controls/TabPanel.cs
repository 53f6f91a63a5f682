/*
 * These are ASP.NET web controls and the collections behind them. ColumnItemCollection and
 * TabItemCollection are typed lists that point each inserted or replaced item at their owner and
 * clear that link when the list is cleared. TabPanel renders its TabItems as a floated list menu
 * followed by one content div per tab. A page-level changeTab script, registered once per page
 * type, switches the tab classes and content visibility on mouseover. MessageBox renders a title
 * bar, a scrolling message area filled from a property or the session, and a footer with a back
 * link. ChildCollection saves and restores its items' view state by index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PelraNex.Controls.Design;

namespace PelraNex.Controls
{
    /// <summary>
    /// Typed list of ColumnItem that keeps each item's parent list set to the owning
    /// DataColumnList. The Editor attribute lets the designer edit it with the standard collection
    /// editor.
    /// </summary>
    [Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
    public class ColumnItemCollection : BaseItemCollection
    {
        /// <summary>
        /// Owning list. It is null after the parameterless constructor, and then inserted items get
        /// a null parent list.
        /// </summary>
        private DataColumnList _Parent;

        public ColumnItemCollection()
        {
            _Parent = null;
        }

        public ColumnItemCollection(DataColumnList parent)
        {
            _Parent = parent;
        }

        private DataColumnList ParentList { get { return _Parent; } }

        /// <summary>
        /// The item is first removed from the Items of whatever Parent it reports, so an item moved
        /// here is not left listed in two places. Add and AddAt have already skipped items this
        /// collection contains.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            ColumnItem item = (ColumnItem)value;
            if (item.Parent != null)
            {
                item.Parent.Items.Remove(item);
            }

            // The parent link is set before the base insert, so the item already points at this
            // owner when it lands in the list.
            SetItemProperties(item);
            base.OnInsert(index, value);
        }

        private void SetItemProperties(ColumnItem item)
        {
            item.SetParentList(ParentList);
        }

        /// <summary>
        /// OnClear runs before the inner list is emptied, so every current item can still be
        /// enumerated here and have its parent link cleared.
        /// </summary>
        protected override void OnClear()
        {
            foreach (ColumnItem item in List)
            {
                item.SetParentList(null);
            }

            base.OnClear();
        }

        /// <summary>
        /// Replacing through the indexer of List points the new item at this owner. The old value's
        /// link is not touched here.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            SetItemProperties((ColumnItem)newValue);
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// Add does nothing for an item List.Contains already finds, so adding the same item twice
        /// leaves one entry and raises no error.
        /// </summary>
        public void Add(ColumnItem item)
        {
            if (!Contains(item))
            {
                List.Add(item);
            }
        }

        /// <summary>
        /// Has the same duplicate rule as Add. The index goes to List.Insert, so it must lie
        /// between 0 and Count inclusive.
        /// </summary>
        public void AddAt(int index, ColumnItem item)
        {
            if (!Contains(item))
            {
                List.Insert(index, item);
            }
        }

        public bool Contains(ColumnItem item)
        {
            return List.Contains(item);
        }

        public int IndexOf(ColumnItem item)
        {
            return List.IndexOf(item);
        }

        public void Remove(ColumnItem item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Read-only typed indexer. It casts the stored object back to ColumnItem.
        /// </summary>
        public ColumnItem this[int index]
        {
            get
            {
                return (ColumnItem)List[index];
            }
        }
    }  
    /// <summary>
    /// Typed list of TabItem owned by a TabPanel. Unlike ColumnItemCollection, OnInsert does not
    /// detach the item from another owner; it only overwrites the item's parent panel.
    /// </summary>
    [Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
    public class TabItemCollection : BaseItemCollection
    {
        /// <summary>
        /// Owning panel, passed in by TabPanel's constructor. It is null after the parameterless
        /// constructor.
        /// </summary>
        private TabPanel _Parent;

        public TabItemCollection()
        {
            _Parent = null;
        }

        public TabItemCollection(TabPanel parent)
        {
            _Parent = parent;
        }
        private TabPanel ParentTabPanel { get { return _Parent; } }

        /// <summary>
        /// Sets the parent panel before the base insert, so the item can reach its panel as soon as
        /// it is in the list.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            TabItem item = (TabItem)value;           
            SetItemProperties(item);
            base.OnInsert(index, value);
        }

        private void SetItemProperties(TabItem item)
        {
            item.SetParentPanel(ParentTabPanel);
        }

        /// <summary>
        /// Clears each item's panel link while the items are still in the list, before the base
        /// clear empties it.
        /// </summary>
        protected override void OnClear()
        {
            foreach (TabItem item in List)
            {
                item.SetParentPanel(null);
            }

            base.OnClear();
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            SetItemProperties((TabItem)newValue);
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// Add skips an item already present, so duplicates are silently ignored.
        /// </summary>
        public void Add(TabItem item)
        {
            if (!Contains(item))
            {
                List.Add(item);
            }
        }

        public void AddAt(int index, TabItem item)
        {
            if (!Contains(item))
            {
                List.Insert(index, item);
            }
        }

        public bool Contains(TabItem item)
        {
            return List.Contains(item);
        }

        public int IndexOf(TabItem item)
        {
            return List.IndexOf(item);
        }

        public void Remove(TabItem item)
        {
            List.Remove(item);
        }

        public TabItem this[int index]
        {
            get
            {
                return (TabItem)List[index];
            }
        }
    }  
  
 

    /// <summary>
    /// Tab strip control that writes its own outer div, a menu of list items and a block of content
    /// divs. It swaps tabs on the client through the shared changeTab script. The ids written in
    /// RenderContents and the ids rebuilt by that script must stay in step. Items, SelectCss and
    /// HideCss drive rendering, and view state covers both the control and its Items.
    /// </summary>
    [Designer(typeof(TablPanelDesigner))]
    [ToolboxBitmap(typeof(TabPanel), "Resource.Menubar.bmp")]    
    public class TabPanel : WebControl
    {
        private TabItemCollection _Items;
        private Style menuStyle;
        private Style contentStyle;
        /// <summary>
        /// Key for the client script block. Together with the page type, it makes several TabPanels
        /// on one page emit changeTab only once.
        /// </summary>
        private string key = "tabpanel_script";
        /// <summary>
        /// changeTab loops i from 0 to len-1 over elements id+i and id+i+'_content'. Index idx gets
        /// class css and a visible content div, and every other index gets hcss and a hidden one. A
        /// missing element for any i in that range breaks the loop.
        /// </summary>
        private string script = @"
<script language='javascript'>              
function changeTab(id,idx,len,css,hcss){ 
  for( var i = 0; i < len ; i ++){
        t = document.getElementById(id + i);
        c = document.getElementById(id + i +'_content');

        if ( i == idx) {                                     
            t.className=css;          
            c.style.display='block';  
        } else {
            t.className = hcss;
            c.style.display='none';       
        }
   }
}</script>";
        /// <summary>
        /// Creates the item list bound to this panel and two empty styles. The style and Items
        /// properties have no setters, so markup fills these same instances.
        /// </summary>
        public TabPanel()
            : base()
        {
            _Items = new TabItemCollection(this);
            menuStyle = new Style();
            contentStyle = new Style();
        }

        /// <summary>
        /// The script is registered during OnLoad so it is emitted ahead of the control markup that
        /// calls it. The last argument, false, writes the string as given, which already carries
        /// its own script tags.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.Page != null)
            {
                ClientScriptManager cs = this.Page.ClientScript;
                Type t = this.Page.GetType();
                if (!cs.IsClientScriptBlockRegistered(t, key))
                   cs.RegisterClientScriptBlock(t, key, script, false);
            }
        }
        
        /// Style
        
        [
        DefaultValue(typeof(Style), ""),
        Category("Styles"),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public Style MenuStyle
        {
            // Get-only style for the menu div. Inner-property persistence lets page markup set its
            // fields.
            get{
                return menuStyle;
            }
        }

        [
        DefaultValue(typeof(Style), ""),        
        PersistenceMode(PersistenceMode.InnerProperty),    
        Category("Styles")]
        public Style ContentStyle
        {
            get
            {
                return contentStyle;
            }
        }        
        /// <summary>
        /// The collection is persisted as inner markup. With no setter, the instance made in the
        /// constructor is the one the designer and markup fill.
        /// </summary>
        [
        DefaultValue((string)null),
        Category("Data"),
        PersistenceMode(PersistenceMode.InnerProperty),
        MergableProperty(false)
        ]
        public virtual TabItemCollection Items
        {
            get
            {
                return _Items;
            }
        }
        [
        DefaultValue(""),
        Category("Styles")]
        public virtual string SelectCss
        {
            get
            {
                // Stored in ViewState and read back as empty when never set. It is the class given
                // to the first tab at render and to the hovered tab by changeTab.
                object selectCssName = ViewState["SelectCss"];
                return selectCssName == null ? String.Empty : (string)selectCssName;
            }
            set
            {
                ViewState["SelectCss"] = value;
            }
        }

        [
        DefaultValue(""),
        Category("Styles")]
        public virtual string HideCss
        {
            get
            {
                // Class for the tabs that are not selected: every tab but the first at render, and
                // all but the hovered one on the client.
                object hideCssName = ViewState["HideCss"];
                return hideCssName == null ? String.Empty : (string)hideCssName;
            }
            set
            {
                ViewState["HideCss"] = value;
            }
        }

        /// <summary>
        /// Attributes added to the writer apply to the next RenderBeginTag, so each group of Add
        /// calls must come just before its tag. The menu loop assigns item.ID and must run before
        /// the content loop that reads it.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.WriteLine("<!-- start:tab:menu -->");
            menuStyle.AddAttributesToRender(writer);
            writer.AddStyleAttribute("clear", "both");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddStyleAttribute("margin", "0px");
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            // Every tab gets this.ID + "_Tab" + index, e.g. panel "tp" gives "tp_Tab0", "tp_Tab1",
            // whatever ID it had; changeTab rebuilds ids the same way.
            int idx = 0;
            foreach (TabItem item in Items)
            {
                    item.ID = this.ID + "_Tab" + idx.ToString();
                    item.Style.AddAttributesToRender(writer);
                    // The first tab starts selected. This matches the content loop, where only the
                    // first div is left visible.
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, (idx == 0)? SelectCss: HideCss);
                    writer.AddStyleAttribute("list-style-type", "none");
                    writer.AddStyleAttribute("float", "left");
                    writer.AddAttribute("id", item.ID);
                    // Example: panel "tp", second of three tabs, classes "on" and "off" gives
                    // changeTab('tp_Tab',1,3,'on','off');
                    writer.AddAttribute("onmouseover", "changeTab('" + this.ID + "_Tab'," + idx.ToString() + "," + Items.Count.ToString() + ",'" + SelectCss + "','" + HideCss + "');");
                    writer.RenderBeginTag(HtmlTextWriterTag.Li);

                    // The href is added only for a non-empty NavigateUrl, resolved against this
                    // control. Otherwise the anchor is written without one.
                    if (item.NavigateUrl != String.Empty)
                        writer.AddAttribute(HtmlTextWriterAttribute.Href, Util.ResolveUrl(item.NavigateUrl, this));
                    if (item.Target != String.Empty)                
                            writer.AddAttribute(HtmlTextWriterAttribute.Target, item.Target);                                            
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    item.RenderText(writer);
                    writer.RenderEndTag();
                    writer.RenderEndTag();
                    idx++;
            }
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.WriteLine("<!-- end:tab:menu -->");
            // content
            writer.WriteLine("<!-- start:tab:content -->");
            contentStyle.AddAttributesToRender(writer);
            writer.AddStyleAttribute("clear", "both");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // Only the first content div stays visible and the rest get display:none, mirroring
            // the classes given to the tabs above.
            bool IsFirst = true;
            // At design time the content divs are skipped, and only the empty wrapper div is
            // written.
            if (!DesignMode)
            {
                foreach (TabItem item in Items)
                {
                    // For example, tab "tp_Tab2" gets content id "tp_Tab2_content", the id
                    // changeTab builds as id+i+'_content'.
                    writer.AddAttribute("id", item.ID + "_content");   
                    if (IsFirst) IsFirst = false;
                    else writer.AddStyleAttribute("display", "none");
                        writer.AddStyleAttribute("clear", "both");
                        writer.RenderBeginTag(HtmlTextWriterTag.Div);
                        // When PageControlUrl is set, the user control is loaded again on each
                        // render from the resolved path. RenderPage then writes the item's
                        // content.
                        if (item.PageControlUrl != String.Empty)
                           item.PageControl = this.Page.LoadControl(Util.ResolveSinkUrl(item.PageControlUrl, this));
                       item.RenderPage(writer);                    
                    writer.RenderEndTag();
                }
            }
                writer.RenderEndTag();                
            writer.WriteLine("<!-- end:tab:content -->");              
        }

        /// <summary>
        /// Opens the outer div with the control's own attributes. RenderEndTag closes it, so the
        /// two must stay paired around RenderContents.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.WriteLine("<!-- start:tab -->");
            AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);            
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.RenderEndTag();
            writer.WriteLine("<!-- end:tab -->");
        }
        /// <summary>
        /// Expects the two-slot array from SaveViewState: slot 0 is base state and slot 1 is the
        /// Items state. A null state means nothing was saved, so nothing is restored.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] myState = (object[])savedState;

                base.LoadViewState(myState[0]);
                ((IStateManager)Items).LoadViewState(myState[1]);
            }
        }

        /// <summary>
        /// Returns null when both the base and Items states are null, so an unchanged panel adds
        /// nothing to the page's view state. Otherwise it returns both slots.
        /// </summary>
        protected override object SaveViewState()
        {
            object[] myState = new object[2];
            myState[0] = base.SaveViewState();
            myState[1] = ((IStateManager)Items).SaveViewState();
            
            foreach (object obj in myState)
            {
                if (obj != null)
                {
                    return myState;
                }
            }
            return null;
        }

        /// <summary>
        /// Items are tracked along with the control, so item changes made after this point reach
        /// SaveViewState.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            ((IStateManager)Items).TrackViewState();
        }

    }

    /// <summary>
    /// Message panel made of a collapsible title bar, a fixed-size scrolling body and a footer. The
    /// title bar's collapse button is tied to the body by id. The message comes from MessageString
    /// or, when that is empty, from the session under SessionID.
    /// </summary>
    [ToolboxData("<{0}:MessageBox runat=server></{0}:MessageBox>"),
    ToolboxBitmap(typeof(MessageBox), "Resource.MessageBox.bmp")]
    public class MessageBox : System.Web.UI.WebControls.WebControl
    {
        private Style _style;
        private Style _footer;
        private TitleBar _header;
        public MessageBox():base()
        {
            _style = new Style();
            _header = new TitleBar();
            _footer = new Style();
            // The header gets a collapse button by default. RenderBeginTag points it at the body
            // div.
            _header.ShowCollapseButton = true;
        }
        [
        DefaultValue(""),
        Category("Appearance"),
        PersistenceMode(PersistenceMode.Attribute)]
        public int ClientHeight
        {
            get
            {
                object v = ViewState["ClientHeight"];
                // Returns 230 when unset. The number goes into the inline style without a unit.
                return v == null ? 230 : (int)v;
            }
            set
            {
                ViewState["ClientHeight"] = value;
            }
        }
        [
        DefaultValue(""),
        Category("Appearance"),
        PersistenceMode(PersistenceMode.Attribute)]
        public int ClientWidth
        {
            get
            {
                object v = ViewState["ClientWidth"];
                // Returns 400 when unset. It is written the same way as ClientHeight.
                return v == null ? 400 : (int)v;
            }
            set
            {
                ViewState["ClientWidth"] = value;
            }
        }
        
        [
        DefaultValue(""),
        Category("Appearance"),
        PersistenceMode(PersistenceMode.Attribute)]
        public string MessageString
        {
            get
            {
                object v = ViewState["MessageString"];
                return v == null ? string.Empty : (string)v;
            }
            set
            {
                ViewState["MessageString"] = value;
            }
        }
        
        [
        DefaultValue("LastError"),
        Category("Data"),
        PersistenceMode(PersistenceMode.Attribute)]
        public string SessionID
        {
            get
            {
                object v = ViewState["SessionID"];
                // Session key read when MessageString is empty. It is "LastError" unless set.
                return v == null ? "LastError" : (string)v;
            }
            set
            {
                ViewState["SessionID"] = value;
            }
        }
        /// <summary>
        /// 头部样式
        /// </summary>
        [
        DefaultValue(""),
        Category("样式"),
        PersistenceMode(PersistenceMode.InnerProperty)]
        public TitleBar Header
        {
            get { return _header; }
        }

        [
        DefaultValue(""),
        Category("样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        MergableProperty(false)]
        public virtual Style BoxStyle
        {
            get
            {
                return _style;
            }
        }

        [
        DefaultValue(""),
        Category("样式"),
        PersistenceMode(PersistenceMode.InnerProperty),
        MergableProperty(false)]
        public virtual Style Footer
        {
            get
            {
                return _footer;
            }
        }
        /// <summary>
        /// Precedence is a non-empty MessageString first, then Session[SessionID] as a string, then
        /// empty. Any exception, such as Page.Session throwing when session state is unavailable,
        /// also gives an empty string.
        /// </summary>
        protected virtual string GetMessage()
        {
            try
            {
                if (MessageString != string.Empty)
                    return MessageString;
                if (this.Page != null && this.Page.Session[SessionID] != null)
                    return this.Page.Session[SessionID].ToString();
                return "";
            }
            catch {
                return ""; 
            }
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {            
            // Must run before Header.RenderControl so the collapse button targets the body div,
            // which RenderContents gives the same id (ID + "-MessageBox").
            Header.CollapseContentId = this.ID + "-MessageBox";
            AddAttributesToRender(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);            
            Header.RenderControl(writer);            
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            BoxStyle.AddAttributesToRender(writer); 
            // With the defaults, this writes "clear:both;overflow:auto;height:230;width:400;" as a
            // raw attribute beside BoxStyle's attributes.
            writer.AddAttribute("Style"," clear:both;overflow:"+ "auto;height:"+ClientHeight+ ";width:"+ClientWidth+ ";");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID + "-MessageBox");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Padding, "10");
            writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "left");
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "top");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // The message text is written as is inside the body div.
            writer.Write(GetMessage());
            writer.RenderEndTag();
        }
        /// <summary>
        /// Writes the footer div with a span whose click goes back one page in browser history. It
        /// then closes the outer div opened in RenderBeginTag.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            Footer.AddAttributesToRender(writer);
            writer.AddStyleAttribute("clear", "both");
            writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, "middle");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "3px");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.WriteLine("<span style = \"cursor: hand\"; onclick =\"javascript:window.history.go(-1)\">返回</span>");
            writer.RenderEndTag();
            // Closes the outer div from RenderBeginTag. The footer's own div was closed just
            // above.
            writer.RenderEndTag();
        }
    }

    /// <summary>
    /// Collection that takes part in view state. Every item it holds must implement IStateManager,
    /// and TrackViewState also casts each to Control. Tracking started on the collection spreads to
    /// the items it holds and to items inserted later.
    /// </summary>
    public class ChildCollection : CollectionBase, IStateManager
    {

        #region private filed

        /// <summary>
        /// Owning container, visible only to derived collections through ParentContainer.
        /// </summary>
        protected CustomContainer _Parent;

        // ViewState variables
        private bool _Tracking = false;
        private bool _Reloading = false;
        #endregion
        #region constructor
        public ChildCollection()
        {
            _Parent = null;
        }

        public ChildCollection(CustomContainer parent)
        {
            _Parent = parent;
        }
        #endregion

        #region public properties
        protected CustomContainer ParentContainer { get { return _Parent; } }
        #endregion

        /// <summary>
        /// Inserts an item and starts tracking its view state when the collection
        ///     is already tracking view state.
        /// </summary>
        /// <param name="value">The object inserted into the collection.</param>
        protected override void OnInsert(int index, object value)
        {
            // Inserts first, then starts tracking the new item if the collection is already
            // tracking. This covers items added by the collection editor at design time.
            base.OnInsert(index, value);
            if (((IStateManager)this).IsTrackingViewState)
            {   // this makes the ViewState track ViewState of our newly Added object created by Collection Editor at design time
                ((IStateManager)value).TrackViewState();
            }
        }


        /// <summary>
        ///     Used to set the proper parent of the item being added to the collection.
        /// </summary>
        /// <param name="item">The item being added to the collection.</param>
        protected virtual void SetItemProperties(object item)
        {
        }


        /// <summary>
        ///     Internal helper to set this collection as dirty to ensure that data is 
        ///     persisted even if change is made to the collection contents.
        /// </summary>
        internal virtual void SetViewStateDirty()
        {
            // Has no effect if tracking has already started.
            if (!((IStateManager)this).IsTrackingViewState)
                ((IStateManager)this).TrackViewState();
        }


        // IStateManager interface
        #region IStateManager Members
        /// <summary>
        /// 告知 ChildCollection 当前视图状态是否正在受跟踪
        /// </summary>
        bool IStateManager.IsTrackingViewState
        {
            get { return _Tracking; }
        }

        /// <summary>
        /// 因为项目正在进行节点更改,所以基类对此有引用
        /// </summary>
        internal bool Reloading
        {
            get { return _Reloading; }
        }

        /// <summary>
        /// 将保存至 SaveViewState 的当前状态还原到类实例中
        /// </summary>
        void IStateManager.LoadViewState(object state)
        {
            // State slot 0 lists item indexes and slot 1 holds their states in the same order.
            // Items must already be rebuilt in the same order as when saved, or state goes to the
            // wrong item or the index is out of range.
            if (state != null)
            {
                object[] myState = (object[])state;
                ArrayList saveIndex = (ArrayList)myState[0];
                ArrayList modified = (ArrayList)myState[1];
                for (int i = 0; i < saveIndex.Count; i++)
                {
                    ((IStateManager)this.List[(int)saveIndex[i]]).LoadViewState(modified[i]);
                }
            }
        }

        /// <summary>
        /// 保存 ChildCollection 对象自状态开始跟踪起的视图状态修改
        /// </summary>
        object IStateManager.SaveViewState()
        {
            // For example, with three items where only item 1 returns state, the result is [[1],
            // [s1]]. An empty list, or one where no item returns state, gives null.
            object myState = null;
            if (this.List.Count > 0)
            {
                ArrayList saveIndex = new ArrayList();
                ArrayList modified = new ArrayList();
                object itemState;
                for (int i = 0; i < this.List.Count; i++)
                {
                    itemState = ((IStateManager)this.List[i]).SaveViewState();
                    if (itemState != null)
                    {
                        saveIndex.Add(i);
                        modified.Add(itemState);
                    }
                }

                if (saveIndex.Count > 0)
                {
                    object[] state = new object[2];
                    state[0] = saveIndex;
                    state[1] = modified;
                    myState = state;
                }
            }

            if (myState != null)
                return myState;
            else
                return null;
        }

        /// <summary>
        /// 使 ChildCollection 对象跟踪视图状态更改
        /// </summary>
        void IStateManager.TrackViewState()
        {
            // Once set, the flag is not reset by any shown code. Each item present now is cast to
            // Control and told to track.
            _Tracking = true;

            foreach (Control item in this.List)
            {
                ((IStateManager)item).TrackViewState();
            }
        }

        #endregion
    }
}
