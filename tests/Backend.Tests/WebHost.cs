using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;

namespace Backend.Tests
{
    // Runs code as if inside a request of the site: the app domain knows the site folder, and
    // HttpContext.Current is a request to the given URL whose response goes to a string.
    public static class WebHost
    {
        public static readonly string SitePath = FindSite();

        // Mono turns ConfigurationManager over to web configuration when System.Web makes its
        // first request object, and outside a host that finds no web.config. The tests keep the
        // configuration of their own assembly, which is the site's web.config (the csproj's
        // AppConfig), so the code reads the sections the site gives it.
        static WebHost()
        {
            FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            ConfigurationManager.GetSection("appSettings");
            object own = system.GetValue(null);
            new HttpRequest("", "http://127.0.0.1/", "");
            system.SetValue(null, own);
        }

        static string FindSite()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "Backend.sln")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "site") + Path.DirectorySeparatorChar;
        }

        public static StringWriter Begin(string url = "http://127.0.0.1/default.aspx")
        {
            return Begin(url, null);
        }

        // With a referer the request is made through a worker request, as the host makes it:
        // the Referer header is sent, and Sent() gives the bytes of the response.
        public static StringWriter Begin(string url, string referer)
        {
            AppDomain.CurrentDomain.SetData(".appPath", SitePath);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appDomain", "*");
            Uri uri = new Uri(url);
            StringWriter output = new StringWriter();
            HttpContext.Current = referer == null
                ? new HttpContext(
                    new HttpRequest(uri.AbsolutePath.TrimStart('/'), uri.GetLeftPart(UriPartial.Path), uri.Query.TrimStart('?')),
                    new HttpResponse(output))
                : new HttpContext(worker = new Referred(uri, referer, output));
            return output;
        }

        // The bytes the response of a request made with a referer has sent so far, after a flush.
        public static byte[] Sent()
        {
            HttpContext.Current.Response.Flush();
            return worker.Body.ToArray();
        }

        [ThreadStatic] static Referred worker;

        class Referred : SimpleWorkerRequest
        {
            readonly string referer;
            public readonly MemoryStream Body = new MemoryStream();

            readonly string path;

            public Referred(Uri uri, string referer, TextWriter output)
                : base(uri.AbsolutePath.TrimStart('/'), uri.Query.TrimStart('?'), output)
            {
                this.referer = referer;
                path = uri.AbsolutePath;
            }

            // The whole path is the file path (SimpleWorkerRequest would take what follows the
            // first folder as path info).
            public override string GetUriPath() { return path; }
            public override string GetFilePath() { return path; }
            public override string GetPathInfo() { return ""; }

            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderReferer ? referer : base.GetKnownRequestHeader(index);
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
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
