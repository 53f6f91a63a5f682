using System;
using System.Web;
using System.Web.UI;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Diagnostics;

namespace PelraNex.Controls.Template
{
	/// <summary>
	/// BaseTemplateControl 的摘要说明。
	/// </summary>
	[PersistChildren(false)]
	[ParseChildren(true)]
	[Designer(typeof(PelraNex.Controls.Design.DefaultDesginer) )]
	public abstract class BaseTemplateControl: WebControl, INamingContainer
	{
		#region private

		private string _FileUrl = null;

		private ITemplate _template = null;

		protected abstract void AttachChildControls();

		#endregion
        
		//Overrides
		public override ControlCollection Controls
		{
			get
			{
				EnsureChildControls();
				return base.Controls;
			} 
		}

		//Overrides
		public override void DataBind()
		{
			EnsureChildControls();
			base.DataBind ();
		}
		
		#region public
	

		#region Properties
		/// <summary>
		/// 行为代码路径
		/// </summary>
		[PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
		[Category("Behavior")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string FileUrl
		{
			get {return _FileUrl;}
			set {_FileUrl = value;}
		}


		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Browsable(false), DefaultValue(null)]
		public ITemplate Template
		{
			get {return _template;}
			// Resetting the flag makes the next access rebuild the children from the new template.
			set {_template = value; ChildControlsCreated = false; }
		}
		#endregion

		//Overrides
		public override Control FindControl(string id)
		{
			// A loaded user control is its own naming container, so a miss here is searched again
			// inside the single child.
			Control c = base.FindControl (id);
			if(c==null && Controls.Count==1)
			{   //用户自定义模板在FindControl时未找到控件标识
				c = Controls[0].FindControl(id);
			}

			return c;
		}
		

	
		/// <summary>
		/// A template takes priority over FileUrl; with neither set no children are made and
		/// AttachChildControls is skipped.
		/// </summary>
		protected override void CreateChildControls()
		{
			Controls.Clear();
			if(Template!=null)
			{
				Template.InstantiateIn(this);
			}
			else if(FileUrl!=null && FileUrl!=string.Empty)
			{
                Control c = Page.LoadControl(Util.ResolveSinkUrl(FileUrl, this));
				Controls.Add(c); 
			}
			else
				return;

			// Runs only after the children exist, so derived classes can look up the controls they
			// need here.
			AttachChildControls();
		}
		
		//为设计页面作标记,方便快速定位到该控件的源代码
		[Conditional("DEBUG")]
		protected void SourceMarker(bool isStart,System.Web.UI.HtmlTextWriter writer)
		{
			if(isStart)
				writer.WriteLine("<!-- Start: {0} -->", GetType());
			else
				writer.WriteLine("<!-- End: {0} -->", GetType());
		}
		
		protected override void Render(System.Web.UI.HtmlTextWriter writer) 
		{
			SourceMarker(true,writer);
			base.Render(writer);
            SourceMarker(false, writer);
		}
		
		#endregion
	}
}
