namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxYear</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxYear : IAxCodeNameBase
    {
        DateTime End { get; set; }
        int Number { get; set; }
        DateTime Start { get; set; }
    }
}
