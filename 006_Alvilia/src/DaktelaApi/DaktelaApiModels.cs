using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Text.Json.Serialization;

namespace DaktelaApi;

/// <summary>
/// Obecná odpověď z Daktela API
/// </summary>
/// <typeparam name="T">Typ dat v result poli</typeparam>
public class DaktelaResponse<T>
{
    /// <summary>
    /// The payload of a successful call. For LoginAsync this is the token string.
    /// </summary>
    [JsonPropertyName("result")]
    public T? Result { get; set; }

    /// <summary>
    /// Total number of matching records across all pages. It is null when the server omits it.
    /// </summary>
    [JsonPropertyName("total")]
    public int? Total { get; set; }

    [JsonPropertyName("error")]
    public List<object>? Error { get; set; }

    /// <summary>
    /// Returned by appPullData and passed back on the next AppPullDataAsync call.
    /// </summary>
    [JsonPropertyName("hash")]
    public string? Hash { get; set; }
}

/// <summary>
/// Odpověď s daty z appPullData endpointu
/// </summary>
public class ResponseData<T>
{
    [JsonPropertyName("total")]
    public int? Total { get; set; }

    [JsonPropertyName("data")]
    public T? Data { get; set; }
}

/// <summary>
/// Error response z Daktela API
/// </summary>
public class DaktelaErrorResponse
{
    [JsonPropertyName("error")]
    public DaktelaErrorMessage? Error { get; set; }
}

/// <summary>
/// Detail chyby
/// </summary>
public class DaktelaErrorMessage
{
    /// <summary>
    /// Maps each field name to its message. These entries are joined into the exception text.
    /// </summary>
    [JsonPropertyName("form")]
    public Dictionary<string, string>? Form { get; set; }
}

/// <summary>
/// Parametry pro API query (paginace, filtry, řazení, pole)
/// </summary>
public class DaktelaQueryParameters
{
    /// <summary>
    /// Počet záznamů k načtení
    /// </summary>
    public int? Take { get; set; }

    /// <summary>
    /// Počáteční záznam pro paginaci
    /// </summary>
    public int? Skip { get; set; }

    /// <summary>
    /// Seznam polí k načtení (např. ["name", "title"])
    /// </summary>
    public List<string>? Fields { get; set; }

    /// <summary>
    /// Globální vyhledávání v filtrovatelných polích
    /// </summary>
    public string? Search { get; set; }

    /// <summary>
    /// Filtry ve formátu field[op]=value
    /// </summary>
    public List<DaktelaFilter>? Filters { get; set; }

    /// <summary>
    /// Řazení záznamů (field[asc|desc])
    /// </summary>
    public List<DaktelaSort>? Sort { get; set; }

    /// <summary>
    /// Libovolné další query parametry
    /// </summary>
   public Dictionary<string, string>? CustomParams { get; set; }

    /// <summary>
    /// Vytvoří query string část z parametrů
    /// </summary>
    public List<string> Build()
    {
        // Parts are emitted in a fixed order: take, skip, fields, search, filters, sort, custom.
        // Values are escaped, but custom keys are not.
        var parts = new List<string>();

        if (Take.HasValue)
            parts.Add($"take={Take.Value}");

        if (Skip.HasValue)
            parts.Add($"skip={Skip.Value}");

        // Fields are joined before escaping. For example, ["name","title"] becomes
        // fields=name%2Ctitle.
        if (Fields != null && Fields.Count > 0)
            parts.Add($"fields={Uri.EscapeDataString(string.Join(",", Fields))}");

        if (!string.IsNullOrWhiteSpace(Search))
            parts.Add($"search={Uri.EscapeDataString(Search)}");

        // Formát: filter=field[operator]=value
        if (Filters != null && Filters.Count > 0)
        {
            // Each filter becomes its own repeated "filter=" parameter.
            foreach (var filter in Filters)
            {
                parts.Add($"filter={Uri.EscapeDataString(filter.Build())}");
            }
        }

        // Formát: sort=field[asc|desc]
        if (Sort != null && Sort.Count > 0)
        {
            foreach (var sort in Sort)
            {
                parts.Add($"sort={Uri.EscapeDataString(sort.Build())}");
            }
        }

        if (CustomParams != null)
        {
            foreach (var param in CustomParams)
            {
                // Keys are inserted raw, so they must already be URL-safe.
                parts.Add($"{param.Key}={Uri.EscapeDataString(param.Value)}");
            }
        }

        return parts;
    }
}

/// <summary>
/// Filtr pro API dotazy
/// </summary>
public class DaktelaFilter
{
    /// <summary>
    /// Název pole
    /// </summary>
    public string Field { get; set; } = string.Empty;

    /// <summary>
    /// Operátor (eq, ne, gt, gte, lt, lte, like, between, in, etc.)
    /// </summary>
    public string Operator { get; set; } = "eq";

    /// <summary>
    /// Hodnota (pro between a in operátory pole hodnot)
    /// </summary>
    public object? Value { get; set; }

    /// <summary>
    /// Vytvoří filter string ve formátu: field[operator]=value
    /// </summary>
    public string Build()
    {
        // Field "name", Operator "eq", Value "Bob" builds name[eq]='Bob'. A string list ["a","b"]
        // builds ['a','b']. Null builds null, and other values use ToString, so 5 builds 5.
        var valueStr = Value switch
        {
            string s => $"'{s}'",
            IEnumerable<string> arr => "[" + string.Join(",", arr.Select(v => $"'{v}'")) + "]",
            IEnumerable items => "[" + string.Join(",", items.Cast<object?>().Select(v => FormatValue(v))) + "]",
            _ => FormatValue(Value)
        };
        
        return $"{Field}[{Operator}]={valueStr}";
    }

    private static string FormatValue(object? v) => v switch
    {
        string s => $"'{s}'",
        decimal or double or float => Convert.ToString(v, CultureInfo.InvariantCulture) ?? "null",
        _ => v?.ToString() ?? "null"
    };
}

/// <summary>
/// Řazení pro API dotazy
/// </summary>
public class DaktelaSort
{
    /// <summary>
    /// Název pole
    /// </summary>
    public string Field { get; set; } = string.Empty;

    /// <summary>
    /// Směr řazení (asc nebo desc)
    /// </summary>
    public string Direction { get; set; } = "asc";

    /// <summary>
    /// Vytvoří sort string ve formátu: field[asc|desc]
    /// </summary>
    public string Build()
    {
        // Field "time" with Direction "desc" builds time[desc].
        return $"{Field}[{Direction}]";
    }
}
