/*
 * A serializable base that also names its serialization type and handler.
 */
namespace Torravio.Framework.Application
{
    public interface IAXPersistentSerializable : IAXSerializableBase
    {
        string SerializationType { get; }   
        IAXSerialization Serialization { get; }
    }
}
