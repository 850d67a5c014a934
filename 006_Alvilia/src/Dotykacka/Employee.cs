/*
 * Employee record read from JSON that adds name, access levels, barcode, contact details, color,
 * PIN and discount settings and tags to the inherited fields.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class Employee: CloudEntity
{
	/// <summary>
	/// Every property here is nullable, so a field missing from the JSON stays null, which a reader
	/// can tell apart from an explicit false, zero or empty string.
	/// </summary>
	[JsonPropertyName("name")] public string? Name { get; set; }

	[JsonPropertyName("accessLevel")] public long? AccessLevel { get; set; }

	[JsonPropertyName("stockAccessLevel")] public long? StockAccessLevel { get; set; }

	[JsonPropertyName("barcode")] public string? Barcode { get; set; }

	[JsonPropertyName("email")] public string? Email { get; set; }

	[JsonPropertyName("hexColor")] public string? HexColor { get; set; }

	[JsonPropertyName("enabled")] public bool? IsEnabled { get; set; }

	[JsonPropertyName("phone")] public string? Phone { get; set; }

	[JsonPropertyName("requirePinAlways")] public bool? IsPinAlwaysRequired { get; set; }

	[JsonPropertyName("maxDiscount")] public double? MaxDiscount { get; set; }

	[JsonPropertyName("tags")] public List<string>? Tags { get; set; }
}
