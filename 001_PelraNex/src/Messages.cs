/*
 * Sends user-facing messages from any point in a request through MContext.Current. Script alerts
 * and popups are written straight into the response. The error and message paths store a
 * MessageInfo in session under one key, then either redirect to the configured error page or
 * render the "Message.page" template filled from that stored message. Both page writers end the
 * response, so a caller's code after these calls does not run.
 */
using System;
using System.Text;
using System.Web;
using PelraNex;

namespace PelraNex
{
    public class Messages
    {
        private static string sessionKey = "__lastmessage";

        /// <summary>
        /// Read from app settings on every access. An empty value makes RedirectErrorPage render
        /// the message page inline instead of redirecting.
        /// </summary>
        public static string GetErrorPage
        {
            get { return Configuration.AppSettings.GetValue("errorpage"); }
        }

        public static MessageInfo GetLastMessage
        {
            get
            {
                // Any failure reading the session, such as a missing session, gives an empty
                // MessageInfo, so the page writers always have an object to format.
                try
                {
                    MessageInfo message = MContext.Current.Context.Session[sessionKey] as MessageInfo;
                    return (message == null ? new MessageInfo() : message);
                }
                catch
                {
                    return new MessageInfo();
                }
            }
        }

        public static void ShowDialog(string message, string redirectURL)
        {
            // Both values are JavaScript-string encoded so that quotes in them cannot end the
            // quoted script literals.
            string str = "<script language=javascript>alert('{0}');window.location.replace('{1}')</script>";
            MContext.Current.Context.Response.Write(string.Format(str, HttpUtility.JavaScriptStringEncode(message), HttpUtility.JavaScriptStringEncode(redirectURL)));
        }

        public static void ShowDialog(string message)
        {
            string str =string.Concat(new object[] { 
                "<Script language='JavaScript'>\r\n                    alert('", HttpUtility.JavaScriptStringEncode(message), "');</Script>"
             });
             MContext.Current.Context.Response.Write(str);
        }

        public static void ShowDialog(string message,bool back)
        {
            string str = "<Script language='JavaScript'>\r\n                    alert('" + HttpUtility.JavaScriptStringEncode(message) + "');{0}</Script>";
            // When back is true, the alert is followed by a step back in the browser history;
            // otherwise only the alert runs.
            MContext.Current.Context.Response.Write(string.Format(str, back ? "window.history.go(-1)" : ""));
        }

        public static void PopModalDialog(string url)
        {
            // Opens the popup at the default size of 400 by 300.
            PopModalDialog(url, 400, 300);
        }


        public static void PopModalDialog(string url,int width,int height)
        {
            // Calls the client-side ashowPopWin function, which the page must already define. The
            // width and height are inserted as plain numbers.
            string str = "<Script language='JavaScript'>\r\n                    ashowPopWin('{0}', {1}, {2}, 'eeee')</Script>";
            MContext.Current.Context.Response.Write(string.Format(str, HttpUtility.JavaScriptStringEncode(url), width, height));
        }

        public static void RedirectErrorPage(Exception e)
        {
            // Only the exception's message is logged and shown; the return URL defaults to the
            // referrer, and -1 keeps MessageInfo's own Second value.
            RedirectErrorPage(e.Message, null, -1);
        }

        public static void RedirectErrorPage(string message)
        {
            RedirectErrorPage(message, null, -1);
        }

        public static void RedirectErrorPage(string message, string retUrl)
        {
            RedirectErrorPage(message, retUrl, -1);
        }
        public static void RedirectErrorPage(string message, string retUrl,int second )
        {
            HttpContext context = MContext.Current.Context;

            string log = string.Concat(new object[] { 
                "-------------------------------------------------------\r\ndatetime: ", DateTime.Now.ToString(), "\r\nusername:   ", MContext.Current.UserName, "\r\nipaddress:   ", context.Request.UserHostAddress,
                "\r\nurl:      ", context.Request.Url.ToString(), "\r\n\r\n", message, "\r\n\r\n"
             });

            // The entry is logged before the message is stored or the response is changed, so the
            // error is recorded even if the later steps fail.
            Diagnostics.Log.WriteError(log);

            SetMessage(message, retUrl, second);

            string errorpage = GetErrorPage;
            
            // With no error page configured, the stored message is rendered into this response.
            // Otherwise the browser is sent to the error page, which can read it back through
            // GetLastMessage.
            if (string.IsNullOrEmpty(errorpage))
                WriterMessagePage();
            else
            {
                context.Response.Redirect(GetErrorPage);
                context.Response.End();
            }
        }

