/*
 * Defines the serialized shapes used to send receiving-related operations from a device and to
 * return a per-operation outcome for each one. A ReceivingOperationDto describes one operation:
 * who sent it, which receipt and line it concerns, the item data, and optional parameter snapshots
 * for order completion, an inventory count or warehouse document completion. A
 * ReceivingOperationBatchResult answers with a receipt version and a list of
 * ReceivingOperationResultDto entries, each keyed by the OperationId it reports on.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Model;

namespace Torravio.WMS;

/// <summary>
/// Transport optimistického operačního modelu pro příjmové inventury.
/// </summary>
[DataContract]
public sealed class ReceivingOperationDto
{
    /// <summary>
    /// The Order values fix the member sequence in the serialized form, so changing or reusing a
    /// number breaks compatibility with peers on the other side. Add new members with the next
    /// unused number, which is 30 here.
    /// </summary>
    [DataMember(Order = 1)] public Guid OperationId { get; set; }
    [DataMember(Order = 2)] public Guid DeviceId { get; set; }
    [DataMember(Order = 3)] public int UserId { get; set; }
    [DataMember(Order = 4)] public int ReceiptId { get; set; }
    [DataMember(Order = 5)] public int ReceiptLineId { get; set; }
    [DataMember(Order = 6)] public ReceivingOperationType OperationType { get; set; }
    /// <summary>
    /// Nullable, so "no quantity supplied" stays distinct from an explicit 0.
    /// </summary>
    [DataMember(Order = 7)] public double? Quantity { get; set; }
    [DataMember(Order = 8)] public string Unit { get; set; }
    [DataMember(Order = 9)] public int ItemId { get; set; }
    [DataMember(Order = 10)] public wmsItemTypeEnum ItemType { get; set; }
    [DataMember(Order = 11)] public string Barcode { get; set; }
    [DataMember(Order = 12)] public string BatchNumber { get; set; }
    [DataMember(Order = 13)] public string SerialNumber { get; set; }
    [DataMember(Order = 14)] public DateTime? ExpirationDate { get; set; }
    [DataMember(Order = 15)] public int? LocationId { get; set; }
    [DataMember(Order = 16)] public string ReasonCode { get; set; }
    [DataMember(Order = 17)] public string Note { get; set; }
    [DataMember(Order = 18)] public DateTime ClientCreatedAtUtc { get; set; }
    /// <summary>
    /// A 64-bit counter sent alongside the operation. Its meaning is interpreted by the receiving
    /// side, not by this contract.
    /// </summary>
    [DataMember(Order = 19)] public long BaseEntityVersion { get; set; }
    [DataMember(Order = 20)] public long Sequence { get; set; }
    /// <summary>
    /// Holds another operation's OperationId when set. Null means the operation refers to no other
    /// operation.
    /// </summary>
    [DataMember(Order = 21)] public Guid? CorrectsOperationId { get; set; }
    /// <summary>
    /// The initializer gives an instance built in code an empty array instead of null, so a sender
    /// that adds no rows still sends a valid empty list.
    /// </summary>
    [DataMember(Order = 22)] public ReceivingFulfilment[] CompletionRows { get; set; } = Array.Empty<ReceivingFulfilment>();
    [DataMember(Order = 23)] public bool AcceptDifferences { get; set; }
    [DataMember(Order = 24)] public OfflineDocumentType DocumentType { get; set; }
    /// <summary>Snímek parametrů dokončení přijatého/vydaného dokumentu.</summary>
    [DataMember(Order = 25)] public CompleteOrderParameters OrderCompletion { get; set; }
    /// <summary>Snímek běžné inventurní operace.</summary>
    [DataMember(Order = 26)] public WmsInventorySaveParameters InventoryCount { get; set; }
    /// <summary>Snímek offline dokončení skladového dokumentu.</summary>
    [DataMember(Order = 27)] public CompleteWarehouseDocumentParameters WarehouseDocumentCompletion { get; set; }
    /// <summary>Cíl přesunu; zdroj zůstává v LocationId.</summary>
    [DataMember(Order = 28)] public int? LocationToId { get; set; }
    /// <summary>
    /// Together with DeviceId and OperationId, this forms the same three identity fields that
    /// CompleteWarehouseDocumentParameters carries.
    /// </summary>
    [DataMember(Order = 29)] public long DeviceGeneration { get; set; }
}

[DataContract]
public sealed class ReceivingOperationBatchResult
{
    [DataMember(Order = 1)] public int ReceiptId { get; set; }
    [DataMember(Order = 2)] public long ReceiptVersion { get; set; }
    /// <summary>
    /// Defaults to an empty array, so a newly built batch result with no entries enumerates safely.
    /// </summary>
    [DataMember(Order = 3)] public ReceivingOperationResultDto[] Results { get; set; } = Array.Empty<ReceivingOperationResultDto>();
}

[DataContract]
public sealed class ReceivingOperationResultDto
{
    [DataMember(Order = 1)] public Guid OperationId { get; set; }
    [DataMember(Order = 2)] public ReceivingOperationStatus Status { get; set; }
    [DataMember(Order = 3)] public DateTime ServerProcessedAtUtc { get; set; }
    /// <summary>
    /// The conflict details are plain strings. ServerValue and ClientValue carry both sides of a
    /// disagreement as text, whatever the original type was.
    /// </summary>
    [DataMember(Order = 4)] public string ConflictCode { get; set; }
    [DataMember(Order = 5)] public string Message { get; set; }
    [DataMember(Order = 6)] public string ServerValue { get; set; }
    [DataMember(Order = 7)] public string ClientValue { get; set; }
}
