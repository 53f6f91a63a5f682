/*
 * Sets the page's HTML title. The constructor loads the site name from the cache or from the
 * "sitename" app setting. Render then replaces it with any per-request title that another control
 * stored in HttpContext.Items under "pagetitle" before the head is written.
 */
using PelraNex;
using PelraNex.Controls.MasterPages;

namespace DorreTor.Components.Controls
{
    public class PageHead : HtmlHeader
    {
        public const string key = "pagetitle";

        public PageHead()
        {
            // The site name is cached. When it is missing or empty, "DorreTor" is used.
            string cachekey = "site-name";
            string title;
            object obj = CacheData.Get(cachekey);
            if (obj != null)
                title = obj.ToString();
            else
            {
                title = PelraNex.Configuration.Settings.AppSettings.Get("sitename");
                title = title != null && title != string.Empty ? title : "DorreTor";
                CacheData.Insert(cachekey, title);
            }
            Title = title;

            AddStyleScript();
        }

        /// <summary>
        /// Hook for subclasses. It runs from the base constructor, so an override executes before
        /// the subclass's own constructor body.
        /// </summary>
        protected virtual void AddStyleScript()
        {
        }

        public string Get(System.Web.HttpContext context)
        {
            string str = context.Items[key] as string;
            return str == null ? Title : str;
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            Title = Get(Context);
            base.Render(writer);
        }
    }
}
