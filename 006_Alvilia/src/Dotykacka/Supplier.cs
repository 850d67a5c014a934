/*
 * Supplier record with barcode, discount group and company ids, postal address, contact details,
 * VAT id, display flag and delivery note ids. The JSON names zip and phone are exposed as ZipCode
 * and PhoneNumber, and deliveryNoteIds stays as one string.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class Supplier: CloudEntity
{
	[JsonPropertyName("barcode")] public string? Barcode { get; set; }

	[JsonPropertyName("_discountGroupId")] public long? DiscountGroupId { get; set; }

	[JsonPropertyName("companyId")] public long? CompanyId { get; set; }

	[JsonPropertyName("addressLine1")] public string? AddressLine1 { get; set; }

	[JsonPropertyName("addressLine2")] public string? AddressLine2 { get; set; }

	[JsonPropertyName("city")] public string? City { get; set; }

	[JsonPropertyName("zip")] public string? ZipCode { get; set; }

	[JsonPropertyName("country")] public string? Country { get; set; }

	[JsonPropertyName("email")] public string? Email { get; set; }

	[JsonPropertyName("phone")] public string? PhoneNumber { get; set; }

	[JsonPropertyName("vatId")] public string? VatId { get; set; }

	[JsonPropertyName("display")] public bool? ShouldBeDisplayed { get; set; }

	[JsonPropertyName("deliveryNoteIds")]
	public string? DeliveryNoteIds { get; set; }
}
