/*
 * Runs the site's HTTP handlers and the message helper directly against a faked request and reads
 * back what they wrote. WebHost.Begin sets up HttpContext.Current for a URL and a referer, and
 * ProcessRequest is called with that context. WebHost.Sent then returns the response bytes, which
 * the test decodes as an image or as UTF-8 text.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using PelraNex;
using Xunit;

namespace Backend.Tests.Core
{
    // The handlers site/web.config maps, asked by a page of the site.
    public class HandlerTests
    {
        [Fact]
        public void ThumbnailOfALocalImageHasTheGivenSize()
        {
            // Style 2 stretches the output to exactly the requested width and height, so the
            // 160x120 source comes back as 40x40.
            WebHost.Begin("http://127.0.0.1/tumbnail.ashx?src=/images/thumbnail.gif&width=40&height=40&style=2", "http://127.0.0.1/default.aspx");
            new ThumbnailHandler().ProcessRequest(HttpContext.Current);
            using (Image image = Image.FromStream(new MemoryStream(WebHost.Sent())))
                Assert.Equal(new Size(40, 40), image.Size);

            // Proportion keeps the 4:3 of the 160x120 image inside 40x40.
            WebHost.Begin("http://127.0.0.1/tumbnail.ashx?src=/images/thumbnail.gif&width=40&height=40&style=0", "http://127.0.0.1/default.aspx");
            // 160x120 scaled by the smaller ratio, 40/160 = 0.25, gives 40x30.
            new ThumbnailHandler().ProcessRequest(HttpContext.Current);
            using (Image image = Image.FromStream(new MemoryStream(WebHost.Sent())))
                Assert.Equal(new Size(40, 30), image.Size);
        }

        [Fact]
        public void ProgressPopupShowsTheProgressAndRefreshesItself()
        {
            WebHost.Begin("http://127.0.0.1/progress.ashx?k=upload1", "http://127.0.0.1/forum/addpost.aspx");
            // The progress is stored under the key that k names before the handler runs, and the
            // handler finds it through the query string.
            Progress.SetProgress("upload1", 40, "uploading");
            new ProgressHandler().ProcessRequest(HttpContext.Current);
            string page = Encoding.UTF8.GetString(WebHost.Sent());
            Assert.Contains("<p>40%</p>", page);
            Assert.Contains("uploading", page);
            // The meta refresh points back to progress.ashx with the same key one second later, so
            // the popup updates itself.
            Assert.Contains("content=\"1;URL=progress.ashx?k=upload1\"", page);
        }

        [Fact]
        public void ProtectedFileWithForeignRefererIsNotServed()
        {
            WebHost.Begin("http://127.0.0.1/images/thumbnail.gif", "http://elsewhere.example/page.html");
            new ProtectHandler().ProcessRequest(HttpContext.Current);
            // With a foreign referer and no protect image configured, the handler writes the site
            // title instead of the file's bytes.
            Assert.Equal("DorreTor", Encoding.UTF8.GetString(WebHost.Sent()));
        }

        [Fact]
        public void MissingProtectedFileIsNotFound()
        {
            WebHost.Begin("http://127.0.0.1/images/nosuch.gif", "http://127.0.0.1/default.aspx");
            new ProtectHandler().ProcessRequest(HttpContext.Current);
            // The referer is local, so the request passes the referer check and fails only because
            // the file does not exist.
            Assert.Equal(404, HttpContext.Current.Response.StatusCode);
        }

        [Fact]
        public void MessageDialogAlertsAndGoesOn()
        {
            WebHost.Begin("http://127.0.0.1/forum/addpost.aspx", "http://127.0.0.1/forum/default.aspx");
            Messages.ShowDialog("已保存", "/forum/default.aspx");
            // The dialog is a script that alerts and then calls location.replace, so the posting
            // page is not kept in the browser history.
            Assert.Equal("<script language=javascript>alert('已保存');window.location.replace('/forum/default.aspx')</script>",
                Encoding.UTF8.GetString(WebHost.Sent()));
        }
    }
}
