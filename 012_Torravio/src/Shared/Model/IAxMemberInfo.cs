namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxMemberInfo</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxMemberInfo : IAxDataObject
    {
        IAxMemberInfoFormat Format { get; set; }
        IEnumerable<IAxMemberInfoConditionalFormat> Appereance { get; }
        IEnumerable<IAxMemberInfoFormat> Formats { get; }
        int? FormatId { get; set; }
        bool IsUserDefined { get; set; }
        bool Log { get; set; }
        string Alias { get; set; }
        string Name { get; set; }
    }
}
