/*
 * Renders an ASP.NET Web Forms tab strip: a header row of tab buttons plus the content of each
 * TabPage, with the selected page tracked by its title in CurrentPage. On up-level browsers every
 * visible page is written into the HTML, and registered client script shows or hides pages on
 * hover or click, while AutoPostBack links post the tab title back to RaisePostBackEvent.
 * Down-level browsers get plain buttons and only the active page. The selection moves through
 * ViewState, a hidden field read in LoadPostData, and a per-control cookie that stores the page
 * index and is reapplied in OnPreRender. Styles for tabs, the current tab, pages and header are
 * created on demand and saved beside the base state in a fixed five-slot array.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Security;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;

namespace PelraNex.Controls{
	/// <summary>
	/// This control creates a user interface for selecting one of the contents of a tabbed control
	/// Each link represents a separate menu. 
	/// </summary>
	[
	ToolboxBitmap(typeof(TabControl), "Resource.Menubar.bmp"),
	ToolboxData("<{0}:TabControl runat=server width='200px' Height='60px' ></{0}:TabControl>")
	]
	public class TabControl : WebControl,IPostBackEventHandler,IPostBackDataHandler {
		#region Attributes and Fields

		/// <summary>
		/// Backing store for TabPages, created on first read with this control as owner and null
		/// until then.
		/// </summary>
		private TabPageCollection _items;
		
		#region Style fields
		/// <summary>
		/// Backs CurrentTabStyle; like the other three style fields it stays null until its
		/// property is read, and SaveViewState and TrackViewState skip the null ones.
		/// </summary>
		private Style _currentButtonStyle;
		/// <summary>
		/// Backs TabStyle, the base style that every tab button merges in.
		/// </summary>
		private Style _buttonStyle;
		/// <summary>
		/// Backs PageStyle, applied to each page's content div.
		/// </summary>
		private Style _contentStyle;
		/// <summary>
		/// Backs HeaderStyle, applied to the div that wraps the tab buttons.
		/// </summary>
		private Style _headerStyle;
		#endregion
		
		#region transient data stored for rendering
		/// <summary>
		/// Caches the active page title once ActiveItem is first read and is never reset, so later
		/// changes to CurrentPage in the same request do not move it.
		/// </summary>
		private string _activeItem;
		#endregion
		#endregion

		#region Style properties

		// TagKey override
		// ----------------------------------------------
		
		/// <summary>Container of tab page controls</summary>
		protected override HtmlTextWriterTag TagKey {
			// The outer element is a div that holds the header div and the page divs.
			get { return HtmlTextWriterTag.Div; }
		}
		
		#endregion
	    #region Properties

		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
	    public virtual string CurrentPage{
		    get {
				// The selected page is identified by title, not index; with nothing stored the
				// getter returns an empty string, which DetermineActiveItem resolves to a page.
				object cp = ViewState["CurrentPage"];
				if(cp!=null) return (string)cp;
				else return string.Empty;
		    }
		    set{ ViewState["CurrentPage"] = value; }
		}

		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual bool FocusCurrent{
			get {
				object fc = ViewState["FocusCurrent"];
				// Unset means false.
				return (fc != null && (bool)fc);
		    }
		    set{ ViewState["FocusCurrent"] = value; }

		}
		
		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual bool MouseMoveEvent{
			get {
				object mme = ViewState["MouseMoveEvent"];
				// Unset means true, so tabs switch on hover unless this is turned off; when false,
				// a click does the client-side switch instead.
				return (mme == null || (bool)mme);
		    }
		    set{ ViewState["MouseMoveEvent"] = value; }

		}	

		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual bool PageAutoVisible{
			get {
				object pav = ViewState["PageAutoVisible"];
				// Unset means false. When true together with FocusCurrent and MouseMoveEvent,
				// pages render as absolutely positioned overlays that appear only while hovered.
				return (pav != null && (bool)pav);
		    }
		    set{ ViewState["PageAutoVisible"] = value; }

		}		

		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual bool AutoPostBack{
			get {
				object ap = ViewState["AutoPostBack"];
				// Unset means true, so inactive tabs post back by default.
				return (ap == null || (bool)ap);
		    }
		    set{ ViewState["AutoPostBack"] = value; }

		}		
		
		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual HorizontalAlign Align{
			get {
				object a = ViewState["Align"];
				// Only Right changes layout; any other value floats the tabs or header to the
				// left.
				if(a != null) return (HorizontalAlign)a;
				else return HorizontalAlign.Left;
		    }
		    set{ ViewState["Align"] = value; }		
		}

		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual RepeatDirection RepeatDirection{
			get {
				object rp = ViewState["RepeatDirection"];
				// Horizontal lays tabs side by side and allows content padding; Vertical floats
				// the header beside the pages.
				if(rp != null) return (RepeatDirection)rp;
				else return RepeatDirection.Horizontal;
		    }
		    set{ ViewState["RepeatDirection"] = value; }		

		}
		
		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual SizeMode TabSizeMode{
			get {
				object a = ViewState["TabSizeMode"];
				// Fill splits 100% evenly among the pages, as width when horizontal and height
				// when vertical; any other value leaves tab size to the styles.
				if(a != null) return (SizeMode)a;
				else return SizeMode.Fixed;
		    }
		    set{ ViewState["TabSizeMode"] = value; }		
		}
		
		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual StepMode ContentPaddingStepMode{
			get {
				object a = ViewState["ContentPaddingStepMode"];
				// Auto and Fixed pad each page's content from the left; None adds no padding. Used
				// only with horizontal layout.
				if(a != null) return (StepMode)a;
				else return StepMode.None;
		    }
		    set{ ViewState["ContentPaddingStepMode"] = value; }		
		}

		[DefaultValue(""), Category("Appearance"),MergableProperty(false)]
		public virtual int ContentPaddingStepValue{
			get {
				object cpv = ViewState["ContentPaddingStepValue"];
				// Pixels per page index, used when ContentPaddingStepMode is Fixed.
				if(cpv != null) return (int)cpv;
				else return 0;
		    }
		    set{ ViewState["ContentPaddingStepValue"] = value; }		
		}

		[
		System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty),
		NotifyParentProperty(true),
		MergableProperty(false)
		]
		public virtual TabPageCollection TabPages{
			get{
				if (_items == null) {
					_items = new TabPageCollection(this);
				}
				return _items;
			}
		}

		// Style Properties.
		// -------------------------------------------
		[
		Category("Style"),
		PersistenceMode(PersistenceMode.InnerProperty),
		NotifyParentProperty(true),
		System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public virtual Style CurrentTabStyle{
			get{
				if (_currentButtonStyle == null){
					_currentButtonStyle = new Style();
					// A style created after tracking has started must track at once, or changes
					// made to it now would not reach SaveViewState; TrackViewState covers styles
					// that existed earlier. The three style getters below follow the same pattern.
					if (IsTrackingViewState)
						((IStateManager)_currentButtonStyle).TrackViewState();
				}
				return _currentButtonStyle;
			}
		}

		[
		Category("Style"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public virtual Style TabStyle{
			get{
				if (_buttonStyle == null){
					_buttonStyle = new Style();
					if (IsTrackingViewState)
						((IStateManager)_buttonStyle).TrackViewState();
				}
				return _buttonStyle;
			}
		}


		[
		Category("Style"),
		PersistenceMode(PersistenceMode.InnerProperty),
		NotifyParentProperty(true),
		System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public Style PageStyle{
			get{
				if (_contentStyle == null){
					_contentStyle = new Style();
					if (IsTrackingViewState)
						((IStateManager)_contentStyle).TrackViewState();
				}
				return _contentStyle;
			}
		}
		


		[
		Category("Style"),
		PersistenceMode(PersistenceMode.InnerProperty),
		NotifyParentProperty(true),
		System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public Style HeaderStyle{
			get{
				if (_headerStyle == null){
					_headerStyle = new Style();
					if (IsTrackingViewState)
						((IStateManager)_headerStyle).TrackViewState();
				}
				return _headerStyle;
			}
		}


		#endregion

		#region Logic
		#region ActiveItem property
		private string ActiveItem {
			get {
				// Computed once on first read, then reused by every render pass and by
				// SaveStateCookie.
				if (_activeItem==null)
					_activeItem = DetermineActiveItem();
				
				return _activeItem;
			}
		}
		
		private string DetermineActiveItem(){
			
			// With no pages the active title is empty, and the render methods write nothing in
			// that case.
			if (TabPages.Count==0)
				return "";
			
			string active = CurrentPage;

			
			bool found = false;
			foreach(TabPage tabpage in TabPages){
				if (tabpage.Title == active) {
					found=true;
					break;
				}
			}
			// Falls back to the first page's title when CurrentPage names no page; for example,
			// pages "News" and "Mail" with CurrentPage "Old" give "News".
			if (!found)
				active = TabPages[0].Title;
			
			return active;
		}
		#endregion
		#endregion
		#region ControlState

		#region Viewstate management
		
		/// <summary>
		/// Restore any style settings that have been saved 
		/// to view state.
		/// </summary>
		protected override void LoadViewState(object savedState) {
			// Null means nothing was saved; the base class still gets its call.
			if (savedState == null)
				base.LoadViewState(null);
			else {
				object[] myState = savedState as object[];
				// The layout must match SaveViewState: base state, then TabStyle, CurrentTabStyle,
				// PageStyle and HeaderStyle. Any other shape throws ArgumentException.
				if(myState == null || myState.Length != 5 )
					throw new ArgumentException("Invalid ViewState");

				base.LoadViewState(myState[0]);
				// Reading each style property creates the style if needed, so saved settings are
				// restored even when nothing else touched that style in this request.
				if (myState[1] != null)
					((IStateManager)TabStyle).LoadViewState(myState[1]);
				if (myState[2] != null)
					((IStateManager)CurrentTabStyle).LoadViewState(myState[2]);
				if (myState[3] != null)
					((IStateManager)PageStyle).LoadViewState(myState[3]);
				if (myState[4] != null)
					((IStateManager)HeaderStyle).LoadViewState(myState[4]);
				
			}	
		}
		
		/// <summary>
		/// Saves any state that was modified after the tab control was initialized and tracked
		/// </summary>
		protected override object SaveViewState() {
			object[] myState = new object[5];		
			// Slot order must stay in step with LoadViewState; reading the fields instead of the
			// properties avoids creating styles only to save nothing.
			myState[0] = base.SaveViewState();
			myState[1] = (_buttonStyle == null) ? null : ((IStateManager)_buttonStyle).SaveViewState();
			myState[2] = (_currentButtonStyle == null) ? null : ((IStateManager)_currentButtonStyle).SaveViewState();
			myState[3] = (_contentStyle == null) ? null : ((IStateManager)_contentStyle).SaveViewState();
			myState[4] = (_headerStyle == null) ? null : ((IStateManager)_headerStyle).SaveViewState();
				
			// Returning null when every slot is empty lets the framework store no state for this
			// control.
			for(int i=0;i<myState.Length;i++){
				if (myState[i] != null)
					return myState;
			}
			
			return null;
		}		
		
		/// <summary>
		/// Set ViewState change tracking on, so that modified properties
		/// can be stored in ViewState
		/// </summary>
		protected override void TrackViewState() {
			// Only styles that already exist are switched to tracking here; ones created later
			// start tracking in their getters.
			base.TrackViewState();
			if (_buttonStyle != null)
				((IStateManager)_buttonStyle).TrackViewState();
			if (_currentButtonStyle != null)
				((IStateManager)_currentButtonStyle).TrackViewState();
			if (_contentStyle != null)
				((IStateManager)_contentStyle).TrackViewState();
			if (_headerStyle != null)
				((IStateManager)_headerStyle).TrackViewState();
		}


		#endregion

		#region child control handling

		/// <summary>
		/// Create the menubar item collection.
		/// </summary>
		protected override ControlCollection CreateControlCollection() {
			// Child controls go into a TabControlCollection bound to this control instead of the
			// default collection.
			return new TabControlCollection(this);
		}
		#endregion child control handling
		
		#region rendering
		
		protected override void OnPreRender(EventArgs e){
			base.OnPreRender(e);
			// The cookie is read before the hidden field and markup are produced, so a remembered
			// page can become CurrentPage for this render.
			LoadStateCookie();
			// don't enable the change notification if not on a server form.
			if (this.Page != null) {
				// Registering makes the framework call LoadPostData on the next postback, which
				// reads the hidden field and the down-level button keys.
				Page.RegisterRequiresPostBack(this);
				if (RenderUpLevel) {
					// The script and the hidden field are needed only for up-level markup.
					RegisterClientScript();
				}
			}
		}

		protected override void Render(HtmlTextWriter writer) {
			if (this.Page != null) {
				// Throws unless the control sits inside a server form, which the postback links
				// and the hidden field depend on.
				this.Page.VerifyRenderingInServerForm(this);
			}
			base.Render(writer);
		}
		
		/// <summary>Renders the contents of the control to the provided writer</summary>
		protected override void RenderContents(HtmlTextWriter writer){
			// With no pages, only the empty outer div is written.
			if (TabPages.Count > 0){
				if (RenderUpLevel) RenderContentsUpLevel(writer);
				else RenderContentsDownLevel(writer);			
			}
		}
		
		// uplevel rendering
		private void RenderContentsUpLevel(HtmlTextWriter writer){
			// Buttons come first, so the header div precedes the page divs in the markup.
			RenderUpLevelButtons(writer);
			RenderUpLevelItems(writer);
		}
		
		private void RenderUpLevelItems(HtmlTextWriter writer){
			// Cleared after the first visible page in design mode, so the designer gets only that
			// page.
			bool renderItems = true;
			
			foreach(TabPage item in TabPages){
				if (item.Visible){
					if (renderItems) {
						// Every visible page is written; all but the active one start hidden, so
						// the client script can switch pages without a round trip.
						if (item.Title != ActiveItem){
							writer.AddStyleAttribute(HtmlTextWriterStyle.Display,"none");
						}

						// Pages fill the control's height only when the control has an explicit
						// height.
						if (!Height.IsEmpty) {
							writer.AddStyleAttribute(HtmlTextWriterStyle.Height,"100%");
						}
						// hide and jump to current item on mouseover when focus=true
						if (FocusCurrent && MouseMoveEvent) {
							// In this overlay mode even the active page starts hidden, and pages
							// float above other content while hovered.
							if (PageAutoVisible) {
								if (item.Title == ActiveItem){
									writer.AddStyleAttribute(HtmlTextWriterStyle.Display,"none");
								}
								
								writer.AddStyleAttribute(HtmlTextWriterStyle.Position,"absolute");
								writer.AddStyleAttribute(HtmlTextWriterStyle.ZIndex,"999");
							}
							// True when pages are not overlays, which tells the mouse-out script
							// to redisplay the page named in the hidden field.
							string restoreCurrent = (PageAutoVisible == false) ? "true" : "false";
							// This div's id is the page ClientID plus "_content", which is eight
							// characters, so the substring recovers the tab id; hovering the
							// content keeps it shown, and leaving it hides it again.
							writer.AddAttribute("onmouseout","__tabcontrolmouseout(this.id.substring(0,this.id.length-8),'"+this.UniqueID+"_CurrentItem','"+CurrentTabStyle.CssClass+"','"+TabStyle.CssClass+"',"+restoreCurrent+")");
							writer.AddAttribute("onmouseover","__tabcontrolmouseover("+this.ClientID+"_items,this.id.substring(0,this.id.length-8),'"+CurrentTabStyle.CssClass+"','"+TabStyle.CssClass+"')");
						}
						
						

						// Attributes added since the last tag, PageStyle's included, all land on
						// the page div opened below.
						PageStyle.AddAttributesToRender(writer);
						// we have avoid overflow when the page is rendered horizontal
						if(RepeatDirection == RepeatDirection.Horizontal){
							// pad page using percentages
							if (ContentPaddingStepMode == StepMode.Auto) {
								if (TabSizeMode == SizeMode.Fill){
									// Shifts each page by its index times the Fill tab width; with
									// 4 pages GetPercent is 25, so the page at index 2 gets
									// padding-left 50%. IndexOf counts hidden pages too.
									writer.AddStyleAttribute("padding-left",((decimal)TabPages.IndexOf(item) * GetPercent).ToString() + "%");
								}else{
									// size by total size to left
									int index = TabPages.IndexOf(item);
									int intWidth = 0;
									
									// Sums the widths of all earlier pages, using TabStyle.Width
									// where a page has none; for example, widths 80px then empty
									// with TabStyle at 100px give the page at index 2 a padding of
									// 180px. Unit.Value is added as a plain number whatever its
									// unit type.
									for (int i=0;i<index;i++){
										Unit miWidth = TabPages[i].Width;
										if (miWidth == Unit.Empty && !TabStyle.Width.IsEmpty){
											miWidth = TabStyle.Width;
										}
										if (miWidth != Unit.Empty)
											intWidth = intWidth + (int)miWidth.Value;
									}
									
									writer.AddStyleAttribute("padding-left",intWidth.ToString() + "px");								
								}
							}else if (ContentPaddingStepMode == StepMode.Fixed) {
								// For example, a step value of 20 at index 3 gives padding-left
								// 60px.
								writer.AddStyleAttribute("padding-left",(TabPages.IndexOf(item) * ContentPaddingStepValue).ToString() + "px");								
							}
						}

						// This id must match what the client script builds from the tab id plus
						// "_content".
						writer.AddAttribute(HtmlTextWriterAttribute.Id, item.ClientID + "_content");
						writer.RenderBeginTag("div");
						item.RenderControl(writer);
						writer.RenderEndTag();
						
						if (DesignMode)
							renderItems = false;
					}
				}
			}
		}
		
		private decimal GetPercent {
			get {
				// The value -1 marks "not yet computed"; once computed, the result is kept for
				// this instance.
				if (decPercent == new Decimal(-1)) {
					Decimal whole = 100;
					decimal pageCount = TabPages.Count;
					// Guards the division; RenderContents already writes nothing when there are no
					// pages.
					if (pageCount == 0)
						pageCount =1;
					// For example, 3 pages give 33.333…, which is written into the style as a long
					// decimal.
					decPercent =whole / pageCount;
				}
				return decPercent;
			}
		}
		private decimal decPercent = new Decimal(-1);
		
		/// <summary>
		/// Helper method to render the user interface for an up-level client
		/// </summary>
		private void RenderUpLevelButtons(HtmlTextWriter writer){
			// render header style for header, height the container until 100% for vertical style
			if (RepeatDirection == RepeatDirection.Vertical){
				// horz align left or right
				if(Align == HorizontalAlign.Right) {
					// In vertical mode the header floats beside the pages, on the right only when
					// Align is Right.
					writer.AddStyleAttribute("float","right");
				}else{
					writer.AddStyleAttribute("float","left");
				}
				// A vertical header stretches to full height and a horizontal one to full width,
				// unless HeaderStyle sets that size itself.
				if (HeaderStyle.Height.IsEmpty)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Height,"100%");
			}else{
				if (HeaderStyle.Width.IsEmpty)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"100%");
			}

			HeaderStyle.AddAttributesToRender(writer);					
			writer.RenderBeginTag("div");
			
			
			// write tab buttons
			foreach(TabPage item in TabPages){
				if (item.Visible) {
					// The active tab is found by title, so two pages that share a title both
					// render as active.
					bool active=item.Title == ActiveItem;
					
					// Only inactive tabs get a postback onclick on the div; the link inside each
					// tab carries its own postback target below.
					if ( !active && AutoPostBack){
						writer.AddAttribute(HtmlTextWriterAttribute.Onclick,Page.ClientScript.GetPostBackEventReference(this,item.Title));
					}
					
					writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor,"hand");
					


					Style menuButtonStyle = new Style();
					if (active) {
						// MergeWith fills only properties still unset, so CurrentTabStyle values
						// win over TabStyle on the active tab, while other tabs get TabStyle
						// alone.
						menuButtonStyle.CopyFrom(CurrentTabStyle);
					}
					menuButtonStyle.MergeWith(TabStyle);
					menuButtonStyle.AddAttributesToRender(writer);
					
					writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign,"center");
					writer.AddStyleAttribute("white-space","nowrap");
					if(RepeatDirection == RepeatDirection.Horizontal){
						// horz align left or right
						if(Align == HorizontalAlign.Right) {
							// Horizontal tabs float in a row, stacking from the right when Align
							// is Right.
							writer.AddStyleAttribute("float","right");
						}else{
							writer.AddStyleAttribute("float","left");
						}
						
						// width set to percentage
						if (TabSizeMode == SizeMode.Fill){
							// In Fill mode each tab takes an equal share, for example 25% each for
							// 4 pages; hidden pages still count in the share.
							writer.AddStyleAttribute(HtmlTextWriterStyle.Width,GetPercent + "%");
						}						
						
						// height set to maximum if available
						// With no height set, tabs stretch to the height of the header row.
						if (menuButtonStyle.Height.IsEmpty)
							writer.AddStyleAttribute(HtmlTextWriterStyle.Height,"100%");
						
					} else {
						// Vertical tabs share the header's height in Fill mode and span its full
						// width unless the merged style sets a width.
						if (TabSizeMode == SizeMode.Fill){
							writer.AddStyleAttribute(HtmlTextWriterStyle.Height,GetPercent + "%");
						}						
				    
						// set done for whole container
						if (menuButtonStyle.Width.IsEmpty)
							writer.AddStyleAttribute(HtmlTextWriterStyle.Width,"100%");
					}
					
					// The tab id is the page ClientID; the content div uses the same id plus
					// "_content", and the client script relies on that pairing.
					writer.AddAttribute(HtmlTextWriterAttribute.Id,item.ClientID );
					
					if (MouseMoveEvent){
						// Hovering a tab hides every page in the registered array and shows this
						// one; with FocusCurrent, leaving the tab restores the page named in the
						// hidden field.
						writer.AddAttribute("onmouseover","__tabcontrolmouseover("+ClientID+"_items,this.id,'"+CurrentTabStyle.CssClass+"','"+TabStyle.CssClass+"')");
						
						if (FocusCurrent){
							string restoreCurrent = (PageAutoVisible == false) ? "true" : "false";
							writer.AddAttribute("onmouseout","__tabcontrolmouseout(this.id,'"+this.UniqueID+"_CurrentItem','"+CurrentTabStyle.CssClass+"','"+TabStyle.CssClass+"',"+restoreCurrent+")");
						}
					}else{
						// Without hover switching, a click performs the same client-side switch.
						writer.AddAttribute("onclick","__tabcontrolmouseover("+ClientID+"_items,this.id,'"+CurrentTabStyle.CssClass+"','"+TabStyle.CssClass+"')");						
					}
					
					// render button
					writer.RenderBeginTag("div");
					
					HyperLink text = new HyperLink();
					text.Style.Add(HtmlTextWriterStyle.Margin,"5px");
					// With AutoPostBack the link posts the tab title back to RaisePostBackEvent;
					// otherwise the link has an empty target.
					if (Page != null && AutoPostBack)
						text.NavigateUrl = Page.ClientScript.GetPostBackClientHyperlink(this,item.Title);
					else
						text.NavigateUrl = "";
			
					text.BorderWidth = Unit.Pixel(0);
					// The link takes the merged fore color, so its text follows the tab's style.
					text.ForeColor = menuButtonStyle.ForeColor;
					text.Text = item.Title;
					text.RenderControl(writer);
					writer.RenderEndTag();
				}
			}
			
			// end button bar
			writer.RenderEndTag();
		}

		/// <summary>
		/// Render down-level version of the control
		/// </summary>
		private void RenderContentsDownLevel(HtmlTextWriter writer){
			// Down-level clients get no script, so only the active page is sent, and switching
			// needs a postback.
			RenderDownLevelButtons(writer);
			RenderDownLevelCurrentItem(writer);			
		}
		
		private void RenderDownLevelButtons(HtmlTextWriter writer){
			foreach(TabPage item in TabPages){
				if (item.Visible) {
					bool active=item.Title == ActiveItem;
					
					Style menuButtonStyle = new Style();
					if (active) {
						menuButtonStyle.CopyFrom(CurrentTabStyle);
					}
					menuButtonStyle.MergeWith(TabStyle);
					menuButtonStyle.AddAttributesToRender(writer);
					
					writer.AddStyleAttribute(HtmlTextWriterStyle.Padding,"5px");
					
					writer.RenderBeginTag("div");
					// The active tab is plain text; every other tab is a submit button.
					if (active){
						writer.Write(item.Title);
					}else {
						Button bt = new Button();
						// The ID joins UniqueID, a colon and the title, which is the same pattern
						// LoadPostData checks in the posted form to find the pressed button.
						bt.ID =UniqueID + ":" + item.Title;
						bt.Text =item.Title;
						
						// Using the button colors will not display
						// the colors correctly
						bt.ForeColor = menuButtonStyle.ForeColor;
						bt.BackColor = menuButtonStyle.BackColor;
						bt.RenderControl(writer);
					}
					writer.RenderEndTag();
				}
			}
		}
		
		private void RenderDownLevelCurrentItem(HtmlTextWriter writer){
			// render current item
			foreach(TabPage item in TabPages){
				if (item.Title == ActiveItem){
					// If the active page is hidden, no content is rendered.
					if (!item.Visible)
						break;

					if (!Height.IsEmpty)
						writer.AddStyleAttribute(HtmlTextWriterStyle.Height,"100%");

					PageStyle.AddAttributesToRender(writer);
					writer.RenderBeginTag("div");
					item.RenderControl(writer);
					writer.RenderEndTag();
					break;
				}
			}
		}
		
		private bool RenderUpLevel	{
			get{
				// Needs a page for script registration as well as a capable browser.
				return Page != null && UplevelBrowser;
			}
		}

		private bool UplevelBrowser {
			get {
				// Without a request context, as in a designer, up-level output is assumed.
				if (System.Web.HttpContext.Current == null) return true;
								
				// Browsers whose declared tag writer is Html32TextWriter are treated as
				// down-level.
				return !HttpContext.Current.Request.Browser.TagWriter.Equals(typeof(Html32TextWriter)) ;
			}
		}
		
		/// <summary>
		/// Register the javascript method for a post-back event.
		/// </summary>
		private void RegisterClientScript() {
			// Without pages nothing is rendered, and there is no page for the hidden field.
			if (Page == null || TabPages.Count == 0)
				return;
				
			// Builds a comma list of quoted client ids, for example "'tc_p1','tc_p3'" when the
			// second page is hidden.
			string itemsarray = "";
			for (int i = 0; i < TabPages.Count; i++) {
				TabPage page = TabPages[i];
				// A hidden page renders no elements for the script to find.
				if (!page.Visible)
					continue;
				if (itemsarray.Length > 0) {
					itemsarray += ",";
				}
				itemsarray += "'"+page.ClientID +"'";
			}
			// The hidden field starts with the ClientID of the page named by CurrentPage, or of
			// the first page if none matches; the mouse-out script reads it to restore the
			// selection, and LoadPostData reads it on postback.
			Page.ClientScript.RegisterHiddenField(this.UniqueID+"_CurrentItem",ItemByTitle(CurrentPage).ClientID);
			// The block defines both handler functions named in the rendered attributes; the last
			// argument is false because the string carries its own script tags.
			if (!Page.ClientScript.IsClientScriptBlockRegistered(scriptKey)) {
				Page.ClientScript.RegisterClientScriptBlock(typeof(string),scriptKey,_script,false);
			}
			
			// The array lists every visible page in collection order. The client script hides each
			// entry's "_content" element on hover.
			Page.ClientScript.RegisterArrayDeclaration(ClientID+"_items",itemsarray);
		}

		/// <summary>
		/// Key under which the script block is registered.
		/// </summary>
		private static readonly string scriptKey = "PelraNex.Controls.TabMenuBar";
		/// <summary>
		/// Mouse-over hides every listed page's content, resets each tab's class and shows the
		/// chosen page; mouse-out hides the given page and, when asked, reshows the page whose id
		/// is in the hidden field.
		/// </summary>
		string _script =
@"
<script language='javascript'>
<!--
function __tabcontrolmouseover(itemArray,selectId,cssCurrent,css){
     for ( i=0;i< itemArray.length;i++){                     
         document.getElementById(itemArray[i]+'_content').style.display='none';                     
         document.getElementById(itemArray[i]).className=css;
     }
     document.getElementById(selectId+'_content').style.display='block';
     document.getElementById(selectId).className=cssCurrent;
}

 function __tabcontrolmouseout(selectId,hiddenFieldId,cssCurrent,css,visible){
     var item = document.getElementById(hiddenFieldId).value;   
                  
     document.getElementById(selectId+'_content').style.display='none';                     
     document.getElementById(selectId).className=css;
    
     if ( visible){
         document.getElementById(item+'_content').style.display='block';
         document.getElementById(item).className=cssCurrent;
     }
}
// -->
</script>";

		#endregion rendering
		
		#region cookie persitence
		
		/// <summary>
		/// Read the state cookie from the client
		/// </summary>
		protected virtual void LoadStateCookie() {
			// The cookie holds a page index, not a title.
			HttpCookie state = Page.Request.Cookies[StateCookieName];
			// if there is a cookie
			if (state != null) {
				// check to see if there is a title that relates to the value
				string value = state.Value;
				
				// A non-numeric or out-of-range value yields null and is ignored.
				TabPage item = ItemByIndex(value);
				
				// A page chosen in this request (by the page's code or a posted button) is kept.
				if (item != null && !ViewState.IsItemDirty("CurrentPage")) {
					this.CurrentPage = item.Title;
				}
			}
		}		
		
		/// <summary>
		/// Save the state of the cookie to the client.
		/// </summary>
		protected internal virtual void SaveStateCookie(string title) {
			// Without pages there is no index to store.
			if (TabPages.Count == 0)
				return;
				
			// Reuses the cookie sent with the request when there is one, so if no title matches,
			// its old value is sent back unchanged.
			HttpCookie state = Page.Request.Cookies[StateCookieName];
			if (state == null)
				state = new HttpCookie(StateCookieName);
			
			for (int i=0;i<TabPages.Count;i++) {
				TabPage item = TabPages[i];
				// There is no break, so with duplicate titles the last matching index is stored.
				if (item.Title == title) {
					state.Value = i.ToString();
				}
			}
			
			// The cookie lasts 30 days from now, by server time.
			state.Expires = System.DateTime.Now.Add(TimeSpan.FromDays(30));
			Page.Response.Cookies.Add(state);
		}
		
		/// <summary>
		/// Save the state of the cookie to the client.
		/// </summary>
		protected virtual void SaveStateCookie() {
			if (TabPages.Count == 0)
				return;

			HttpCookie state = Page.Request.Cookies[StateCookieName];
			if (state == null)
				state = new HttpCookie(StateCookieName);
			
			for (int i=0;i<TabPages.Count;i++) {
				TabPage item = TabPages[i];
				// Uses ActiveItem, so the stored index is the first page with that title, or 0
				// when CurrentPage matched no page.
				if (item.Title == ActiveItem) {
					state.Value = i.ToString();
					break;
				}
			}
			
			state.Expires = System.DateTime.Now.Add(TimeSpan.FromDays(30));
			Page.Response.Cookies.Add(state);
		}
		
		/// <summary>Constructor</summary>
		public TabControl():base() {}
		
		/// <summary>unique id for storing state in the client window</summary>
		private string StateCookieName {
			// Including ClientID keeps the cookies of several tab controls apart.
			get { return "TabMenuBar:" + this.ClientID; }
		}
		
		#endregion cookie persitence
		
		#region postbacks

		/// <summary>
		/// Process a postback event, notifying the parent that a selection has
		/// been made.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument) {
			// The argument is the title passed to GetPostBackEventReference or
			// GetPostBackClientHyperlink when the tab was rendered.
			CurrentPage = eventArgument;
			SaveStateCookie();
			
			// ItemByTitle falls back to the first page when the title matches none, so an unknown
			// title follows that page's NavigateUrl.
			TabPage item = ItemByTitle(CurrentPage);
				// redirect if the url is specified
				if (item.NavigateUrl != null && item.NavigateUrl != ""){
					if (item.NavigateUrl.IndexOf("http://") <0 ){
						Context.Response.Redirect(ResolveUrl(item.NavigateUrl));
					}else
					{
						Context.Response.Redirect(item.NavigateUrl);
					}
				
				}
		}
		
		/// <summary>
		/// Left empty; LoadPostData always returns false, so the framework never calls it.
		/// </summary>
		public void RaisePostDataChangedEvent() {
		}
		
		/// <summary>
		/// Process menu selection.
		/// </summary>
		public bool LoadPostData(string postDataKey, NameValueCollection postCollection) {
			// RegisterClientScript writes this hidden field with the ClientID of the page selected
			// at render time.
			string item = postCollection[this.UniqueID + "_CurrentItem"];			
			// If this is a javascript event, update the currentItem.
			if (item != null) {
				// An id that matches no page maps to the first page.
				TabPage menuItem = ItemByID(item);
									
				if (menuItem != null) {
					if (CurrentPage != menuItem.Title)	{
						CurrentPage = menuItem.Title;

						// Every path returns false, so no change event is raised; only CurrentPage
						// is updated.
						return false;
					}
				}
			}
			
			// find key
			foreach(TabPage tab in TabPages) {
				// A pressed down-level button is found by its key in the form, built as in
				// RenderDownLevelButtons.
				if (postCollection[postDataKey + ":" + tab.Title] != null) {
					CurrentPage = tab.Title;
					return false;
				}
			}

			return false;	
		}
		
		// find a menu item by the key used in the POST
		private TabPage ItemByID(string itemID) {
			try {
				// handle errors		
				if (TabPages.Count == 0) return null;
				foreach(TabPage menu in TabPages){
					if(menu.ClientID == itemID) return menu;
				}
				// Unknown ids fall back to the first page; the result is null only when there are
				// no pages.
				return TabPages[0]; // something is wrong
				
			}catch (FormatException) {
				//ignore.
			}
			return null;
		}
		
		// find a menu item by its title
		private TabPage ItemByTitle(string title) {
			try {
				foreach(TabPage menu in TabPages){
					if(menu.Title == title) return menu;
				}
				// A title that matches no page gives the first page.
				return TabPages[0]; // something is wrong
			}catch (FormatException) {
				//ignore.
			}
			return null;
		}
		
		private TabPage ItemByIndex(string itemIndex){
			try {
			  	// For example, "2" with three pages gives the third page, while "5" or "abc" give
			  	// null.
			  	int pos = int.Parse(itemIndex);
			  	
			  	if (0<= pos && pos < TabPages.Count)
			  		return TabPages[pos];
			  }catch (FormatException) {
				//ignore.
			}
			  return null;
		}
		
		
		#endregion
		#endregion
	}
}
