/*
 * Envelope for a list reply: items, a TotalCount set separately from Data, and Result/Message.
 * Data defaults to an empty list and Result to true.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxGetListResult<T> where T : IAxDataObject
    {
        [DataMember(Order = 1)] public IEnumerable<T> Data { get; set; } = new List<T>();
        [DataMember(Order = 2)] public int TotalCount { get; set; }
        [DataMember(Order = 3)] public bool Result { get; set; } = true;
        [DataMember(Order = 4)] public string Message { get; set; }
    }
}
