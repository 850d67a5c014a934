namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxWarehouseGroup</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxWarehouseGroup : IAxDataObject
    {
        decimal Balance { get; set; }
        string Code { get; set; }
    }
}
