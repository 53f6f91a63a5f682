/*
 * Serves static files, but refuses a file when the request came from a page on another host and
 * the file's extension or a folder on its path is listed in configuration. A refused request gets
 * the site title as its body. Any other request is served from disk with a MIME type found from
 * the file's extension, or answers 404 when the file is absent.
 */
namespace PelraNex
{
    using PelraNex.Configuration;
    using PelraNex.Diagnostics;
    using System;
    using System.IO;
    using System.Web;

    /// <summary>
    /// A synchronous handler: the pipeline would call only BeginProcessRequest of the async
    /// DefaultHttpHandler, so ProcessRequest serves the file itself.
    /// </summary>
    public class ProtectHandler : IHttpHandler
    {
        public bool IsReusable
        {
            // No per-request state is kept in fields, so one instance can serve many requests.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {           
            // The protect image, which MetaHttpModule rewrites a refused request to, is served itself.
            if ((context.Request.UrlReferrer != null) && !context.Request.UrlReferrer.Host.Equals(context.Request.Url.Host, StringComparison.InvariantCultureIgnoreCase)
                && !context.Request.AppRelativeCurrentExecutionFilePath.Equals(GeneralConfig.ProtectImage, StringComparison.InvariantCultureIgnoreCase))
            {
                // A request with no referrer, such as an address typed into the browser, skips
                // both checks and is served.
                Uri uri = context.Request.Url;                
                string fileProtect = GeneralConfig.FileProtect;
                string extension = Path.GetExtension(uri.AbsolutePath);
                if (Utils.InArray(extension, fileProtect.Split(new char[] { ',' }), true))
                {
                    context.Response.Write(GeneralConfig.SiteTitle);
                    return;
                }
                string folderProtect = GeneralConfig.FolderProtect;
                // Each segment of the path without its leading slash is compared with the
                // comma-separated FolderProtect list. For /images/a.png the segments are images
                // and a.png.
                string path = context.Request.CurrentExecutionFilePath.Substring(1);                
                Log.WriteError(path);
                if (Utils.InArray(path.Split(new char[] { '\\', '/' }), folderProtect.Split(new char[] { ',' }), true))
                {
                    context.Response.Write(GeneralConfig.SiteTitle);
                    return;
                }
            }
            Log.WriteError("oooo");
            // A missing file answers 404, as the static file handler does.
            if (!File.Exists(context.Request.PhysicalPath))
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = MimeMapping.GetMimeMapping(context.Request.PhysicalPath);
            context.Response.TransmitFile(context.Request.PhysicalPath);
        }
    }
}
