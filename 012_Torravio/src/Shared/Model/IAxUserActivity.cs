namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxUserActivity</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxUserActivity : IAxDataObject
    {
        IAxUser User { get; set; }
        IEnumerable<IAxUserActivityUser> Users { get; }
        DateTime Date { get; set; }
        DateTime End { get; set; }
        DateTime Start { get; set; }
        int? UserId { get; set; }
        string Description { get; set; }
        string Name { get; set; }
    }
}
