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
    // Runs code as if inside a request of the site: the app domain knows the site folder and is
    // marked a hosted application (so web configuration is site/web.config over Mono's root
    // web.config, and skins compile); HttpContext.Current is a request for the given URL's path
    // and query (on 127.0.0.1, port 80) whose response goes to a string.
    public static class WebHost
    {
        public static readonly string SitePath = FindSite();

        // Set before System.Web makes its first request object: from then on Mono reads
        // configuration (ConfigurationManager too) as the hosted site's, which outside a host it
        // finds only with the hosted mark.
        static WebHost()
        {
            AppDomain.CurrentDomain.SetData(".appPath", SitePath);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appDomain", "*");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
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

        // The request is made through a worker request, as the host makes it: its paths map under
        // site/, the referer (if any) is sent as the Referer header, and Sent() gives the bytes of
        // the response.
        public static StringWriter Begin(string url, string referer)
        {
            return Begin(url, referer, null, null);
        }

        // form (name=value&..., url-encoded, or multipart from its boundary line on) makes the
        // request a POST of those fields; userName
        // ("" for anonymous) signs the request in, and ContextData is made for it, as the site's
        // ModuleRewriter does.
        public static StringWriter Begin(string url, string form, string userName)
        {
            return Begin(url, null, form, userName);
        }

        static StringWriter Begin(string url, string referer, string form, string userName)
        {
            Uri uri = new Uri(url);
            StringWriter output = new StringWriter();
            HttpContext.Current = new HttpContext(worker = new Request(uri, referer, form, output));
            if (userName != null)
            {
                HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(userName, "Forms"), new string[0]);
                ContextData.Create(HttpContext.Current).UserName = userName;
            }
            return output;
        }

        // The bytes the response has sent so far, after a flush.
        public static byte[] Sent()
        {
            HttpContext.Current.Response.Flush();
            return worker.Body.ToArray();
        }

        [ThreadStatic] static Request worker;

        class Request : SimpleWorkerRequest
        {
            readonly string referer;
            public readonly MemoryStream Body = new MemoryStream();

            readonly string path;
            readonly byte[] form;
            readonly Uri uri;

            public Request(Uri uri, string referer, string form, TextWriter output)
                : base(uri.AbsolutePath.TrimStart('/'), uri.Query.TrimStart('?'), output)
            {
                this.referer = referer;
                path = uri.AbsolutePath;
                this.uri = uri;
                this.form = form == null ? null : Encoding.UTF8.GetBytes(form);
            }

            public override string GetHttpVerbName() { return form == null ? "GET" : "POST"; }
            public override byte[] GetPreloadedEntityBody() { return form; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            // The whole path is the file path (SimpleWorkerRequest would take what follows the
            // first folder as path info).
            public override string GetUriPath() { return path; }
            public override string GetFilePath() { return path; }
            public override string GetFilePathTranslated() { return MapPath(path); }
            public override string GetPathInfo() { return ""; }
            public override bool IsSecure() { return uri.Scheme == "https"; }
            public override int GetLocalPort() { return uri.Port; }

            public override string GetKnownRequestHeader(int index)
            {
                // A form that starts with its boundary line is multipart.
                if (form != null && index == HeaderContentType)
                    return form[0] == '-' ? "multipart/form-data; boundary=" + Encoding.UTF8.GetString(form).Split('\r')[0].Substring(2) : "application/x-www-form-urlencoded";
                if (form != null && index == HeaderContentLength)
                    return form.Length.ToString();
                return index == HeaderReferer ? referer : base.GetKnownRequestHeader(index);
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
                base.SendResponseFromMemory(data, length);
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
