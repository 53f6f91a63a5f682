/*
 * Renders a menu bar as a div that wraps a borderless table of items. Outside the designer, it
 * then adds one hidden, absolutely positioned div panel for every item that has child items, at
 * every nesting depth. OnLoad registers a single JavaScript block per page type. Its Hover
 * function places and shows a panel, and its UnHover function hides one. RenderMenu wires each
 * panel's onmouseout to a chain of UnHover calls that closes open descendant panels before the
 * panel itself and its ancestors. RenderBeginTag, RenderContents and RenderEndTag run in that
 * order, and the last one closes the tags the first one opened.
 */
namespace PelraNex.Controls {
    using System;
    using System.Security.Permissions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.ComponentModel;
    using System.ComponentModel.Design;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Design;


    [Designer(typeof(PelraNex.Controls.Design.MenubarDesigner))]
	[ToolboxBitmap(typeof(Menubar), "Resource.Menubar.bmp")]
	public partial class Menubar : BasePostBackControl {

		/// <summary>
		/// Items are held here instead of in Controls, because CreateControlCollection gives this
		/// control an empty control collection.
		/// </summary>
		private MenubarItemCollection _Items;

		private ArrayList _Changed = new ArrayList();

		private ArrayList _DataChanged = new ArrayList();

        /// <summary>
        /// The constructor creates these style objects, and the Styles properties expose them
        /// read-only. SubMenuStyle's attributes go on every panel div. The CssClass values of the
        /// two item styles are handed to UnHover to restore an item's look when its panel closes.
        /// </summary>
        private Style subMenuStyle;

        private TableItemStyle menuItemStyle;

        private TableItemStyle subMenuItemStyle;

        /// <summary>
        /// Together with the page type, this key means the block is registered once per page,
        /// however many menu bars the page holds.
        /// </summary>
        string key = "menu_script";

