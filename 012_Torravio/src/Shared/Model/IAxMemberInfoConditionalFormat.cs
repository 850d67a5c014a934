using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Zajišťuje objekt <i>AxMemberInfoConditionalFormat</i> (written from its class: the contract members it implements).
    /// </summary>
    public interface IAxMemberInfoConditionalFormat : IAxDataObject
    {
        IAxMemberInfo MemberInfo { get; set; }
        int? Color { get; set; }
        AxFormatIconTypeEnum? Icon { get; set; }
        int? MemberInfoId { get; set; }
        AxFormatColorTargetEnum? Target { get; set; }
        String Condition { get; set; }
    }
}
