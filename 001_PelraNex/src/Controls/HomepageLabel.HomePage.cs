/*
 * Adds a HomePage string to HomepageLabel, kept in view state and read back as empty when unset,
 * plus a private GetUrl helper that substitutes the current request's host name when given a null
 * or empty URL.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;

namespace PelraNex.Controls
{
    public partial class HomepageLabel : BaseLabel
    {
        private string GetUrl(string  url)
        {
            try
            {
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
                // Any exception, for example from reading the request, turns into an empty string
                // instead of propagating.
                return "";
            }
        }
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
