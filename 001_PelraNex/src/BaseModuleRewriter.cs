/*
 * An abstract HTTP module that, on every AuthorizeRequest, passes the requested path to the
 * subclass's Rewrite and then creates per-request ContextData that holds the current user's name.
 */
namespace PelraNex
{
    using System;
    using System.Web;
    using System.Web.Security;

    public abstract class BaseModuleRewriter : IHttpModule
    {

        protected abstract void Rewrite(string requestedPath, HttpApplication app);

        public virtual void Init(HttpApplication app)
        {

            app.AuthorizeRequest += new EventHandler(this.BaseModuleRewriter_AuthorizeRequest);
        }

        public virtual void Dispose()
        {

        }

        protected virtual void BaseModuleRewriter_AuthorizeRequest(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            Rewrite(app.Request.Path, app);
            HttpContext ctx = app.Context;
            // Create runs before ContextData.Current is read on the next line, and after Rewrite.
            ContextData.Create(ctx);
            ContextData.Current.UserName = ctx.User.Identity.Name;
        }
    }
}
