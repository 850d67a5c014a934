namespace Torravio.Shared.Model
{
    /// <summary>
    /// Společný základ číslovaných objektů (doklady, smlouvy): číslo v rámci číselné řady.
    /// </summary>
    public interface IAxNumberSerieBase : IAxDataObject
    {
        long Number { get; set; }
        int? SerieId { get; set; }
        IAxNumberSerie Serie { get; }
    }
}
