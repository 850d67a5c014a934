/*
 * Serializable request and response shapes for reading, paging and changing the work state of one
 * warehouse document. Three parameter types derive from AxContextBaseParameters: one queries the
 * current state, one queries history and one submits a change. The state, history and
 * change-result responses each carry Result, Message and ConflictCode. The change result can embed
 * a full WmsDocumentWorkState, so a single reply returns both the outcome and the refreshed state.
 * No type here holds logic; the only behavior is the default values set when an instance is
 * created with new.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    /// <summary>
    /// Order values fix each member's position in the serialized contract, so renumbering one
    /// changes what the other side expects.
    /// </summary>
    [DataContract]
    public sealed class WmsDocumentWorkStateParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)] public int WarehouseId { get; set; }
        [DataMember(Order = 2)] public int DocumentId { get; set; }
        [DataMember(Order = 3)] public Guid DeviceId { get; set; }
        [DataMember(Order = 4)] public long KnownWorkRevision { get; set; }
        /// <summary>
        /// The array starts empty only when the object is built with new. A deserializer that skips
        /// constructors, as DataContractSerializer does, leaves it null if the member is absent, so
        /// readers should allow for null.
        /// </summary>
        [DataMember(Order = 5)] public Guid[] KnownOperationIds { get; set; } = Array.Empty<Guid>();
    }
    [DataContract]
    public sealed class WmsDocumentWorkHistoryParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)] public int WarehouseId { get; set; }
        [DataMember(Order = 2)] public int DocumentId { get; set; }
        /// <summary>
        /// RequestId and DeviceId are nullable so a request can leave them out, which stays
        /// distinct from sending zero or Guid.Empty.
        /// </summary>
        [DataMember(Order = 3)] public int? RequestId { get; set; }
        [DataMember(Order = 4)] public Guid? DeviceId { get; set; }
        [DataMember(Order = 5)] public string Cursor { get; set; }
        /// <summary>
        /// PageSize starts at 50 only on instances created with new. No bound is checked here, so
        /// zero or negative values pass through unchanged.
        /// </summary>
        [DataMember(Order = 6)] public int PageSize { get; set; } = 50;
    }
    [DataContract]
    public sealed class WmsDocumentWorkChangeParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)] public int WarehouseId { get; set; }
        [DataMember(Order = 2)] public int DocumentId { get; set; }
        [DataMember(Order = 3)] public Guid OperationId { get; set; }
        [DataMember(Order = 4)] public Guid DeviceId { get; set; }
        [DataMember(Order = 5)] public long ExpectedWorkRevision { get; set; }
        [DataMember(Order = 6)] public WmsDocumentWorkAction Action { get; set; }
        /// <summary>
        /// The target, quantity and reason members are all nullable or reference types, so any
        /// combination can be omitted. This type does not decide which of them a given Action
        /// requires.
        /// </summary>
        [DataMember(Order = 7)] public int? TargetMoveId { get; set; }
        [DataMember(Order = 8)] public int? TargetRequestId { get; set; }
        [DataMember(Order = 9)] public Guid? TargetDeviceId { get; set; }
        [DataMember(Order = 10)] public double? Quantity { get; set; }
        [DataMember(Order = 11)] public string Reason { get; set; }
    }
    [DataContract]
    public sealed class WmsDocumentWorkState
    {
        /// <summary>
        /// Result starts true on new instances, so a state built in code reads as success until it
        /// is set to false. With a constructor-skipping deserializer, a missing member yields false
        /// instead.
        /// </summary>
        [DataMember(Order = 1)] public bool Result { get; set; } = true;
        [DataMember(Order = 2)] public string Message { get; set; }
        [DataMember(Order = 3)] public string ConflictCode { get; set; }
        [DataMember(Order = 4)] public int WarehouseId { get; set; }
        [DataMember(Order = 5)] public int DocumentId { get; set; }
        [DataMember(Order = 6)] public OfflineDocumentType DocumentType { get; set; }
        [DataMember(Order = 7)] public bool IsClosed { get; set; }
        [DataMember(Order = 8)] public long WorkRevision { get; set; }
        [DataMember(Order = 9)] public DateTime LoadedAtUtc { get; set; }
        [DataMember(Order = 10)] public long DeviceGeneration { get; set; }
        [DataMember(Order = 11)] public bool DeviceDetached { get; set; }
        /// <summary>
        /// Lines and KnownOperations start as empty arrays rather than null when built with new.
        /// </summary>
        [DataMember(Order = 12)] public WmsDocumentWorkLine[] Lines { get; set; } = Array.Empty<WmsDocumentWorkLine>();
        [DataMember(Order = 13)] public ReceivingOperationResultDto[] KnownOperations { get; set; } = Array.Empty<ReceivingOperationResultDto>();
    }
    [DataContract]
    public sealed class WmsDocumentWorkLine
    {
        [DataMember(Order = 1)] public int RequestId { get; set; }
        [DataMember(Order = 2)] public int? ParentRequestId { get; set; }
        /// <summary>
        /// Expected and confirmed quantities are doubles, so an exact equality test between them
        /// can fail through floating-point rounding.
        /// </summary>
        [DataMember(Order = 3)] public double ExpectedQuantity { get; set; }
        [DataMember(Order = 4)] public double ConfirmedQuantity { get; set; }
        [DataMember(Order = 5)] public int ItemId { get; set; }
        [DataMember(Order = 6)] public wmsItemTypeEnum ItemType { get; set; }
    }
    [DataContract]
    public sealed class WmsDocumentWorkHistory
    {
        [DataMember(Order = 1)] public bool Result { get; set; } = true;
        [DataMember(Order = 2)] public string Message { get; set; }
        [DataMember(Order = 3)] public string ConflictCode { get; set; }
        [DataMember(Order = 4)] public long WorkRevision { get; set; }
        [DataMember(Order = 5)] public WmsDocumentWorkDevice[] Devices { get; set; } = Array.Empty<WmsDocumentWorkDevice>();
        [DataMember(Order = 6)] public WmsDocumentWorkEntry[] Entries { get; set; } = Array.Empty<WmsDocumentWorkEntry>();
        /// <summary>
        /// NextCursor has the same string type as the Cursor member of
        /// WmsDocumentWorkHistoryParameters.
        /// </summary>
        [DataMember(Order = 7)] public string NextCursor { get; set; }
    }
    [DataContract]
    public sealed class WmsDocumentWorkDevice
    {
        [DataMember(Order = 1)] public Guid DeviceId { get; set; }
        [DataMember(Order = 2)] public string DeviceName { get; set; }
        [DataMember(Order = 3)] public int UserId { get; set; }
        [DataMember(Order = 4)] public string UserName { get; set; }
        [DataMember(Order = 5)] public DateTime LastActivityUtc { get; set; }
        [DataMember(Order = 6)] public double RemainingQuantity { get; set; }
        [DataMember(Order = 7)] public long Generation { get; set; }
        [DataMember(Order = 8)] public bool Detached { get; set; }
    }
    [DataContract]
    public sealed class WmsDocumentWorkEntry
    {
        [DataMember(Order = 1)] public int MoveId { get; set; }
        [DataMember(Order = 2)] public Guid? OperationId { get; set; }
        [DataMember(Order = 3)] public int RequestId { get; set; }
        [DataMember(Order = 4)] public int ItemId { get; set; }
        [DataMember(Order = 5)] public wmsItemTypeEnum ItemType { get; set; }
        [DataMember(Order = 6)] public int? LocationFromId { get; set; }
        [DataMember(Order = 7)] public int? LocationToId { get; set; }
        [DataMember(Order = 8)] public int UserId { get; set; }
        [DataMember(Order = 9)] public string UserName { get; set; }
        [DataMember(Order = 10)] public Guid? DeviceId { get; set; }
        [DataMember(Order = 11)] public DateTime CreatedAtUtc { get; set; }
        [DataMember(Order = 12)] public double Quantity { get; set; }
        [DataMember(Order = 13)] public double RemainingQuantity { get; set; }
        [DataMember(Order = 14)] public Guid? CorrectsOperationId { get; set; }
        [DataMember(Order = 15)] public string Reason { get; set; }
        [DataMember(Order = 16)] public bool Reconstructed { get; set; }
        [DataMember(Order = 17)] public Guid? AuditId { get; set; }
        /// <summary>
        /// Action is nullable here, unlike the required Action in WmsDocumentWorkChangeParameters,
        /// so an entry may carry no action at all.
        /// </summary>
        [DataMember(Order = 18)] public WmsDocumentWorkAction? Action { get; set; }
        [DataMember(Order = 19)] public Guid? TargetDeviceId { get; set; }
    }
    [DataContract]
    public sealed class WmsDocumentWorkChangeResult
    {
        [DataMember(Order = 1)] public bool Result { get; set; } = true;
        [DataMember(Order = 2)] public string Message { get; set; }
        [DataMember(Order = 3)] public string ConflictCode { get; set; }
        [DataMember(Order = 4)] public Guid? AuditId { get; set; }
        /// <summary>
        /// State has no initializer, so it stays null unless the producer fills it, even when
        /// Result is true.
        /// </summary>
        [DataMember(Order = 5)] public WmsDocumentWorkState State { get; set; }
    }
}
