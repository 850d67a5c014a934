namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxStockClosing</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxStockClosing : IAxDataObject
    {
        IAxStockClosing PreviousClosing { get; }
        bool Closed { get; set; }
        DateTime ClosingDate { get; set; }
        DateTime OpeningDate { get; set; }
        bool PartlyClosed { get; set; }
        int? PreviousClosingId { get; set; }
    }
}
