/*
 * Input for processing one scanned code: the code and quantity, the document, request and item it
 * applies to, the source and target locations, and the user, device and operation that made the
 * scan.
 */
using System.Runtime.Serialization;
using System;


namespace Torravio.WMS
{
    [DataContract]
    public class WmsScanCodeParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)]
        public string Code { get; set; }

        [DataMember(Order = 2)]
        public double? Quantity { get; set; }

        [DataMember(Order = 3)]
        public int? DocumentId { get; set; }

        [DataMember(Order = 4)]
        public int? ItemId { get; set; }

        [DataMember(Order = 5)]
        public wmsItemTypeEnum ItemType { get; set; }
        [DataMember(Order = 6)]
        public int UserId { get; set; }

        [DataMember(Order = 7)]
        public DateTime Date { get; set; }
        /// <summary>
        /// OperationId, DeviceId, ClientCreatedAt, BaseEntityVersion and DeviceGeneration have the
        /// same names and types as the members on WmsItemMove.
        /// </summary>
        [DataMember(Order = 8)]
        public Guid OperationId { get; set; }
        [DataMember(Order = 9)]
        public Guid DeviceId { get; set; }
        [DataMember(Order = 10)]
        public DateTime ClientCreatedAt { get; set; }
        [DataMember(Order = 11)]
        public long BaseEntityVersion { get; set; }
        [DataMember(Order = 12)]
        public int? RequestId { get; set; }
        [DataMember(Order = 13)]
        public int? LocationFromId { get; set; }
        [DataMember(Order = 14)]
        public int? LocationToId { get; set; }
        [DataMember(Order = 15)]
        public bool RunAtServer { get; set; }
        /// <summary>
        /// Declared before WarehouseId but serialized after it, at Order 17.
        /// </summary>
        [DataMember(Order = 17)]
        public long DeviceGeneration { get; set; }
        [DataMember(Order = 16)]
        public int WarehouseId { get; set; }
        /// <summary>
        /// Log has no DataMember attribute, so it is not serialized.
        /// </summary>
        public bool Log { get; set; }
    }
}
