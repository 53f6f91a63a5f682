using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;

using System.Runtime.CompilerServices;
using PelraNex.Controls.Design;

namespace PelraNex.Controls
{
    /// <summary>
    /// Renders the bar as a div holding a table of items, followed by every submenu as a hidden,
    /// absolutely positioned div whose id is the owning item's ID plus "_items". The client script
    /// positions these divs by those ids.
    /// </summary>
    [Designer(typeof(MenubarDesigner))]
    [System.Drawing.ToolboxBitmap(typeof(Menubar), "Resource.Menubar.bmp")]
    public class Menubar : BasePostBackControl
    {
        private EventHandler _Click;
        public event EventHandler Click
        {
            // Synchronized locks on this instance for add and remove, so concurrent subscribers
            // cannot lose an update to the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _Click += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _Click -= value;
            }
        }

        /// <summary>
        /// The key is registered against the page type, so the script block is emitted once per
        /// page however many menubars it holds.
        /// </summary>
        String key = "menu_script";
        /// <summary>
        /// UnHover hides popup o only once the pointer is outside its bounds, with 2px of slack on
        /// the left and top edges. It returns true when it hides o or when o is null, which lets
        /// the chained onmouseout calls built in RenderMenu carry on up the tree. Hover places the
        /// popup below m when s is 0, and to the right of m otherwise. getTop and getLeft add up
        /// offsets along the offsetParent chain to get page coordinates.
        /// </summary>
        String script =
@"
<script language='javascript'>              
function UnHover(m,o,css){ 
  if ( o == null ) {
      if ( css != '') m.className = css; 
      return true;
  }
  if ( event.x-2 < getLeft(o) || event.x > getLeft(o) +o.offsetWidth || 
      event.y -2 < getTop(o) || event.y > getTop(o) +o.offsetHeight) {
       o.style.display = 'none';
       o.style.visibility='hidden';   
       if ( css != '') m.className = css; 
       return true;        
    }                       
    return false;   
}

function Hover(m,o,s,css){ 
    if ( css != '') m.className = css; 
    if ( o == null ) return;
    if ( s == 0 ){
        o.style.left = getLeft(m);
        o.style.top = getTop(m) + m.offsetHeight; 
    }else{
        o.style.left = getLeft(m) + m.offsetWidth; ;
        o.style.top = getTop(m); 
    } 
    o.style.display = 'block';  
    o.style.visibility='visible';             
}

function getTop(e){
    var offset=e.offsetTop;
    if(e.offsetParent!=null) offset+=getTop(e.offsetParent);
    return offset;
}

function getLeft(e){
    var offset=e.offsetLeft;
    if(e.offsetParent!=null) offset+=getLeft(e.offsetParent);
    return offset;
}
</script>";

        /// <summary>
        /// Holds items whose LoadPostData reported a change, so RaisePostDataChangedEvent can raise
        /// their events later.
        /// </summary>
        ArrayList _Changed;
        ArrayList _DataChanged;
        MenubarItemCollection _Items;

        System.Web.UI.WebControls.Style subMenuStyle;
        TableItemStyle menuItemStyle, subMenuItemStyle;

