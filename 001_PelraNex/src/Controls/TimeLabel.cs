/*
 * A label that shows the server's current time in a `span` and then keeps it ticking in the
 * browser. Render writes the time with a call to the client `showtime` function. OnLoad registers
 * that function once per page type, and it rewrites the span and reschedules itself every second.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelraNex.Controls
{
      [DefaultProperty("Body"),
    ToolboxData("<{0}:TimeLabel runat=server></{0}:TimeLabel>"),
    ToolboxBitmap(typeof(DateLabel), "Resource.Control.bmp")
    ]
    public class TimeLabel : BaseLabel
    {

        protected override void Render(HtmlTextWriter output)
        {
            AddAttributesToRender(output);
            output.RenderBeginTag(HtmlTextWriterTag.Span);
            if (ImageUrl != string.Empty)
            {
                this.RenderImage(output);
            }
            output.Write(GetTimeString());
            output.RenderEndTag();
            // The call is written right after the closing `span`, so the element exists when it
            // runs. It starts the once-a-second refresh for this label's ClientID.
            output.Write("<script language='JavaScript'>showtime('"+this.ClientID+"')</script>");
        }


        /// <summary>
        /// All TimeLabels on a page share this key, so `showtime` is defined once.
        /// </summary>
        string key = "lock_script";

        /// <summary>
        /// Spliced into the end of the `showtime` body, so each call schedules the next one for the
        /// same id after 1000 ms.
        /// </summary>
        private static string setTimeout =
        "setTimeout(\"showtime('\"+ id +\"')\",1000);";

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
  if (h>=12)   dn = 'PM';    
  if (m<=9) m='0'+m;   
  if (s<=9) s='0'+s;    
  t = h+':'+m+':'+s+' '+dn;         
  o.innerHTML=t;" + setTimeout + "        \r\n}\r\n</script>";

        private string GetTimeString()
        {
            int h, m, s;
            string strTime, strMinute, strSecond, strDN;
            h = DateTime.Now.Hour;
            m = DateTime.Now.Minute;
            s = DateTime.Now.Second;
            strTime = h.ToString();
            strMinute = m.ToString();
            strSecond = s.ToString();
            strDN = "AM";
            // At 14:05:09 this yields "14:05:09  PM"; hours stay in 24-hour form. The server
            // string puts two spaces before AM/PM, while the client one uses a single space.
            if (h <= 9) strTime = '0' + h.ToString();
            if (h >= 12) strDN = "PM";
            if (m <= 9) strMinute = '0' + m.ToString();
            if (s <= 9) strSecond = '0' + s.ToString();
            
            return strTime + ":" + strMinute + ":" + strSecond + "  " + strDN;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page != null)
            {
                ClientScriptManager cs = Page.ClientScript;
                Type ct = Page.GetType();
                if (!cs.IsClientScriptBlockRegistered(ct, key))
                {                   
                    // The last argument is false because the script text already carries its own
                    // script tags.
                    cs.RegisterClientScriptBlock(ct, key, script, false);
                }
            }
        }
    }
}
