using System.Text.Json.Serialization;

namespace Dotykacka;

/// <summary>
/// Base class of every Dotykačka entity: its identifier.
/// </summary>
public class Entity
{
    [JsonPropertyName("id")]
    public long? Id { get; set; }
}
