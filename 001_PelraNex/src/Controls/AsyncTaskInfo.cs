/*
 * Shows the state of server-side async tasks in a label that the browser refreshes by itself. At
 * PreRender it registers a script that calls back to the server every DueTime milliseconds. The
 * callback reply replaces the inner HTML of the element with this control's client id. On each
 * callback, RaiseCallbackEvent reads AsyncTaskManager.Instance().CurrentTasks, builds text or HTML
 * according to InfoStyle and stores it in the info field. GetCallbackResult then returns that
 * field to the browser.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace PelraNex.Controls
{
    /// <summary>
    /// 异步提示控件
    /// </summary>
    [ToolboxData("<{0}:AsyncTaskInfo runat=server></{0}:AsyncTaskInfo>"), ToolboxBitmap(typeof(AsyncTaskInfo), "Resource.Control.bmp")]
    public class AsyncTaskInfo : System.Web.UI.WebControls.Label,ICallbackEventHandler
    {
        /// <summary>
        /// Holds the snippet that RaiseCallbackEvent builds until GetCallbackResult returns it. It
        /// starts empty and stays empty when InfoStyle matches none of the three branches.
        /// </summary>
        private string info= "";

        /// <summary>
        /// 响应客户端的URL
        /// </summary>
        [Category("Appearance"), Bindable(true), DefaultValue(false)]
        public String ClientOnClick
        {
            get
            {
                object o = ViewState["ClientOnClick"];
                if ( o != null)
                    return (String)o;
                return "";
            }
            set
            {
                ViewState["ClientOnClick"] = value;
            }
        }

        /// <summary>
        /// 信息风格
        /// </summary>
        [Category("Appearance"), Bindable(true), DefaultValue(false)]
        public AsyncTaskInfoStyle InfoStyle
        {
            get
            {
                object o = ViewState["InfoStyle"];
                if (o != null)
                    return (AsyncTaskInfoStyle)o;
                return AsyncTaskInfoStyle.Least;
            }
            set
            {
                ViewState["InfoStyle"] = value;
            }
        }

        /// <summary>
        /// 客户端异步调用服务器端的时间间隔，单位为毫秒
        /// </summary>
        [Category("Appearance"),Bindable (true),DefaultValue(false)]
        public long DueTime
        {
            // The polling interval is in milliseconds and is 1000 when unset. Its decimal text
            // goes into the setInterval call, so 2500 polls every 2.5 seconds.
            get { 
                object o = ViewState["DueTime"];
                if ( o != null){
                    return (long)o;
                }
                return 1000;
            }
            set{
                ViewState["DueTime"] = value;
            }
        }

        /// <summary>
        /// 异步任务执行中显示的图片路径
        /// </summary>
        [DefaultValue(""),PersistenceMode (PersistenceMode.Attribute),Editor (typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)),  Category("Appearance")]
        public String TaskImageUrl
        {
            get { 
                object o = ViewState["TaskImageUrl"];
                if ( o != null)return (String)o;
                return String.Empty;
            }
            set {
                ViewState["TaskImageUrl"] = value;
            }
        }

        /// <summary>
        /// 异步任务执行完毕时显示的图片路径
        /// </summary>
        [DefaultValue ("") ,PersistenceMode (PersistenceMode.Attribute),Editor (typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)), Category("Appearance")]
        public String TaskEmptyImageUrl
        {
            get {
                object o = ViewState["TaskEmptyImageUrl"];
                if (o != null) return (String)o;
                return String.Empty;
            }
            set {
                ViewState["TaskEmptyImageUrl"] = value;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The onclick handler and the hand cursor are added only when ClientOnClick is
            // non-empty. They go onto the same tag as the base label attributes.
            if ( !String.IsNullOrEmpty(ClientOnClick )){
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, ClientOnClick);
                writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "hand");
            }
            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// 添加脚本
        /// </summary>
        static string script =@"
<script type ='text/javascript'> 
 function ___asyntask(){     
       [DoCallback]; 
 }
window.setInterval('___asyntask()',[DueTime]);
function get_asyntaskinfo(args,context){
  document.getElementById('[id]').innerHTML=args;
}
</script>";

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The key is the control's full type name, so every AsyncTaskInfo on a page uses the
            // same key. The [id], [DueTime] and [DoCallback] placeholders are filled from the
            // instance that registers the block.
            string key = GetType().FullName;
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered(key))
            {
                // [DoCallback] becomes the client call that sends the fixed argument '' to this
                // control. It hands the server's reply to get_asyntaskinfo, which writes it as
                // innerHTML of the element with this ClientID.
                this.Page.ClientScript.RegisterClientScriptBlock(GetType(), key, script
                    .Replace("[id]", ClientID)
                    .Replace("[DueTime]", DueTime.ToString())
                    .Replace("[DoCallback]", Page.ClientScript.GetCallbackEventReference (this,"''","get_asyntaskinfo",null)));
            }
        }

        /// <summary>
        /// ASP.NET calls this after RaiseCallbackEvent in the same callback, so it returns the
        /// snippet that method just stored.
        /// </summary>
        public string GetCallbackResult()
        {
            return info;
        }

        /// <summary>
        /// The argument is not used, because the script always sends ''. The result depends only on
        /// InfoStyle and the manager's current task set.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {
            AsyncTaskManager tm = AsyncTaskManager.Instance();
            if (InfoStyle == AsyncTaskInfoStyle.Least)
            {
                // Least gives plain text with only the count, e.g. 3 running tasks produce
                // 有3个任务在执行.
                info = "有" + tm.CurrentTasks.Count + "个任务在执行";
            }
            else if (InfoStyle == AsyncTaskInfoStyle.Detailed)
            {
                // Detailed puts the count first, then adds one dd entry per task with its name,
                // its TaskProgress() text and the elapsed time.
                info = "<dl><dt>有" + tm.CurrentTasks.Count + "个任务在执行</td>";
                // The manager adds and sweeps tasks under the same lock.
                lock (tm.CurrentTasks)
                foreach (AsyncTask t in tm.CurrentTasks.Values)
                {
                    // The time is measured from StartedTime to now, and the Hours, Minutes and
                    // Seconds components of the TimeSpan build the time text.
                    TimeSpan sp = DateTime.Now - t.StartedTime;
                    string time = "";
                    if (sp.Hours > 0)
                    {
                        time = sp.Hours + "时";
                    }
                    // Once hours are shown, minutes are always shown, even when zero; if both are
                    // zero, only seconds appear. For example, 1h 0m 5s gives 1时0分5秒, and 0h 0m 7s
                    // gives 7秒.
                    if (time.Length > 0)
                    {
                        time += sp.Minutes + "分";
                    }
                    else
                    {
                        if (sp.Minutes > 0) time = sp.Minutes + "分";
                    }
                    time += sp.Seconds + "秒";
                    info += "<dd>" + t.Name + ": " + t.TaskProgress() +" (用时"+ time+")</dd>";
                }
                info += "</dl>";
            }
            else if (InfoStyle == AsyncTaskInfoStyle.Image)
            {
                // Image shows TaskImageUrl while any task is in the set and TaskEmptyImageUrl when
                // the set is empty. The URL is placed into the src attribute unchanged.
                if (tm.CurrentTasks.Count > 0)
                    info = "<img src='" + TaskImageUrl + "' border='0'/>";
                else
                    info = "<img src='" + TaskEmptyImageUrl + "' border='0'/>";
            }
        }
    }
}
