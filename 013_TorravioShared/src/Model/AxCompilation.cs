/*
 * Serializable record pairing a name with a Menu string, plus the shared Oid, Goid and display
 * string; it adds no logic to its base class.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxCompilation : AxDataObjectBase<IAxCompilation>, IAxCompilation
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public string Menu { get; set; }
        [DataMember(Order = 5)] public string Name { get; set; }
    }
}
