/*
 * Renders a span showing today's date in Chinese year-month-day form with the weekday, preceded by
 * an image when ImageUrl is set.
 */
namespace PelraNex.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// DateLabel 显示今天日期的文本框
	///  在web page 中使用 
	///  用法 <mc:DateLabel  runat="server"/>
	/// </summary>
	[ToolboxBitmap(typeof(DateLabel),"Resource.Control.bmp")]
	[ToolboxData("<{0}:DateLabel runat=server></{0}:DateLabel>")]
	[DefaultProperty("Body")]
	public class DateLabel:BaseLabel
	{				
		protected override void Render(HtmlTextWriter output) 
		{
			AddAttributesToRender(output); 
			output.RenderBeginTag(HtmlTextWriterTag.Span);   	
			if(this.ImageUrl!=string.Empty)
			{
				this.RenderImage(output);
			}				
			output.Write(GetDateString()); 
			output.RenderEndTag();
		}

		public string GetDateString()
		{
			// Indexed by DayOfWeek, where Sunday is 0, so the first entry is Sunday's character.
			string[] day={"日","一","二","三","四","五","六"};
			DateTime t=System.DateTime.Today;
			// Numbers are not zero-padded, so the third month prints as 3 rather than 03.
			return t.Year.ToString() + "年"+t.Month.ToString()+"月"+t.Day.ToString()+"日   星期"+day[(int)t.DayOfWeek];
		}
	}
}
