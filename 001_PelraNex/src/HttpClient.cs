/*
 * WebClient that carries one CookieContainer across every request it makes. Cookies set by one
 * response, such as a session after a login POST, therefore go out with later requests. The
 * posting helpers encode a form string, send it as form-urlencoded, and decode the reply. The
 * reply is decoded with a named encoding, or with one detected from the Content-Type header, then
 * from a charset= in the body, then gb2312.
 */
using System;
using System.Net;
using System.Text;

/// <summary>
/// HTTP client for get response from http server, using HTTP GET and POST
/// </summary>
namespace PelraNex
{
    public class HttpClient : WebClient
    {
        private CookieContainer cookieContainer;

        public HttpClient()
        {
            cookieContainer = new CookieContainer();
        }

        /// <summary>
        /// Passing one container to several clients lets them share the same cookies.
        /// </summary>
        public HttpClient(CookieContainer cookies)
        {
            this.cookieContainer = cookies;
        }

        public CookieContainer Cookies
        {
            get
            {
                return this.cookieContainer;
            }
            set
            {
                this.cookieContainer = value;
            }
        }

        /// <summary>
        /// WebClient calls this for each request, and attaching the container here is what keeps
        /// cookies between calls. A null Cookies value sends and keeps no cookies.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request is HttpWebRequest)
            {
                HttpWebRequest httpRequest = request as HttpWebRequest;
                httpRequest.CookieContainer = cookieContainer;
            }
            return request;
        }

        //第一个参数是URL,第二个参数是POST串
        public string PostData(string uriString, string postString, string postStringEncoding, string dataEncoding)
        {
            byte[] postData = Encoding.GetEncoding(postStringEncoding).GetBytes(postString);

            Headers.Add("Content-Type", "application/x-www-form-urlencoded");

            byte[] responseData = UploadData(uriString, "POST", postData);//得到返回字符流

            string srcString = Encoding.GetEncoding(dataEncoding).GetString(responseData);//解码

            // Tabs and line breaks are removed from the decoded text, so the returned string is a
            // single line.
            srcString = srcString.Replace("\t", "");
            srcString = srcString.Replace("\r", "");
            srcString = srcString.Replace("\n", "");
            return srcString;

        }

        public string SimplePostData(string uriString, string postString)
        {
            byte[] postData = Encoding.ASCII.GetBytes(postString);//编码，尤其是汉字，事先要看下抓取网页的编码方式

            Headers.Add("Content-Type", "application/x-www-form-urlencoded");

            byte[] responseData = UploadData(uriString, "POST", postData);//得到返回字符流

            // ResponseHeaders is filled only after UploadData returns, so encoding detection has
            // to follow the request.
            string encodeString = GetCurrentPageEncoding(responseData);
            string srcString = Encoding.GetEncoding(encodeString).GetString(responseData);//解码

            return srcString;
        }

        private string GetCurrentPageEncoding(byte[] data)
        {
            //Content-Type: text/html; charset=UTF-8
            string encodeString = GetEncodingFromHeaders();
            if (encodeString == null)
                encodeString = GetEncodingFromBody(data);
            if (encodeString == null)
                encodeString = "gb2312";
            return encodeString;
        }

        private string GetEncodingFromHeaders()
        {
            string encodeString = null;

            string contentType = ResponseHeaders == null ? null : ResponseHeaders["Content-Type"];
            if (contentType != null)
            {
                int charsetIndex = contentType.IndexOf("charset=");
                if (charsetIndex != -1)
                {
                    // Everything after charset= up to the end of the header is taken, so
                    // text/html; charset=UTF-8 gives UTF-8.
                    encodeString = contentType.Substring(charsetIndex + "charset=".Length);
                }
            }

            return encodeString;
        }

        private string GetEncodingFromBody(byte[] data)
        {
            string encodeString = null;

            //Content-Type: text/html; charset=UTF-8
            string htmlHeader = Encoding.ASCII.GetString(data);
            if (htmlHeader != null)
            {
                int charsetIndex = htmlHeader.IndexOf("charset=");
                if (charsetIndex != -1)
                {
                    // The end quote is looked for past a quote that may open the value (charset="utf-8").
                    int encodeCharIndex = htmlHeader.IndexOf("\"",charsetIndex + "charset=\"".Length);
                    if (encodeCharIndex != -1)
                    {
                        int charsetLength = charsetIndex + "charset=".Length;
                        // Worked through charset=gb2312"> the value starts 8 characters after
                        // charset= and the closing quote is 6 characters later. So 7 characters,
                        // gb2312", are taken and the trim leaves gb2312. For charset="utf-8" the
                        // taken "utf-8" trims to utf-8.
                        encodeString = htmlHeader.Substring(charsetLength,encodeCharIndex-charsetLength+1);
                        encodeString = encodeString.Trim(new char[] { '>', '"' });
                    }
                }
            }

            return encodeString;
        }
    }
}
