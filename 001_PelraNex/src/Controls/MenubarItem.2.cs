using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.Design;

using PelraNex.Controls.Design;

namespace PelraNex.Controls{
	/// <summary>
	/// Child items are parsed into the ChildItems property, so nested item tags in markup become
	/// this item's submenu.
	/// </summary>
	[ParseChildren(true, "ChildItems"),ToolboxItem(false)]
	public class MenubarItem : BaseItem {
		public event MenubarItemEventHandler Click;
		/// <summary>
		/// Returns the first handler's result only through the multicast delegate, which yields the
		/// last handler's value; with no handler the click counts as accepted.
		/// </summary>
		protected internal virtual bool OnClick(System.EventArgs e){
			if(Click != null) return Click(this,e);
			return true;
		}

		public MenubarItem(){
			_childItems = new MenubarItemCollection(this);
		}

		public override string ToString() {
			string str = GetType().Name;
			if(ID != string.Empty)
				str += " - " + ID;

			return str;
		}

		public override object Clone(){
			MenubarItem item = (MenubarItem)base.Clone();
	
			return item;
		}

		#region Public properties

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Menubar Menubar{
			get{
				// Cached on first use; if Parent is still null the null is not cached and the
				// lookup runs again next time.
				if(_bar==null) _bar = GetMenubar();
				return _bar;
			}
		}
		private Menubar GetMenubar(){
			if(Parent==null) return null;
			object item = Parent;
			// Exact type match, so a subclass of MenubarItem ends the walk and is then cast to
			// Menubar.
			while(item.GetType()==typeof(MenubarItem)){
				item = ((MenubarItem)item).Parent;
			}
			return (Menubar)item;
		}

		internal bool IsRootMenu {
			get{
				// Throws when Parent is null, so callers must set the parent first.
				return Parent.GetType()!=typeof(MenubarItem);
			}
		}
		 
