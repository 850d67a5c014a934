/*
 * Holds request and response contracts for two tasks: reading a product card, and completing a
 * warehouse document. WmsProductDetailParameters chooses the product, warehouse, page sizes, text
 * filters and the Section to load. WmsProductDetailResult returns the product together with stock,
 * series and movement arrays. CompleteWarehouseDocumentParameters carries ReceivingFulfilment
 * rows, the same row type as ReceivingOperationDto.CompletionRows, and ReceivingOperationDto
 * embeds it as its WarehouseDocumentCompletion snapshot. The completion call answers with the
 * document id and a completion flag.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Model;

namespace Torravio.WMS;

[DataContract]
public sealed class WmsProductDetailParameters : AxContextBaseParameters
{
    [DataMember(Order = 1)] public int ProductId { get; set; }
    [DataMember(Order = 2)] public int WarehouseId { get; set; }
    /// <summary>
    /// Both take sizes default to 50 on instances built in code. A caller that never sets them
    /// therefore asks for 50 movements and 50 series.
    /// </summary>
    [DataMember(Order = 3)] public int MovementTake { get; set; } = 50;
    [DataMember(Order = 4)] public int SeriesTake { get; set; } = 50;
    [DataMember(Order = 5)] public string SeriesFilter { get; set; }
    [DataMember(Order = 6)] public string MovementFilter { get; set; }
    /// <summary>Požadovaná část karty.</summary>
    [DataMember(Order = 7)] public WmsProductDetailSection Section { get; set; }
}

[DataContract]
public sealed class WmsProductDetailResult
{
    [DataMember(Order = 1)] public bool Ok { get; set; }
    [DataMember(Order = 2)] public string ErrorMessage { get; set; }
    [DataMember(Order = 3)] public WmsProduct Product { get; set; }
    /// <summary>
    /// The collection expression `[]` initializes each array as empty. A result that carries no
    /// data still exposes empty arrays rather than null on construction.
    /// </summary>
    [DataMember(Order = 4)] public WmsProductStockDto[] Stock { get; set; } = [];
    [DataMember(Order = 5)] public WmsSerie[] Series { get; set; } = [];
    [DataMember(Order = 6)] public WmsProductMovementDto[] Movements { get; set; } = [];
}

[DataContract]
public sealed class WmsProductStockDto
{
    [DataMember(Order = 1)] public int WarehouseId { get; set; }
    [DataMember(Order = 2)] public string Warehouse { get; set; }
    [DataMember(Order = 3)] public int? LocationId { get; set; }
    [DataMember(Order = 4)] public string Location { get; set; }
    [DataMember(Order = 5)] public double Quantity { get; set; }
    [DataMember(Order = 6)] public string Unit { get; set; }
    /// <summary>
    /// Available, Ordered, Reserved and InTransit are independent numbers. The contract does not
    /// enforce any arithmetic relation between them or with Quantity.
    /// </summary>
    [DataMember(Order = 7)] public double Available { get; set; }
    [DataMember(Order = 8)] public double Ordered { get; set; }
    [DataMember(Order = 9)] public double Reserved { get; set; }
    [DataMember(Order = 10)] public double InTransit { get; set; }
    /// <summary>Konsolidace umístění pro hlavní informační list.</summary>
    [DataMember(Order = 11)] public string Locations { get; set; }
}

[DataContract]
public sealed class WmsProductMovementDto
{
    [DataMember(Order = 1)] public int Id { get; set; }
    [DataMember(Order = 2)] public DateTime Date { get; set; }
    [DataMember(Order = 3)] public string Document { get; set; }
    [DataMember(Order = 4)] public double Quantity { get; set; }
    [DataMember(Order = 5)] public string Unit { get; set; }
    [DataMember(Order = 6)] public string Warehouse { get; set; }
    [DataMember(Order = 7)] public string Location { get; set; }
    [DataMember(Order = 8)] public string SeriesNumber { get; set; }
    [DataMember(Order = 9)] public string Job { get; set; }
}

[DataContract]
public sealed class CompleteWarehouseDocumentParameters : AxContextBaseParameters
{
    [DataMember(Order = 1)] public int CommandId { get; set; }
    [DataMember(Order = 2)] public int WarehouseId { get; set; }
    [DataMember(Order = 3)] public int WorkerId { get; set; }
    [DataMember(Order = 4)] public WmsDocumentTypeEnum DocumentType { get; set; }
    [DataMember(Order = 5)] public ReceivingFulfilment[] Rows { get; set; } = Array.Empty<ReceivingFulfilment>();
    [DataMember(Order = 6)] public bool AcceptDifferences { get; set; }
    /// <summary>Stabilní klíč offline fronty.</summary>
    [DataMember(Order = 7)] public Guid OperationId { get; set; }
    [DataMember(Order = 8)] public Guid DeviceId { get; set; }
    [DataMember(Order = 9)] public long DeviceGeneration { get; set; }
}

[DataContract]
public sealed class CompleteWarehouseDocumentResult
{
    [DataMember(Order = 1)] public bool Ok { get; set; }
    [DataMember(Order = 2)] public string ErrorMessage { get; set; }
    [DataMember(Order = 3)] public int DocumentId { get; set; }
    /// <summary>
    /// Kept separate from Ok, so a call that succeeds and a document that actually reached the
    /// completed state are reported as two distinct flags.
    /// </summary>
    [DataMember(Order = 4)] public bool DocumentCompleted { get; set; }
}
