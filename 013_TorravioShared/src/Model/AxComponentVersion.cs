/*
 * Describes a component version as a data-contract object. It holds an integer identifier and an
 * optional Guid, a display string, a description, a change-log link and a version string,
 * serialized in that order.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxComponentVersion : AxDataObjectBase<IAxComponentVersion>, IAxComponentVersion, IAxDataObject, IAxDataObjectBase
    {
        [DataMember(Order = 1)]
        public int Oid { get; set; }

        [DataMember(Order = 2)] 
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public string? ThisString { get; set; }

        [DataMember(Order = 4)]
        public string? Description { get; set; }
        [DataMember(Order = 5)]
        public string? ChangeLogUrl { get; set; }
        [DataMember(Order = 6)]
        public string? Version { get; set; }
    }
}
