/*
 * Gets the URL under which the ASP.NET resource handler serves an embedded resource. It calls the
 * handler's non-public static GetWebResourceUrl through reflection, passing the type, the resource
 * name and true.
 */
namespace PelraNex.Scripting
{
    public class ScriptResourceLoader
    {
        public static string GetWebResourceUrl(System.Type type, string name)
        {
            System.Type loaderType = typeof(System.Web.Handlers.AssemblyResourceLoader);
            object[] args = new object[] { type, name, true };
            System.Reflection.BindingFlags invokeAttr = System.Reflection.BindingFlags.Static |
                                                        System.Reflection.BindingFlags.NonPublic |
                                                        System.Reflection.BindingFlags.InvokeMethod |
                                                        System.Reflection.BindingFlags.DeclaredOnly;
            // If no non-public static method of that name matches the three arguments,
            // InvokeMember throws MissingMethodException.
            return (string)loaderType.InvokeMember("GetWebResourceUrl",
            invokeAttr, null, null, args);
        }
    }
}
