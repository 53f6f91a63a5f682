using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Web.Caching;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using PelraNex.Controls;

namespace Backend.Tests.Controls
{
    // Skins (.ascx) that a test hands to the template controls, served from memory at their path in
    // the theme folder; the page compiles and loads them as it does the site's own skins.
    public class Skins : VirtualPathProvider
    {
        static readonly Hashtable files = new Hashtable(); // one writer at a time, any readers

        // Registers markup as ~/theme/default/skins/{name}; returns the FileUrl that finds it.
        public static string Add(string name, string markup)
        {
            WebHost.Begin(); // the provider is registered in the application WebHost sets up
            lock (files)
            {
                if (files.Count == 0)
                    HostingEnvironment.RegisterVirtualPathProvider(new Skins());
                // Without line pragmas: Mono writes an invalid "#line 0" for a file with no
                // physical path.
                files["/theme/default/skins/" + name] = "<%@ Control Language=\"C#\" LinePragmas=\"false\" %>\n"
                    + "<%@ Assembly Name=\"PelraNex\" %>\n<%@ Register Assembly=\"Backend.Tests\" Namespace=\"Backend.Tests.Controls\" TagPrefix=\"t\" %>\n" + markup;
            }
            return "skins/" + name;
        }

        public override bool FileExists(string virtualPath)
        {
            return files.ContainsKey(virtualPath) || Previous.FileExists(virtualPath);
        }

        public override VirtualFile GetFile(string virtualPath)
        {
            string markup = (string)files[virtualPath];
            return markup != null ? new Skin(virtualPath, markup) : Previous.GetFile(virtualPath);
        }

        public override CacheDependency GetCacheDependency(string virtualPath, IEnumerable dependencies, DateTime start)
        {
            return files.ContainsKey(virtualPath) ? null : Previous.GetCacheDependency(virtualPath, dependencies, start);
        }

        class Skin : VirtualFile
        {
            readonly string markup;

            public Skin(string virtualPath, string markup) : base(virtualPath)
            {
                this.markup = markup;
            }

            public override Stream Open()
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(markup));
            }
        }
    }

    // A text box that takes and gives the value a template control binds to it by ID (no control
    // of the code base implements IValue).
    public class ValueBox : TextBox, IValue
    {
        public object Value
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }
    }
}
