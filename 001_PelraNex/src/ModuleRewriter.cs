namespace PelraNex
{
    using System.Text.RegularExpressions;
    using System.Web;
    using PelraNex.Configuration;

    /// <summary>
    /// Applies the RewriterUrls rules of web.config: the first rule whose LookFor (a regular
    /// expression over the application-relative path, "~/" allowed) matches the whole request
    /// path sends the request to SendTo, where $1... stand for the groups of LookFor.
    /// </summary>
    public class ModuleRewriter : BaseModuleRewriter
    {
        protected override void Rewrite(string requestedPath, HttpApplication app)
        {
            RewriterConfiguration config = RewriterConfiguration.GetConfig();
            if (config == null || config.Rules == null)
                return;
            string appPath = app.Context.Request.ApplicationPath;
            foreach (RewriterRule rule in config.Rules)
            {
                Regex re = new Regex("^" + RewriterUtils.ResolveUrl(appPath, rule.LookFor) + "$", RegexOptions.IgnoreCase);
                if (re.IsMatch(requestedPath))
                {
                    string sendToUrl = RewriterUtils.ResolveUrl(appPath, re.Replace(requestedPath, rule.SendTo));
                    RewriterUtils.RewriteUrl(app.Context, sendToUrl);
                    break;
                }
            }
        }
    }
}
