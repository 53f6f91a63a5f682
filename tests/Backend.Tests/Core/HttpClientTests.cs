/*
 * Starts a local HttpListener that answers one request with a UTF-8 page, and checks that
 * HttpClient.SimplePostData returns the body text decoded correctly.
 */
using System.Net;
using System.Text;
using PelraNex;
using Xunit;

namespace Backend.Tests.Core
{
    public class HttpClientTests
    {
        // A page that names its charset only in its body, as a quoted attribute value.
        [Fact]
        public void PostedPageIsDecodedByTheCharsetItsBodyNames()
        {
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:8769/");
                server.Start();
                // The listener answers on a background task because SimplePostData blocks the test
                // thread until the response arrives; GetContext serves exactly one request.
                System.Threading.Tasks.Task.Run(() =>
                {
                    HttpListenerContext context = server.GetContext();
                    byte[] page = Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"></head><body>中文</body></html>");
                    // The header gives no charset, so only the meta tag can tell the decoder to
                    // use UTF-8.
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                });
                Assert.Contains("<body>中文</body>", new HttpClient().SimplePostData("http://127.0.0.1:8769/", "q=1"));
            }
        }
    }
}
