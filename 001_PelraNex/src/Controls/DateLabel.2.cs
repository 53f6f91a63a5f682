using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Resources;
using System.Drawing;

namespace PelraNex.Controls
{
	#region 时间显示

	[
	DefaultProperty("Text"),
	ToolboxData("<{0}:DateLabel runat=server></{0}:DateLabel>"),
	ToolboxBitmap(typeof(DateLabel),"Resource.Control.bmp")
	]
	public class DateLabel : BaseLabel
	{
		/// <summary>
		/// 输出控件
		/// </summary>
		protected override void Render(HtmlTextWriter output) 
		{
			AddAttributesToRender(output);
			output.RenderBeginTag(HtmlTextWriterTag.Span);

			// The image is drawn only when ImageUrl is non-empty, and always before the date text.
			if (ImageUrl != string.Empty)
			{
				RenderImage(output);
			}
			output.Write(GetDateString());
			output.RenderEndTag();
		}

		/// <summary>
		/// 取得当前的日期
		/// </summary>
		/// <returns>返回格式为“2005年8月8日   星期一”</returns>
		public string GetDateString()
		{
			// Indexed by DayOfWeek, where Sunday is 0, so Sunday shows "日".
			string[] weeks={"日","一","二","三","四","五","六"};
			DateTime Today=DateTime.Today;
			// Uses the server's date, with month and day unpadded: 1 March gives "3月1日".
			return Today.Year+"年"+Today.Month+"月"+Today.Day+"日   星期"+ weeks[(int)Today.DayOfWeek];
		}
	}

	#endregion 
}
