/*
 * Redirects a request internally. RewriteUrl carries the incoming query string onto a target URL,
 * splits the result into path and query, maps the path to disk and calls HttpContext.RewritePath.
 * ResolveUrl expands a leading ~ against an application path.
 */
using System;
using System.Web;

namespace PelraNex
{
    internal class RewriterUtils
    {
        //=========================================
        // Rewrites the URL using an HttpContext.RewritePath.
        // Will append current QueryString if exists.
        //=========================================
        internal static void RewriteUrl(HttpContext context, string sendToUrl)
        {
            // Discards the outputs of the four-argument overload, for callers that only need the
            // rewrite.
            string filePath = null;
            string url = null;
            RewriteUrl(context, sendToUrl, out url, out filePath);
        }

        //=========================================
        // Rewrites the URL and passes out the results.
        // Will append current QueryString if exists.
        //=========================================
        internal static void RewriteUrl(HttpContext context, string sendToUrl, out string sendToUrlLessQString, out string filePath)
        {
            // Example: target /a.aspx?x=1 with request query id=5 becomes /a.aspx?x=1&id=5, which
            // then splits into path /a.aspx and query x=1&id=5. A target with no ? gets ? instead
            // of &.
            if (context.Request.QueryString.Count > 0)
            {
                if (sendToUrl.IndexOf('?') != -1)
                {
                    sendToUrl = sendToUrl + "&" + context.Request.QueryString.ToString();
                }
                else
                {
                    sendToUrl = sendToUrl + "?" + context.Request.QueryString.ToString();
                }
            }
            string qstring = string.Empty;
            sendToUrlLessQString = sendToUrl;
            // The test is greater than zero, so a ? in the first position is not a separator and
            // the whole string stays the path.
            if (sendToUrl.IndexOf('?') > 0)
            {
                sendToUrlLessQString = sendToUrl.Substring(0, sendToUrl.IndexOf('?'));
                qstring = sendToUrl.Substring(sendToUrl.IndexOf('?') + 1);
            }
            filePath = string.Empty;
            filePath = context.Server.MapPath(sendToUrlLessQString);
            // RewritePath gets an empty path-info and the query without its ?. filePath is only
            // the mapped physical path and plays no part in the rewrite.
            context.RewritePath(sendToUrlLessQString, string.Empty, qstring);
        }

        /// <summary>
        /// Take a path and return the fully qualified path
        /// </summary>
        /// <param name="appPath">Root application path.</param>
        /// <param name="url">Url that may or may not be fully qualified.</param>
        /// <returns>Fully qualified Url.</returns>
        internal static string ResolveUrl(string appPath, string url)
        {
            // If the page is at the Root, Context.Request.ApplicationPath will return a string with a single "/"
            // If the page is in a sub directory, appPath will be returned with no trailing "/"
            // appPath = /securitycentral   url = ~/management/createrole2.aspx
            // appPath = /                  url = ~/management/createrole2.aspx

            if (url.Length == 0 || url[0] != '~')
                return url;		// there is no ~ in the first character of this string, return it as-is
            if (url.Length == 1)
                return appPath;  // there is just the ~ in the string, return the appPath
            // Examples: under appPath /app, ~/x.aspx gives /app/x.aspx and ~x.aspx also gives
            // /app/x.aspx. Under appPath /, ~/x.aspx gives /x.aspx.
            if (url[1] == '/' || url[1] == '\\')
            {
                // url looks like ~/ or ~\
                if (appPath.Length > 1)
                    return appPath + "/" + url.Substring(2);
                else
                    return "/" + url.Substring(2);
            }
            else
            {
                // url looks like ~something
                if (appPath.Length > 1)
                    return appPath + "/" + url.Substring(1);
                else
                    return appPath + url.Substring(1);
            }
        }
    }
}
