using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dotykacka;

/// <summary>
/// Product categories usually serve as containers for products.
/// Moreover, certain settings, such as margins and maximum allowed discounts, can be defined for each category.
/// </summary>
public class Category : CloudEntity
{
    [JsonPropertyName("name")] public string? Name { get; set; }

    [JsonPropertyName("deleted")] public bool? IsDeleted { get; set; }

    [JsonPropertyName("_parentCategoryId")]
    public long? ParentCategoryId { get; set; }

    [JsonPropertyName("_eetSubjectId")]
    public long? EetSubjectId { get; set; }

    [JsonPropertyName("_defaultCourseId")]
    public long? DefaultCourseId { get; set; }

    [JsonPropertyName("display")]
    public bool? IsDisplayed { get; set; }

    [JsonPropertyName("flags")]
    public int? Flags { get; set; }

    /// <summary>
    /// The colour string is passed through without any format check.
    /// </summary>
    [JsonPropertyName("hexColor")]
    public string? HexColor { get; set; }

    /// <summary>
    /// Margin stays the raw JSON string; no numeric parsing happens here.
    /// </summary>
    [JsonPropertyName("margin")]
    public string? Margin { get; set; }

    [JsonPropertyName("maxDiscount")]
    public double? MaxDiscount { get; set; }

    [JsonPropertyName("sortOrder")]
    public long? SortOrder { get; set; }

    /// <summary>
    /// Tags are plain strings; the list is null when the field is absent.
    /// </summary>
    [JsonPropertyName("tags")]
    public List<string>? Tags { get; set; }

    [JsonPropertyName("vat")]
    public double? Vat { get; set; }
}
