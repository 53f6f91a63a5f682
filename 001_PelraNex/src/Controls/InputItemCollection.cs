/*
 * Keeps a list of InputItem objects in step with an InputPanel. Each inserted or replaced item has
 * the panel set as its parent. Adding or removing an item also adds or removes its InputBox in the
 * panel's Controls. Add, AddAt, Remove and OnClear go through ParentPanel, so they need the
 * constructor that takes a panel.
 */
namespace PelraNex.Controls {
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Web.UI;
    [Editor(typeof(PelraNex.Controls.Design.InputCollectionEditor), typeof(UITypeEditor))]
    public class InputItemCollection : BaseItemCollection {
        private InputPanel _Parent;
        public InputItemCollection()
            : base() {
            _Parent = null;
        }

        /// <summary>
        /// The given panel becomes the parent of every item inserted or set later and receives
        /// their input boxes.
        /// </summary>
        public InputItemCollection(InputPanel Panel)
            : base() {
            _Parent = Panel;
        }

        private InputPanel ParentPanel {
            get {
                return _Parent;
            }
        }

        /// <summary>
        /// INSERT ITEM
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        protected override void OnInsert(int index, object value) {
            InputItem item = (InputItem)value;
            // An item that already belongs to another panel is first removed from that panel's
            // Items, which also takes its InputBox out of that panel's controls. This way an item
            // is listed under only one panel.
            if (item.Parent != null) {
                item.Parent.Items.Remove(item);
            }
            SetItemProperties(item);
            base.OnInsert(index, value);
        }

        /// <summary>
        /// SET ADD ITEM
        /// </summary>
        /// <param name="item"></param>
        private void SetItemProperties(InputItem item) {
            item.SetParentPanel(ParentPanel);
        }

        /// <summary>
        /// CLEAR
        /// </summary>
        protected override void OnClear() {
            // Each item is detached before the list empties.
            foreach (InputItem item in this.List) {
                item.SetParentPanel(null);
            }
            // This clears every control of the panel, including any that were not added through
            // this collection.
            ParentPanel.Controls.Clear();
            base.OnClear();
        }

        protected override void OnSet(int index, object oldValue, object newValue) {
            // Only the new item gets the parent; the old item's parent is left as it was.
            SetItemProperties((InputItem)newValue);
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// add item
        /// </summary>
        /// <param name="item"></param>
        public void Add(InputItem item) {
            // A duplicate item is ignored, so its InputBox is never added to the panel twice.
            if (!this.Contains(item)) {
                List.Add(item);
                ParentPanel.Controls.Add(item.InputBox);
            }
        }

        public void AddAt(int index, InputItem item) {
            // The item goes into the list at the given index, but its InputBox is appended at the
            // end of the panel's controls.
            if (!this.Contains(item)) {
                List.Insert(index, item);
                ParentPanel.Controls.Add(item.InputBox);
            }
        }

        public bool Contains(InputItem item) {
            return List.Contains(item);
        }

        public int IndexOf(InputItem item) {
            return List.IndexOf(item);
        }

        /// <summary>
        /// REMOVE ITEM
        /// </summary>
        /// <param name="item"></param>
        public void Remove(InputItem item) {
            List.Remove(item);
            ParentPanel.Controls.Remove(item.InputBox);
        }

        /// <summary>
        /// get list item by index
        /// </summary>
        public InputItem this[int index] {
            get {
                return (InputItem)List[index];
            }
        }
    }
}
