using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
namespace PelraNex.Controls
{
    /// <summary>
    /// 用于显示时间
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:TimeLabel runat=server></{0}:TimeLabel>")]
    [ToolboxBitmap(typeof(DateLabel), "Resource.Control.bmp")]
    public class TimeLabel : BaseLabel
    {
        /// <summary>
        /// Writes the server time once inside a span, then calls showtime to keep it updated in the
        /// browser.
        /// </summary>
        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            AddAttributesToRender(output);
            output.RenderBeginTag(HtmlTextWriterTag.Span);
            if (ImageUrl != string.Empty)
            {
                RenderImage(output);
            }
            // Server-side initial value, so the span has text before the script first runs.
            output.Write(GetTimeString());
            output.RenderEndTag();
            // Emitted after the closing tag so the element already exists when showtime looks it
            // up.
            output.Write("<script language='JavaScript'>showtime('" + ID + "')</script>");
        }
        /// <summary>
        /// 24-hour values padded to two digits, e.g. 9:05:03 gives "09:05:03  AM" and 14:30:00
        /// gives "14:30:00  PM". The client script uses one space instead of two.
        /// </summary>
        private string GetTimeString()
        {
            int hour = DateTime.Now.Hour;
            int minute = DateTime.Now.Minute;
            int second = DateTime.Now.Second;
            string h = hour.ToString(); string m = minute.ToString(); string s = second.ToString();
            string d = "AM";
            if (hour <= 9)
                h = '0' + hour.ToString();
            if (hour == 0 || hour > 12)
                d = "PM";
            if (minute <= 9)
                m = '0' + minute.ToString();
            if (second <= 9)
                s = '0' + second.ToString();
            return h + ":" + m + ":" + s + "  " + d;
        }
        /// <summary>
        /// Makes showtime reschedule itself every 1000 ms for the same element id.
        /// </summary>
        private static string setTimeout = "setTimeout(\"showtime('\"+ id +\"')\",1000);";
        private static string script = @"
<script language='JavaScript'>        
function showtime(id)
{
  var o = document.getElementById(id);
  now = new Date();           
  var h = now.getHours();
  var m = now.getMinutes();
  var s = now.getSeconds();
  var dn = 'AM';
  if (h<=9) h='0'+h;   
  if (h==0 || h>12)   dn = 'PM';    
  if (m<=9) m='0'+m;   
  if (s<=9) s='0'+s;    
  t = h+':'+m+':'+s+' '+dn;         
  o.innerHTML=t;" + setTimeout + "        \r\n}\r\n</script>";
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.Page != null)
            {
                ClientScriptManager cs = Page.ClientScript;
                Type csType = Page.GetType();
                // One block per page type and key, so several TimeLabels share a single showtime
                // function.
                if (!cs.IsClientScriptBlockRegistered(csType, key))
                    cs.RegisterClientScriptBlock(csType, key, script, false);
            }
        }
        private string key = "lock_script";

    }
}
