namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxNumberSerie</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxNumberSerie : IAxCodeNameBase
    {
        IAxDataInfo DataInfo { get; set; }
        IAxDataTemplate Template { get; set; }
        IAxYear Year { get; set; }
        int? DataInfoId { get; set; }
        bool DoNotFillMissingNumers { get; set; }
        long End { get; set; }
        long Last { get; set; }
        int Order { get; set; }
        long Start { get; set; }
        int? TemplateId { get; set; }
        int? YearId { get; set; }
    }
}
