using System;
using System.Text.Json.Serialization;

namespace Dotykacka;

/// <summary>
/// Base class for entities that reside within a cloud.
/// </summary>
public class CloudEntity : Entity
{
    /// <summary>
    /// ID of the cloud containing this entity (read-only).
    /// </summary>
    [JsonPropertyName("_cloudId")]
    public long? CloudId { get; set; }

    /// <summary>
    /// External identifier used for matching with a third-party system.
    /// </summary>
    [JsonPropertyName("externalId")]
    public string? ExternalId { get; set; }

    /// <summary>
    /// Who modified this entity last time (read-only).
    /// </summary>
    [JsonPropertyName("modifiedBy")]
    public string? ModifiedBy { get; set; }

    /// <summary>
    /// When the entity was last modified (read-only).
    /// </summary>
    [JsonPropertyName("versionDate")]
    public DateTimeOffset? ModifiedAt { get; set; }

    /// <summary>
    /// When the entity was created (read-only).
    /// </summary>
    [JsonPropertyName("created")]
    public DateTimeOffset? CreatedAt { get; set; }
}
