/*
 * Links one product as an ingredient of a parent product, with a quantity and unit.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class ProductIngredient: CloudEntity
{
	/// <summary>
	/// In this mapping, _productId fills IngredientId and _parentProductId fills ProductId.
	/// </summary>
	[JsonPropertyName("_productId")] public long? IngredientId { get; set; }

	[JsonPropertyName("_parentProductId")]
	public long? ProductId { get; set; }

	[JsonPropertyName("quantity")] public decimal? Quantity { get; set; }

	[JsonPropertyName("unit")] public Unit? Unit { get; set; }
}
