/*
 * Keeps view-state tracking of a list of BaseItem in step with the list. Once tracking starts,
 * every inserted or replaced item starts tracking too. Saving and loading map each item's own
 * state to an array slot by position.
 */
using System;
using System.Collections;
using System.Web.UI;

namespace PelraNex.Controls
{
	/// <summary>
	/// A list of BaseItem whose view state is the list of the items' states, by position. Items
	/// added after tracking starts are tracked at once.
	/// </summary>
	public abstract class BaseItemCollection : CollectionBase, IStateManager
	{
		private bool _IsTrackingViewState;

		public BaseItem this[int index]
		{
			get { return (BaseItem)List[index]; }
		}

		protected override void OnInsertComplete(int index, object value)
		{
			if (_IsTrackingViewState)
				((IStateManager)value).TrackViewState();
			base.OnInsertComplete(index, value);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			if (_IsTrackingViewState)
				((IStateManager)newValue).TrackViewState();
			base.OnSetComplete(index, oldValue, newValue);
		}

		bool IStateManager.IsTrackingViewState
		{
			get { return _IsTrackingViewState; }
		}

		void IStateManager.LoadViewState(object state)
		{
			if (state == null) return;
			object[] states = (object[])state;
			// Loads only as many states as both the array and the list hold, so 3 saved states
			// loaded into 2 items fill items 0 and 1 and do not throw.
			for (int i = 0; i < states.Length && i < Count; i++)
				((IStateManager)List[i]).LoadViewState(states[i]);
		}

		object IStateManager.SaveViewState()
		{
			object[] states = new object[Count];
			bool changed = false;
			for (int i = 0; i < Count; i++)
			{
				states[i] = ((IStateManager)List[i]).SaveViewState();
				if (states[i] != null) changed = true;
			}
			// Null when no item has anything to save, so an unchanged collection adds nothing to
			// the page's view state.
			return changed ? states : null;
		}

		void IStateManager.TrackViewState()
		{
			_IsTrackingViewState = true;
			foreach (IStateManager item in List)
				item.TrackViewState();
		}
	}
}
