using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Backend.Tests.Controls
{
    // Runs a whole page life (init, load, prerender, render) over the given controls, placed in
    // the page's form, in the request WebHost sets up; returns what the page wrote.
    public static class ControlPage
    {
        class HostPage : Page
        {
            public Control[] Placed;

            protected override void FrameworkInitialize()
            {
                base.FrameworkInitialize();
                HtmlForm form = new HtmlForm();
                form.ID = "form1";
                Controls.Add(form);
                foreach (Control c in Placed)
                    form.Controls.Add(c);
            }
        }

        public static string Render(params Control[] controls)
        {
            return RenderAt("http://127.0.0.1/controls.aspx", controls);
        }

        public static string RenderAt(string url, params Control[] controls)
        {
            return Render(url, null, controls);
        }

        // prepare runs in the new request before the page starts (to give it a session, say).
        public static string RenderWith(System.Action prepare, params Control[] controls)
        {
            return Render("http://127.0.0.1/controls.aspx", prepare, controls);
        }

        static string Render(string url, System.Action prepare, Control[] controls)
        {
            StringWriter output = WebHost.Begin(url);
            System.Uri uri = new System.Uri(url);
            // Controls a control creates while rendering resolve their urls against the request's
            // own path, as on the site.
            HttpContext.Current.RewritePath(uri.AbsolutePath, false);
            if (prepare != null)
                prepare();
            HostPage page = new HostPage();
            page.Placed = controls;
            page.AppRelativeVirtualPath = "~" + uri.AbsolutePath;
            ((IHttpHandler)page).ProcessRequest(HttpContext.Current);
            HttpContext.Current.Response.Flush();
            return output.ToString();
        }
    }
}
