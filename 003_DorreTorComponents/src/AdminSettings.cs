/*
 * Loads the admin tool list from an XML config file, caches it, and answers whether a user holds
 * any role that grants access to a given tool. GetTools maps FileLocation to a physical path and
 * looks in CacheData first. On a miss it deserializes the file with ConvertFileToObject and stores
 * the result with a CacheDependency on that file. The InAdminRoles overloads without a user fall
 * back to the current context user. The full overload joins the comma-separated Roles of the
 * matching tools and compares them case-insensitively with the user's roles.
 */
using System;
using System.Web.Caching;
using System.Web;

using System.IO;
using System.Xml.Serialization;
using PelraNex.Security;
using PelraNex;

namespace DorreTor.Components
{
	/// <summary>
	/// Summary description for AdminSettings.
	/// </summary>
	public class AdminSettings
	{
		
        private static string _fileLocation;

        /// <summary>
        /// 文件位置
        /// </summary>
        public static string FileLocation
        {
            // Lazily defaults to the virtual path "~/admin.config", which GetTools resolves
            // through MapPath, so setting it to null restores the default on the next read.
            get { if (_fileLocation == null) _fileLocation = @"~/admin.config"; return AdminSettings._fileLocation; }
            set { AdminSettings._fileLocation = value; }
        }
		public static ToolItemCollection GetTools()
		{
            string filePath = ContextData.Current.Context.Request.MapPath(FileLocation);
            ToolItemCollection tools = PelraNex.CacheData.Get(filePath) as ToolItemCollection;
            if (tools == null)
            {
                // Cache miss: the file is read again and cached under its physical path, with a
                // dependency on that same file.
                tools = (ToolItemCollection)ConvertFileToObject(filePath, typeof(ToolItemCollection));
                PelraNex.CacheData.Max(filePath, tools, new CacheDependency(filePath));
            }
            return tools;
		}

		public static object ConvertFileToObject(string path, Type objectType)
		{
			object obj = null;
			if(path != null && path.Length > 0)
			{
				// FileMode.Open throws when the file is missing, so the exception reaches GetTools
				// and its callers.
				using(FileStream f = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					XmlSerializer s = new XmlSerializer(objectType);
					obj = s.Deserialize(f);
					f.Close();
				}
			}
			return obj;
		}

		public static bool InAdminRoles()
		{
            User user = ContextData.Current.User;
			return InAdminRoles(user, null);
		}

		public static bool InAdminRoles(string tool)
		{
            User user = ContextData.Current.User;
			return InAdminRoles(user ,tool);
		}

		public static bool InAdminRoles(User user ,string tool)
		{
			ToolItemCollection tc = GetTools();
			string r = string.Empty;
			// Tool names are matched case-insensitively, and every matching item contributes its
			// roles, so duplicate tool entries are merged. An empty or null tool collects the
			// roles of all tools.
			foreach(ToolItem it in tc.ToolItems)
			{
                if (tool != null && tool != string.Empty)
                {
                    if (it.Name.ToLower() == tool.ToLower() && it.HasRoles)
                    {
                        r += "," + it.Roles;
                    }
                }
                else
                {
                    if (it.HasRoles)
                    {
                        r += "," + it.Roles;
                    }
                }
			}
			// A tool with no roles configured, or no matching tool, denies access.
			if(r == string.Empty)return false;
			// Drops the leading comma: tools with roles "a,b" and "c" give ",a,b,c", which becomes
			// "a,b,c".
			r = r.Substring(1);

            string[] toolRoles = r.Split(',');

            string[] userRoles = Roles.GetRolesForUser(user.UserName);
            foreach (string s in userRoles)
            {
                foreach (string p in toolRoles)
                {
                    // The first case-insensitive match between a user role and a tool role grants
                    // access.
                    if (s.ToLower() == p.ToLower()) return true;
                }
            }
            return false;
		}
	}
}
