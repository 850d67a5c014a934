/*
 * Describes a year as a data-contract object that also fills the code-and-name base contract. It
 * holds identifiers, a code, a name, a number, and start and end dates. The Order values serialize
 * End before Number and Start.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxYear : AxDataObjectBase<IAxYear>, IAxYear, IAxCodeNameBase, IAxDataObject, IAxDataObjectBase
    {
        [DataMember(Order = 1)]
        public int Oid { get; set; }
        [DataMember(Order = 2)] 
        public Guid? Goid { get; set; }
        [DataMember(Order = 3)]
        public string? ThisString { get; set; }
        [DataMember(Order = 4)]
        public string? Code { get; set; }
        [DataMember(Order = 5)]
        public string? Name { get; set; }
        [DataMember(Order = 6)]
        public DateTime End { get; set; }
        [DataMember(Order = 7)]
        public int Number { get; set; }
        [DataMember(Order = 8)]
        public DateTime Start { get; set; }
    }
}
