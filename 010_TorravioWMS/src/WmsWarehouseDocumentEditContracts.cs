/*
 * Defines contracts for editing warehouse documents. Lookups of subjects and document series page
 * with Filter/Skip/Take or fetch explicit records through Oids. An editable document is loaded by
 * id into WmsEditableDocumentResult, and its header and lines are sent back through
 * SaveWmsDocumentParameters, where each line is matched by MovementId or marked with Delete.
 * Further contracts upload one attachment per request and read per-area warehouse rights. Most
 * results report success through Ok/ErrorMessage, but the permissions result uses Result/Message,
 * so callers must read different member names.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;
using Torravio.Model;

namespace Torravio.WMS;

[DataContract]
public sealed class WmsLookupParameters : AxContextBaseParameters
{
    [DataMember(Order = 1)] public string Filter { get; set; }
    [DataMember(Order = 2)] public int Skip { get; set; }
    /// <summary>
    /// Skip starts at 0 and Take defaults to 50, so an untouched request asks for the first 50
    /// matches.
    /// </summary>
    [DataMember(Order = 3)] public int Take { get; set; } = 50;
    /// <summary>
    /// Empty by default. A filled array names specific records by id, next to the text Filter.
    /// </summary>
    [DataMember(Order = 4)] public int[] Oids { get; set; } = Array.Empty<int>();
}

[DataContract]
public sealed class WmsSubjectsResult
{
    [DataMember(Order = 1)] public bool Ok { get; set; }
    [DataMember(Order = 2)] public string ErrorMessage { get; set; }
    [DataMember(Order = 3)] public WmsSubject[] Subjects { get; set; } = Array.Empty<WmsSubject>();
}

[DataContract]
public sealed class WmsDocumentSeriesParameters : AxContextBaseParameters
{
    [DataMember(Order = 1)] public string Filter { get; set; }
    [DataMember(Order = 2)] public int Skip { get; set; }
    [DataMember(Order = 3)] public int Take { get; set; } = 50;
    [DataMember(Order = 4)] public int[] Oids { get; set; } = Array.Empty<int>();
    /// <summary>
    /// Besides the paging fields shared with WmsLookupParameters, a series lookup also passes the
    /// document type and a date.
    /// </summary>
    [DataMember(Order = 5)] public WmsDocumentTypeEnum DocumentType { get; set; }
    [DataMember(Order = 6)] public DateTime Date { get; set; }
}

[DataContract]
public sealed class WmsDocumentSeriesResult
{
    [DataMember(Order = 1)] public bool Ok { get; set; }
    [DataMember(Order = 2)] public string ErrorMessage { get; set; }
    [DataMember(Order = 3)] public WmsDocumentSeries[] Series { get; set; } = Array.Empty<WmsDocumentSeries>();
}

[DataContract]
public sealed class WmsDocumentSeries
{
    [DataMember(Order = 1)] public int Id { get; set; }
    [DataMember(Order = 2)] public string Code { get; set; }
    [DataMember(Order = 3)] public string Name { get; set; }
    [DataMember(Order = 4)] public string ThisString { get; set; }
}

[DataContract]
public sealed class WmsEditableDocumentParameters : AxContextBaseParameters
{
    [DataMember(Order = 1)] public int DocumentId { get; set; }
}

[DataContract]
public sealed class SaveWmsDocumentParameters : AxContextBaseParameters
{
    /// <summary>
    /// Nullable, so a save request can be sent without an existing document id. The other required
    /// header fields, such as WarehouseFromId, are plain ints.
    /// </summary>
    [DataMember(Order = 1)] public int? DocumentId { get; set; }
    [DataMember(Order = 2)] public WmsDocumentTypeEnum DocumentType { get; set; }
    [DataMember(Order = 3)] public int WarehouseFromId { get; set; }
    [DataMember(Order = 4)] public int? WarehouseToId { get; set; }
    /// <summary>
    /// Source and target locations appear both on the header and on each SaveWmsDocumentLine. The
    /// contract does not state which of the two takes precedence.
    /// </summary>
    [DataMember(Order = 5)] public int? LocationFromId { get; set; }
    [DataMember(Order = 6)] public int? LocationToId { get; set; }
    [DataMember(Order = 7)] public int? SubjectId { get; set; }
    /// <summary>
    /// Both an id and a free-text name can be sent for the subject. Neither field is required by
    /// the contract.
    /// </summary>
    [DataMember(Order = 8)] public string SubjectName { get; set; }
    [DataMember(Order = 9)] public DateTime Date { get; set; }
    [DataMember(Order = 10)] public string Description { get; set; }
    [DataMember(Order = 11)] public string Note { get; set; }
    [DataMember(Order = 12)] public bool PreReceipt { get; set; }
    /// <summary>
    /// PreReceipt and SourceIssueId are echoed back in WmsEditableDocumentResult, so a loaded
    /// document can be saved again with the same values.
    /// </summary>
    [DataMember(Order = 13)] public int? SourceIssueId { get; set; }
    [DataMember(Order = 14)] public SaveWmsDocumentLine[] Lines { get; set; } = Array.Empty<SaveWmsDocumentLine>();
    /// <summary>
    /// The series is chosen by id here. The load result returns both DocumentSeriesId and the full
    /// WmsDocumentSeries object.
    /// </summary>
    [DataMember(Order = 15)] public int? DocumentSeriesId { get; set; }
}

[DataContract]
public sealed class SaveWmsDocumentLine
{
    /// <summary>
    /// Nullable on the save side, while WmsEditableDocumentLine.MovementId is a plain int. Lines
    /// taken from a loaded document can carry their id back, and lines built without one leave it
    /// null.
    /// </summary>
    [DataMember(Order = 1)] public int? MovementId { get; set; }
    [DataMember(Order = 2)] public int ProductId { get; set; }
    [DataMember(Order = 3)] public int? SeriesId { get; set; }
    [DataMember(Order = 4)] public double Quantity { get; set; }
    [DataMember(Order = 5)] public int? LocationFromId { get; set; }
    [DataMember(Order = 6)] public int? LocationToId { get; set; }
    /// <summary>
    /// Lets a save request remove a line: the line is still listed but is flagged for deletion.
    /// </summary>
    [DataMember(Order = 7)] public bool Delete { get; set; }
}

[DataContract]
public sealed class WmsEditableDocumentResult
{
    [DataMember(Order = 1)] public bool Ok { get; set; }
    [DataMember(Order = 2)] public string ErrorMessage { get; set; }
    [DataMember(Order = 3)] public int DocumentId { get; set; }
    /// <summary>
    /// The document is returned with both an int id and a Guid.
    /// </summary>
    [DataMember(Order = 4)] public Guid DocumentGuid { get; set; }
    [DataMember(Order = 5)] public WmsDocument Document { get; set; }
    [DataMember(Order = 6)] public WmsEditableDocumentLine[] Lines { get; set; } = Array.Empty<WmsEditableDocumentLine>();
    [DataMember(Order = 7)] public bool PreReceipt { get; set; }
    [DataMember(Order = 8)] public int? SourceIssueId { get; set; }
    [DataMember(Order = 9)] public int? SubjectId { get; set; }
    [DataMember(Order = 10)] public int? DocumentSeriesId { get; set; }
    [DataMember(Order = 11)] public WmsDocumentSeries DocumentSeries { get; set; }
}

[DataContract]
public sealed class WmsEditableDocumentLine
{
    [DataMember(Order = 1)] public int MovementId { get; set; }
    [DataMember(Order = 2)] public int ProductId { get; set; }
    [DataMember(Order = 3)] public string ProductCode { get; set; }
    [DataMember(Order = 4)] public string ProductName { get; set; }
    [DataMember(Order = 5)] public int? SeriesId { get; set; }
    [DataMember(Order = 6)] public string SeriesNumber { get; set; }
    [DataMember(Order = 7)] public double Quantity { get; set; }
    [DataMember(Order = 8)] public string Unit { get; set; }
    [DataMember(Order = 9)] public int? LocationFromId { get; set; }
    [DataMember(Order = 10)] public int? LocationToId { get; set; }
}

[DataContract]
public sealed class WmsAttachmentUploadParameters : AxContextBaseParameters
{
    [DataMember(Order = 1)] public int DocumentId { get; set; }
    [DataMember(Order = 2)] public string FileName { get; set; }
    [DataMember(Order = 3)] public string ContentType { get; set; }
    /// <summary>
    /// The whole file travels as one byte array inside the request. The default is an empty array,
    /// not null.
    /// </summary>
    [DataMember(Order = 4)] public byte[] Content { get; set; } = Array.Empty<byte>();
    /// <summary>
    /// The capture time and coordinates are optional and stay null when they are unknown.
    /// </summary>
    [DataMember(Order = 5)] public DateTime? TakenAt { get; set; }
    [DataMember(Order = 6)] public double? Latitude { get; set; }
    [DataMember(Order = 7)] public double? Longitude { get; set; }
}

[DataContract]
public sealed class WmsAttachmentResult
{
    [DataMember(Order = 1)] public bool Ok { get; set; }
    [DataMember(Order = 2)] public string ErrorMessage { get; set; }
    [DataMember(Order = 3)] public string Url { get; set; }
}

[DataContract]
public sealed class WmsWarehousePermissionsParameters : AxContextBaseParameters
{
}

[DataContract]
public sealed class WmsWarehousePermission
{
    [DataMember(Order = 1)] public WmsWarehousePermissionArea Area { get; set; }
    [DataMember(Order = 2)] public RightEnum Rights { get; set; }
}

[DataContract]
public sealed class WmsWarehousePermissionsResult
{
    /// <summary>
    /// The success flag and error text are named Result and Message here, unlike Ok and
    /// ErrorMessage in the other results in these contracts.
    /// </summary>
    [DataMember(Order = 1)] public bool Result { get; set; }
    [DataMember(Order = 2)] public string Message { get; set; }
    [DataMember(Order = 3)] public WmsWarehousePermission[] Permissions { get; set; } = Array.Empty<WmsWarehousePermission>();
}
