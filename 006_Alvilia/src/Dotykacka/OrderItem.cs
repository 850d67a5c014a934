/*
 * One line of an order read from JSON. It carries the product and its names, and links to order,
 * category, customer, employee, seller and a related item. It also has billed and list unit prices
 * with and without VAT, totals, discount, quantity, timestamps and print data. Every field is
 * nullable, so any value the JSON leaves out stays null instead of becoming zero or false. Prices
 * and quantities are decimal so money values stay exact, and Flags stays a raw int with no
 * computed helpers here.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class OrderItem: BranchEntity
{
	[JsonPropertyName("name")] public string? Name { get; set; }

	[JsonPropertyName("deleted")] public bool? IsDeleted { get; set; }

	[JsonPropertyName("_categoryId")] public long? CategoryId { get; set; }

	[JsonPropertyName("_courseId")] public long? CourseId { get; set; }

	[JsonPropertyName("_customerId")] public long? CustomerId { get; set; }

	[JsonPropertyName("_eetSubjectId")] public long? EetSubjectId { get; set; }

	[JsonPropertyName("_employeeId")] public long? EmployeeId { get; set; }

	[JsonPropertyName("_orderId")] public long? OrderId { get; set; }

	[JsonPropertyName("_productId")] public long? ProductId { get; set; }

	/// <summary>
	/// Points to another order item by id, separate from OrderId, which names the parent order.
	/// </summary>
	[JsonPropertyName("_relatedOrderItemId")]
	public long? RelatedOrderItemId { get; set; }

	[JsonPropertyName("_sellerId")] public long? SellerId { get; set; }

	[JsonPropertyName("alternativeName")]
	public string? AlternativeName { get; set; }

	[JsonPropertyName("subtitle")] public string? Subtitle { get; set; }

	/// <summary>
	/// The JSON field ean is a list, so one item can carry several barcodes.
	/// </summary>
	[JsonPropertyName("ean")] public List<string>? Eans { get; set; }

	/// <summary>
	/// The billed unit prices are kept alongside unitPriceWithVat and unitPriceWithoutVat, and each
	/// is taken as read; none is derived from another here.
	/// </summary>
	[JsonPropertyName("billedUnitPriceWithVat")]
	public decimal? BilledUnitPriceWithVat { get; set; }

	[JsonPropertyName("billedUnitPriceWithoutVat")]
	public decimal? BilledUnitPriceWithoutVat { get; set; }

	[JsonPropertyName("totalPriceWithVat")]
	public decimal? TotalPriceWithVat { get; set; }

	[JsonPropertyName("totalPriceWithoutVat")]
	public decimal? TotalPriceWithoutVat { get; set; }

	[JsonPropertyName("unit")] public string? Unit { get; set; }

	[JsonPropertyName("unitPriceWithVat")]
	public decimal? UnitPriceWithVat { get; set; }

	[JsonPropertyName("unitPriceWithoutVat")]
	public decimal? UnitPriceWithoutVat { get; set; }

	[JsonPropertyName("unitPurchasePrice")]
	public decimal? UnitPurchasePrice { get; set; }

	[JsonPropertyName("vat")] public decimal? Vat { get; set; }

	[JsonPropertyName("currency")] public string? Currency { get; set; }

	[JsonPropertyName("completed")]
	public DateTimeOffset? CompletedAt { get; set; }

	[JsonPropertyName("canceledDate")]
	public DateTimeOffset? CanceledAt { get; set; }

	[JsonPropertyName("discountPercent")]
	public decimal? DiscountPercent { get; set; }

	[JsonPropertyName("discountPermitted")]
	public bool? IsDiscountable { get; set; }

	[JsonPropertyName("flags")] public int? Flags { get; set; }

	[JsonPropertyName("tags")] public List<string>? Tags { get; set; }

	[JsonPropertyName("note")] public string? Note { get; set; }

	[JsonPropertyName("onSale")] public bool? IsOnSale { get; set; }

	[JsonPropertyName("packaging")] public decimal? Packaging { get; set; }

	[JsonPropertyName("parked")] public bool? IsParked { get; set; }

	[JsonPropertyName("points")] public decimal? Points { get; set; }

	/// <summary>
	/// Quantity is decimal, so a fractional amount such as 0.5 of a unit is kept exactly.
	/// </summary>
	[JsonPropertyName("quantity")] public decimal? Quantity { get; set; }

	[JsonPropertyName("stockDeduct")]
	public bool? IsStockDeductable { get; set; }

	[JsonPropertyName("printData")] public string? PrintData { get; set; }

	[JsonPropertyName("merchantPrintData")]
	public string? MerchantPrintData { get; set; }

	[JsonPropertyName("bkp")] public string? Bkp { get; set; }

	[JsonPropertyName("pkp")] public string? Pkp { get; set; }

	[JsonPropertyName("fik")] public string? Fik { get; set; }
}
