/*
 * Login box whose content depends on whether the request is authenticated: anonymous visitors get
 * a LoginData handler, and signed-in users get LoginNavigation. The constructor captures the
 * current ContextData and user, which the property setters below rely on.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PelraNex;
using PelraNex.Editors;
using PelraNex.Controls;
using Meta.Data;
using PelraNex.Controls.Template;
using PelraNex.Configuration;
using Meta.Common;
using PelraNex.Security;

namespace DorreTor.Components.Controls.Views
{
    public class Login : TemplateContainer
    {
        private PelraNex.Security.User user;
        private ContextData context;

        public string IsLoginSink
        {
            get
            {
                object obj = ViewState["IsLoginSink"];
                if (obj == null)
                    return "";
                return (string)obj;
            }
            // Storing the value changes the skin only for authenticated requests, where
            // SkinFileUrl is switched to it; anonymous requests keep the default skin.
            set
            {
                ViewState["IsLoginSink"] = value;
                if (context.Context.Request.IsAuthenticated)
                    SkinFileUrl = IsLoginSink;
            }
        }

        public Login()
        {
            context = ContextData.Current;
            user = ContextData.Current.User;

            if (!context.Context.Request.IsAuthenticated)
            {
                LoginData loginData = new LoginData();
                DataHandler = loginData;
            }
            else
            {
                DataHandler = new LoginNavigation();
            }
            Header.Text = "会员登录";
        }

        /// <summary>
        /// 指示本页是否为登录页，用与Title等设置
        /// </summary>
        public bool LoginPage
        {
            get
            {
                object obj = ViewState["LoginPage"];
                if (obj == null)
                    return true;
                return (bool)obj;
            }
            // Defaults to true when unset. Setting true adds the "pagetitle" item that
            // PageHead.Render uses as the title; Items.Add throws if that key was already added in
            // this request.
            set
            {
                ViewState["LoginPage"] = value;
                if (value)
                    Context.Items.Add("pagetitle", "登录");
            }
        }
    }
}
