/*
 * Presents a TabControl's child controls as a list of TabPage objects and holds no storage of its
 * own. Every add, remove, lookup and enumeration is forwarded to owner.Controls, so indexes here
 * are the owner's control indexes. Count, GetItemIndex and Clear check HasControls first, giving
 * 0, -1 or no action when the owner has no child controls. The object-typed IList members cast to
 * TabPage, so any other type throws InvalidCastException.
 */
namespace PelraNex.Controls {
    using System;
    using System.Collections;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Security.Permissions;
    using System.Web.UI;
    using System.Web.UI.WebControls;

	public class TabPageCollection : IList {
		private TabControl owner;


		internal TabPageCollection(TabControl owner) {
			this.owner = owner;
		}

        /// <devdoc>
        /// <para>Adds a <see cref='System.Web.UI.Control'/> 
        ///    to the <see cref='System.Web.UI.ControlCollection'/>.</para>
        /// </devdoc>
        public int Add(TabPage item) {
			// AddAt with index -1 appends the page. Count minus 1 is then the new page's index;
			// for example, it is 2 after a third page is added.
			AddAt(-1, item);
		    return owner.Controls.Count - 1;
		}


        /// <devdoc>
        ///    Adds a Control to the ControlCollection at a specified 
        ///    index.
        /// </devdoc>
        public void AddAt(int index, TabPage item) {
			owner.Controls.AddAt(index, item);
		}

        public void AddRange(TabPage[] items) {
            if (items == null) {
                throw new ArgumentNullException("items");
            }

            for (int i = 0; i < items.Length; i++) {
                Add(items[i]);
            }
        }

		public int GetItemIndex(TabPage item) {
			if ( owner.HasControls() )
				return owner.Controls.IndexOf(item);
			else
				return -1;
        }

        /// <devdoc>
        /// <para>Removes a <see cref='System.Web.UI.Control'/> from the <see cref='System.Web.UI.ControlCollection'/>.</para>
        /// </devdoc>
        public void Remove(TabPage item) {       		
		    owner.Controls.Remove(item);			
		}

        public TabPage this[int index] {
            get {
                // Returns null, not an error, when the control at that index is not a TabPage.
                return owner.Controls[index] as TabPage;
            }
        }


        public bool IsReadOnly {
            get {
                return false;
            }
        }

        object IList.this[int index] {
            get {
                return owner.Controls[index];
            }
            set {
				// Replacing an entry removes the old control first and then inserts the new one at
				// the same index, so the other pages keep their positions.
				RemoveAt(index);
				AddAt(index, (TabPage)value);
			}
        }

        /// <devdoc>
        ///    Removes an element at an
        ///    indicating the position to remove it from. 
        /// </devdoc>
        public void RemoveAt(int index) {
			owner.Controls.RemoveAt(index);
		}

        void IList.Insert(int index, Object value) {
			owner.Controls.AddAt(index, (TabPage)value );			
        }

        void IList.Remove(Object value) {
			owner.Controls.Remove( (TabPage)value );
        }

        bool IList.Contains(Object value) {
            return owner.Controls.Contains( (TabPage)value );
        }

        /// <devdoc>
        /// <para>Removes all controls.</para>
        /// </devdoc>
        public void Clear() {
			if ( owner.HasControls() ) 
			{
				owner.Controls.Clear();
			}
        }

        public int IndexOf(Object value) {
            return owner.Controls.IndexOf( (TabPage)value );
        }




        int IList.Add(Object value) {
            return this.Add((TabPage)value);
        }

        bool IList.IsFixedSize {
            get {
                return false;
            }
        }




        public bool IsSynchronized {
            get {
                return false;
            }
        }

        public int Count {
            get {
				if ( owner.HasControls() )
					return owner.Controls.Count;
				else
					return 0;
            }
        }

        public void CopyTo(Array array, int index) {
            // Writes one array slot per owner control, starting at index, in the owner's order.
            foreach(object item in this) {
                array.SetValue(item, index);
                index++;
            }
        }


        public Object SyncRoot {
            get {
                return this;
            }
        }
		
        /// <summary>
        /// Enumerates the owner's controls directly, so the items come back as controls rather than
        /// through the typed indexer.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator() {
            return owner.Controls.GetEnumerator();
        }
    }
}
