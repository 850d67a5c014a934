namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxUserActivityUser</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxUserActivityUser : IAxDataObject
    {
        IAxUserActivity Activity { get; set; }
        IAxUser User { get; set; }
        int? ActivityId { get; set; }
        int? UserId { get; set; }
    }
}
