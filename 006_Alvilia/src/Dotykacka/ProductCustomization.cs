/*
 * Customization group for a product, with its category, default product ids, bounds on how many
 * choices may be selected, sort order and price level.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class ProductCustomization: CloudEntity
{
	[JsonPropertyName("_categoryId")] public long? CategoryId { get; set; }

	[JsonPropertyName("_productId")] public long? ProductId { get; set; }

	/// <summary>
	/// Default product ids come as a list of strings, not as longs like the other ids.
	/// </summary>
	[JsonPropertyName("_defaultProductIds")]
	public List<string>? DefaultProductIds { get; set; }

	[JsonPropertyName("flags")] public int? Flags { get; set; }

	[JsonPropertyName("minSelected")] public int? MinSelected { get; set; }

	[JsonPropertyName("maxSelected")] public int? MaxSelected { get; set; }

	[JsonPropertyName("sortOrder")] public long? SortOrder { get; set; }

	[JsonPropertyName("priceLevel")] public string? PriceLevel { get; set; }
}