        public static void RedirectMessagePage(string title, string message)
        {
            RedirectMessagePage(title, message, null,-1);
        }

        public static void RedirectMessagePage(string title, string message, string retUrl)
        {
            RedirectMessagePage(title, message, retUrl,-1);
        }

        public static void RedirectMessagePage(string title, string message, string retUrl,int second)
        {
            MessageInfo m = new MessageInfo();
            m.Body =  message;
            m.Title = title ;

            // An empty retUrl makes the page link back to the referrer, and a second value of 0 or
            // less keeps the default delay.
            if (string.IsNullOrEmpty(retUrl))
                m.Href =MContext.Current.UrlReferrer;
            else
                m.Href = retUrl;

            if (second > 0)
                m.Second = second;

            SetMessage(m);

            WriterMessagePage();
        }

        public static void RedirectMessagePage(string title, string message, string retUrl, int second,bool parent)
        {
            MessageInfo m = new MessageInfo();
            m.Body = message;
            m.Title = title;

            if (string.IsNullOrEmpty(retUrl))
                m.Href = MContext.Current.UrlReferrer;
            else
                m.Href = retUrl;

            if (second > 0)
                m.Second = second;

            SetMessage(m);

            // With parent set, the finished page is written into the parent window's document
            // through a script instead of into this response.
            WriterMessagePage(parent);
        }

        /// <summary>
        /// Session failures are ignored, so the message page then shows an empty MessageInfo.
        /// </summary>
        private static void SetMessage(MessageInfo message)
        {
            try
            {
                MContext.Current.Context.Session[sessionKey] = message;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Public variant used by the error path. It sets no title, and it swallows any failure,
        /// including one while reading the referrer.
        /// </summary>
        public static void SetMessage(string message, string retUrl,int second)
        {
            try
            {
                MessageInfo m = new MessageInfo();
                m.Body = message;

                if (string.IsNullOrEmpty( retUrl))
                    m.Href = MContext.Current.UrlReferrer;
                else
                    m.Href = retUrl;

                if (second > 0)
                    m.Second = second;

                MContext.Current.Context.Session[sessionKey] = m ;
            }
            catch
            {
            }
        }

        private static void WriterMessagePage(bool parent)
        {
            // The page shows whatever is currently in session, which is the message the callers
            // stored just before this call.
            MessageInfo m= GetLastMessage;

            StringBuilder sb = WebHelper.GetHtml("Message.page");
            Formatting f = new Formatting();
            f.Add("title", m.Title);
            f.Add("second", m.Second.ToString());
            f.Add("href", m.Href);
            f.Add("body", m.Body);
            // Placeholders in the page template are filled by these names: title, second, href,
            // body, and a fixed tip line.
            f.Add("tip", "如果您的浏览器没有自动跳转，请点击这里");

            string content = f.Format(sb.ToString());

            try
            {
                HttpContext context = MContext.Current.Context;
                if (!parent)
                    context.Response.Write(content);
                else
                    context.Response.Write("<script type='text/javascript' >window.parent.document.write(\"" + HttpUtility.JavaScriptStringEncode(content) + "\")</script>");
            }
            catch
            {
            }
            // Ended outside the catch: under Mono an abort caught there is not raised again when the
            // thread caught an earlier exception further up (a pooled thread of the host), and the
            // caller's page would go on.
            MContext.Current.Context.Response.End();
        }

        /// <summary>
        /// Same as the parent-aware writer, except that it always writes to this response.
        /// </summary>
        private static void WriterMessagePage()
        {
            MessageInfo m = GetLastMessage;

            StringBuilder sb = WebHelper.GetHtml("Message.page");
            Formatting f = new Formatting();
            f.Add("title", m.Title);
            f.Add("second", m.Second.ToString());
            f.Add("href", m.Href);
            f.Add("body", m.Body);
            f.Add("tip", "如果您的浏览器没有自动跳转，请点击这里");

            string content = f.Format(sb.ToString());

            try
            {
                HttpContext context = MContext.Current.Context;
                context.Response.Write(content);
            }
            catch
            {
            }
            MContext.Current.Context.Response.End();
        }
 
    }
}
