using System.Configuration;
using System.Xml;

using DorreTor.Components.Providers;

namespace DorreTor.Components.Configuration
{
    /// <summary>
    /// Handler of the "Security/RolesProvider" section: hands out the forum's RolesProvider.
    /// </summary>
    public class RolesConfigHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return new RolesProvider();
        }
    }
}
