namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxWarehouse</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxWarehouse : IAxDataObject
    {
        IAxWarehouseGroup WarehouseGroup { get; set; }
        string Code { get; set; }
        string Name { get; set; }
        int? WarehouseGroupId { get; set; }
    }
}
