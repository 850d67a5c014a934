/*
 * Currency record implementing both IAxCurrency and IAxCodeNameBase, so it can be used wherever a
 * code-and-name item is expected; IsDefault is a plain serialized flag.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxCurrency : AxDataObjectBase<IAxCurrency>, IAxCurrency, IAxCodeNameBase
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public string Code { get; set; }
        [DataMember(Order = 5)] public string Name { get; set; }
        [DataMember(Order = 6)] public bool IsDefault { get; set; }
    }
}
