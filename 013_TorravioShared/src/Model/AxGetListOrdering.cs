/*
 * One sort key for a list request: a property name and whether the order is descending.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxGetListOrdering
    {
        [DataMember(Order = 1)] public string PropertyName { get; set; }
        [DataMember(Order = 2)] public bool IsDescening { get; set; }
    }
}
