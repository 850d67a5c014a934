/*
 * Sale of items from one warehouse, where WarehouseId is never read from or written to the JSON.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class WarehouseItemSale
{
	[JsonIgnore] public long WarehouseId { get; set; }

	[JsonPropertyName("items")] public List<StockItemSale>? Items { get; set; }
}
