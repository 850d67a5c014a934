/*
 * General serializable code-and-name pair with the shared Oid, Goid and display string; AxCurrency
 * implements the same IAxCodeNameBase interface.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxCodeNameBase : AxDataObjectBase<IAxCodeNameBase>, IAxCodeNameBase
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public string Code { get; set; }
        [DataMember(Order = 5)] public string Name { get; set; }
    }
}
