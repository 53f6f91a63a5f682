using System;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using PelraNex;

namespace Backend.Tests
{
    // Runs code as if inside a request of the site: the app domain knows the site folder, and
    // HttpContext.Current is a request to the given URL whose response goes to a string.
    public static class WebHost
    {
        public static readonly string SitePath = FindSite();

        // Set before anything reads configuration, as a Mono host sets up its domain: Mono then
        // reads the site's web.config, and Page.LoadControl compiles the skins (.ascx) under site/
        // into a folder of this run's own.
        static WebHost()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            domain.SetData(".appPath", SitePath);
            domain.SetData(".appVPath", "/");
            domain.SetData(".appDomain", "*");
            domain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            string codegen = Path.Combine(Path.GetTempPath(), "backend-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
#pragma warning disable 618
            domain.AppendPrivatePath(domain.BaseDirectory);
            domain.SetDynamicBase(codegen);
#pragma warning restore 618
            Directory.CreateDirectory(HttpRuntime.CodegenDir);
            domain.ProcessExit += delegate { try { Directory.Delete(codegen, true); } catch (IOException) { } };
        }

        static string FindSite()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "Backend.sln")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "site") + Path.DirectorySeparatorChar;
        }

        // form (name=value&..., url-encoded) makes the request a POST of those fields; userName
        // signs the request in, and ContextData is made for it, as the site's ModuleRewriter does.
        public static StringWriter Begin(string url = "http://127.0.0.1/default.aspx", string form = null, string userName = "")
        {
            Uri uri = new Uri(url);
            StringWriter output = new StringWriter();
            HttpContext.Current = new HttpContext(new Request(uri, form, output));
            HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(userName, "Forms"), new string[0]);
            ContextData.Create(HttpContext.Current).UserName = userName;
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

        class Request : SimpleWorkerRequest
        {
            readonly Uri uri;
            readonly byte[] body;

            public Request(Uri uri, string form, TextWriter output)
                : base(uri.AbsolutePath.TrimStart('/'), uri.Query.TrimStart('?'), output)
            {
                this.uri = uri;
                body = form == null ? null : Encoding.UTF8.GetBytes(form);
            }

            public override string GetServerName() { return uri.Host; }
            public override int GetLocalPort() { return uri.Port; }
            public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override string GetKnownRequestHeader(int index)
            {
                if (body != null && index == HeaderContentType)
                    return "application/x-www-form-urlencoded";
                if (body != null && index == HeaderContentLength)
                    return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }
        }
    }
}
