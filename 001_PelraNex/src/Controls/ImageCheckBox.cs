/*
 * Draws a checked or unchecked state as a single 16×15 img tag instead of an input element. The
 * image comes from TrueImageUrl or FalseImageUrl, which are kept in view state. When the property
 * for the current state is empty, the URL is read instead from a Settings("Control") section held
 * in a static field that every instance shares. Checked and RenderTitle sit in plain private
 * fields rather than view state, so they hold only what was set during the current request.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Configuration;
using PelraNex.Configuration;

namespace PelraNex.Controls
{
    [
    ToolboxData("<{0}:ImageCheckBox runat=server></{0}:ImageCheckBox>"),
    ToolboxBitmap(typeof(ImageCheckBox), "Resource.Control.bmp"),
    ]
    public class ImageCheckBox : WebControl
    {
        #region public
        [Category("Appearance"), DefaultValue(false)]
        [Bindable(true)]
        public virtual bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
            }
        }
        [
        Category("Appearance"),
        Bindable(true),
        DefaultValue(false)
        ]
        public bool RenderTitle
        {
            get
            {
                return _renderTitle;
            }
            set
            {
                _renderTitle = value;
            }
        }
        [
        Category("Appearance"),
        Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)),
        PersistenceMode(PersistenceMode.Attribute),
        DefaultValue("")
        ]
        public string TrueImageUrl
        {
            get
            {
                object o= ViewState["TrueImageUrl"];
                 return o ==null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["TrueImageUrl"] = value;
            }
        }

        [
        Category("Appearance"),
        Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)),
        PersistenceMode(PersistenceMode.Attribute),
        DefaultValue("")
        ]
        public string FalseImageUrl
        {
            get
            {
                object o = ViewState["FalseImageUrl"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["FalseImageUrl"] = value;
            }
        }

        #endregion
        public ImageCheckBox()
        {

        }
        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteBeginTag("img");

            // Built on the first render that finds it missing, then reused by every later render
            // of any instance, because the field is static.
            if (ControlSet == null) ControlSet = new Settings("Control");
            // strKey names the settings entry matching the current state and is read only when
            // that state's URL property is empty. For example, with Checked true and TrueImageUrl
            // empty, the settings value under "TrueImageUrl" is resolved and used.
            string strKey = Checked ? "TrueImageUrl" : "FalseImageUrl";
            string strImageUrl = Checked ? TrueImageUrl : FalseImageUrl;
            string strImageUrlU = strImageUrl == string.Empty ? ResolveUrl(ControlSet.GetValue(strKey).ToString()) : strImageUrl;

            writer.WriteAttribute("src", strImageUrlU);
            // The size is fixed and ignores the control's Width and Height.
            writer.WriteAttribute("height", "15");
            writer.WriteAttribute("width", "16");
            // With RenderTitle on, alt carries one of two fixed strings, chosen by Checked.
            if (RenderTitle) writer.WriteAttribute("alt", Checked ? "是" : "否");
            // The tag is self-closed, so nothing from the control's child controls or contents is
            // rendered.
            writer.Write(HtmlTextWriter.SelfClosingTagEnd);
        }

        /// <summary>
        /// Lazily created configuration source for the fallback image URLs, shared by all
        /// instances.
        /// </summary>
        private static PelraNex.Configuration.Settings ControlSet;

        private bool _checked = false;
        private bool _renderTitle = false;
    }
}
