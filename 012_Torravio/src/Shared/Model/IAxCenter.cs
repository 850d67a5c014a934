namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxCenter</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxCenter : IAxDataObject
    {
        string Code { get; set; }
        string Name { get; set; }
    }
}
