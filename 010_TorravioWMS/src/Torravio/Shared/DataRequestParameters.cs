/*
 * Paging and filter input for a data request; the contract serializes Criteria first, then Take,
 * then Skip.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared
{
    [DataContract]
    public class DataRequestParameters
    {
        [DataMember(Order = 2)]
        public int Take { get; set; }
        [DataMember(Order = 3)]
        public int Skip { get; set; }
        [DataMember(Order = 1)]
        public string? Criteria { get; set; }
    }
}
