using System;
using System.Web;

namespace PelraNex
{
    /// <summary>
    /// Rewriter Utility Helper methods
    /// </summary>
    internal class RewriterUtils
    {
        internal static void RewriteUrl(HttpContext context, string sendToUrl)
        {
            string x, y;
            RewriteUrl(context, sendToUrl, out x, out y);
        }

        internal static void RewriteUrl(HttpContext context, string sendToUrl,
                                        out string sendToUrlLessQString, out string filePath)
        {
            // Carries the current query string over. "/a.aspx?x=1" with request "y=2" becomes
            // "/a.aspx?x=1&y=2".
            if (context.Request.QueryString.Count > 0)
                if (sendToUrl.IndexOf('?') != -1)
                    sendToUrl = sendToUrl + "&" + context.Request.QueryString.ToString();
                else
                    sendToUrl = sendToUrl + "?" + context.Request.QueryString.ToString();
            string sendToUrlQString = string.Empty;
            sendToUrlLessQString = sendToUrl;
            //Strip the query string
            if (sendToUrl.IndexOf('?') > 0)
            {
                sendToUrlLessQString = sendToUrl.Substring(0, sendToUrl.IndexOf('?'));
                sendToUrlQString = sendToUrl.Substring(sendToUrl.IndexOf('?') + 1);
            }

            // Get the file path from the url
            filePath = string.Empty;
            // MapPath resolves the physical file of the path without its query string.
            filePath = context.Server.MapPath(sendToUrlLessQString);

            // Do the rewrite
            context.RewritePath(sendToUrlLessQString, string.Empty, sendToUrlQString);
        }
        /// <summary>
        /// 重写网页路径
        /// </summary>
        /// <param name="appPath">当前页路径</param>
        /// <param name="url">要转换的路径</param>
        internal static string ResolveUrl(string appPath, string url)
        {
            // An empty URL or one not starting with '~' is returned unchanged.
            if (url.Length == 0 || url[0] != '~')
                return url;
            else
            {
                if (url.Length == 1)
                    return appPath;
                // With appPath "/app", "~/a.aspx" gives "/app/a.aspx". With appPath "/", it gives
                // "/a.aspx".
                if (url[1] == '/' || url[1] == '\\')
                {
                    if (appPath.Length > 1)
                        return appPath + "/" + url.Substring(2);
                    else
                        return "/" + url.Substring(2);
                }
                else
                {
                    // With appPath "/app", "~a" gives "/app/a". With appPath "/", it gives "/a".
                    if (appPath.Length > 1)
                        return appPath + "/" + url.Substring(1);
                    else
                        return appPath + url.Substring(1);
                }
            }
        }
    }
}
