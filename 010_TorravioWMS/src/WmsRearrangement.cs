/*
 * Parameters for creating move requests, with a nested rearrangement block. Both classes derive
 * from AxContextBaseParameters and default the warehouse to 1.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class CreateMoveRequestsParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)]
        public int WarehouseId { get; set; } = 1;

        [DataMember(Order = 2)]
        public CreateMoveRearrangementParameters Rearrangement { get; set; }

        /// <summary>
        /// Defaults to 10, and DocumentType stays null unless set.
        /// </summary>
        [DataMember(Order = 3)]
        public int PickingWaveOrderLimit { get; set; } = 10;

        [DataMember(Order = 4)]
        public WmsDocumentTypeEnum? DocumentType { get; set; }
    }

    [DataContract]
    public class CreateMoveRearrangementParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)]
        public int WarehouseId { get; set; } = 1;
        /// <summary>
        /// Nullable but defaults to 1, so null appears only when a caller sets it explicitly.
        /// </summary>
        [DataMember(Order = 2)]
        public int? NumberOfOrders { get; set; } = 1;
        [DataMember(Order = 3)]
        public int? DeliveryMethodId { get; set; }
    }
}
