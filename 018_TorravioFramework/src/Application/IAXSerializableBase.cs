/*
 * A named, versioned object whose XML can be read or set, or built per user type together with its
 * reflected properties.
 */
using System.Reflection;
using System.Xml.Linq;

namespace Torravio.Framework.Application
{
    public interface IAXSerializableBase
    {
        XElement GetXMLSerialization(SupervisorCore.UserTypeEnum forUserType);
        XElement XMLSerialization { get; set; }
        string Name { get; set; }
        IEnumerable<PropertyInfo> GetPropertiesForSerialization(SupervisorCore.UserTypeEnum forUserType);
        Version Version { get; set; }
    }
}
