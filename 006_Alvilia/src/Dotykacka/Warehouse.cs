using System.Text.Json.Serialization;

namespace Dotykacka
{
    /// <summary>
    /// Represents a storehouse/stock location where inventory is stored.
    /// </summary>
    public class Warehouse : CloudEntity
    {
        /// <summary>
        /// Hexadecimal color code of this warehouse.
        /// </summary>
        [JsonPropertyName("hexColor")]
        public string? HexColor { get; set; }

        /// <summary>
        /// Barcode of this warehouse.
        /// </summary>
        [JsonPropertyName("barCode")]
        public string? BarCode { get; set; }

        /// <summary>
        /// Priority index used to order warehouses.
        /// </summary>
        [JsonPropertyName("sortOrder")]
        public long? SortOrder { get; set; }

        /// <summary>
        /// True if the warehouse is enabled.
        /// </summary>
        [JsonPropertyName("enabled")]
        public bool? IsEnabled { get; set; }
    }
}
