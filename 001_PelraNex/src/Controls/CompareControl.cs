/*
 * A checkbox for choosing products to compare, which also carries the page-wide settings for a
 * client comparison script. Before rendering, OnPreRender fills the `_script` template with the
 * captions, the limit, the target URL, the panel id and the messages. It then registers that block
 * and the embedded compare.js resource on the page. When rendering, AddAttributesToRender gives
 * each checkbox an onclick that calls the client `check` function with this control's SortId and
 * Name. Every setting is kept in ViewState and falls back to a built-in default when unset.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelraNex.Controls
{
    [ToolboxData("<{0}:CompareControl runat=server></{0}:CompareControl>")]
    [System.ComponentModel.Designer(typeof(PelraNex.Controls.Design.DefaultDesginer))]
    [System.Drawing.ToolboxBitmap(typeof(CompareControl), "Resource.Control.bmp")]
    public class CompareControl : System.Web.UI.WebControls.CheckBox
    {
        #region "属性"
        [System.ComponentModel.Category("Appearance"),
         PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.DefaultValue("")]
        public string ClearButtonCaption
        {
            get
            {
                // Like the other properties here, the value lives in ViewState under its own key,
                // so a value set in markup or code survives postbacks; an unset key yields the
                // built-in caption.
                object obj = ViewState["ClearButtonCaption"];
                if (obj != null)
                    return (string)obj;
                else
                    return "全部清空";
            }
            set
            {
                this.ViewState["ClearButtonCaption"] = value;
            }
        }

        [PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.Category("Appearance"),
         System.ComponentModel.DefaultValue("")]
        public string CompareButtonCaption
        {
            get
            {
                object obj = ViewState["CompareButtonCaption"];
                if (obj != null)
                    return (string)obj;
                else
                    return "开始对比";
            }
            set
            {
                this.ViewState["CompareButtonCaption"] = value;
            }
        }

         [PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.Category("Appearance"),
         System.ComponentModel.DefaultValue("")]
        public int Max
        {
            get
            {
                // Default limit is 5. The same number becomes `compareCount` in the script and
                // fills the `{0}` of MessageOverrunString.
                object obj = ViewState["Max"];
                if (obj != null)
                    return (int)obj;
                else
                    return 5;
            }
            set
            {
                this.ViewState["Max"] = value;
            }
        }

        /// <summary>
        /// 获取或设置 URL 链接到第二个网页的 URL。 
        /// </summary>
        [System.ComponentModel.Category("Appearance"),
         PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.DefaultValue(""),
         System.ComponentModel.Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string CompareUrl
        {
            get
            {
                // Stored under the ViewState key "NavigateUrl", not "CompareUrl". Unset gives an
                // empty string, which is passed to the script as `compareUrl`.
                object obj = ViewState["NavigateUrl"];
                return obj == null ? String.Empty : (string)obj;
            }
            set
            {
                this.ViewState["NavigateUrl"] = value;
            }
        }

        [System.ComponentModel.Category("Appearance"),
         PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.DefaultValue("")]
        public string ContentPanelId
        {
            get
            {
                // Client id of the element the script uses as `panelId`. Empty when unset.
                object obj = ViewState["ContentPanelId"];
                if (obj != null)
                    return (string)obj;
                else
                    return "";
            }
            set
            {
                this.ViewState["ContentPanelId"] = value;
            }
        }

        [PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.Category("Appearance"),
         System.ComponentModel.DefaultValue("")]
        public string SortId
        {
            get
            {
                // SortId and Name are not part of the shared script; they go into each checkbox's
                // own onclick call.
                object obj = ViewState["SortId"];
                if (obj != null)
                    return (string)obj;
                else
                    return "";
            }
            set
            {
                ViewState["SortId"] = value;
            }
        }

        [System.ComponentModel.Category("Appearance"),
         PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.DefaultValue("")]
        public string Name
        {
            get
            {
                object obj = ViewState["Name"];
                if (obj != null)
                    return (string)obj;
                else
                    return "";
            }
            set
            {
                this.ViewState["Name"] = value;
            }
        }

        [System.ComponentModel.Category("Appearance"),           
         PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.DefaultValue("")]
        public string MessageOverrunString
        {
            get
            {
                // The default text holds a `{0}` placeholder, which OnPreRender fills with Max
                // before it reaches the script.
                object obj = ViewState["MessageOverrunString"];
                if (obj != null)
                    return (string)obj;
                else
                    return "对不起，您只能选择{0}款同类产品比较！";
            }
            set
            {
                this.ViewState["MessageOverrunString"] = value;
            }
        }

        [PersistenceMode(PersistenceMode.Attribute),
         System.ComponentModel.Category("Appearance"),
         System.ComponentModel.DefaultValue("")]
        public string MessageDeficientString
        {
            get
            {
                // Passed to the script unchanged as `msg_cannot`.
                object obj = ViewState["MessageDeficientString"];
                if (obj != null)
                    return (string)obj;
                else
                    return "系统提示：请至少选择两款产品进行对比！";
            }
            set
            {
                this.ViewState["MessageDeficientString"] = value;
            }
        }
        #endregion
        /// <summary>
        /// Each bracketed name matches a key given to the formatter in OnPreRender.
        /// `[compareCount]` sits unquoted, so it must stay a number. The other values land inside
        /// single-quoted script strings, and the block ends by calling `redraw()`.
        /// </summary>
        string _script = @"
<script type='text/javascript'> 
<!--
compareUrl='[compareUrl]';
msg_overrun='[msg_overrun]';
msg_cannot='[msg_cannot]';
panelId='[panelId]'
compareText='[compareText]';
compareCount=[compareCount];
compareClear='[compareClear]';
redraw();
//-->
</script>";

        protected override void OnPreRender(EventArgs e)
        {
            PelraNex.Formatting formatter = new PelraNex.Formatting();
            formatter.Add("panelId", ContentPanelId);
            formatter.Add("compareText", CompareButtonCaption);
            formatter.Add("compareCount", Max.ToString());
            formatter.Add("compareUrl", CompareUrl);
            formatter.Add("msg_cannot", MessageDeficientString);
            // With Max = 3, the `{0}` in the message becomes 3. A custom message whose braces do
            // not form a valid format item makes `string.Format` throw `FormatException` here.
            formatter.Add("msg_overrun", string.Format(MessageOverrunString, Max));
            formatter.Add("compareClear", ClearButtonCaption);
            string html = formatter.Format(_script);

            // Registered by type and resource name, so the script file is referenced once per page
            // however many of these controls there are.
            Page.ClientScript.RegisterClientScriptResource(typeof(CompareControl),
            "PelraNex.Resources.compare.js");
            // Every instance uses the same type and the same empty key. ClientScriptManager keeps
            // only the first registration for a type and key, so on a page with several of these
            // controls the first one's values set the shared script variables.
            Page.ClientScript.RegisterStartupScript(typeof(CompareControl), "", html);

            base.OnPreRender(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The onclick passes SortId, the element's own id and Name to `check`, and it is added
            // before the base attributes are written.
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick,
            string.Format("javascript:check('{0}',this.id,'{1}');", SortId, Name));
            base.AddAttributesToRender(writer);

        }
    }
}
