namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxSalaryClosing</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxSalaryClosing : IAxDataObject
    {
        IAxSalaryClosing PreviousClosing { get; }
        bool Closed { get; set; }
        DateTime Date { get; set; }
        int Month { get; set; }
        int? PreviousClosingId { get; set; }
        int Year { get; set; }
    }
}
