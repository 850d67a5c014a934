/*
 * Data contracts for inventory counting: the result of scanning a barcode, the result of saving a
 * count, count headers, expected and counted lines, and product, package and barcode records. Each
 * serialized property has an explicit DataMember Order, which fixes its place in the serialized
 * form. String members start as empty strings and the package array starts empty whenever an
 * object is built in code. WmsInventoryProductDto nests WmsInventoryPackageDto items, and the
 * package's ProductId points back to its product.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    /// <summary>
    /// Outcome of resolving a scanned barcode: the product, series and package ids it matched, and
    /// a flag for a barcode that matched more than one product.
    /// </summary>
    [DataContract]
    public sealed class WmsInventoryScanResult
    {
        [DataMember(Order = 1)] public bool Result { get; set; }
        [DataMember(Order = 2)] public string Message { get; set; } = string.Empty;
        [DataMember(Order = 3)] public string Barcode { get; set; } = string.Empty;
        [DataMember(Order = 4)] public int ProductId { get; set; }
        [DataMember(Order = 5)] public int SeriesId { get; set; }
        [DataMember(Order = 6)] public int PackageId { get; set; }
        [DataMember(Order = 7)] public bool MultipleProducts { get; set; }
    }

    [DataContract]
    public sealed class WmsInventorySaveResult
    {
        /// <summary>
        /// Result and Message report success or failure, while CountId and Quantity describe the
        /// saved count.
        /// </summary>
        [DataMember(Order = 1)] public bool Result { get; set; }
        [DataMember(Order = 2)] public string Message { get; set; } = string.Empty;
        [DataMember(Order = 3)] public int CountId { get; set; }
        [DataMember(Order = 4)] public double Quantity { get; set; }
    }

    [DataContract]
    public sealed class WmsInventoryHeaderDto
    {
        [DataMember(Order = 1)] public int Id { get; set; }
        [DataMember(Order = 2)] public string Number { get; set; } = string.Empty;
        [DataMember(Order = 3)] public DateTime Date { get; set; }
        [DataMember(Order = 4)] public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Computed and not marked as a DataMember, so it is not part of the contract. A null,
        /// empty or whitespace Description gives Number alone. For example, Number "INV-7" with
        /// Description "Shelf A" gives "INV-7 – Shelf A", with an en dash between the parts.
        /// </summary>
        public string Caption => string.IsNullOrWhiteSpace(Description)
            ? Number
            : Number + " – " + Description;
    }

    [DataContract]
    public sealed class WmsInventoryExpectedLineDto
    {
        [DataMember(Order = 1)] public int Id { get; set; }
        [DataMember(Order = 2)] public int ProductId { get; set; }
        [DataMember(Order = 3)] public int SeriesId { get; set; }
        [DataMember(Order = 4)] public int LocationId { get; set; }
        /// <summary>
        /// Expected and counted quantities are doubles, so fractional amounts are allowed and the
        /// two can be compared directly.
        /// </summary>
        [DataMember(Order = 5)] public double ExpectedQuantity { get; set; }
        [DataMember(Order = 6)] public double CountedQuantity { get; set; }
    }

    [DataContract]
    public sealed class WmsInventoryCountDto
    {
        [DataMember(Order = 1)] public int Id { get; set; }
        [DataMember(Order = 2)] public int ProductId { get; set; }
        [DataMember(Order = 3)] public int PackageId { get; set; }
        [DataMember(Order = 4)] public int SeriesId { get; set; }
        [DataMember(Order = 5)] public int LocationId { get; set; }
        [DataMember(Order = 6)] public double Quantity { get; set; }
    }

    [DataContract]
    public sealed class WmsInventoryProductDto
    {
        [DataMember(Order = 1)] public int Id { get; set; }
        [DataMember(Order = 2)] public string Code { get; set; } = string.Empty;
        [DataMember(Order = 3)] public string Barcode { get; set; } = string.Empty;
        [DataMember(Order = 4)] public string Name { get; set; } = string.Empty;
        [DataMember(Order = 5)] public string Name2 { get; set; } = string.Empty;
        [DataMember(Order = 6)] public string SupplierCode { get; set; } = string.Empty;
        [DataMember(Order = 7)] public string Text1 { get; set; } = string.Empty;
        [DataMember(Order = 8)] public string Text2 { get; set; } = string.Empty;
        [DataMember(Order = 9)] public string ImageUrl { get; set; } = string.Empty;
        /// <summary>
        /// Starts as an empty array rather than null when built in code, so looping over it needs
        /// no null check in that case.
        /// </summary>
        [DataMember(Order = 10)] public WmsInventoryPackageDto[] Packages { get; set; } = Array.Empty<WmsInventoryPackageDto>();
    }

    [DataContract]
    public sealed class WmsInventoryPackageDto
    {
        [DataMember(Order = 1)] public int Id { get; set; }
        [DataMember(Order = 2)] public int ProductId { get; set; }
        [DataMember(Order = 3)] public string Name { get; set; } = string.Empty;
        [DataMember(Order = 4)] public string Barcode { get; set; } = string.Empty;
        /// <summary>
        /// This Order is a data field of the package, separate from the DataMember Order = 5 that
        /// places it in the contract.
        /// </summary>
        [DataMember(Order = 5)] public int Order { get; set; }
    }

    [DataContract]
    public sealed class WmsInventoryBarcodeDto
    {
        /// <summary>
        /// Links one barcode string to a product id, a package id and a series id.
        /// </summary>
        [DataMember(Order = 1)] public string Barcode { get; set; } = string.Empty;
        [DataMember(Order = 2)] public int ProductId { get; set; }
        [DataMember(Order = 3)] public int PackageId { get; set; }
        [DataMember(Order = 4)] public int SeriesId { get; set; }
    }
}
