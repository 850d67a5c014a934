/*
 * Data-contract class for an application version, carrying Oid, Goid, display string, date, type
 * enum, a System.Version and a name, each serialized at its DataMember Order; it adds no logic to
 * its base class.
 */
using Torravio.Framework;
using Torravio.Model;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxAppVersion : AxDataObjectBase<IAxAppVersion>, IAxAppVersion
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public DateTime Date { get; set; }
        [DataMember(Order = 5)] public AxAppVersionTypeEnum Type { get; set; }
        [DataMember(Order = 6)] public Version Version { get; set; }
        [DataMember(Order = 7)] public string Name { get; set; }
    }
}
