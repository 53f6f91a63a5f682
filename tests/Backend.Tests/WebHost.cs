using System;
using System.IO;
using System.Web;
using System.Web.UI;

namespace Backend.Tests
{
    // Runs code as if inside a request of the site: the app domain knows the site folder, and
    // HttpContext.Current is a request to the given URL whose response goes to a string.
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
            Uri uri = new Uri(url);
            StringWriter output = new StringWriter();
            HttpContext.Current = new HttpContext(
                new HttpRequest(uri.AbsolutePath.TrimStart('/'), uri.GetLeftPart(UriPartial.Path), uri.Query.TrimStart('?')),
                new HttpResponse(output));
            return output;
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
