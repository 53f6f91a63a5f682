/*
 * Base class for data-bound list controls. The DataSource setter turns tables, data sets and lists
 * into one IList. RenderContents then walks a slice of that list and hands each item's values, as
 * an object array from GetSrcItem, to RenderItem, which subclasses override together with the
 * begin and end tags. When AllowPaging is set, the Pagination control renders after the list. With
 * AutoPaging, the slice is chosen from PageIndex. Settings live in ViewState, and the explicit
 * IStateManager members forward to the control's own view-state methods.
 */
namespace PelraNex.Controls {
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;  
	
	public abstract class ListView : WebControl, IStateManager {
		#region Events
		/// <summary>
		/// Holds the combined handler chain; the ListBinding add and remove accessors edit it
		/// directly.
		/// </summary>
		ListBindingHander _event = null;
		/// <summary>
		/// Returns the handler chain's result, which for a multicast delegate is the last handler's
		/// return value, or false when no handler is attached.
		/// </summary>
		protected virtual bool OnListBinding(object sender, ListBindingEventArgs e) {
			if(_event != null) {
				return _event(sender, e);
			}
			return false;
		}
		public event ListBindingHander ListBinding{
			add{
				_event += value;
			}
			remove{
				_event-= value;
			}
		}
		#endregion

		protected IList _DataSource;
		/// <summary>
		/// Set only through SetParentColumn; this class reads it only in ParentContainer.
		/// </summary>
		protected CustomContainer _Parent;
		private Style _PagingStyle;
		private Style _ItemStyle;
		protected Pagination _Pagination;
		public ListView() {
			_PagingStyle = new Style();
			// Created as a TableItemStyle, though it is exposed through the ItemStyle property as
			// a plain Style.
			_ItemStyle = new TableItemStyle();
			_Pagination = new Pagination();
		}

		#region Public Properties
		/// <summary>
		/// Returns containing container.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CustomContainer ParentContainer {
			get{return _Parent;}
		}
		public void SetParentColumn(CustomContainer parent) {
			_Parent = parent;
		}

		#endregion

		protected override void OnPreRender(EventArgs e) {
			if(ID == null) {
				ID = UniqueID;
			}

			base.OnPreRender(e);
		}
		/// <summary>
		/// An item whose exact type is DataRowView yields its row's ItemArray. Any other item is
		/// cast to IDataSourceItem, and if that cast fails the result is an empty array.
		/// </summary>
		protected object[] GetSrcItem(object item) {
			if(item.GetType() == typeof(DataRowView))
				return ((DataRowView)item).Row.ItemArray;
			else {
				try{
					return ((IDataSourceItem)item).ItemArray;
				}catch{
					return new object[0];
				}
			}
		}
		#region Render Methods
		public override void RenderBeginTag(HtmlTextWriter writer){
			
			// The marquee wraps the whole list when IsScroll is set, and Direction is written as
			// its enum name. No tag of the control itself is written here.
			if(IsScroll) {
				writer.Write("<marquee onmouseover=stop(); onmouseout=start(); scrollamount=1  direction="+Direction+" scrollheight = 60 scrolldelay = 200>");
			}
		}
		public override void RenderEndTag(HtmlTextWriter writer) {
			if(IsScroll) writer.Write("</marquee>");
			// Paging is written after the closing marquee, so it does not scroll with the items.
			if(AllowPaging) RenderPaging(writer);
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			int count = 0;
			// Without auto paging, this renders from index 0 up to PageSize items, or all items if
			// there are fewer. With AllowPaging and AutoPaging, it renders page PageIndex, counted
			// from 1. For example, with PageSize 20, PageIndex 3 and 45 items, count becomes 40
			// and end becomes 45, so 5 items render.
			int end = Pagination.PageSize > _DataSource.Count ? _DataSource.Count : Pagination.PageSize;
			if(AllowPaging && AutoPaging) {
				// Keeps the pager's total in step with the bound list before the page slice is
				// computed.
				Pagination.TotalData = _DataSource.Count;
				count = (PageIndex-1)* Pagination.PageSize;
				end = count+Pagination.PageSize > _DataSource.Count ? _DataSource.Count : count + Pagination.PageSize;
			}
			while(count < end) {
					RenderItem(writer,GetSrcItem(_DataSource[count]));
					count++;
			}
		}
		protected override void Render(HtmlTextWriter writer) {
			// Without a data source, this writes a placeholder text carrying the ID instead of the
			// tags and items. RenderContents depends on that, since it reads _DataSource.Count.
			if(_DataSource == null)
				writer.Write("List\""+ID+"\"");
			else
				base.Render (writer);
		}
		/// <summary>
		/// The base item only writes Separator, including after the last item. Subclasses call it
		/// after their own markup.
		/// </summary>
		protected virtual void RenderItem(HtmlTextWriter writer,object[] src) {
			if(Separator != String.Empty) {
				writer.Write(Separator);
			}
		}
		protected virtual void RenderPaging(HtmlTextWriter writer) {
			// TotalData is refreshed here as well, because the pager renders after the items.
			if(AutoPaging)
				Pagination.TotalData = _DataSource.Count;

			Pagination.RenderControl(writer);
		}
		#endregion

