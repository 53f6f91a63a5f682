/*
 * Renders a progress table that the browser polls through ASP.NET client callbacks. The script
 * registered in OnPreRender calls back every 200 ms. RaiseCallbackEvent looks up the Progress
 * entry named by the k query-string value and builds a reply in callbackResult, which
 * GetCallbackResult returns to the script's update function. update shows the status text and sets
 * the widths of the bar and bar2 cells. Any reply without exactly three parts closes the window,
 * including the empty reply sent once the work reaches its maximum.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

namespace PelraNex.Controls
{
    [ToolboxData("<{0}:ProgressBar runat=server ></{0}:ProgressBar>")]
    [ToolboxBitmap(typeof(Helpicon), "Resource.Control.bmp")]
    public class ProgressBar : Table, ICallbackEventHandler
    {
        /// <summary>
        /// [DoCallback] is replaced in OnPreRender with the framework's callback call, which sends
        /// flag as the argument and hands the reply to update.
        /// </summary>
        private string script = @"
<script type ='text/javascript'> 
//<--  

function getProgress()
{  
   var flag = '';  
  [DoCallback];                  
}
function update(args,context) {    
   var req = args;
   req = req.replace(/^\s+|\s+$/g,''); 
   var reqs=req.split('|');
   if ( reqs.length == 3){    
       try{ 
           document.title = reqs[0];
           document.getElementById('status').innerText=reqs[0];
           document.getElementById('bar').width=reqs[1];
           document.getElementById('bar2').width=reqs[2]; 
      }catch (ex){}
   }else {
       window.close();
   }  
}

window.setInterval('getProgress()', 200); 
//-->
</script>";
        /// <summary>
        /// The status, bar and bar2 ids are fixed strings, and update finds its cells by exactly
        /// these names.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<tr>");
            html.Append("   <td height='8'></td>");
            html.Append("</tr>");
            html.Append("<tr>");
            html.Append("  <td>");
            html.Append(" <table width='100%' height='10' border='0' cellspacing='0' cellpadding='0' align='center'>");
            html.Append("<TR>");
            html.Append("<TD height=22 id='status'></TD></TR> ");
            html.Append("<TR>");
            html.Append("<TD height=15>");
            html.Append("<TABLE style='BORDER-RIGHT: #ffffff 1px solid; BORDER-TOP: #999999 1px outset; BORDER-LEFT: #999999 1px outset; BORDER-BOTTOM: #ffffff 1px solid' height='100%' cellSpacing=0 cellPadding=1 width='100%' align=center border=0>");
            html.Append("  <TR>");
            html.Append("    <TD id='bar' bgColor='highlight' width='1px' ></TD>");
            html.Append("    <TD id='bar2'></TD>");
            html.Append(" </TR>");
            html.Append("</TABLE>");
            html.Append("</TD>");
            html.Append("</TR>");
            html.Append("</table>");
            html.Append("</td>");
            html.Append("</tr>");
            writer.Write(html.ToString());

        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.ClientScript.IsClientScriptBlockRegistered(this.GetType().FullName) == false)
            {
                // The callback reference points at this control, so each poll reaches this
                // instance's RaiseCallbackEvent.
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.GetType().FullName, script.Replace("[DoCallback]", Page.ClientScript.GetCallbackEventReference(this, "flag", "update", null)));
            }
        }
        private string callbackResult = "";
        public string GetCallbackResult()
        {
            return callbackResult;
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
            MContext c = MContext.Current;
            string key = c.QueryString["k"];
            Progress progress = Progress.GetProgress(key);
            // Once Value reaches Maximum the reply is empty, and update's length check then closes
            // the window.
            if (progress.Value < progress.Maximum)
            {
                string ps = Progress.GetPercentage(key);
                // A zero percentage is raised to 1, which keeps the bar cell from being sized 0%.
                if (ps == "0")
                {
                    ps = "1";
                }
                // For example, a percentage of "37" gives "status|37%|63%", which update splits
                // into the title text, the bar width and the width of the rest.
                callbackResult = progress.StatusText + "|" + ps + "%|" + Convert.ToString(100 - int.Parse(ps) + "%");
            }
            else
            {
                callbackResult = "";
            }

        }
    }
}