        /// <summary>
        /// UnHover(m,o,css) returns true when o is null, after setting m's class if css is not
        /// empty. Otherwise it converts event.clientX/Y to page coordinates by adding the scroll
        /// offset. If the pointer lies outside o's box, it hides o, restores m's class and returns
        /// true; the left and top edges get a 2-pixel allowance. If the pointer is inside, it
        /// returns false and leaves o open. Hover(m,o,s,css) sets m's class, then shows o below m
        /// when s is 0 and to m's right otherwise. getTop and getLeft add up offsets along the
        /// offsetParent chain.
        /// </summary>
        string script = @"
<script language='javascript'>  
<!--            
function UnHover(m,o,css){ 
  if ( o == null ) {
      if ( css != '') m.className = css; 
      return true;
  }
  var ty,tx;
  if(document.documentElement)   {
     ty = document.documentElement.scrollTop;   
     tx = document.documentElement.scrollLeft; 
  }else{   
     ty = document.body.scrollTop;
     tx = document.body.scrollLeft;
  }

  var _x = event.clientX + tx;
  var _y = event.clientY + ty;
  if ( _x-2 < getLeft(o) || _x > getLeft(o) +o.offsetWidth || 
       _y -2 < getTop(o) || _y > getTop(o) +o.offsetHeight) {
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
//-->
</script>";		
        /// <summary>
        /// By default, top-level items are centred and submenu items are left-aligned. Both can be
        /// changed through MenuItemStyle and SubMenuItemStyle.
        /// </summary>
        public Menubar() {
		    _Items = new MenubarItemCollection(this);
            subMenuStyle = new Style();
            menuItemStyle = new TableItemStyle();
            subMenuItemStyle = new TableItemStyle();

            menuItemStyle.HorizontalAlign = HorizontalAlign.Center;
            subMenuItemStyle.HorizontalAlign = HorizontalAlign.Left;
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without a Page, nothing is registered, and the rendered handlers have no functions
            // to call.
            if (this.Page != null ) {
                ClientScriptManager cs = this.Page.ClientScript; 
                Type cstype = this.Page.GetType();  
                if (!cs.IsClientScriptBlockRegistered(cstype, key)) {  
                     // The false argument stops ASP.NET from adding script tags, because the
                     // string already carries its own.
                     cs.RegisterClientScriptBlock(cstype, key, script, false);  
                }   
            }
        }

		/// <summary>
		/// Shortcut for Items[index]; an out-of-range index is handled however Items handles it.
		/// </summary>
		public MenubarItem this[int index] {
			get {
				return Items[index];
			}
		}

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Styles")]
        public TableItemStyle MenuItemStyle {
            get { return menuItemStyle; }
        }

        [Category("Styles")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle SubMenuItemStyle {
            get { return subMenuItemStyle; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Styles")]
        public Style SubMenuStyle {
            get { return subMenuStyle; }
        }			

        /// <summary>
        /// The value is stored under the key SubMenuHoverClass, not under the property name. Keep
        /// that key if the property is renamed so that saved state still loads.
        /// </summary>
        [Category("Styles")]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string SubMenuItemHoverClass {
            get {
                object o = ViewState["SubMenuHoverClass"];
                if (o != null) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["SubMenuHoverClass"] = value;
            }
        }

        /// <summary>
        /// The value is stored under the key MenuHoverClass, which differs from the property name.
        /// </summary>
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Category("Styles")]
        public string MenuItemHoverClass {
            get {
                object o = ViewState["MenuHoverClass"];
                if (o != null) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["MenuHoverClass"] = value;
            }
        }			

        /// <summary>
        /// RenderMenu passes this class to UnHover for the top item of a panel's chain when that
        /// item is Selected. An unselected top item gets MenuItemStyle.CssClass instead.
        /// </summary>
        [Category("Styles")]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string MenuItemSelectedClass {
            get {
                object o = ViewState["MenuItemSelectedClass"];
                if (o != null) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["MenuItemSelectedClass"] = value;
            }
        }			

        /// <summary>
        /// RenderMenu passes this class to UnHover for a Selected item below the top of the chain.
        /// An unselected one gets SubMenuItemStyle.CssClass.
        /// </summary>
        [Category("Styles")]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string SubMenuItemSelectedClass {
            get {
                object o = ViewState["SubMenuItemSelectedClass"];
                if (o != null) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["SubMenuItemSelectedClass"] = value;
            }
        }			

        /// <summary>
        /// The reference never changes: the constructor creates the collection once, with this
        /// control as its owner. Its contents are saved and restored by this control's view-state
        /// overrides.
        /// </summary>
        [MergableProperty(false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Data")]
        public virtual MenubarItemCollection Items {
            get {
                return _Items;
            }
        }

		protected override ControlCollection CreateControlCollection() {
			// An EmptyControlCollection throws when a child control is added, so menu entries must
			// go through Items.
			return new EmptyControlCollection(this);
		}
        
        [Category("Behavior")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [DefaultValue(false)]
        public bool AutoPostBack {
            get {
                object o = ViewState["AutoPostBack"];
                return o != null && (bool)o;
            }
            set {
                ViewState["AutoPostBack"] = value;
            }
        }
		
        /// <summary>
        /// Horizontal puts every item and separator into the one row that RenderBeginTag opens.
        /// Vertical opens no shared row, so RenderContents wraps each separator cell in its own
        /// row.
        /// </summary>
        [Category("Appearance")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [DefaultValue(Orientation.Horizontal)]
        public Orientation Orientation {
            get {
                object o = ViewState["Orientation"];
                if ( o != null ) {
                    return (Orientation)o;
                }
                return Orientation.Horizontal;
            }
            set {
                ViewState["Orientation"] = value;
            }
        }

        [DefaultValue("")]
        [Category("Appearance")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string CommandArgument
        {
            get
            {
                object o = ViewState["CommandArgument"];
                if ( o != null ) {
                    return (string)o;
                }
                return string.Empty;
            }
            set
            {
                ViewState["CommandArgument"] = value;
            }
        }

        /// <summary>
        /// Becomes the table's background attribute. BackGroundImageUrl becomes a CSS
        /// background-image on the outer div instead.
        /// </summary>
        [Editor(typeof(UrlEditor) , typeof(UITypeEditor))]
        [Category("Appearance")]
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public string BackImageUrl {
            get {
                object o = ViewState["BackImageUrl"];
                if ( o != null ) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["BackImageUrl"] = value;
            }
        }

        /// <summary>
        /// Drawn in a 1px-wide cell after the items, in Horizontal layout only.
        /// </summary>
        [DefaultValue("")]
        [Editor(typeof(UrlEditor) , typeof(UITypeEditor))]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Category("Appearance")]
        public string RightImageUrl {
            get {
                object o = ViewState["RightImageUrl"];
                if ( o != null ) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["RightImageUrl"] = value;
            }
        }

        /// <summary>
        /// Drawn in a 1px-wide cell before the items, in Horizontal layout only.
        /// </summary>
        [Category("Appearance")]
        [Editor(typeof(UrlEditor) , typeof(UITypeEditor))]
        [PersistenceMode(PersistenceMode.Attribute)]
        [DefaultValue("")]
        public string LeftImageUrl {
            get {
                object o = ViewState["LeftImageUrl"];
                if ( o != null ) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["LeftImageUrl"] = value;
            }
        }

        [Category("Appearance")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [DefaultValue("")]
        [Editor(typeof(UrlEditor) , typeof(UITypeEditor))]
        public string BackGroundImageUrl {
            get {
                object o = ViewState["BackGroundImageUrl"];
                if ( o != null ) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["BackGroundImageUrl"] = value;
            }
        }

        /// <summary>
        /// Written on the outer div as a CSS pixel value only when greater than 0; for example, 4
        /// gives padding:4px. Zero or a negative value writes nothing.
        /// </summary>
        [DefaultValue(0)]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Category("Appearance")]
        public int Padding {
            get {
                object o = ViewState["Padding"];
                if ( o != null ) {
                    return (int)o;
                }
                return 0;
            }
            set {
                ViewState["Padding"] = value;
            }
        }
        
        /// <summary>
        /// Written on the outer div as a pixel margin only when greater than 0.
        /// </summary>
        [DefaultValue(0)]
        [Category("Appearance")]
        [PersistenceMode(PersistenceMode.Attribute)]
        public int Margin {
            get {
                object o = ViewState["Margin"];
                if ( o != null ) {
                    return (int)o;
                }
                return 0;
            }
            set {
                ViewState["Margin"] = value;	
            }
        }

        /// <summary>
        /// When set, the value becomes the outer div's text-align, and the table loses its 100%
        /// width. NotSet leaves the table full width.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(HorizontalAlign.NotSet)]
        [PersistenceMode(PersistenceMode.Attribute)]
        public HorizontalAlign Align {
            get {
                object o = ViewState["Align"];
                if ( o != null )
                    return (HorizontalAlign)o;
                return HorizontalAlign.NotSet;
            }
            set {
                ViewState["Align"] = value;
            }
        }

        /// <summary>
        /// The text goes into a separator cell between items, and SeparatorImageUrl, if set, is
        /// drawn after the text in the same cell.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string Separator {
            get {
                object o = ViewState["Separator"];
                if ( o != null ) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["Separator"] = value;
            }
        }

        [Editor(typeof(UrlEditor) , typeof(UITypeEditor))]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string SeparatorImageUrl {
            get {
                object o = ViewState["SeparatorImageUrl"];
                if ( o != null ) {
                    return (string)o;
                }
                return string.Empty;
            }
            set {
                ViewState["SeparatorImageUrl"] = value;
            }
        }

        /// <summary>
        /// Writes nothing for a null or empty URL, so callers can pass properties that are not set.
        /// Otherwise it writes a borderless img whose source goes through Utils.ResolveUrl.
        /// </summary>
        protected virtual void RenderImage(HtmlTextWriter writer,string imageUrl) {
            if (imageUrl == null || imageUrl == string.Empty) return;
            writer.AddAttribute(HtmlTextWriterAttribute.Src , Utils.ResolveUrl(imageUrl));
            writer.AddAttribute(HtmlTextWriterAttribute.Border , "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Writes the items in order, with a separator cell before every item except the first. The
        /// separator is written only when Separator or SeparatorImageUrl is set, so 3 items give 2
        /// separator cells.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Stays false until the first item is written, so no separator comes before that item.
            bool has = false;
            foreach(MenubarItem item in Items) {
                if ( has ) {
                    if ( Separator != string.Empty || SeparatorImageUrl != string.Empty ) {
                        if ( Orientation == Orientation.Vertical ) {
                                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                            }
                            // AddAttribute queues attributes for the next tag opened, so each call
                            // must come right before the RenderBeginTag it belongs to.
                            writer.AddAttribute(HtmlTextWriterAttribute.Valign , "middle");
                            writer.RenderBeginTag(HtmlTextWriterTag.Td);
                            writer.Write(Separator);
                            RenderImage(writer , SeparatorImageUrl);
                            writer.RenderEndTag();
                            if ( Orientation == Orientation.Vertical ) {
                            writer.RenderEndTag();
                        }
                    }
                }
                has = true;
                item.Render(writer);                
            }
        }

        /// <summary>
        /// Opens the outer div with the control's own attributes plus margin, padding, alignment
        /// and background image. Inside it, opens a table with no border, spacing or padding. In
        /// Horizontal layout it also opens the shared row and an optional left image cell.
        /// RenderEndTag must close exactly these tags.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // This must run before the div's RenderBeginTag, so the base attributes land on the
            // div and not on the table.
            AddAttributesToRender(writer);
            if ( Margin > 0 ) {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Margin , Margin.ToString() + "px");
            }
            if ( Padding > 0 ) {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Padding , Padding.ToString() + "px");
            }
            if ( Align != HorizontalAlign.NotSet ) {
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign , Align.ToString());
            }
            if ( BackGroundImageUrl != string.Empty )  {                
                 writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundImage , Utils.ResolveUrl(BackGroundImageUrl));
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            if ( Align == HorizontalAlign.NotSet )
                writer.AddAttribute(HtmlTextWriterAttribute.Width , "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Height , "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Border , "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing , "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            if ( BackImageUrl != string.Empty ) {
                writer.AddAttribute(HtmlTextWriterAttribute.Background , Utils.ResolveUrl(BackImageUrl));
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
			if ( Orientation == Orientation.Horizontal ) {
                // This row holds all items in Horizontal layout and is closed in RenderEndTag.
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                if ( LeftImageUrl != string.Empty ) {
                    writer.AddAttribute(HtmlTextWriterAttribute.Width , "1px");
                    writer.AddAttribute(HtmlTextWriterAttribute.Align , "left");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    RenderImage(writer , LeftImageUrl);
                    writer.RenderEndTag();
                }
            }
        }

        /// <summary>
        /// Closes the tags in reverse order: the right image cell and shared row in Horizontal
        /// layout only, then the table, then the div. The submenu panels are written after the div,
        /// outside the bar, and they are skipped in the designer so it shows only the bar.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            if ( Orientation == Orientation.Horizontal ) {
                if ( RightImageUrl != string.Empty ) {
                    writer.AddAttribute(HtmlTextWriterAttribute.Width , "1px");
                    writer.AddAttribute(HtmlTextWriterAttribute.Align , "left");
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    RenderImage(writer , RightImageUrl);
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
			}
            writer.RenderEndTag();
            writer.RenderEndTag();
            if ( !DesignMode )
                RenderItems(Items,writer);
        }

        /// <summary>
        /// Walks the items depth-first. For each item with children, it writes that item's panel
        /// and then recurses into the children, so every nested level gets its own panel; leaf
        /// items produce nothing. For example, A with child B, and B with child C, gives the panels
        /// A_items and then B_items.
        /// </summary>
        protected virtual  void RenderItems(MenubarItemCollection items , HtmlTextWriter writer) {
            foreach(MenubarItem item in items) {
                if ( item.ChildItems.Count > 0 ) {
                    RenderMenu(item,writer);
                    RenderItems(item.ChildItems,writer);
                }
            }
        }

        /// <summary>
        /// Writes one hidden panel: a div with the id item.ID plus _items, which is the name the
        /// onmouseout chains pass to UnHover. The div is absolute, at z-index 999, and starts with
        /// display none and visibility hidden until Hover places and shows it. Inside is a table
        /// that renders the item's children.
        /// </summary>
        protected virtual void RenderMenu(MenubarItem item,HtmlTextWriter writer) {
            SubMenuStyle.AddAttributesToRender(writer);
			writer.AddStyleAttribute (HtmlTextWriterStyle.ZIndex, "999");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position , "absolute");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display , "none");            
            writer.AddStyleAttribute(HtmlTextWriterStyle.Visibility , "hidden");                     
            writer.AddAttribute(HtmlTextWriterAttribute.Id , item.ID + "_items");

            // Child items that own panels are joined with &&, so the chain goes on only if UnHover
            // closes every one of those child panels.
            string __script = "";
            foreach(MenubarItem it in item.ChildItems) {
                if ( it.ChildItems.Count > 0  ) {
                    if ( __script.Length > 0 )
                        __script += "&&";
                    __script += " UnHover(" + it.ID + "," + it.ID + "_items,'')";
                } 
            }
            if ( __script.Length > 0 ) {
                __script = "if ( " + __script + ")";
            }
            // Walks from this item up through its parents while IsRootMenu is false, adding an if
            // for each one. An ancestor's panel is therefore tested only after the panel below it
            // has closed. Each item ID is written unquoted, as a script reference to the element.
            MenubarItem testItem = item;
            while ( !testItem.IsRootMenu ) {
                __script += " if ( UnHover(" + testItem.ID + "," + testItem.ID + "_items,'" + (testItem.Selected ? SubMenuItemSelectedClass : SubMenuItemStyle.CssClass) + "')) ";
                testItem = (MenubarItem)testItem.Parent;
            }

            // The top item ends the chain. For example, item B under top item A, where B has a
            // child C with its own children, gives: if ( UnHover(C,C_items,'')) if (
            // UnHover(B,B_items,B's class)) UnHover(A,A_items,A's class).
            __script += " UnHover(" + testItem.ID + "," + testItem.ID + "_items,'" + (testItem.Selected ? MenuItemSelectedClass : MenuItemStyle.CssClass) + "') ";
            writer.AddAttribute("onmouseout" , __script);            
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddAttribute(HtmlTextWriterAttribute.Width , "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Height , "100%"); 
            writer.AddAttribute(HtmlTextWriterAttribute.Border , "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing , "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            foreach(MenubarItem childItem in item.ChildItems) {
                childItem.Render(writer);
            }
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

		/// <summary>
		/// Expects the two-element array that SaveViewState builds, with index 0 for the base state
		/// and index 1 for Items. A null state leaves everything as it is.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			if (savedState != null) {
				Object[] state = ((Object[])(savedState));
				base.LoadViewState(state[0]);
				((IStateManager)(Items)).LoadViewState(state[1]);
			}
		}

		/// <summary>
		/// Returns null when both parts are null, so nothing is stored. Otherwise it returns the
		/// array, whose order LoadViewState relies on.
		/// </summary>
		protected override object SaveViewState()
		{
			object[] allStates = new object[2];
			allStates[0] = base.SaveViewState();
		    allStates[1] = ((IStateManager)(Items)).SaveViewState();
		    
			foreach (object current in allStates) {
			    if ((current != null)) {
			        return allStates;
			    }
			}
			return null;
		}

		/// <summary>
		/// Also starts tracking on Items, so that item changes made after this point reach
		/// SaveViewState.
		/// </summary>
		protected override void TrackViewState()
		{
			base.TrackViewState();
			((IStateManager)(Items)).TrackViewState();
		}

    }
}
