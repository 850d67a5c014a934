namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxPhoneNumber</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxPhoneNumber : IAxDataObject
    {
        String Number { get; set; }
    }
}
