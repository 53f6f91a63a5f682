/*
 * Renders a clickable element that reads another control's value in the browser, sends it to the
 * server through an ASP.NET client callback, and runs script on the reply. OnPreRender finds the
 * callback handler and the target control by searching outward from the parent. It then fills a
 * script template with Formatting and registers it under the ClientID. The rendered onclick calls
 * the generated [ID]_Send function, and subclasses change what happens on the reply by overriding
 * GetClientScript. All settings are kept in ViewState, so they survive postbacks.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Drawing;
using System.ComponentModel;
using PelraNex;

namespace PelraNex.Controls
{
    [ToolboxData("<{0}:Validator runat=server></{0}:Validator>")]
    [ToolboxBitmap(typeof(LinkageList), "Resource.Control.bmp")]
    public class CallbackValidator : WebControl
	{
        #region Properties
        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.Attribute), Category("Appearance")]
        public string ControlToValidate
        {
            get
            {
                object obj = this.ViewState["ControlToValidate"];
                if (obj != null)
                    return (string)obj;
                else
                    return "";
            }
            set
            {
                this.ViewState["ControlToValidate"] = value;
            }
        }
        [PersistenceMode(PersistenceMode.Attribute), Category("Appearance"), DefaultValue("")]
        public string ClientCallback
        {
            get
            {
                object obj = this.ViewState["ClientCallback"];
                if (obj != null)
                    return (string)obj;
                else
                    return "";
            }
            set
            {
                this.ViewState["ClientCallback"] = value;
            }
        }
        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string CallbackEventHandler
        {
            get
            {
                object obj = this.ViewState["CallbackEventHandler"];
                if (obj != null)
                    return (string)obj;
                else
                    return "";
            }
            set
            {
                this.ViewState["CallbackEventHandler"] = value;
            }
        }
        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public string Type
        {
            get
            {
                object obj = this.ViewState["Type"];
                if (obj != null)
                    return (string)obj;
                else
                    return "";
            }
            set
            {
                this.ViewState["Type"] = value;
            }
        }
        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public string Text
        {
            // Falls back to the control's ID when no text was set, so an unlabelled element shows
            // its ID.
            get
            {
                object obj = this.ViewState["Text"];
                if (obj != null)
                    return (string)obj;
                else
                    return this.ID;
            }
            set
            {
                this.ViewState["Text"] = value;
            }
        }

        [Category("Appearance"), DefaultValue(""), PersistenceMode(PersistenceMode.Attribute)]
        public HtmlTextWriterTag Tag
        {
            // Button is the default tag; TagKey returns this value, so the outer element follows
            // it.
            get
            {
                object obj = this.ViewState["Tag"];
                if (obj != null)
                    return (HtmlTextWriterTag)obj;
                else
                    return HtmlTextWriterTag.Button;
            }
            set
            {
                this.ViewState["Tag"] = value;
            }
        }
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return this.Tag;
            }
        }
        #endregion
        protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			// An explicit Type wins; only the default Button tag gets type="button", which keeps
			// the button from submitting the form.
			if(!string.IsNullOrEmpty(Type))
				writer.AddAttribute(HtmlTextWriterAttribute.Type,Type);
			else if(this.Tag==HtmlTextWriterTag.Button)
				writer.AddAttribute(HtmlTextWriterAttribute.Type,"button");
			// An input element has no inner content, so the text goes into its value attribute;
			// RenderContents skips the text for the same tag.
			if(this.Tag==HtmlTextWriterTag.Input)
				writer.AddAttribute(HtmlTextWriterAttribute.Value,this.Text);
			// Wires the click to the [ID]_Send function that OnPreRender registers under the same
			// ClientID.
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick,this.ClientID+"_Send()");
			base.AddAttributesToRender(writer);
        }
        protected override void  RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(this.Text) && this.Tag != HtmlTextWriterTag.Input)
                writer.Write(this.Text);
            base.RenderContents(writer);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // CallbackEventHandler must name a control reachable from the parent that implements
            // ICallbackEventHandler, as GetCallbackEventReference requires.
            Control callbackControl = GetControl(this.Parent, this.CallbackEventHandler);
            // Without a ClientCallback, the reply goes to the generated [ID]_Response, whose body
            // comes from GetClientScript.
            string cc = string.IsNullOrEmpty(this.ClientCallback) ? this.ClientID + "_Response" : this.ClientCallback;
            Control targetControl = GetControl(this.Parent, this.ControlToValidate);
            // If no control matches, ControlToValidate is used in the browser as a raw element id.
            string targetValue = targetControl == null ? this.ControlToValidate : targetControl.ClientID;
            Formatting format=new Formatting();
            format.Add("ID", this.ClientID);
            // Keys are substituted in the order they were added. Placeholders such as
            // [ControlToValidate] or [DoCallback] inside the GetClientScript text are therefore
            // replaced too, while [ID] there is not.
            format.Add("ClientScript", this.GetClientScript());
            format.Add("ControlToValidate", targetValue);
            // flag is the script variable in [ID]_Send that holds the target's value; it becomes
            // the argument sent to the server.
            format.Add("DoCallback", this.Page.ClientScript.GetCallbackEventReference(callbackControl, "flag", cc, null));
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.ClientID, format.Format(script));
        }
        private Control GetControl(Control parent, string id)
        {
            // Searches the parent's naming container first, then each ancestor in turn; returns
            // null once the root has been searched without a match.
            Control control = parent.FindControl(id);
            if (control == null && parent.Parent != null)
            {
                parent = parent.Parent;
                control = GetControl(parent, id);
            }
            return control;
        }
        /// <summary>
        /// Becomes the body of [ID]_Response, where args holds the server's reply; override it to
        /// replace the default alert.
        /// </summary>
        protected virtual string GetClientScript()
        {
            return " alert(args);";
        }

        private static readonly string script = @"
<script type ='text/javascript'> 
 function [ID]_Send(){
       var flag = document.getElementById('[ControlToValidate]').value; 
       [DoCallback]; 
 }
function [ID]_Response(args,context){
  [ClientScript]
}
</script>";
    }
}
