using System.Text.Json.Serialization;

namespace Dotykacka;

/// <summary>
/// Clouds represent isolated, unrelated sets of entities (such as branches, categories, orders, products, ...).
/// </summary>
public class Cloud : Entity
{
    /// <summary>
    /// The JSON name starts with a digit, which a C# identifier cannot do, hence the different
    /// property name.
    /// </summary>
    [JsonPropertyName("1ClickId")]
    public string? OneClickId { get; set; }

    /// <summary>
    /// CompanyId is a string, unlike the numeric ids used elsewhere.
    /// </summary>
    [JsonPropertyName("_companyId")]
    public string? CompanyId { get; set; }

    [JsonPropertyName("country")]
    public string? Country { get; set; }

    [JsonPropertyName("expired")]
    public bool? IsExpired { get; set; }

    [JsonPropertyName("restricted")]
    public bool? IsRestricted { get; set; }

    [JsonPropertyName("segment")]
    public string? Segment { get; set; }
}
