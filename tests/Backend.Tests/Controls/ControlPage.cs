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
            return Render(url, null, null, null, () => controls);
        }

        // prepare runs in the new request before the page starts (to give it a session, say).
        public static string RenderWith(System.Action prepare, params Control[] controls)
        {
            return Render("http://127.0.0.1/controls.aspx", null, null, prepare, () => controls);
        }

        // form (name=value&...) makes the request a postback of those fields; userName ("" for
        // anonymous) signs it in; build makes the controls once the request has begun, as the
        // page makes them on the site.
        public static string Request(string url, string form, string userName, System.Func<Control[]> build)
        {
            return Render(url, form, userName, null, build);
        }

        static string Render(string url, string form, string userName, System.Action prepare, System.Func<Control[]> build)
        {
            StringWriter output = form == null && userName == null ? WebHost.Begin(url) : WebHost.Begin(url, form, userName);
            if (prepare != null)
                prepare();
            HostPage page = new HostPage();
            page.Placed = build();
            // A compiled page knows its own path; this one takes the request's.
            page.AppRelativeVirtualPath = HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath;
            // The fields are posted without the rendering round trip that would issue their
            // event validation.
            page.EnableEventValidation = form == null;
            ((IHttpHandler)page).ProcessRequest(HttpContext.Current);
            HttpContext.Current.Response.Flush();
            return output.ToString();
        }
    }
}
