namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxProduct</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxProduct : IAxDataObject
    {
        IAxProductKind Kind { get; }
        IAxSubject Supplier { get; }
        IEnumerable<IAxProductQuantity> Quantities { get; }
        int? KindId { get; set; }
        double? Quantity { get; set; }
        int? SupplierId { get; set; }
        String Code { get; set; }
        String Description { get; set; }
        String EAN { get; set; }
        String Name { get; set; }
    }
}