		/// <summary>
		/// Generates an ID only when none was given, from the parent's ID and its current child
		/// count, e.g. parent "Bar1" with 2 items gives "Bar1_MenuItem2".
		/// </summary>
		internal void SetParent(object parent){
			_Parent = parent;
			// An explicit ID is kept as is, though the parent is still recorded.
			if(ID!=string.Empty) return;
			int num = 0;
			string _id = "";
			if(IsRootMenu){
				Menubar item = (Menubar)parent;
				num = item.Items.Count;
				_id = item.ID;
			}else{
				MenubarItem item = (MenubarItem)parent;
				num = item.ChildItems.Count;
				_id = item.ID;
			}
			// The count is taken before this item joins the collection, so it equals this item's
			// zero-based position if items are appended.
			ID = _id + "_MenuItem" + num.ToString();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public virtual object Parent{
			get{
				return _Parent;
			}
		}

		protected Orientation ParentOrientation{
			get{
				// A detached item is laid out as if in a horizontal bar.
				if(Parent==null) return Orientation.Horizontal;
				if(IsRootMenu) return Menubar.Orientation;
				// Submenus always stack vertically, whatever the bar's orientation.
				return Orientation.Vertical;
			}
		}

		public MenubarItem this[int index]{
			get{
				return ChildItems[index];
			}
		}

		[MergableProperty(false), Category("Data")]
		[PersistenceMode(PersistenceMode.InnerDefaultProperty)]
		[DefaultValue((string)null)]
		public virtual MenubarItemCollection ChildItems{
			get{
				return _childItems;
			}
		}

		[DefaultValue(""), Category("Behavior")]
		public virtual string AccessKey {
			get {
				object o = ViewState["AccessKey"];
				return (o==null) ? string.Empty : (string)o;
			}
			set {
				ViewState["AccessKey"] = value; 
			}
		}

		[PersistenceMode(PersistenceMode.Attribute),
		Category("Appearance"), DefaultValue("")]
		public string Text {
			get {
				object o = ViewState["Text"];
				return (o==null) ? string.Empty : (string)o;
			}
			set {
				ViewState["Text"] = value; 
			}
		}

		[DefaultValue(""), Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string NavigateUrl {
			get {
				object o = ViewState["NavigateUrl"];
				return (o==null) ? string.Empty : (string)o;
			}
			set {
				ViewState["NavigateUrl"] = value; 
			}
		}
  
		[DefaultValue(true), Category("Behavior")]
		public virtual bool Enabled {
			get {
				object o = ViewState["Enabled"];
				return (o==null) || (bool)o;
			}
			set {
				ViewState["Enabled"] = value; 
			}
		}
  
		[DefaultValue((short)0), Category("Behavior")]
		public virtual short TabIndex {
			get {
				object o = ViewState["TabIndex"];
				return (o==null) ? (short)0 : (short)o;
			}
			set {
				ViewState["TabIndex"] = value; 
			}
		}

		[Category("Appearance"), DefaultValue(FunctionLabel.None), PersistenceMode(PersistenceMode.Attribute)]
		public FunctionLabel FunctionLabel {
			get {
				object o = ViewState["FunctionLabel"];
				return (o==null) ? FunctionLabel.None : (FunctionLabel)o;
			}
			set {
				ViewState["FunctionLabel"] = value;
				// Replaces the label control at once, so it follows the latest value set.
				SetLabel();
			}
		}
  
		[DefaultValue(""), Category("Appearance")]
		public virtual string ToolTip {
			get {
				object o = ViewState["ToolTip"];
				return (o==null) ? string.Empty : (string)o;
			}
			set {
				ViewState["ToolTip"] = value; 
			}
		}
  

		[DefaultValue(""), Category("Appearance")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Editor(typeof(PelraNex.Controls.Design.ObjectUrlEditor), typeof(UITypeEditor))]
		public string ImageUrl {
			get {
				object o = ViewState["ImageUrl"];
				return (o==null) ? string.Empty : (string)o;
			}
			set {
				ViewState["ImageUrl"] = value; 
			}
		}
  
		[DefaultValue(""), Category("Behavior")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public string Target {
			get {
				object o = ViewState["Target"];
				return (o==null) ? string.Empty : (string)o;
			}
			set {
				ViewState["Target"] = value; 
			}
		}
  
		[DefaultValue(false), Category("Behavior")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public bool Selected {
			get {
				object o = ViewState["Selected"];
				return (o==null) ? false : (bool)o;
			}
			set {
				ViewState["Selected"] = value; 
			}
		}

		#endregion

		#region Rendering methods

		protected override void AddAttributesToRender(HtmlTextWriter writer){
			if(ToolTip != string.Empty)
				writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
			// "hand" is a nonstandard cursor value that only some browsers honour.
			writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor,"hand");
			base.AddAttributesToRender (writer);
		}

		protected internal override void Render(HtmlTextWriter writer){
			// Vertical parents wrap each item in its own table row; horizontal ones place cells
			// side by side in one row.
			if(ParentOrientation == Orientation.Vertical){
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			}

			bool IsRootMenu = this.IsRootMenu;
			bool hasChildren = (this.ChildItems.Count > 0);
			// These read Menubar before its null check below, so a detached item fails here.
			string className = Selected ? this.Menubar.MenuItemSelectedClass : this.Menubar.MenuItemStyle.CssClass;
			string subClassName = Selected ? this.Menubar.SubMenuItemSelectedClass : this.Menubar.SubMenuItemStyle.CssClass;

			AddAttributesToRender(writer);
			if(this.Menubar != null){
				if(IsRootMenu){
					if(Selected && this.Menubar.MenuItemSelectedClass != string.Empty)
						writer.AddAttribute(HtmlTextWriterAttribute.Class, this.Menubar.MenuItemSelectedClass);
					this.Menubar.MenuItemStyle.AddAttributesToRender(writer);	
				}else{
					if(Selected && this.Menubar.SubMenuItemSelectedClass != string.Empty)
						writer.AddAttribute(HtmlTextWriterAttribute.Class, this.Menubar.SubMenuItemSelectedClass);
					this.Menubar.SubMenuItemStyle.AddAttributesToRender(writer);
				}			
			}

			// Built for leaf items: hides every ancestor submenu up to the root, but for the
			// topmost one only sets display and not visibility.
			string expendStatement = "";
			if(!IsRootMenu){
				MenubarItem parentItem = (MenubarItem)Parent;
				while(!parentItem.IsRootMenu){
					expendStatement += parentItem.ID + "_items.style.display='none';" + parentItem.ID + "_items.style.visibility='hidden';";
					parentItem = (MenubarItem)parentItem.Parent;
				}
				expendStatement += parentItem.ID + "_items.style.display='none';";
			}

			// Tells the client Hover script which way to open the submenu: 0 below a horizontal
			// bar, 1 beside a vertical list.
			string direct = (this.ParentOrientation==Orientation.Horizontal) ? "0" : "1";
			writer.AddAttribute("onmouseover","Hover(this," + ((hasChildren) ? ID + "_items" : "null") + "," + direct + ",'" + ((IsRootMenu) ? this.Menubar.MenuItemHoverClass : this.Menubar.SubMenuItemHoverClass) + "')");
			// On mouse out the cell is restored to the selected or normal class chosen above.
			writer.AddAttribute("onmouseout","UnHover(this," + ((hasChildren) ? ID + "_items" : "null") + ",'" + ((IsRootMenu) ? className : subClassName) + "')");
			// Only leaf items close the open menus on click; items with children keep them open.
			if(ChildItems.Count==0) writer.AddAttribute(HtmlTextWriterAttribute.Onclick,expendStatement);
			
			 
			writer.RenderBeginTag(HtmlTextWriterTag.Td); 

			if(Enabled && NavigateUrl != string.Empty){
				string url = NavigateUrl;
				System.Text.RegularExpressions.Regex regEx = 
					new System.Text.RegularExpressions.Regex(@"\[.\]");
				try{
					if( regEx.Match(url).Success){
						url = PelraNex.Configuration.Urls.Instance().FormatUrl(url);
					}
					url = Util.ResolveUrl(url,this.Menubar);
				}catch{
					url = NavigateUrl;
				}
				writer.AddAttribute(HtmlTextWriterAttribute.Href,url);
			
				if(Target != string.Empty)
					writer.AddAttribute(HtmlTextWriterAttribute.Target, Target);
				writer.RenderBeginTag(HtmlTextWriterTag.A);

				if(ImageUrl != string.Empty)
					RenderImage(writer,ImageUrl);

				writer.Write(Text);

				writer.RenderEndTag();  
			}else{
				// Disabled items or items without a URL show plain text, and their image is not
				// rendered.
				writer.Write(Text);
			}
			if(_Label != null){
				_Label.RenderControl(writer);
			}
			writer.RenderEndTag();  

			if(ParentOrientation == Orientation.Vertical){
				writer.RenderEndTag();
			}
		}

		protected virtual void RenderImage(HtmlTextWriter writer, string imageUrl){
			string url = PelraNex.Util.ResolveUrl(imageUrl,this.Menubar);
			writer.AddAttribute(HtmlTextWriterAttribute.Src, url);
			writer.AddStyleAttribute(HtmlTextWriterStyle.MarginRight,"6");
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();  
		}

		#endregion

		#region private methods
		private void SetLabel(){
			switch(this.FunctionLabel)
			{
				case FunctionLabel.Date:
					_Label = new DateLabel();
					break;
				case FunctionLabel.Favorite:
					_Label = new FavoriteLabel();
					break;
				case FunctionLabel.Homepage:
					_Label = new HomepageLabel();
					break;
				case FunctionLabel.Back:
					_Label = new BackLabel();
					break;
				case FunctionLabel.Clock:
					_Label = new TimeLabel();
					break;
				case FunctionLabel.None:
				default:
					_Label = null;
					break;
			}
		}
		#endregion

		#region ViewState methods

		/// <summary>
		/// Slot 0 holds this item's own state and slot 1 the child collection's, matching
		/// SaveViewState.
		/// </summary>
		protected override void LoadViewState(object savedState) {
			if (savedState != null) {
				object[] myState = (object[])savedState;
 
				base.LoadViewState(myState[0]);
				((IStateManager)ChildItems).LoadViewState(myState[1]);
			}
		}
  
		protected override object SaveViewState() {
			object[] myState = new object[2];

			myState[0] = base.SaveViewState();
			myState[1] = ((IStateManager)ChildItems).SaveViewState();
  
			// check for non-empty trackers and then return state
			foreach (object entry in myState)
				if (entry != null)
					return myState;
			// Null when neither part changed, so nothing is stored for this item.
			return null;
		}
  
		protected override void TrackViewState() {
			// Children start tracking together with the item, so later changes to them are saved.
			base.TrackViewState();
			((IStateManager)ChildItems).TrackViewState();
		}

		#endregion

		#region Fileds
		object _Parent;
		BaseLabel _Label;
		MenubarItemCollection _childItems;
		Menubar _bar;
		#endregion
	}
}
