/*
 * One page of a paged JSON listing, holding the page numbers, the counts and the items of type T.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dotykacka;

public class ResultPage<T>
{
	[JsonPropertyName("currentPage")] public int? CurrentPage { get; set; }

	[JsonPropertyName("perPage")] public int? PerPage { get; set; }

	[JsonPropertyName("totalItemsCount")]
	public int? TotalItemsCount { get; set; }

	[JsonPropertyName("totalItemsOnPage")]
	public int? TotalItemsOnPage { get; set; }

	[JsonPropertyName("firstPage")] public int? FirstPage { get; set; }

	[JsonPropertyName("lastPage")] public int? LastPage { get; set; }

	/// <summary>
	/// Starts as an empty list, so a response without a data field yields no items instead of null.
	/// </summary>
	[JsonPropertyName("data")]
	public List<T> Data { get; set; } = new();

	/// <summary>
	/// Excluded from JSON, so the serializer never fills it and it must be set separately.
	/// </summary>
	[JsonIgnore]
	public string? ResponseETag { get; set; }
}
