/*
 * Extends the serialization base with loading, a caption, serialization flags and order, and
 * per-property checks. It also carries the Overriden and ExistsInParent markers and an event
 * exposed before serialization.
 */
namespace Torravio.Framework.Application
{
    public interface IAXSerializable : IAXSerializableBase,IAXLoadable
    {
        event EventHandler? BeforeSerialization;
        string Caption { get; set; }
        bool CanBeSerialized { get; }
        bool CanBeCreatedFromSerialization { get; }
        bool SerializeAllProperties { get; }
        bool CanBePropertySerialized(string propertyName);

        int SerializationOrder { get; }
        PropertySerializationInfos SerializationInfo { get; }

        bool Overriden { get; set; }
        bool ExistsInParent { get; set; }
    }
}
