/*
 * Holds AttributeFormat items in a list that rejects duplicates and can deep-copy itself. Add and
 * AddAt skip any item already present, as judged by the list's equality check. Clone builds a new
 * instance of the runtime type and fills it with clones of each item.
 */
namespace PelraNex.Controls
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class AttributeFormatCollection : CollectionBase, ICloneable
    {
        public virtual object Clone()
        {
            // Creating the runtime type, even through a non-public parameterless constructor,
            // makes a clone of a subclass an instance of that same subclass.
            AttributeFormatCollection clone = (AttributeFormatCollection) Activator.CreateInstance(base.GetType(), BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null, null);
            foreach (AttributeFormat format in base.List)
            {
                clone.List.Add(format.Clone());
            }
            return clone;
        }

        public void Add(AttributeFormat item)
        {
            if (!this.Contains(item))
            {
                base.List.Add(item);
            }
        }

        public void AddAt(int index, AttributeFormat item)
        {
            if (!this.Contains(item))
            {
                // An index outside 0..Count throws ArgumentOutOfRangeException, but only for an
                // item that is not already present.
                base.List.Insert(index, item);
            }
        }

        public bool Contains(AttributeFormat item)
        {
            return base.List.Contains(item);
        }

        public int IndexOf(AttributeFormat item)
        {
            return base.List.IndexOf(item);
        }

        public void Remove(AttributeFormat item)
        {
            base.List.Remove(item);
        }

        public AttributeFormat this[int index]
        {
            get
            {
                return (AttributeFormat) base.List[index];
            }
        }
    }
}
