using System;
using System.ComponentModel;
using System.Web.UI;

namespace PelraNex.Controls.MasterPages{
	[ ToolboxItem( false ) ]
	public class HtmlScript : LiteralControl{
		private const string srcFormat = "<script src=\"{0}\" type=\"text/javascript\"></script>";
 
		#region Public Properties
		[ Category( "Behavior" ), DefaultValue( "" ), PersistenceMode( PersistenceMode.Attribute )]
		public virtual string Src {
			get {
				object o = ViewState["Src"];
				return (o==null) ? string.Empty : (string)o;
			}
			set {
				ViewState["Src"] = value; 
			}
		}
		#endregion
		protected override void Render(HtmlTextWriter writer){
			// The format uses only the resolved URL; the extra raw Src argument is ignored.
			writer.WriteLine(srcFormat,this.Page.ResolveUrl(Src),Src);
		}

	}
}
