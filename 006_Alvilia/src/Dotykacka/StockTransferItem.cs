/*
 * One item of a warehouse operation, with a product id, an external id, and a purchase price and
 * quantity, both decimal.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class StockTransferItem
{
	[JsonPropertyName("_productId")] public long? ProductId { get; set; }

	[JsonPropertyName("externalId")] public string? ExternalId { get; set; }

	[JsonPropertyName("purchasePrice")]
	public decimal? PurchasePrice { get; set; }

	[JsonPropertyName("quantity")] public decimal? Quantity { get; set; }
}
