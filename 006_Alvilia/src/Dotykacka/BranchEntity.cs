using System.Text.Json.Serialization;

namespace Dotykacka;

/// <summary>
/// Base class for entities that reside within a branch.
/// </summary>
public class BranchEntity : CloudEntity
{
    /// <summary>
    /// ID of the branch containing this entity (read-only).
    /// </summary>
    [JsonPropertyName("_branchId")]
    public long? BranchId { get; set; }
}
