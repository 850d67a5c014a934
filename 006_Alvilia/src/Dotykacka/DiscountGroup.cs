/*
 * Discount group record that adds a percentage and a display flag to the fields it inherits.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class DiscountGroup: CloudEntity
{
	[JsonPropertyName("discountPercent")] public decimal? DiscountPercent { get; set; }

	[JsonPropertyName("display")] public bool? IsDisplayed { get; set; }
}
