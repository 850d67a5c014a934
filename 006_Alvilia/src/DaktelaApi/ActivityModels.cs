using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Request pro aktualizaci aktivity
/// </summary>
public class ActivityUpdateRequest
{
    /// <summary>
    /// Null properties are sent according to the serializer options of the shared client, which
    /// decide whether null clears a field.
    /// </summary>
    [JsonPropertyName("status")]
    public string? Status { get; set; }

    [JsonPropertyName("description")]
    public string? Description { get; set; }
}

/// <summary>
/// Request pro uzavření aktivity
/// </summary>
public class ActivityCloseRequest
{
    /// <summary>
    /// The default of "CLOSE" means a request created without setting Action still closes the
    /// activity.
    /// </summary>
    [JsonPropertyName("action")]
    public string Action { get; set; } = "CLOSE";

    /// <summary>
    /// When null, no statuses are chosen for the close.
    /// </summary>
    [JsonPropertyName("statuses")]
    public string[]? Statuses { get; set; }
}
