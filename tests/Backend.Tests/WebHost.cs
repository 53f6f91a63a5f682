using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;

namespace Backend.Tests
{
    // Runs code as if inside a request of the site: the app domain knows the site folder and, marked
    // as a hosted application, reads site/web.config and compiles skins; HttpContext.Current is a
    // request for the given URL's path and query (on 127.0.0.1, port 80) whose paths map under
    // site/ and whose response goes to a string.
    public static class WebHost
    {
        public static readonly string SitePath = FindSite();

        static string FindSite()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "Backend.sln")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "site") + Path.DirectorySeparatorChar;
        }

        public static StringWriter Begin(string url = "http://127.0.0.1/default.aspx")
        {
            AppDomain.CurrentDomain.SetData(".appPath", SitePath);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appDomain", "*");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            Uri uri = new Uri(url);
            StringWriter output = new StringWriter();
            HttpContext.Current = new HttpContext(
                new Request(uri.AbsolutePath.TrimStart('/'), uri.Query.TrimStart('?'), output));
            return output;
        }

        // SimpleWorkerRequest reads what follows a page's first folder as path info; here the
        // whole path is the page's.
        class Request : SimpleWorkerRequest
        {
            public Request(string page, string query, TextWriter output) : base(page, query, output)
            {
            }

            public override string GetFilePath()
            {
                return GetUriPath();
            }

            public override string GetFilePathTranslated()
            {
                return MapPath(GetUriPath());
            }

            public override string GetPathInfo()
            {
                return "";
            }
        }

        public static string Render(Control control)
        {
            Begin();
            control.AppRelativeTemplateSourceDirectory = "~/";
            StringWriter writer = new StringWriter();
            control.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }
    }
}
