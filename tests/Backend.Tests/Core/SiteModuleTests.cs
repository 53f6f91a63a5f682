/*
 * Drives MetaHttpModule and ModuleRewriter through their request events without a web server.
 * WebHost.Begin sets up the URL, the referer and sometimes the user. SiteModule.Start and
 * SiteModule.Raise then hand a module to that context and fire one of its events by name. The
 * assertions read the rewritten request path, the response content type, the bytes sent or the
 * day's log file.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Web;
using PelraNex;
using PelraNex.Configuration;
using Xunit;

namespace Backend.Tests.Core
{
    // MetaHttpModule and ModuleRewriter as site/web.config registers them. One collection with the
    // scheduler tests: MetaHttpModule.Init starts the TaskManager.
    [Collection("Site module")]
    public class SiteModuleTests
    {
        [Fact]
        public void ProtectedFileWithForeignRefererGetsTheTitleImage()
        {
            WebHost.Begin("http://127.0.0.1/images/thumbnail.gif", "http://elsewhere.example/page.html");
            SiteModule.Raise(SiteModule.Start(new MetaHttpModule()), "BeginRequestEvent");
            // image/jpeg shows the module answered the foreign referer itself rather than letting
            // the file through.
            Assert.Equal("image/jpeg", HttpContext.Current.Response.ContentType);

            WebHost.Begin("http://127.0.0.1/images/thumbnail.gif", "http://127.0.0.1/forum/default.aspx");
            SiteModule.Raise(SiteModule.Start(new MetaHttpModule()), "BeginRequestEvent");
            // A local referer leaves the request alone, so the response keeps the default
            // text/html content type.
            Assert.Equal("text/html", HttpContext.Current.Response.ContentType);
        }

        // With a protect image configured the module rewrites to it, and the handler serves it.
        [Fact]
        public void ConfiguredProtectImageIsServedToAForeignReferer()
        {
            WebHost.Begin("http://127.0.0.1/images/thumbnail.gif", "http://elsewhere.example/page.html");
            // ProtectImage is a shared static setting; the finally block restores the empty value
            // that ConfigTests and the handler tests expect.
            GeneralConfig.ProtectImage = "~/theme/default/images/logo.gif";
            try
            {
                SiteModule.Raise(SiteModule.Start(new MetaHttpModule()), "BeginRequestEvent");
                new ProtectHandler().ProcessRequest(HttpContext.Current);
            }
            finally
            {
                GeneralConfig.ProtectImage = "";
            }
            // The check runs after the reset, because the response keeps the content type the
            // handler set.
            Assert.Equal("image/gif", HttpContext.Current.Response.ContentType);
        }

        [Fact]
        public void PageAtTheRootIsServedFromTheRewritePath()
        {
            WebHost.Begin("http://127.0.0.1/showforum.aspx?forumid=3", "http://127.0.0.1/default.aspx");
            SiteModule.Raise(SiteModule.Start(new MetaHttpModule()), "BeginRequestEvent");
            // A root page is moved under the rewritepath ~/forum/ from general.config, and its
            // query string is kept.
            Assert.Equal("/forum/showforum.aspx", HttpContext.Current.Request.Path);
            Assert.Equal("3", HttpContext.Current.Request.QueryString["forumid"]);

            WebHost.Begin("http://127.0.0.1/ShowOfficialPost.aspx?postid=5", "http://127.0.0.1/default.aspx");
            SiteModule.Raise(SiteModule.Start(new MetaHttpModule()), "BeginRequestEvent");
            // ShowOfficialPost.aspx stays at the root, so not every root page is moved.
            Assert.Equal("/ShowOfficialPost.aspx", HttpContext.Current.Request.Path);
        }

        [Fact]
        public void ErrorIsLoggedAndAnswersWithTheMessagePage()
        {
            WebHost.Begin("http://127.0.0.1/forum/gone.aspx", "http://127.0.0.1/forum/default.aspx");
            HttpContext.Current.AddError(new HttpException(404, "gone"));
            try
            {
                // The error handler ends the response, which in ASP.NET raises
                // ThreadAbortException; ResetAbort lets the test go on to read the output.
                SiteModule.Raise(SiteModule.Start(new MetaHttpModule()), "errorEvent");
            }
            catch (System.Threading.ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort();
            }
            string page = Encoding.UTF8.GetString(WebHost.Sent());
            Assert.Contains("<title>发生错误</title>", page);
            // The message page refreshes back to the referer, not to the URL that failed.
            Assert.Contains("URL=http://127.0.0.1/forum/default.aspx", page);
            // Errors are written to a log file named by the day, under the site's log folder.
            string log = File.ReadAllText(Path.Combine(WebHost.SitePath, "log", DateTime.Now.ToString("yyyyMMdd") + ".log"));
            Assert.Contains("url:      http://127.0.0.1/forum/gone.aspx", log);
        }

        [Fact]
        public void RuleRewritesTheUrlAndEachRequestGetsItsOwnContext()
        {
            foreach (string id in new[] { "3", "4" })
            {
                WebHost.Begin("http://127.0.0.1/forum/" + id + ".aspx", "http://127.0.0.1/default.aspx");
                // An empty identity gives an anonymous user, and ContextData then reports an empty
                // user name.
                HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(""), new string[0]);
                SiteModule.Raise(SiteModule.Start(new ModuleRewriter()), "AuthorizeRequestEvent");
                Assert.Equal("/forum/showforum.aspx", HttpContext.Current.Request.Path);
                // The forum id comes from the rule matching the path, since the request URL has no
                // query string. Reading it from ContextData.Current for both ids shows that no
                // context carries over from the previous pass of the loop.
                Assert.Equal(id, ContextData.Current.QueryString["forumid"]);
                Assert.Equal("", ContextData.Current.UserName);
            }
        }
    }
}
