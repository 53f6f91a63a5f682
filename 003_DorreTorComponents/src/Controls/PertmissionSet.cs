using System.Web.UI;
using DorreTor.Components;
using System.Web.UI.WebControls;

namespace DorreTor.Components.Controls
{
	/// <summary>
	/// Three-way picker for one permission: allow, deny, or not set.
	/// </summary>
	public class PertmissionSet:WebControl,INamingContainer
	{
		private RadioButtonList CheckList;

		
		public PertmissionSet()
		{
			// Builds the list in the constructor so that the Allow and AccessControlEntry setters
			// can reach CheckList before any page event runs; marked created, so that the page does
			// not build it again (and lose what was set) before it renders.
			CreateChildControls();
			ChildControlsCreated=true;
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			ClearChildViewState();
			CheckList=new RadioButtonList();
			CheckList.RepeatDirection=RepeatDirection.Horizontal;
			CheckList.Items.Add("充许");
			CheckList.Items.Add("拒绝");
			CheckList.Items.Add("未设置");
			// The default is Deny, because Allow reads false when nothing is stored; the "not set"
			// item is only chosen through AccessControlEntry.
			if (Allow)
				CheckList.Items[0].Selected = true;
			else
				CheckList.Items[1].Selected = true;
			Controls.Add (CheckList);
		}
		#region 属性定义
		public bool Allow
		{
			get
			{
				object obj = ViewState["Allow"];
				return obj != null && ((bool) obj);
			}
			set 
			{
				ViewState["Allow"] = value;
				if (value)
					CheckList.Items[0].Selected = true;
				else
					CheckList.Items[1].Selected = true;
			}
		}
		public AccessControlEntry AccessControlEntry
		{
			get
			{
				// Item order is fixed: index 0 is allow, 1 is deny, 2 is not set.
				if(CheckList.Items[0].Selected)
					return AccessControlEntry.Allow;
				else if(CheckList.Items[1].Selected)
					return AccessControlEntry.Deny;
				else
					return AccessControlEntry.NotSet;
			}
			set
			{
				CheckList.ClearSelection();
				switch(value)
				{
					case AccessControlEntry.Allow:
						CheckList.Items[0].Selected=true;
						break;
					case AccessControlEntry.Deny:
						CheckList.Items[1].Selected=true;
						break;
					case AccessControlEntry.NotSet:
						CheckList.Items[2].Selected=true;
						break;
				}
			}
		}
		
		#endregion
	}
}