		#region Public Properties

		[PersistenceMode(PersistenceMode.InnerProperty), Category("Appearance"), DefaultValue("")]
		public Pagination Pagination{
			get{return _Pagination;}
		}
	
		[Category("Appearance"), DefaultValue(18), PersistenceMode(PersistenceMode.Attribute)]
		public int MaxLenght {
			get {
				object len = ViewState["MaxLenght"];
				return len == null ? 18 : (int)len;
			}
			set {
				ViewState["MaxLenght"] = value;
			}
		}

		[Category("Appearance"), DefaultValue(false), PersistenceMode(PersistenceMode.Attribute)]
		public bool IsScroll {
			get {
				object obj = ViewState["IsScroll"];
				return obj != null && (bool)obj;
			}
			set {
				ViewState["IsScroll"] = value;
			}
		}

		[Category("Appearance"), DefaultValue(false), PersistenceMode(PersistenceMode.Attribute)]
		public bool AutoPaging {
			get {
				object obj = ViewState["AutoPaging"];
				return obj != null && (bool)obj;
			}
			set {
				ViewState["AutoPaging"] = value;
			}
		}

		[Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
		public string RowTag {
			get {
				object obj = ViewState["RowTag"];
				return obj == null ? string.Empty : (string)obj;
			}
			set {
				ViewState["RowTag"] = value;
			}
		}

		[Category("Appearance"), DefaultValue(DirectionStyle.UP), PersistenceMode(PersistenceMode.Attribute)]
		public DirectionStyle Direction{
			get{
				object obj = ViewState["Direction"];
				return obj == null ? DirectionStyle.UP : (DirectionStyle)obj;
			}
			set {
				ViewState["Direction"] = value;
			}
		}

		[Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
		public string Separator{
			get{
				object obj = ViewState["Separator"];
				return obj == null ? string.Empty : (string)obj;
			}
			set {
				ViewState["Separator"] = value;
			}
		}

		[Browsable(false)]
		public int PageIndex {
			get {
				// Read-only here; the page number is owned by Pagination.
				return Pagination.PageIndex;
			}
		}

		[Category("Appearance"), DefaultValue(20), PersistenceMode(PersistenceMode.Attribute)]
		public int PageSize {
			get {
				// Stored in Pagination rather than in this control's ViewState.
				return Pagination.PageSize;
			}
			set {
				Pagination.PageSize = value;
			}
		}

		[Category("Appearance"), DefaultValue(false), PersistenceMode(PersistenceMode.Attribute)]
		public bool AllowPaging {
			get {
				object obj = ViewState["AllowPaging"];
				return obj != null && (bool)obj;
			}
			set {
				ViewState["AllowPaging"] = value;
			}
		}

		[Category("Styles"), DefaultValue(""), PersistenceMode(PersistenceMode.InnerProperty)]
		public Style ItemStyle{
			get {
				return _ItemStyle;
			}
		}

		[DefaultValue(typeof(DataTable),""), PersistenceMode(PersistenceMode.Attribute), Category("Data")]
		public object DataSource {
			get {
				return _DataSource;
			}
			set {
				// Exact type tests: DataTable binds its default view, and DataSet binds only its
				// first table. A DataSet with no tables, or a value that is not an IList, leaves
				// the previous source in place; null clears it.
				if(value == null) {
					_DataSource = null;
				}else if(value.GetType() == typeof(DataTable)) {
					_DataSource = ((IListSource)value).GetList();
				}else if(value.GetType() == typeof(DataSet)) {
					DataSet ds =(DataSet)value;
					if(ds.Tables.Count > 0) {
						_DataSource = ((IListSource)ds.Tables[0]).GetList();
					}
				}else{
					try{
						_DataSource = (IList)value;
					}catch{}
				}
			}
		}

		#endregion

		/// <summary>
		/// These forward to Control's virtual protected methods, so subclass overrides such as
		/// SimpleList's also run when the control is reached through the interface.
		/// </summary>
		void IStateManager.TrackViewState() {
			TrackViewState();
		}

		bool IStateManager.IsTrackingViewState {
			get {
				return IsTrackingViewState;
			}
		}

		object IStateManager.SaveViewState() {
			return SaveViewState();
		}

		void IStateManager.LoadViewState(object state) {
			LoadViewState(state);
		}

	}
}
