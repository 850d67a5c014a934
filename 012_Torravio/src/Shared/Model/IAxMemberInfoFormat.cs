namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxMemberInfoFormat</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxMemberInfoFormat : IAxDataObject
    {
        IAxMemberInfo MemberInfo { get; set; }
        int? MemberInfoId { get; set; }
        String Caption { get; set; }
        String Description { get; set; }
        String Format { get; set; }
    }
}
