/*
 * Renders an anchor that, when clicked, asks the browser through window.external.addFavorite to
 * bookmark a URL under a title. The caption, URL and title live in ViewState. When unset, the URL
 * falls back to the current site base from MContext and the title to the configured site title,
 * both worked out again on every read.
 */
namespace PelraNex.Controls
{
    [System.Drawing.ToolboxBitmap(typeof(FavoriteLabel), "Resource.Control.bmp")]
    [System.Web.UI.ToolboxData("<{0}:FavoriteLabel runat=server></{0}:FavoriteLabel>")]
    public class FavoriteLabel : BaseLabel
    {
        private const string function = "window.external.addFavorite('{0}','{1}')";

        private string _Text = "加为收藏";

        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            // Base attributes are queued on the writer first, so they, the onclick and the href
            // all land on the A tag opened below.
            AddAttributesToRender(output);

            output.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Onclick, string.Format(function, SiteUrl, Name));
            output.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Href, "#");
            output.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.A);

            if (ImageUrl != string.Empty)
            {
                RenderImage(output);
            }

            if (Text != null)
                output.Write(Text);
            else
                output.Write(_Text);

            output.RenderEndTag();
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue("加为收藏")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public override string Text
        {
            get
            {
                object s = ViewState["Body"];
                // Stored under the ViewState key Body. When unset, the getter returns the same
                // literal as the DefaultValue attribute.
                return s != null ? (string)s : "加为收藏";
            }

            set
            {
                ViewState["Body"] = value;
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue("")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public string SiteUrl
        {
            get
            {
                object s = ViewState["SiteUrl"];
                return s == null ? PelraNex.MContext.Current.UrlBase : (string)s;
            }

            set
            {
                ViewState["SiteUrl"] = value;
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue("")]
        [System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public string Name
        {
            get
            {
                object s = ViewState["Name"];
                return s != null ? (string)s : PelraNex.Configuration.GeneralConfig.SiteTitle;
            }

            set
            {
                ViewState["Name"] = value;
            }
        }
    }
}
