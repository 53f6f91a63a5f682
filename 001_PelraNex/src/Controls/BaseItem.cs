using System;
using System.ComponentModel;
using System.Web.UI;

namespace PelraNex.Controls
{
	/// <summary>
	/// An item of a control's item collection (menu items, tabs, columns, inputs, images). It is not
	/// in the control tree: its owner renders it and carries its view state through the collection.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class BaseItem : ICloneable, IStateManager
	{
		private StateBag _ViewState;
		private bool _IsTrackingViewState;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected StateBag ViewState
		{
			get
			{
				if (_ViewState == null)
				{
					_ViewState = new StateBag(false);
					if (_IsTrackingViewState)
						((IStateManager)_ViewState).TrackViewState();
				}
				return _ViewState;
			}
		}

		protected bool IsTrackingViewState
		{
			get { return _IsTrackingViewState; }
		}

		[DefaultValue(""), Category("Misc")]
		public virtual string ID
		{
			get
			{
				object o = ViewState["ID"];
				return (o == null) ? string.Empty : (string)o;
			}
			set
			{
				ViewState["ID"] = value;
			}
		}

		/// <summary>
		/// A copy of the same type with its own copy of the view state values.
		/// </summary>
		public virtual object Clone()
		{
			BaseItem item = (BaseItem)MemberwiseClone();
			item._ViewState = null;
			foreach (string key in ViewState.Keys)
				item.ViewState[key] = ViewState[key];
			return item;
		}

		protected virtual void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (ID != string.Empty)
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ID);
		}

		protected internal virtual void Render(HtmlTextWriter writer)
		{
		}

		protected virtual void LoadViewState(object savedState)
		{
			if (savedState != null)
				((IStateManager)ViewState).LoadViewState(savedState);
		}

		protected virtual object SaveViewState()
		{
			return (_ViewState == null) ? null : ((IStateManager)_ViewState).SaveViewState();
		}

		protected virtual void TrackViewState()
		{
			_IsTrackingViewState = true;
			if (_ViewState != null)
				((IStateManager)_ViewState).TrackViewState();
		}

		bool IStateManager.IsTrackingViewState
		{
			get { return IsTrackingViewState; }
		}

		void IStateManager.LoadViewState(object state)
		{
			LoadViewState(state);
		}

		object IStateManager.SaveViewState()
		{
			return SaveViewState();
		}

		void IStateManager.TrackViewState()
		{
			TrackViewState();
		}
	}
}
