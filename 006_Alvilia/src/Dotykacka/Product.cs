/*
 * Catalog product read from JSON. It carries category, supplier, course and EET subject links,
 * prices with and without VAT, barcodes, PLU codes, tags, nested customizations and ingredients,
 * and stock and display settings. ProductStock extends it with a warehouse id and a quantity, so a
 * stock listing is read with the same product fields. Every scalar and list here is nullable and
 * stays null when the JSON leaves it out.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class Product: CloudEntity
{
	[JsonPropertyName("name")] public string? Name { get; set; }

	[JsonPropertyName("deleted")] public bool? IsDeleted { get; set; }

	[JsonPropertyName("_categoryId")] public long? CategoryId { get; set; }

	[JsonPropertyName("_defaultCourseId")]
	public long? DefaultCourseId { get; set; }

	[JsonPropertyName("_eetSubjectId")] public long? EetSubjectId { get; set; }

	[JsonPropertyName("_supplierId")] public long? SupplierId { get; set; }

	[JsonPropertyName("subtitle")] public string? Subtitle { get; set; }

	[JsonPropertyName("vat")] public double? Vat { get; set; }

	[JsonPropertyName("points")] public decimal? Points { get; set; }

	[JsonPropertyName("priceWithVat")]
	public decimal? PriceWithVat { get; set; }

	[JsonPropertyName("priceWithoutVat")]
	public decimal? PriceWithoutVat { get; set; }

	[JsonPropertyName("purchasePriceWithoutVat")]
	public decimal? PurchasePriceWithoutVat { get; set; }

	[JsonPropertyName("packagingPriceWithVat")]
	public decimal? PackagingPriceWithVat { get; set; }

	/// <summary>
	/// ean and plu are both lists, so one product can carry several barcodes and several PLU codes.
	/// </summary>
	[JsonPropertyName("ean")] public List<string>? Eans { get; set; }

	[JsonPropertyName("plu")] public List<string>? Plus { get; set; }

	[JsonPropertyName("tags")] public List<string>? Tags { get; set; }

	/// <summary>
	/// Nested ProductCustomization and ProductIngredient objects are deserialized in place when the
	/// JSON embeds them.
	/// </summary>
	[JsonPropertyName("customizations")]
	public List<ProductCustomization>? Customizations { get; set; }

	[JsonPropertyName("ingredients")]
	public List<ProductIngredient>? Ingredients { get; set; }

	[JsonPropertyName("supplierProductCode")]
	public string? SupplierProductCode { get; set; }

	[JsonPropertyName("currency")] public string? Currency { get; set; }

	/// <summary>
	/// deliveryNoteIds arrives as a single string, not a list, and is kept as read.
	/// </summary>
	[JsonPropertyName("deliveryNoteIds")]
	public string? DeliveryNoteIds { get; set; }

	[JsonPropertyName("description")] public string? Description { get; set; }

	/// <summary>
	/// DiscountPercent and Margin are mapped as strings, so no numeric parsing happens here, while
	/// MarginMin is a double.
	/// </summary>
	[JsonPropertyName("discountPercent")]
	public string? DiscountPercent { get; set; }

	[JsonPropertyName("discountPermitted")]
	public bool? IsDiscountable { get; set; }

	[JsonPropertyName("display")] public bool? ShouldBeDisplayed { get; set; }

	[JsonPropertyName("flags")] public int? Flags { get; set; }

	[JsonPropertyName("hexColor")] public string? HexColor { get; set; }

	[JsonPropertyName("margin")] public string? Margin { get; set; }

	[JsonPropertyName("marginMin")] public double? MarginMin { get; set; }

	[JsonPropertyName("notes")] public List<string>? Notes { get; set; }

	[JsonPropertyName("features")] public List<string>? Features { get; set; }

	[JsonPropertyName("imageUrl")] public string? ImageUrl { get; set; }

	[JsonPropertyName("onSale")] public bool? IsOnSale { get; set; }

	[JsonPropertyName("packageItem")] public double? PackageItem { get; set; }

	[JsonPropertyName("packaging")] public double? Packaging { get; set; }

	[JsonPropertyName("packagingMeasurement")]
	public double? PackagingMeasurement { get; set; }

	[JsonPropertyName("requiresPriceEntry")]
	public bool? RequiresPriceEntry { get; set; }

	[JsonPropertyName("sortOrder")] public long? SortOrder { get; set; }

	[JsonPropertyName("stockDeduct")]
	public bool? IsStockDeductable { get; set; }

	[JsonPropertyName("stockOverdraft")]
	public StockOverdraft? StockOverdraft { get; set; }

	[JsonPropertyName("unit")] public Unit? Unit { get; set; }

	[JsonPropertyName("unitMeasurement")]
	public string? UnitMeasurement { get; set; }
}

/// <summary>
/// Product with the stock fields of one warehouse added. It inherits every Product mapping, so the
/// quantity sits beside the full product data.
/// </summary>
public class ProductStock: Product
{
	[JsonPropertyName("_warehouseId")] public long? WarehouseId { get; set; }

	[JsonPropertyName("quantity")] public decimal? Quantity { get; set; }
}
