/*
 * Builds a UsersProvider from the attributes of a configuration section, setting the two integer
 * limits it recognises and ignoring any other attribute.
 */
using System.Configuration;
using System.Xml;

using DorreTor.Components.Providers;

namespace DorreTor.Components.Configuration
{
    public class UsersConfigHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            UsersProvider config = new UsersProvider();
            foreach (XmlAttribute item in section.Attributes)
            {
                if (item.Name == "MinRequiredPasswordLength")
                    config.MinRequiredPasswordLength = int.Parse(item.Value);
                else if (item.Name == "UserIsOnlineTimeWindow")
                    config.UserIsOnlineTimeWindow = int.Parse(item.Value);
            }
            return config;
        }
    }
}
