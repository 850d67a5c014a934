namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxProductKind</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxProductKind : IAxDataObject
    {
        String Code { get; set; }
        String Name { get; set; }
    }
}
