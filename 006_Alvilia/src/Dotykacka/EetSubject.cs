/*
 * Record that adds a VAT id plus enabled and VAT-payer flags to its inherited fields; each one
 * stays null when the JSON omits it.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class EetSubject: CloudEntity
{
	[JsonPropertyName("vatId")] public string? VatId { get; set; }

	[JsonPropertyName("enabled")] public bool? IsEnabled { get; set; }

	[JsonPropertyName("vatPayer")] public bool? IsVatPayer { get; set; }
}
