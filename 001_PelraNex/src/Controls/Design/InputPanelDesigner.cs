/*
 * Gives an InputPanel design-time support. Three designer verbs add a text box, a drop-down list
 * or a file box item, and the preview shows a placeholder while the panel has no items. Each verb
 * handler passes its InputStyle to OnAdd. OnAdd wraps the addition to Items in component-changing
 * and component-changed notifications, then refreshes the preview.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.Design;

namespace PelraNex.Controls.Design{
	public class InputPanelDesigner : ControlDesigner{
		public override bool AllowResize {
			get {
				return true;
			}
		}
		/// <summary>
		/// Built on the first read of Verbs and reused afterwards, so every read returns the same
		/// verb instances.
		/// </summary>
		DesignerVerbCollection _Verbs;
		public override DesignerVerbCollection Verbs{
			get{
				if(_Verbs==null){
					_Verbs = new DesignerVerbCollection(new DesignerVerb[]{
																 new DesignerVerb("TextBox",new EventHandler(OnAddTextBox)),
																 new DesignerVerb("DropDownList",new EventHandler(OnAddDropDownList)),
																 new DesignerVerb("FileBox",new EventHandler(OnAddFileBox))
															 });
				}
				return _Verbs;
			}
		}
		public override string GetDesignTimeHtml(){
			InputPanel input = (InputPanel)Component;
			if(input.Items.Count==0){
				return CreatePlaceHolderDesignTimeHtml("尚未增加输入项");
			}else{
				bool reset=false;
				System.Web.UI.WebControls.Unit width = System.Web.UI.WebControls.Unit.Empty;
				// An unset width is widened to 100% only while the base class renders, so the
				// preview fills the design surface. The finally block puts the empty width back
				// even if rendering throws, so the temporary value is never left on the control.
				if(input.Width==System.Web.UI.WebControls.Unit.Empty){
					reset=true;
					width=input.Width;
					input.Width = System.Web.UI.WebControls.Unit.Percentage(100);
				}
				string res = null;
				try{
					res = base.GetDesignTimeHtml();
				}
				finally{
					if(reset){
						input.Width = width;
					}
				}
				return res;
			}
		}

		/// <summary>
		/// Scans the object's properties for an exact name match and returns null when none
		/// matches.
		/// </summary>
		internal static PropertyDescriptor GetPropertyDescriptor(object obj, string propName) {
			PropertyDescriptorCollection propCollection = TypeDescriptor.GetProperties(obj);
			if (propCollection != null) {
				foreach(PropertyDescriptor prop in propCollection) {
					if (prop.Name == propName) {
						return prop;
					}
				}
			}

			return null;
		}
		private void OnAdd(InputStyle sty){
			InputPanel input = (InputPanel)Component;
			PropertyDescriptor prop = GetPropertyDescriptor(input, "Items");
			if(prop!=null){
				// Raising changing before the edit and changed after it tells the designer host
				// that Items was modified, so the host can persist the new item.
				RaiseComponentChanging(prop);
				InputItem item=null;
				if(sty==InputStyle.TextBox)
					item = new InputTextBox();
				else if(sty==InputStyle.DropDownList)
					item = new InputDropDownList();
				else if(sty==InputStyle.File)
					item = new InputFileBox();
 
				item.Caption = "InputItem";
				input.Items.Add(item);
				RaiseComponentChanged(prop,null,null);
 
				UpdateDesignTimeHtml();
			}
		}
		private void OnAddTextBox(object sender, EventArgs e){
			OnAdd(InputStyle.TextBox);
		}
		private void OnAddDropDownList(object sender, EventArgs e){
			OnAdd(InputStyle.DropDownList);
		}
		private void OnAddFileBox(object sender, EventArgs e){
			OnAdd(InputStyle.File);
		}
	}
}
