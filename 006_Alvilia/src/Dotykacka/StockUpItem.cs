/*
 * Stock-up item that adds a selling price to the transfer item fields.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class StockUpItem: StockTransferItem
{
	[JsonPropertyName("sellPrice")]
	public decimal? SellPrice { get; set; }
}
