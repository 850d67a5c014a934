/*
 * Stock-up operation made of StockUpItem entries, with a supplier id added.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class WarehouseStockUp: WarehouseOperation<StockUpItem>
{
	[JsonPropertyName("_supplierId")] public long? SupplierId { get; set; }
}
