/*
 * Renders the list as a full-width div holding a ul, with one li per item. Each item first raises
 * ListBinding and applies ItemStyle, then writes RowTag raw and lets Navigates format the item's
 * values using MaxLenght. The Navigates collection's view state is saved and restored alongside
 * the control's own, in a two-slot array.
 */
namespace PelraNex.Controls {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	[DefaultProperty("Text"), ToolboxData("<{0}:SimpleList runat=server></{0}:SimpleList>"),ToolboxBitmap(typeof(SimpleList), "Resource.List.bmp")
	,Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))]
	public class SimpleList : ListView {
		NavigateCollection _navigates;
		public SimpleList() {
			_navigates = new NavigateCollection();
		}

		#region Render Methods
		public override void RenderBeginTag(HtmlTextWriter writer) {
			base.RenderBeginTag(writer);
			// The attributes queued here land on the div, since the next RenderBeginTag consumes
			// them. The base call before this writes the marquee outside the div when scrolling.
			AddAttributesToRender(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Width,"100%");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
		}
		public override void RenderEndTag(HtmlTextWriter writer) {
			// Closes the ul and then the div. The base then closes the marquee and writes the
			// paging.
			writer.RenderEndTag();
			writer.RenderEndTag();
			base.RenderEndTag (writer);
		}
		protected override void RenderItem(HtmlTextWriter writer,object[] src) {
			// The handler receives the writer and may write before the li. Its return value is
			// ignored here.
			OnListBinding(this,new ListBindingEventArgs(writer,src));
			// These style attributes are queued for the li that opens next.
			ItemStyle.AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Li);
			if(RowTag != string.Empty) writer.Write(RowTag);
			_navigates.RenderFormat(writer, src, this.MaxLenght);
			writer.RenderEndTag();
			// The base writes the Separator after each item.
			base.RenderItem(writer, src);
		}
		#endregion

        /// <summary>
        /// Gets the collection of navigate objects
        /// in the <see cref="SimpleList"/> control.
        /// </summary>
        [Category("Data"), DefaultValue(typeof(NavigateCollection), ""),
        PersistenceMode(PersistenceMode.Attribute), ]
        public NavigateCollection Navigates {
            get {
                return _navigates;
            }
            set {
                _navigates = value;
                // A collection assigned after tracking has started begins tracking at once. It is
                // marked Dirty as well.
                if (IsTrackingViewState) {
                    ((IStateManager)_navigates).TrackViewState();
                    _navigates.Dirty = true;
                }
            }
		}


		#region Private Methods
		protected override void LoadViewState(object savedState) {
			if (savedState != null) {
				// Slot 0 holds the control's own state and slot 1 the Navigates state, matching
				// the layout that SaveViewState writes.
				object[] myState = (object[])savedState;

				base.LoadViewState(myState[0]);
				((IStateManager)Navigates).LoadViewState(myState[1]);
			}
		}

		protected override object SaveViewState() {
			object[] allStates = new object[2];

			allStates[0] = base.SaveViewState();
			allStates[1] = ((IStateManager)Navigates).SaveViewState();
			// When both slots are null, null is returned and nothing is stored. A null savedState
			// then makes LoadViewState skip loading.
			foreach(object obj in allStates) {
				if(obj != null) {
					return allStates;
				}
			}
			return null;
		}

		protected override void TrackViewState() {
			// Navigates starts tracking together with the control, so later changes to it are
			// recorded.
			base.TrackViewState();
			((IStateManager)Navigates).TrackViewState();
		}
		#endregion
	}
}
