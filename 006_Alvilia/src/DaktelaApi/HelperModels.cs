/*
 * Data models for categories, custom fields and pauses, which CategoriesApi, CustomFieldsApi and
 * PausesApi return after System.Text.Json deserialization. Each property maps to a JSON key
 * through JsonPropertyName, and every property is nullable, so a key absent from the response
 * leaves null.
 */
using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Daktela Category information
/// </summary>
public class CategoryInfo
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("title")]
    public string? Title { get; set; }

    [JsonPropertyName("type")]
    public string? Type { get; set; }
}

/// <summary>
/// Daktela Custom Field information
/// </summary>
public class CustomFieldInfo
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("title")]
    public string? Title { get; set; }

    /// <summary>
    /// CustomFieldsApi.GetByModelAsync filters on this field with an "eq" comparison.
    /// </summary>
    [JsonPropertyName("model")]
    public string? Model { get; set; }

    [JsonPropertyName("type")]
    public string? Type { get; set; }
}

/// <summary>
/// Daktela Pause/Break information
/// </summary>
public class PauseInfo
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("title")]
    public string? Title { get; set; }

    /// <summary>
    /// Nullable, so an omitted key stays null rather than reading as false.
    /// </summary>
    [JsonPropertyName("productive")]
    public bool? Productive { get; set; }
}
