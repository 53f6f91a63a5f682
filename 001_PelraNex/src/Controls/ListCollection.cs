/*
 * Holds the ListView children of a parent container. Each insert or replace points the item's
 * parent at this collection's ParentContainer, and an inserted item is first removed from its
 * former container's ListItems. Clearing detaches every item before the base clears the list.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using PelraNex.Controls.Design;

namespace PelraNex.Controls {
    /// <summary>
    /// ConditionItemCollection表示一个条件列集合
    /// </summary>
    [Editor(typeof(ListCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class ListCollection : ChildCollection {
        /// <summary>
        /// The item leaves its old container before it is re-parented, so it sits in only one
        /// ListItems collection at a time.
        /// </summary>
        protected override void OnInsert(int index, object value) {
            ListView column = (ListView)value;
            if (column.ParentContainer != null)
                column.ParentContainer.ListItems.Remove(column);
            SetItemProperties(column);
            base.OnInsert(index, value);
        }
        protected override void SetItemProperties(object item) {
            ((ListView)item).SetParentColumn(ParentContainer);
        }
        /// <summary>
        /// Parents are reset while the items are still in List, since the base clear empties it.
        /// </summary>
        protected override void OnClear() {
            foreach (ListView column in List) {
                column.SetParentColumn(null);
            }
            base.OnClear();
        }

        protected override void OnSet(int index, object oldValue, object newValue) {
            SetItemProperties((ListView)newValue);
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// Adding an instance that is already present does nothing: adding the same item twice
        /// leaves one entry.
        /// </summary>
        public void Add(ListView item) {
            if (!Contains(item)) {
                List.Add(item);
            }
        }
        /// <summary>
        /// The same duplicate check applies here, so an item that is already present is not moved
        /// to the given index.
        /// </summary>
        public void AddAt(int index, ListView item) {
            if (!Contains(item)) {
                List.Insert(index, item);
            }
        }
        public bool Contains(ListView item) {
            return List.Contains(item);
        }
        public int IndexOf(ListView item) {
            return List.IndexOf(item);
        }
        public void Remove(ListView item) {
            List.Remove(item);
        }
        public ListView this[int index] {
            get { return (ListView)List[index]; }
        }
    }
}
