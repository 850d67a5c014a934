/*
 * Serializable country record with a code, an ISO code, a name and an IsCountryOfContext flag set
 * by whoever fills it; it holds data only.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxCountry : AxDataObjectBase<IAxCountry>, IAxCountry
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public bool IsCountryOfContext { get; set; }
        [DataMember(Order = 5)] public string Code { get; set; }
        [DataMember(Order = 6)] public string IsoCode { get; set; }
        [DataMember(Order = 7)] public string Name { get; set; }
    }
}
