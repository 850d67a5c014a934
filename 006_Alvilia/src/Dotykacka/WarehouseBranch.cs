using System.Text.Json.Serialization;

namespace Dotykacka
{
    /// <summary>
    /// Represents a warehouse assignment to a specific branch.
    /// </summary>
    public class WarehouseBranch : BranchEntity
    {
        /// <summary>
        /// Unique identifier of the associated warehouse.
        /// </summary>
        [JsonPropertyName("_warehouseId")]
        public string? WarehouseId { get; set; }

        /// <summary>
        /// Flags of the branch-specific warehouse settings.
        /// </summary>
        [JsonPropertyName("flags")]
        public int? Flags { get; set; }

        /// <summary>
        /// True if this warehouse is visible on the branch.
        /// </summary>
        [JsonPropertyName("visible")]
        public bool? IsVisible { get; set; }

        /// <summary>
        /// True if the branch is subscribed to this warehouse.
        /// </summary>
        [JsonPropertyName("subscribed")]
        public bool? IsSubscribed { get; set; }

        /// <summary>
        /// Priority index used to order warehouses.
        /// </summary>
        [JsonPropertyName("sortOrder")]
        public long? SortOrder { get; set; }

        /// <summary>
        /// True if the warehouse is enabled on this branch.
        /// </summary>
        [JsonPropertyName("enabled")]
        public bool? IsEnabled { get; set; }
    }
}
