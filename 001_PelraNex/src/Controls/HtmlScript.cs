/*
 * Writes one script tag whose src is Src passed through Utils.ResolveSinkUrl; Src lives in
 * ViewState and is empty until set.
 */
namespace PelraNex.Controls
{

	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI;



	/// <summary>
	/// Hidden from the toolbox; HtmlHeader creates these through AddScript and gives them priority
	/// 96.
	/// </summary>
	[ToolboxItem(false)]
	public class HtmlScript : LiteralControl
	{
		
		[Category("Behavior")]
		[DefaultValue("")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public virtual string Src
		{
			get
			{
				Object s = ViewState["Src"];
				if(s!=null)
				{
					return (string)s;
				}
				return string.Empty;
			}
			set
			{
				ViewState["Src"] = value;
			}
		}

		private const string srcFormat = "<script src=\"{0}\" type=\"text/javascript\"></script>";
		
		protected override void Render(HtmlTextWriter writer)
		{
			writer.WriteLine(srcFormat, Utils.ResolveSinkUrl(Src), Src);
		}

	}

}
