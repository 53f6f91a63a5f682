/*
 * Holds an ordered list of Content items for one ContentContainer and keeps each item's parent
 * link and view-state tracking in step with membership. Inserting or replacing an item points it
 * at this collection's parent, and inserting first pulls it out of any other container's list.
 * Removing or clearing points the item at null. View state is saved as two parallel lists,
 * positions and per-item states, only for items whose own state is non-null. It is loaded back by
 * position, so items must be rebuilt in the same order before loading.
 */
using System;
using System.Collections ;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Drawing.Design;
using System.Web.UI.WebControls;

namespace PelraNex.Controls 
{
	[
	Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))
		]
	public class ContentCollection : CollectionBase, IStateManager 
	{
		/// <summary>
		/// Set once TrackViewState runs; from then on every inserted item starts tracking at
		/// insertion.
		/// </summary>
		bool _Tracking;
		private ContentContainer _Parent;

		/// <summary>
		/// Items added to a collection built this way get a null parent container.
		/// </summary>
		public ContentCollection() 
		{
			_Parent = null;
		}

		public ContentCollection(ContentContainer parent) 
		{
			_Parent = parent;
		}

		private ContentContainer ParentContainer 
		{
			get 
			{
				return _Parent;
			}
		}

		#region CollectionBase functions
		
		
		protected override void OnRemoveComplete(int index, object value) 
		{
			((Content)value).SetParentContainer(null);
		}
		
		protected override void OnClear() 
		{
			foreach (Content item in this.List) 
			{
				item.SetParentContainer(null);
			}
			base.OnClear();
		}

		private void SetItemProperties(Content item) 
		{
			item.SetParentContainer(ParentContainer);
		}

		public void Add(Content item) 
		{
			// A duplicate is ignored rather than added twice; AddAt follows the same rule.
			if (!this.Contains(item)) 
			{
				List.Add(item);
			}
		}

		public void AddAt(int index, Content item) {
			if (!this.Contains(item)) 
			{
				List.Insert(index, item);
			}
		}

		public bool Contains(Content item) { return List.Contains(item); }
		public int IndexOf(Content item) { return List.IndexOf(item); }

		public void Remove(Content item) 
		{

			List.Remove(item);
			

		}

		public Content this[int index]
		{
			get { return (Content)List[index]; }
			

		}
		#endregion

		
		internal virtual void SetViewStateDirty() 
		{
			if (!((IStateManager)this).IsTrackingViewState) ((IStateManager)this).TrackViewState();

			
			for (int i = 0; i < this.Count; i++) 
            {
				Control c = (Control)this.List[i];

			}
		}

		protected override void OnInsert(int index, Object value) 
		{
			Content item = (Content)value ;
			System.Collections.IList itemList = null ;
			// If the old list clears parents on removal, as this collection does, removing before
			// SetItemProperties keeps the new link. In the other order the new parent would be
			// overwritten with null.
			if (item.ParentContainer != null) itemList = item.ParentContainer.Items ;
			if (itemList != null) itemList.Remove(item) ;

			SetItemProperties((Content)value);
			base.OnInsert(index, value);

			if (((IStateManager)this).IsTrackingViewState) 
			{
				((IStateManager)value).TrackViewState();
			}
		}

		protected override void OnSet(int index, Object oldValue, Object newValue) 
		{
			SetItemProperties((Content)newValue);

			base.OnSet(index, oldValue, newValue);

			// Tracking starts only when the replacement's type differs from the old item's type.
			if (((IStateManager)this).IsTrackingViewState && !oldValue.GetType().Equals(newValue.GetType())) 
			{
				((IStateManager)newValue).TrackViewState();
			}
		}



		bool IStateManager.IsTrackingViewState 
		{
			get 
			{
				return _Tracking;
			}
		}

		void IStateManager.LoadViewState(object state) 
		{
			if (state != null) 
			{
				object[] states = (object[])state;
				// Each stored index is a position at save time. With three items where only item 1
				// had state, the lists hold [1] and [state1], and item 1 of the current list
				// receives that state.
				ArrayList itemIndexes = (ArrayList)states[0];
				ArrayList items = (ArrayList)states[1];

				for (int i = 0; i < itemIndexes.Count; i++) 
				{
					((IStateManager)this.List[(int)itemIndexes[i]]).LoadViewState(items[i]);
				}
			}
		}
		
		object IStateManager.SaveViewState() 
		{
			object result = null;
			
		
			if (this.List.Count > 0) 
			{
				ArrayList itemIndexes = new ArrayList();
				ArrayList items = new ArrayList();

				for (int i=0;i<this.List.Count;i++) 
				{
					object item = ((IStateManager)this.List[i]).SaveViewState();
					if (item != null) 
					{
						itemIndexes.Add(i);
						items.Add(item);
					}
				}
				if (itemIndexes.Count > 0) 
				{
					object[] states = new object[2];
					states[0] = itemIndexes;
					states[1] = items;
					result = states;
				}
			}
			return result;
		}

		void IStateManager.TrackViewState() 
		{
			this._Tracking = true;
			foreach (Content item in List)
			{
				((IStateManager)item).TrackViewState();
			}
		}
	}
}
