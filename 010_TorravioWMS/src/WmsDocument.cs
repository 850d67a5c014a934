/*
 * Describes one warehouse document as exchanged through a data contract: header data, delivery and
 * shipping details, source and target warehouses and locations, work progress counters, and links
 * to warehouse commands and picking waves. It is a plain property bag with no logic of its own;
 * the base class adds change notification and the object store. Each member's Order fixes its
 * place in the serialized sequence, and that sequence does not follow declaration order. Changing
 * an existing number changes the sequence that peers expect, so a new member takes the next free
 * number, 44.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsDocument : WmsBaseClass, IwmsDocument
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }

        /// <summary>
        /// Nullable, so a document may carry no Guid at all; it is serialized at Order 14 even
        /// though it is declared second.
        /// </summary>
        [DataMember(Order = 14)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 2)]
        public string? ThisString { get; set; }

        [DataMember(Order = 3)]
        public long DocumentNumber { get; set; }

        [DataMember(Order = 4)]
        public string? Customer { get; set; }

        [DataMember(Order = 5)]
        public DeliveryMethod DeliveryMethod { get; set; }

        [DataMember(Order = 6)]
        public string? PaymentType { get; set; }

        [DataMember(Order = 7)]
        public string? Note { get; set; }

        [DataMember(Order = 8)]
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Declared after DueDate but serialized at Order 13, after DocumentType.
        /// </summary>
        [DataMember(Order = 13)]
        public DateTime? DispatchDate { get; set; }

        [DataMember(Order = 9)]
        public string? DeliveryAddress { get; set; }

        [DataMember(Order = 10)]
        public string? ContractNumber { get; set; }

        [DataMember(Order = 11)]
        public string? Description { get; set; }

        [DataMember(Order = 12)]
        public WmsDocumentTypeEnum DocumentType { get; set; }
        
        [DataMember(Order = 15)]
        public string? DeliveryTrackingUrl { get; set; }

        [DataMember(Order = 16)]
        public bool HasShipping { get; set; }

        /// <summary>
        /// TotalWeight and PackagesCount are nullable, so an unknown value stays distinct from
        /// zero.
        /// </summary>
        [DataMember(Order = 17)]
        public double? TotalWeight { get; set; }

        [DataMember(Order = 18)]
        public int? PackagesCount { get; set; }

        [DataMember(Order = 19)]
        public string? ReceivingStatus { get; set; }

        /// <summary>
        /// ItemCount, CompletedItemCount, DifferenceCount and ActiveWorkerCount are plain integers
        /// with no checks between them; nothing here derives one from another.
        /// </summary>
        [DataMember(Order = 20)]
        public int ItemCount { get; set; }

        [DataMember(Order = 21)]
        public int CompletedItemCount { get; set; }

        [DataMember(Order = 22)]
        public int DifferenceCount { get; set; }

        [DataMember(Order = 23)]
        public int ActiveWorkerCount { get; set; }

        [DataMember(Order = 24)]
        public bool OfflineAvailable { get; set; }

        /// <summary>
        /// The warehouse and location ids are nullable, so either end of a movement may be unset;
        /// WarehouseFrom and WarehouseTo carry string forms alongside the ids.
        /// </summary>
        [DataMember(Order = 25)]
        public int? WarehouseFromId { get; set; }

        [DataMember(Order = 26)]
        public int? WarehouseToId { get; set; }

        [DataMember(Order = 27)]
        public int? LocationFromId { get; set; }

        [DataMember(Order = 28)]
        public int? LocationToId { get; set; }

        [DataMember(Order = 29)]
        public string? WarehouseFrom { get; set; }

        [DataMember(Order = 30)]
        public string? WarehouseTo { get; set; }

        /// <summary>
        /// These are links by id only; unlike the item classes, no property here resolves them
        /// through the object store.
        /// </summary>
        [DataMember(Order = 31)]
        public int? SourceDocumentId { get; set; }

        [DataMember(Order = 32)]
        public int? WarehouseCommandId { get; set; }

        [DataMember(Order = 33)]
        public bool IsWarehouseProcessable { get; set; }

        [DataMember(Order = 34)]
        public WmsCommandPurpose CommandPurpose { get; set; }

        [DataMember(Order = 35)]
        public WmsCommandStatus CommandStatus { get; set; }

        [DataMember(Order = 36)]
        public int? RelatedCommandId { get; set; }

        [DataMember(Order = 37)]
        public int? PickingWaveId { get; set; }

        [DataMember(Order = 38)]
        public string? PickingWaveCode { get; set; }

        [DataMember(Order = 39)]
        public int PickingWaveOrderCount { get; set; }

        /// <summary>
        /// The enum-typed members serialize as their enum values, so reordering members of those
        /// enums changes what a stored or received document means.
        /// </summary>
        [DataMember(Order = 40)]
        public WmsOrderWorkflowMode OrderWorkflowMode { get; set; }

        [DataMember(Order = 41)]
        public bool IsPreReceipt { get; set; }

        [DataMember(Order = 42)]
        public bool IsMobileWarehouseEnabled { get; set; }

        [DataMember(Order = 43)]
        public bool IsSourceOrderClosed { get; set; }
    }
}
