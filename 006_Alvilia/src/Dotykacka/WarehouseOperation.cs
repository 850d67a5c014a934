/*
 * Generic body for a warehouse operation, where the type argument T sets the shape of each entry
 * in Items.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class WarehouseOperation<T>
{
	/// <summary>
	/// Ignored by the serializer, so this id is never written to or read from the JSON body.
	/// </summary>
	[JsonIgnore] public long WarehouseId { get; set; }

	[JsonPropertyName("invoiceNumber")] public string? InvoiceNumber { get; set; }

	[JsonPropertyName("note")] public string? Note { get; set; }

	[JsonPropertyName("updatePurchasePrice")]
	public bool? UpdateProductPurchasePrice { get; set; }

	[JsonPropertyName("items")] public List<T>? Items { get; set; }
}
