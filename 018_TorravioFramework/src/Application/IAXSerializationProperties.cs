/*
 * Returns the reflected properties to serialize for a given user type.
 */
using System.Reflection;

namespace Torravio.Framework.Application
{
    public interface IAXSerializationProperties
    {
        IEnumerable<PropertyInfo> PropertiesForSerialization(SupervisorCore.UserTypeEnum forUserType);
    }

}
