/*
 * Turns menubar postbacks into click events. The posted argument is read as an item index. That
 * item's own OnClick runs first, and only if it returns true is the control's Click raised, with
 * the item as sender. During post-data loading, each item that handles post data receives the
 * data. Items that report a change are kept in _DataChanged and are notified later in
 * RaisePostDataChangedEvent, which ASP.NET calls after LoadPostData.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;

using System.Runtime.CompilerServices;
using PelraNex.Controls.Design;

namespace PelraNex.Controls
{
    public partial class Menubar : BasePostBackControl
    {
        private EventHandler _Click;
        public event EventHandler Click
        {
            // Synchronized on an instance accessor locks on this Menubar while handlers are added
            // or removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _Click += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _Click -= value;
            }
        }


        private void PostMenuClickEvent(MenubarItem item)
        {
            EventArgs args = new EventArgs();

            // The item's OnClick result controls whether the event goes on to the menubar.
            // Returning false stops it there.
            if (item.OnClick(args))
            {
                OnClick(item, args);
            }
        }


        protected override void RaisePostBackEvent(string eventArgument)
        {

            if (eventArgument != null && eventArgument != String.Empty)
            {

                // The argument is the item's position. For example, "2" selects Items[2]. A
                // non-numeric argument makes Convert.ToInt32 throw.
                MenubarItem item = Items[Convert.ToInt32(eventArgument)];

                if (item != null)
                {
                    PostMenuClickEvent(item);
                }
            }
        }

        protected virtual void OnClick(object sender, System.EventArgs e)
        {
            if (_Click != null)
            {
                _Click(sender, e);
            }
        }


        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            bool result = base.LoadPostData(postDataKey, postCollection);

            foreach (Object o in Items)
            {
                if (o is IPostBackDataHandler)
                {
                    if (((IPostBackDataHandler)o).LoadPostData(postDataKey, postCollection))
                    {
                        _DataChanged.Add(o);
                    }
                }
            }

            // Reports a change if the base control changed or any item did, so ASP.NET will later
            // call RaisePostDataChangedEvent.
            return (result || (_DataChanged.Count > 0));
        }


        protected override void RaisePostDataChangedEvent()
        {
            _Changed.Clear();
            // Notifies only the items gathered in LoadPostData.
            foreach (IPostBackDataHandler o in _DataChanged)
            {
                o.RaisePostDataChangedEvent();
            }
        }


    }// Class
}