        public Menubar()
        {
            _Changed = new ArrayList();
            _DataChanged = new ArrayList();
            _Items = new MenubarItemCollection(this);

            subMenuStyle = new System.Web.UI.WebControls.Style();
            menuItemStyle = new TableItemStyle();
            subMenuItemStyle = new TableItemStyle();

            // Top-level items are centred and submenu items are left-aligned unless markup
            // overrides these styles.
            menuItemStyle.HorizontalAlign = HorizontalAlign.Center;

            subMenuItemStyle.HorizontalAlign = HorizontalAlign.Left;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.Page != null)
            {
                ClientScriptManager c = this.Page.ClientScript;
                Type ct = this.Page.GetType();

                if (!c.IsClientScriptBlockRegistered(ct, key))
                    c.RegisterClientScriptBlock(ct, key, script,false);
            }
        }



        /// <summary>
        /// The "as" cast yields null for an entry that is not a MenubarItem.
        /// </summary>
        public MenubarItem this[int index]
        {
            get
            {
                return this.Items[index] as MenubarItem;
            }
        }

        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle MenuItemStyle
        {
            get
            {
                return menuItemStyle;
            }
        }

        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle SubMenuItemStyle
        {
            get
            {
                return subMenuItemStyle;
            }
        }

        [Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty)]
        public System.Web.UI.WebControls.Style SubMenuStyle
        {
            get
            {
                return subMenuStyle;
            }
        } 


        [Category("Styles"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string SubMenuItemHoverClass
        {
            get
            {
                // The view-state key differs from the property name, so search by the key when
                // tracing saved state.
                Object o = this.ViewState["SubMenuHoverClass"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["SubMenuHoverClass"] = value;
            }
        }

        [Category("Styles"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string MenuItemHoverClass
        {
            get
            {
                Object o = this.ViewState["MenuHoverClass"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["MenuHoverClass"] = value;
            }
        }

        [Category("Styles"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string MenuItemSelectedClass
        {
            get
            {
                Object o = this.ViewState["MenuItemSelectedClass"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["MenuItemSelectedClass"] = value;
            }
        }

        [Category("Styles"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string SubMenuItemSelectedClass
        {
            get
            {
                Object o = this.ViewState["SubMenuItemSelectedClass"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["SubMenuItemSelectedClass"] = value;
            }
        }


        [Category("Data"), PersistenceMode(PersistenceMode.InnerProperty), MergableProperty(false), DefaultValue(null)]
        public virtual MenubarItemCollection Items
        {
            get { return _Items; }
        }



        /// <summary>
        /// Items live in Items, not Controls. The empty collection rejects child controls placed in
        /// the markup.
        /// </summary>
        protected override ControlCollection CreateControlCollection()
        {
            return new EmptyControlCollection(this);
        }


        [Category("Behavior"), DefaultValue(false), PersistenceMode(PersistenceMode.Attribute)]
        public bool AutoPostBack
        {
            get
            {
                Object o = this.ViewState["AutoPostBack"];
                return o != null && (bool)o;
            }

            set
            {
                this.ViewState["AutoPostBack"] = value;
            }

        }        

        [Category("Appearance"), DefaultValue(Orientation.Horizontal), PersistenceMode(PersistenceMode.Attribute)]
        public Orientation Orientation
        {
            get
            {
                Object o = this.ViewState["Orientation"];
                return o == null ? Orientation.Horizontal : (Orientation)o;
            }

            set
            {
                this.ViewState["Orientation"] = value;
            }

        }

        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string CommandArgument
        {
            get
            {
                Object o = this.ViewState["CommandArgument"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["CommandArgument"] = value;
            }

        }


        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor))]
        public string BackImageUrl
        {
            get
            {
                Object o = this.ViewState["BackImageUrl"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {               
                this.ViewState["BackImageUrl"] = value;
            }

        }

        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor))]
        public string RightImageUrl
        {
            get
            {
                Object o = this.ViewState["RightImageUrl"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["RightImageUrl"] = value;
            }

        }


        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor))]
        public string LeftImageUrl
        {
            get
            {
                Object o = this.ViewState["LeftImageUrl"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["LeftImageUrl"] = value;
            }
        }


        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor))]
        public string BackGroundImageUrl
        {
            get
            {
                Object o = this.ViewState["BackGroundImageUrl"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["BackGroundImageUrl"] = value;
            }

        }


        /// <summary>
        /// Written only when greater than 0, as a bare number: 5 renders as "padding:5".
        /// </summary>
        [Category("Appearance"), DefaultValue(0), PersistenceMode(PersistenceMode.Attribute)]
        public int Padding
        {
            get
            {
                Object o = this.ViewState["Padding"];

                return o == null ? 0 : (int)o;
            }

            set
            {
                this.ViewState["Padding"] = value;
            }

        }

        [Category("Appearance"), DefaultValue(0), PersistenceMode(PersistenceMode.Attribute)]
        public int Margin
        {
            get
            {
                Object o = this.ViewState["Margin"];

                return o == null ? 0 : (int)o;
            }

            set
            {
                this.ViewState["Margin"] = value;
            }

        }


       [Category("Appearance"), DefaultValue(HorizontalAlign.NotSet), PersistenceMode(PersistenceMode.Attribute)]
        public HorizontalAlign Align
        {
            get
            {
                Object o = this.ViewState["Align"];

                return o == null ? HorizontalAlign.NotSet : (HorizontalAlign)o;
            }
            set
            {
                this.ViewState["Align"] = value;
            }
        }

        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string Separator
        {
            get
            {
                Object o = this.ViewState["Separator"];

                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["Separator"] = value;
            }

        }
       

        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute), Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor))]
        public string SeparatorImageUrl
        {
            get
            {
                Object o = this.ViewState["SeparatorImageUrl"];
                return o == null ? string.Empty : (string)o;
            }

            set
            {
                this.ViewState["SeparatorImageUrl"] = value;
            }

        }


        /// <summary>
        /// The menubar's Click fires only when the item's own OnClick returns true. The sender
        /// passed on is the item, not the menubar.
        /// </summary>
        private void PostMenuClickEvent(MenubarItem item)
        {
            EventArgs args = new EventArgs();

            if (item.OnClick(args))
            {
                OnClick(item, args);
            }
        }


        /// <summary>
        /// The argument is an index into the top-level Items, so a postback can reach only root
        /// items. A null or empty argument is ignored. A non-numeric argument makes Convert.ToInt32
        /// throw a FormatException.
        /// </summary>
        protected override void RaisePostBackEvent(string eventArgument)
        {

            if (eventArgument != null && eventArgument != String.Empty)
            {

                MenubarItem item = Items[Convert.ToInt32(eventArgument)];

                if (item != null)
                {
                    PostMenuClickEvent(item);
                }
            }
        }

        protected virtual void OnClick(object sender, System.EventArgs e)
        {
            if (_Click != null)
            {
                _Click(sender, e);
            }
        }


        /// <summary>
        /// Every item that handles post data gets the same key. The result is true if the base or
        /// any item reported a change.
        /// </summary>
        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            bool result = base.LoadPostData(postDataKey, postCollection);

            foreach (Object o in Items)
            {
                if (o is IPostBackDataHandler)
                {
                    if (((IPostBackDataHandler)o).LoadPostData(postDataKey, postCollection))
                    {
                        _DataChanged.Add(o);
                    }
                }
            }

            return (result || (_DataChanged.Count > 0));
        }


        protected override void RaisePostDataChangedEvent()
        {
            _Changed.Clear();
            foreach (IPostBackDataHandler o in _DataChanged)
            {
                o.RaisePostDataChangedEvent();
            }
        }




        /// <summary>
        /// A null or empty url writes nothing. Border 0 keeps linked images free of a frame.
        /// </summary>
        protected virtual void RenderImage(HtmlTextWriter writer, string imageUrl)
        {
            if (imageUrl != null && imageUrl != String.Empty)
            {                
                String relativeUrl = Util.ResolveUrl(imageUrl, this);

                writer.AddAttribute(HtmlTextWriterAttribute.Src, relativeUrl);
                writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
        }

        /// <summary>
        /// Despite its name, "first" becomes true after the first item. A separator therefore goes
        /// before every item except the first, so 3 items get 2 separators. Separator text is
        /// written as given, before the separator image, and both may appear.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            bool first = false;            
            foreach (MenubarItem item in Items)
            {
                if (first && ((Separator != string.Empty) || (SeparatorImageUrl != string.Empty))
                    )
                {
                     // In vertical mode each separator needs its own row. In horizontal mode the
                     // cell joins the single row opened in RenderBeginTag.
                     if (this.Orientation == Orientation.Vertical)
                        writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    
                    
                    writer.AddAttribute(HtmlTextWriterAttribute.Valign, "middle");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.Write(Separator);
                    RenderImage(writer, SeparatorImageUrl);
                    writer.RenderEndTag();

                    if (this.Orientation == Orientation.Vertical)
                        writer.RenderEndTag();
                }

                first = true;

                item.Render(writer);
            }
        }

        /// <summary>
        /// Opens the div, then the table, then (horizontal only) one row starting with the left
        /// image cell. Items render their cells into this row. RenderEndTag must close these in
        /// reverse order.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Added before the div is opened, so the base attributes such as id and class land on
            // the div.
            AddAttributesToRender(writer);

            if (this.Margin > 0)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Margin,this.Margin.ToString());

            if (this.Padding > 0)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Padding, this.Padding.ToString());

            // The enum name is written as is, so HorizontalAlign.Center becomes
            // "text-align:Center".
            if (this.Align != HorizontalAlign.NotSet)
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, Align.ToString());            
            
            if (this.BackGroundImageUrl != string.Empty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundImage,Util.ResolveUrl(BackGroundImageUrl, this));

            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            
            // With Align set, the table is not stretched, so it sizes to its content and the div's
            // text-align can place it.
            if (this.Align == HorizontalAlign.NotSet)
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");

            writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");

            if (BackImageUrl != string.Empty)
            {
                String url = Util.ResolveUrl(BackImageUrl, this);
                writer.AddAttribute(HtmlTextWriterAttribute.Background, url);
            }

            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            if (this.Orientation == Orientation.Horizontal)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                if (LeftImageUrl != string.Empty)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Width, "1px");
                    writer.AddAttribute(HtmlTextWriterAttribute.Align, "left");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    RenderImage(writer, LeftImageUrl);
                    writer.RenderEndTag();
                }
            }
        }

        /// <summary>
        /// Closes the horizontal row after the right image cell, then the table, then the div.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {           
            if (this.Orientation == Orientation.Horizontal)
            {
                if (RightImageUrl != string.Empty)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Width, "1px");
                    writer.AddAttribute(HtmlTextWriterAttribute.Align, "left");                    
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    RenderImage(writer,RightImageUrl);
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }

            writer.RenderEndTag();
            writer.RenderEndTag();            

            // Submenus are written after the bar's div closes, so they sit outside it. The
            // designer shows only the bar.
            if (DesignMode==false)
                RenderItems(Items, writer);
        }

        /// <summary>
        /// Depth first: each item that has children yields one popup div, and recursion covers
        /// every deeper level. All popups end up as siblings at one level.
        /// </summary>
        protected virtual void RenderItems(MenubarItemCollection items, HtmlTextWriter writer)
        {
            foreach (MenubarItem item in items)
            {
                if (item.ChildItems.Count > 0)
                {
                    RenderMenu(item, writer);
                    RenderItems(item.ChildItems, writer);
                }
            }
        }

        protected virtual void RenderMenu(MenubarItem item, HtmlTextWriter writer)
        {
            SubMenuStyle.AddAttributesToRender(writer);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");           
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Visibility, "hidden");            

            // The id must match the name the client script looks up. Item IDs are also used as
            // bare script identifiers in the onmouseout chain, so they must be valid script names.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, item.ID + "_items");

            // Builds the onmouseout chain. For item B under root A, where B's child C has
            // children, the result is "if ( UnHover(C,C_items,'')) if ( UnHover(B,B_items,'…'))
            // UnHover(A,A_items,'…')". Each outer popup closes only after every inner check
            // reports the pointer has left, so moving into an open child popup keeps its parents
            // open.
            String script ="";
            foreach (MenubarItem subItem in item.ChildItems)
            {
                if (subItem.ChildItems.Count > 0)
                {
                    // Several children that have popups are joined with &&, so all must be left
                    // before the chain continues.
                    if (script.Length>0) script +="&&";
                    script += " UnHover(" + subItem.ID + "," + subItem.ID + "_items,'')";                    
                }
            }

            if (script.Length > 0) script = "if ( " + script + ")";
            MenubarItem p=item;            
            // Walks Parent up to the root. The cast requires every non-root item's Parent to be a
            // MenubarItem.
            while (!p.IsRootMenu)
            {
                // A non-root item's class is restored to the submenu selected class, or to the
                // submenu item CssClass when it is not selected.
                script +=" if ( UnHover(" + p.ID +"," + p.ID + "_items,'"+ (p.Selected? SubMenuItemSelectedClass : SubMenuItemStyle.CssClass) +"')) ";
                p = (MenubarItem)p.Parent;                
            }


            // The root uses the menu-level classes instead of the submenu ones.
            script += " UnHover(" + p.ID + "," + p.ID + "_items,'" + (p.Selected? MenuItemSelectedClass : MenuItemStyle.CssClass )+ "') ";
            writer.AddAttribute("onmouseout", script);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Height, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
            
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");

            writer.RenderBeginTag(HtmlTextWriterTag.Table);

           foreach (MenubarItem subItem in item.ChildItems)
            {
                subItem.Render(writer);
            }

            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        /// <summary>
        /// The state layout is [base, items] and must match the order used by SaveViewState.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] state = (object[])savedState;
                base.LoadViewState(state[0]);
                ((IStateManager)Items).LoadViewState(state[1]);
            }
        }

        protected override object SaveViewState()
        {
            object[] savedState = new object[2];
            savedState[0] = base.SaveViewState();
            savedState[1] = ((IStateManager)Items).SaveViewState();

            // Returns null when both parts are null, so nothing is stored for an untouched menu.
            foreach (object o in savedState)
            {
                if (o != null)
                {
                    return savedState;
                }
            }
            return null;
        }

        /// <summary>
        /// Items are tracked too, so changes made to them after tracking starts reach
        /// SaveViewState.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            ((IStateManager)Items).TrackViewState();
        }


    }// Class
}
