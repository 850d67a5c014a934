/*
 * Transfer operation made of StockTransferItem entries, with an origin warehouse id added.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class WarehouseTransfer: WarehouseOperation<StockTransferItem>
{
	[JsonPropertyName("_originWarehouseId")] public long? OriginWarehouseId { get; set; }
}
