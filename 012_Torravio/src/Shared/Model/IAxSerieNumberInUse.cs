namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxSerieNumberInUse</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxSerieNumberInUse : IAxDataObject
    {
        IAxNumberSerie Serie { get; set; }
        IAxUser TakenBy { get; set; }
        long Number { get; set; }
        int? SerieId { get; set; }
        DateTime TakenAt { get; set; }
        int? TakenById { get; set; }
    }
}
