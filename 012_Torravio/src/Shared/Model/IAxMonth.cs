namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxMonth</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxMonth : IAxDataObject
    {
        IAxYear Year { get; set; }
        DateTime DateFrom { get; set; }
        DateTime DateTo { get; set; }
        int Number { get; set; }
        int? YearId { get; set; }
    }
}
