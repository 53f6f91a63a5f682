using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;

namespace PelraNex.Controls
{
    /// <summary>
    /// Clickable span that uses the homepage behaviour of older Internet Explorer versions to offer
    /// setting a URL as the browser home page.
    /// </summary>
    [
    ToolboxData("<{0}:HomepageLabel runat=server></{0}:HomepageLabel>"),
    ToolboxBitmap(typeof(HomepageLabel), "Resource.Control.bmp"),
    ]
    public class HomepageLabel : BaseLabel
    {
        /// <summary>
        /// {0} is placed inside single quotes in script, so a URL that contains a quote would break
        /// the generated handler.
        /// </summary>
        private const string function = "this.style.behavior='url(#default#homepage)';this.setHomePage('{0}');return(false);";
        protected override void Render(HtmlTextWriter output)
        {
            // A cursor style set in markup is kept; only a missing value is filled in with "hand".
            if (Style["cursor"] == null)
                Style["cursor"] = "hand";
            AddAttributesToRender(output);
            output.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format(function, GetUrl(HomePage)));
            output.RenderBeginTag(HtmlTextWriterTag.Span);
            if (ImageUrl != string.Empty)
            {
                RenderImage(output);
            }
            // A null Text falls back to the field that holds the default label.
            if (Text != null)
                output.Write(Text);
            else
                output.Write(_Text);
            output.RenderEndTag();
        }


        private string GetUrl(string  url)
        {
            try
            {
                // An empty HomePage falls back to the request's host name alone, with no scheme or
                // path; when there is no page or the request fails, the result is an empty string.
                if (url == null || url == string.Empty)
                {
                    if (Page == null) return "";
                    return Page.Request.Url.Host;
                }
                else
                {
                    return url.ToString();
                }
            }
            catch
            {
                return "";
            }
        }
        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("设为主页")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        /// <summary>
        /// 私有成员
        /// </summary>
        private string _Text = "设为主页";
        [Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), DefaultValue("")]
        public string HomePage
        {
            get
            {
                object o = ViewState["HomePage"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["HomePage"] = value;
            }
        }
    }
}
