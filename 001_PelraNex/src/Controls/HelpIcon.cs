/*
 * Renders a label followed by a help icon whose mouse-over shows HelpText as a tooltip through an
 * embedded tooltip script. GetImage builds the icon lazily and returns the same instance every
 * time. That instance is added as a child at PreRender, and the label's mouse handlers use its
 * client id to swap it between its normal and hover images.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.ComponentModel;

namespace PelraNex.Controls
{
    /// <summary>
    /// Helpicon的摘要说明。
    /// 带“help”小图标的Label，鼠标停留在小图标上会弹出HelpText的解释。
    /// </summary>
    [ToolboxData("<{0}:Helpicon runat=server ></{0}:Helpicon>"),ToolboxBitmap(typeof(Helpicon), "Resource.Control.bmp")]     
    public class Helpicon : System.Web.UI.WebControls.Label
    {
        /// <summary>
        /// 帮助信息
        /// </summary>
        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]        
        public string HelpText
        {
            get {
                object o = ViewState["HelpText"];
                if (o != null) return (string)o;
                return "";
            }
            set {
                ViewState["HelpText"] = value;
            }
        } 
        private System.Web.UI.WebControls.Image img;

        private System.Web.UI.WebControls.Image GetImage()
        {
            // The image is built once per control instance. Later calls reuse it, so the child
            // control and the label's handlers refer to the same element.
            if (img == null)
            {
                img = new System.Web.UI.WebControls.Image();
                img.ID = this.ClientID + "__icon";
                img.Attributes.Add("border", "0");
                string text = this.HelpText;

                // A leading '$' marks a resource key: '$Name' looks up Name for the current user's
                // language instead of showing the text.
                if (!String.IsNullOrEmpty(this.HelpText) && HelpText[0] == '$')
                {
                    text = ResourceManager.GetString(text.Substring(1), MContext.Current.User.Language, false); 
                }
                // The text is JavaScript-string encoded because it sits inside a single-quoted
                // literal in the handler.
                img.Attributes.Add("onMouseOver", "return escape('" + HttpUtility.JavaScriptStringEncode(text) + "')");
                img.ImageUrl = Page.ClientScript.GetWebResourceUrl(typeof(Helpicon), "PelraNex.Resources.help_out.gif");
            }
            return this.img;
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The icon is added as a child at PreRender so it exists before rendering starts. A
            // label with children renders only them, so the text goes first as one of them.
            this.Controls.Add(new LiteralControl(this.Text));
            this.Controls.Add(GetImage());

            // This fixed key is the same for every icon on the page.
            string key = "CF28C49D-2493-4db1-BD91-8B340F985753";
            if (!Page.ClientScript.IsClientScriptBlockRegistered(key))
            {
                string script = string.Format("<script language='JavaScript' type='text/javascript' src='{0}'></script>",
                                              Page.ClientScript.GetWebResourceUrl(typeof(Helpicon), "PelraNex.Resources.wz_tooltip.js"));
                Page.ClientScript.RegisterStartupScript(typeof(Helpicon), key, script);
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);

            // A tabindex of -1 keeps the label out of the keyboard tab order. The click handler
            // stops clicks from bubbling to enclosing elements.
            writer.AddAttribute("TabIndex", "-1");
            writer.AddAttribute("onClick", "event.cancelBubble=true;return(false);");
            // The handlers set the icon's src through its client id, used as a script name. Moving
            // over the label shows the hover image, and leaving it restores the normal one.
            writer.AddAttribute("onmouseout", string.Format("{0}.src='{1}'", GetImage().ClientID, Page.ClientScript.GetWebResourceUrl(typeof(Helpicon), "PelraNex.Resources.help_out.gif")));
            writer.AddAttribute("onmousemove", string.Format("{0}.src='{1}'", GetImage().ClientID, Page.ClientScript.GetWebResourceUrl(typeof(Helpicon), "PelraNex.Resources.help_hover.gif")));
            writer.AddStyleAttribute("cursor", "help");
        }
    }
}
