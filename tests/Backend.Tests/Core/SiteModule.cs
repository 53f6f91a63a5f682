using System;
using System.ComponentModel;
using System.Reflection;
using System.Web;
using Xunit;

namespace Backend.Tests.Core
{
    // Joins modules as the host does: Init hooks their handlers on an application whose request
    // is HttpContext.Current, past its start (so app.Request is available). Raise fires one pipeline event by the name Mono's HttpApplication
    // keeps it under (BeginRequestEvent, AuthorizeRequestEvent, errorEvent); only a host drives
    // the pipeline itself.
    static class SiteModule
    {
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

        public static HttpApplication Start(params IHttpModule[] modules)
        {
            Type factory = typeof(HttpApplication).Assembly.GetType("System.Web.HttpApplicationFactory");
            object theFactory = factory.GetField("theFactory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            factory.GetField("app_start_needed", Instance).SetValue(theFactory, false);
            HttpApplication app = new HttpApplication();
            typeof(HttpApplication).GetField("context", Instance).SetValue(app, HttpContext.Current);
            foreach (IHttpModule module in modules)
                module.Init(app);
            return app;
        }

        public static void Raise(HttpApplication app, string eventKey)
        {
            object key = typeof(HttpApplication).GetField(eventKey, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (string list in new[] { "events", "nonApplicationEvents" })
            {
                EventHandlerList handlers = typeof(HttpApplication).GetField(list, Instance).GetValue(app) as EventHandlerList;
                EventHandler handler = handlers == null ? null : handlers[key] as EventHandler;
                if (handler != null)
                    handler(app, EventArgs.Empty);
            }
        }
    }

    // Runs alone, after the other tests: its tests start the scheduler and set the protect image,
    // which other tests read.
    [CollectionDefinition("Site module", DisableParallelization = true)]
    public class SiteModuleCollection
    {
    }
}
