/*
 * Wraps an HtmlInputFile created in the constructor and renders that input instead of any markup
 * of its own. At render time the wrapper's attributes are copied onto the inner input, along with
 * its ID and CssClass, so a page sets them on this control but the output is the inner input
 * element.
 */
namespace PelraNex.Controls {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	[ToolboxData("<{0}:InputFile runat=server></{0}:InputFile>"),ToolboxItem(false)
	,ToolboxBitmap(typeof(InputFile),"Resource.Control.bmp")]
	public class InputFile : WebControl {

		HtmlInputFile _InputFile;
		public InputFile() {
			_InputFile = new HtmlInputFile();
			_InputFile.Attributes.Add("runat","server");
		}


		#region Public Method
		public HtmlInputFile HtmlInputFile{
			get{return _InputFile;}
		}
		[Category("Appearance"), DefaultValue(""),PersistenceMode(PersistenceMode.Attribute)]
		public string FileName {
			get {
				object fileName = ViewState["FileName"];
				return fileName == null ? string.Empty : 
					(string)fileName;
			}
			set {
				ViewState["FileName"] = value;
			}
		}
		#endregion
		protected override void OnPreRender(EventArgs e) {
			// Falling back to UniqueID gives Render an ID to copy onto the inner input.
			if(ID == null) {
				ID = UniqueID;
			}

			base.OnPreRender(e);
		}
		protected override void Render(HtmlTextWriter writer) {
			foreach(string key in Attributes.Keys) {
				// Attributes with empty values are skipped rather than copied.
				if(Attributes[key] != string.Empty)
					_InputFile.Attributes.Add(key,Attributes[key]);
			}
			// A name attribute copied from the wrapper is dropped before output.
			_InputFile.Attributes.Remove("name");
				// The indexer replaces any ID attribute that the loop copied.
				_InputFile.Attributes["ID"] = ID;
			if(CssClass != string.Empty)_InputFile.Attributes.Add("class",CssClass);
			_InputFile.RenderControl(writer);
		}
	}
}
