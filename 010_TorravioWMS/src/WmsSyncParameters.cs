/*
 * Request and result contracts for inventory operations: a member-less parameters type, id-based
 * requests, a barcode scan, a saved count line and a product issue report. Unlike the other
 * parameter types, these do not derive from AxContextBaseParameters. Both result types start with
 * Result false, an empty Message and empty arrays when built with new.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    /// <summary>
    /// It has no members, so it serializes as an empty element and can stand in for calls that need
    /// no input.
    /// </summary>
    [DataContract]
    public sealed class WmsInventoryEmptyParameters
    {
    }

    [DataContract]
    public sealed class WmsInventoryParameters
    {
        [DataMember(Order = 1)] public int InventoryId { get; set; }
    }

    [DataContract]
    public sealed class WmsInventoryScanParameters
    {
        [DataMember(Order = 1)] public int InventoryId { get; set; }
        /// <summary>
        /// Barcode starts as an empty string rather than null on new instances.
        /// </summary>
        [DataMember(Order = 2)] public string Barcode { get; set; } = string.Empty;
    }

    [DataContract]
    public sealed class WmsInventorySaveParameters
    {
        /// <summary>
        /// All ids are plain ints, so an unset id arrives as zero rather than null.
        /// </summary>
        [DataMember(Order = 1)] public int CountId { get; set; }
        [DataMember(Order = 2)] public int InventoryId { get; set; }
        [DataMember(Order = 3)] public int ProductId { get; set; }
        [DataMember(Order = 4)] public int PackageId { get; set; }
        [DataMember(Order = 5)] public int SeriesId { get; set; }
        [DataMember(Order = 6)] public int LocationId { get; set; }
        [DataMember(Order = 7)] public double Quantity { get; set; }
    }

    [DataContract]
    public sealed class WmsInventoryProductIssueParameters
    {
        [DataMember(Order = 1)] public int ProductId { get; set; }
        [DataMember(Order = 2)] public string Message { get; set; } = string.Empty;
    }

    [DataContract]
    public sealed class WmsInventoryHeadersResult
    {
        /// <summary>
        /// Result defaults to false here, the reverse of the work-state responses, so a result
        /// built with new reports failure until it is explicitly set.
        /// </summary>
        [DataMember(Order = 1)] public bool Result { get; set; }
        [DataMember(Order = 2)] public string Message { get; set; } = string.Empty;
        [DataMember(Order = 3)] public WmsInventoryHeaderDto[] Inventories { get; set; } = Array.Empty<WmsInventoryHeaderDto>();
    }

    [DataContract]
    public sealed class WmsInventoryDataResult
    {
        [DataMember(Order = 1)] public bool Result { get; set; }
        [DataMember(Order = 2)] public string Message { get; set; } = string.Empty;
        [DataMember(Order = 3)] public WmsInventoryHeaderDto Inventory { get; set; }
        /// <summary>
        /// Lines, Counts, Products and Barcodes start as empty arrays when built with new. A
        /// constructor-skipping deserializer can still leave them null if the member is absent.
        /// </summary>
        [DataMember(Order = 4)] public WmsInventoryExpectedLineDto[] Lines { get; set; } = Array.Empty<WmsInventoryExpectedLineDto>();
        [DataMember(Order = 5)] public WmsInventoryCountDto[] Counts { get; set; } = Array.Empty<WmsInventoryCountDto>();
        [DataMember(Order = 6)] public WmsInventoryProductDto[] Products { get; set; } = Array.Empty<WmsInventoryProductDto>();
        [DataMember(Order = 7)] public WmsInventoryBarcodeDto[] Barcodes { get; set; } = Array.Empty<WmsInventoryBarcodeDto>();
    }
}
