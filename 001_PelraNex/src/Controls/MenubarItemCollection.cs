/*
 * Holds MenubarItem objects and keeps each item's parent pointing at the object that owns the
 * collection. The insert and set hooks call SetParent with that owner before the base hook runs.
 * Clearing detaches every item first. Add and AddAt skip items already present.
 */
namespace PelraNex.Controls
{
    [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class MenubarItemCollection : BaseItemCollection
    {
        private object _Parent;

        public MenubarItemCollection()
        {
            _Parent = null;
        }

        /// <summary>
        /// Every inserted or replaced item receives the owner given here; the parameterless
        /// constructor leaves it null.
        /// </summary>
        public MenubarItemCollection(object parent)
        {
            _Parent = parent;
        }

        private object Parent
        {
            get { return _Parent; }
        }

        protected override void OnInsert(int index, object value)
        {
            // A value that isn't a MenubarItem makes this cast throw before the base hook runs.
            MenubarItem item = (MenubarItem)value;
            SetItemProperties(item);
            base.OnInsert(index, value);
        }

        private void SetItemProperties(MenubarItem item)
        {
            item.SetParent(Parent);
        }

        protected override void OnClear()
        {
            // Parents are reset before base.OnClear, while the items can still be enumerated here.
            foreach (MenubarItem item in List)
            {
                item.SetParent(null);
            }
            base.OnClear();
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            SetItemProperties((MenubarItem)newValue);
            base.OnSet(index, oldValue, newValue);
        }

        public void Add(MenubarItem item)
        {
            // Duplicates, as judged by List.Contains, are ignored without notice.
            if (!Contains(item))
                List.Add(item);
        }

        public void AddAt(int index, MenubarItem item)
        {
            if (!Contains(item))
                List.Insert(index, item);
        }

        public bool Contains(MenubarItem item)
        {
            return List.Contains(item);
        }

        public int IndexOf(MenubarItem item)
        {
            return List.IndexOf(item);
        }

        public void Remove(MenubarItem item)
        {
            List.Remove(item);
        }

        public MenubarItem this[int index]
        {
            get
            {
                return (MenubarItem)List[index];
            }
        }
    }
}
