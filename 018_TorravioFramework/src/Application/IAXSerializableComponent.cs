namespace Torravio.Framework.Application
{
    /// <summary>
    /// A serializable part of a form (a control, a data source, a column, a pane): serialized with the form
    /// knowing the form it belongs to, and
    /// announcing its changes like a data object.
    /// </summary>
    public interface IAXSerializableComponent : IAXSerializable, IAXFormProvider, IAXBindableObject
    {
    }

    /// <summary>
    /// A serializable collection of a form's components (the form's tree of controls and columns lists it).
    /// </summary>
    public interface IAXSerializialbleCollection : IAXSerializialbleBaseCollection
    {
    }
}
