/*
 * Minimal data-contract object with only the Oid, Goid and display string that each
 * AxDataObjectBase-derived class here also declares.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxDataObject : AxDataObjectBase<IAxDataObject>, IAxDataObject
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
    }

}
