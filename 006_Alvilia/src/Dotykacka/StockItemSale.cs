/*
 * One item of a stock sale, with a product id, an external id, a quantity and a note.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class StockItemSale
{
	[JsonPropertyName("_productId")] public long? ProductId { get; set; }

	[JsonPropertyName("externalId")] public string? ExternalId { get; set; }

	[JsonPropertyName("quantity")] public double? Quantity { get; set; }

	[JsonPropertyName("note")] public string? Note { get; set; }
}
