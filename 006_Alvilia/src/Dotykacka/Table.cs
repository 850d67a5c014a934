using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka
{
    /// <summary>
    /// Represents a physical table in the restaurant/table-service environment.
    /// </summary>
    public class Table : CloudEntity
    {
        /// <summary>
        /// Identifier of the table group.
        /// </summary>
        [JsonPropertyName("_tableGroupId")]
        public long? TableGroupId { get; set; }

        /// <summary>
        /// Identifier of the seller assigned to this table.
        /// </summary>
        [JsonPropertyName("_sellerId")]
        public long? SellerId { get; set; }

        /// <summary>
        /// True if the table is enabled.
        /// </summary>
        [JsonPropertyName("enabled")]
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// True if the table should be displayed.
        /// </summary>
        [JsonPropertyName("display")]
        public bool? ShouldBeDisplayed { get; set; }

        /// <summary>
        /// Name of the location where the table is placed.
        /// </summary>
        [JsonPropertyName("locationName")]
        public string? LocationName { get; set; }

        /// <summary>
        /// Horizontal coordinate on the floor plan.
        /// </summary>
        [JsonPropertyName("positionX")]
        public int? PositionX { get; set; }

        /// <summary>
        /// Vertical coordinate on the floor plan.
        /// </summary>
        [JsonPropertyName("positionY")]
        public int? PositionY { get; set; }

        /// <summary>
        /// Rotation of the table on the floor plan.
        /// </summary>
        [JsonPropertyName("rotation")]
        public int? RotationAngle { get; set; }

        /// <summary>
        /// Number of seats at this table.
        /// </summary>
        [JsonPropertyName("seats")]
        public int? SeatsCount { get; set; }

        /// <summary>
        /// Type of the table.
        /// </summary>
        [JsonPropertyName("type")]
        public TableType? Type { get; set; }

        /// <summary>
        /// List of tags attached to the table.
        /// </summary>
        [JsonPropertyName("tags")]
        public List<string>? Tags { get; set; }
    }
}
