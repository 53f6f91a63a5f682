/*
 * Gives web controls a shared base for postback handling. The interface members are implemented
 * explicitly and only forward to protected virtual methods, so a subclass overrides those methods
 * instead of reimplementing IPostBackDataHandler and IPostBackEventHandler.
 */
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelraNex.Controls
{
    /// <summary>
    /// 实现了IPostBackEventHandler和IPostBackDataHandler的基本功能
    /// </summary>
    public abstract class BasePostBackControl : WebControl, IPostBackEventHandler, IPostBackDataHandler
    {
        #region IPostBackDataHandler 成员

        protected virtual bool ProcessData(string szData)
        {
            return false;
        }

        /// <summary>
        /// By default this makes sure child controls exist before posted values are read, then
        /// returns false. The page calls RaisePostDataChangedEvent for this control only after a
        /// subclass override returns true.
        /// </summary>
        protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            this.EnsureChildControls();
            return false;
        }

        protected virtual void RaisePostDataChangedEvent()
        {
        }

        #endregion

        #region IPostBackEventHandler 成员

        protected virtual void RaisePostBackEvent(string eventArgument)
        {
        }
        #endregion

        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            return LoadPostData(postDataKey, postCollection);
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            RaisePostDataChangedEvent();
        }
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            RaisePostBackEvent(eventArgument);
        }
    }
}
