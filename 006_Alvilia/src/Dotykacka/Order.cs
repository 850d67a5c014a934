/*
 * Order document read from JSON. It holds links to customer, seller, table, course and invoice,
 * along with totals, status flags, timestamps, location and print data. The nested order items and
 * money logs are filled during deserialization when the JSON embeds them, and otherwise stay null.
 * Two computed properties read the raw Flags bitmask and are kept out of the JSON.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class Order: BranchEntity
{
	[JsonPropertyName("deleted")] public bool? IsDeleted { get; set; }

	[JsonPropertyName("_courseId")] public long? CourseId { get; set; }

	[JsonPropertyName("_customerId")] public long? CustomerId { get; set; }

	[JsonPropertyName("_eetSubjectId")] public long? EetSubjectId { get; set; }

	/// <summary>
	/// The JSON field _relatedInvoiceId is exposed under the shorter name InvoiceId.
	/// </summary>
	[JsonPropertyName("_relatedInvoiceId")]
	public long? InvoiceId { get; set; }

	[JsonPropertyName("_sellerId")] public long? SellerId { get; set; }

	[JsonPropertyName("_sourceOrderId")] public long? SourceOrderId { get; set; }

	[JsonPropertyName("_tableId")] public long? TableId { get; set; }

	[JsonPropertyName("documentNumber")] public string? DocumentNumber { get; set; }

	[JsonPropertyName("documentType")] public DocumentType? DocumentType { get; set; }

	[JsonPropertyName("itemCount")] public long? ItemCount { get; set; }

	[JsonPropertyName("tipAmount")] public decimal? TipAmount { get; set; }

	/// <summary>
	/// Only the rounded total from totalValueRounded is mapped, into TotalValue.
	/// </summary>
	[JsonPropertyName("totalValueRounded")]
	public decimal? TotalValue { get; set; }

	[JsonPropertyName("points")] public double? Points { get; set; }

	[JsonPropertyName("paid")] public bool? IsPaid { get; set; }

	[JsonPropertyName("parked")] public bool? IsParked { get; set; }

	[JsonPropertyName("completed")]
	public DateTimeOffset? CompletedAt { get; set; }

	[JsonPropertyName("canceledDate")]
	public DateTimeOffset? CanceledAt { get; set; }

	[JsonPropertyName("tags")] public List<string>? Tags { get; set; }

	[JsonPropertyName("orderItems")]
	public List<OrderItem>? OrderItems { get; set; }

	[JsonPropertyName("moneyLogs")]
	public List<MoneyLog>? MoneyLogs { get; set; }

	[JsonPropertyName("flags")] public int? Flags { get; set; }

	/// <summary>
	/// True when the bit with value 4 is set, and a null Flags counts as 0. Example: Flags 6 gives
	/// 6 &amp; 4 = 4, so true; Flags 3 gives 0, so false.
	/// </summary>
	[JsonIgnore]
	public bool IsCancellation => ((Flags ?? 0) & 4) != 0;

	/// <summary>
	/// True when either of the two lowest bits is set, and a null Flags again counts as 0. Example:
	/// Flags 6 gives 6 &amp; 3 = 2, so true; Flags 4 gives 0, so false, so IsCancellation can be
	/// true while this is false.
	/// </summary>
	[JsonIgnore]
	public bool IsCanceled => ((Flags ?? 0) & 3) != 0;

	[JsonPropertyName("locationAccuracy")]
	public double? LocationAccuracy { get; set; }

	[JsonPropertyName("locationDate")]
	public DateTimeOffset? LocatedAt { get; set; }

	[JsonPropertyName("locationLatitude")]
	public double? LocationLatitude { get; set; }

	[JsonPropertyName("locationLongitude")]
	public double? LocationLongitude { get; set; }

	[JsonPropertyName("note")] public string? Note { get; set; }

	[JsonPropertyName("printData")] public string? PrintData { get; set; }

	[JsonPropertyName("merchantPrintData")]
	public string? MerchantPrintData { get; set; }

	[JsonPropertyName("bkp")] public string? Bkp { get; set; }

	[JsonPropertyName("pkp")] public string? Pkp { get; set; }

	[JsonPropertyName("fik")] public string? Fik { get; set; }
}
