/*
 * Describes one tree item with text, link and target kept in view state, plus a nested collection
 * of child items, so that items form a tree in markup. ParseChildren maps inner elements to
 * ChildItems, which is created on first access. The three view-state overrides carry the
 * children's state alongside the item's own, so the whole tree survives a postback when tracking,
 * saving and loading run in the usual order.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.Design;

namespace PelraNex.Controls
{
    [ParseChildren(true, "ChildItems"), ToolboxItem(false)]
    public class FlexItem : BaseItem
    {
        private FlexItemCollection _childItems;

        /// <summary>
        /// Created on first read, so the view-state overrides that cast it always get a collection
        /// even if markup declared no children.
        /// </summary>
        [DefaultValue((string)null), MergableProperty(false), PersistenceMode(PersistenceMode.InnerDefaultProperty), Category("Data")]
        public virtual FlexItemCollection ChildItems
        {
            get
            {
                if (_childItems == null)
                {
                    _childItems = new FlexItemCollection();
                }
                return _childItems;
            }
        }

        [DefaultValue(""), Editor(typeof(UrlEditor), typeof(UITypeEditor)), PersistenceMode(PersistenceMode.Attribute), Category("Appearance")]
        public string NavigateUrl
        {
            get
            {
                object obj = ViewState["NavigateUrl"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                ViewState["NavigateUrl"] = value;
            }
        }

        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public string Text
        {
            get
            {
                object obj = ViewState["Text"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public string Target
        {
            get
            {
                object obj = ViewState["Target"];
                if (obj != null)
                {
                    return (string)obj;
                }
                return string.Empty;
            }
            set
            {
                ViewState["Target"] = value;
            }
        }

        /// <summary>
        /// A null state means nothing was saved, so neither the base nor the children are restored.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                // Expects the two-slot array from SaveViewState: slot 0 holds the base state and
                // slot 1 the children's.
                object[] objArray = (object[])savedState;
                base.LoadViewState(objArray[0]);
                ((IStateManager)ChildItems).LoadViewState(objArray[1]);
            }
        }

        protected override object SaveViewState()
        {
            object[] objArray = new object[2];
            objArray[0] = base.SaveViewState();
            objArray[1] = ((IStateManager)ChildItems).SaveViewState();
            // Returns null when both slots are null, so an unchanged item adds nothing to the
            // page's view state; otherwise both slots are kept, even if one is null.
            foreach (object state in objArray)
            {
                if (state != null)
                {
                    return objArray;
                }
            }
            return null;
        }

        protected override void TrackViewState()
        {
            // The children start tracking together with the item, so changes made to either after
            // this point are saved.
            base.TrackViewState();
            ((IStateManager)ChildItems).TrackViewState();
        }
    }
}
