/*
 * Checks that the configuration readers return the test site's values: general settings by
 * property and by key, named URLs, and localized resource strings. Each test first calls
 * WebHost.Begin to set up a request for the site, which the code later reads through
 * HttpContext.Current, so the readers find the site's config files.
 */
using PelraNex;
using PelraNex.Configuration;
using Xunit;

namespace Backend.Tests.Core
{
    // Values the code reads from the site's general.config, web.config sections and resources.
    public class ConfigTests
    {
        [Fact]
        public void GeneralConfigValuesComeFromGeneralConfig()
        {
            // Begin takes the requested URL and the referer; both are the root page here, since
            // only config reading matters.
            WebHost.Begin("http://127.0.0.1/default.aspx", "http://127.0.0.1/default.aspx");
            Assert.Equal("DorreTor", GeneralConfig.SiteTitle);
            Assert.Equal("~/forum/", GeneralConfig.GetValue("rewritepath"));
            Assert.Equal(15, GeneralConfig.GetIntFromSettings("UserIsOnlineTimeWindow"));
            // An empty ProtectImage means no replacement image is configured; SiteModuleTests sets
            // it and resets it around its own test.
            Assert.Equal("", GeneralConfig.ProtectImage);

            // Without a request the config path's ~/ is the application's folder.
            string probe = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "probe.config");
            // The copy goes to the application folder so ConfigManager can find it there once the
            // request is gone; overwrite is true so a file left by an earlier run does not fail
            // the copy.
            System.IO.File.Copy(System.IO.Path.Combine(WebHost.SitePath, "general.config"), probe, true);
            try
            {
                // Clearing the context forces the no-request branch of path resolution.
                System.Web.HttpContext.Current = null;
                Assert.NotNull(ConfigManager.Instance("probe.config", typeof(GeneralConfigProvider)));
            }
            finally
            {
                // Deleting in finally keeps a failed assertion from leaving the copy behind for
                // the next run.
                System.IO.File.Delete(probe);
            }
        }

        [Fact]
        public void NamedUrlsComeFromTheUrlsSection()
        {
            WebHost.Begin("http://127.0.0.1/default.aspx", "http://127.0.0.1/default.aspx");
            Assert.Equal("~/forum/default.aspx", Urls.Instance()["forum"]);
            Assert.Equal("~/forum/default.aspx", Urls.GetUrl("Forum"));
            Assert.Equal("#", Urls.Instance().FormatUrl("nowhere", 1));
        }

        [Fact]
        public void LocalizedStringComesFromTheCultureResx()
        {
            WebHost.Begin("http://127.0.0.1/default.aspx", "http://127.0.0.1/default.aspx");
            Assert.Equal("保存", ResourceManager.GetString("SAVE", "zh-CN"));
            Assert.Equal("missing", ResourceManager.GetString("missing", "zh-CN"));
        }
    }
}
