namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxProductQuantity</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxProductQuantity : IAxDataObject
    {
        IAxProduct Product { get; set; }
        IAxWarehouse Warehouse { get; set; }
        IAxWarehouseGroup WarehouseGroup { get; set; }
        int? ProductId { get; set; }
        double Quantity { get; set; }
        int? WarehouseId { get; set; }
        int? WarehouseGroupId { get; set; }
    }
}
