/*
 * Progress of one move request: Done and Ready quantities keyed by RequestId, with an optional
 * ItemId.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsMoveRequestState : WmsBaseClass, IwmsItemMoveRequestState
    {
        [DataMember(Order = 1)]
        public int RequestId { get; set; }
        [DataMember(Order = 2)]
        public int? ItemId { get; set; }
        [DataMember(Order = 3)]
        public double Done { get; set; }
        [DataMember(Order = 4)]
        public double Ready { get; set; }
    }
}
