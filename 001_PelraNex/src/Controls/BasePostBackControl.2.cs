using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.Security;

namespace PelraNex.Controls
{
	/// <summary>
	/// Explicit interface members forward to protected virtual methods, so subclasses override
	/// those instead of reimplementing the interfaces. By default post data reports no change and
	/// events are ignored.
	/// </summary>
	public abstract class BasePostBackControl:WebControl,IPostBackEventHandler,IPostBackDataHandler
	{
		protected virtual bool ProcessData(string szData)
		{
			return false;
		}
		#region IPostBackDataHandler 成员
		protected virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			// Child controls exist before post data is read, so overrides that call the base first
			// can reach them.
			this.EnsureChildControls();
			return false;
		}
		protected virtual void RaisePostDataChangedEvent()
		{

		}
		#endregion
		protected virtual void RaisePostBackEvent(string eventArgument)
		{

		}
		#region IPostBackDataHandler 成员

		bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			return LoadPostData(postDataKey, postCollection);
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			RaisePostDataChangedEvent();
		}
		#endregion

		#region IPostBackEventHandler 成员

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			RaisePostBackEvent(eventArgument);
		}
		#endregion
	}
}
