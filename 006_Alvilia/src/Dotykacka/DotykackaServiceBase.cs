/*
 * Wraps one HttpClient with typed JSON calls for a REST API. Subclasses pass a URL, and each verb
 * helper sends the request, hands the response to EnsureSuccessAsync, then deserializes the body
 * with the shared JsonOptions. GetPageAsync builds the page/limit/filter/sort/include query, and
 * GetAllAsync hands GetPageAsync to BatchLoader as a page callback. On a non-2xx status
 * EnsureSuccessAsync throws DotykackaException. Write calls also pass it their request body, so a
 * matching validation violation can become a short Czech message naming the product at that index
 * in the body.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka;

public abstract class DotykackaServiceBase
{
    /// <summary>
    /// Shared with subclasses; every helper passes its URL to this client unchanged.
    /// </summary>
    protected readonly HttpClient HttpClient;

    protected DotykackaServiceBase(HttpClient httpClient)
    {
        HttpClient = httpClient;
    }

    protected async Task<T> GetAsync<T>(string url, CancellationToken ct = default)
    {
        var response = await HttpClient.GetAsync(url, ct);
        await EnsureSuccessAsync(response, ct);
        var result = await response.Content.ReadFromJsonAsync<T>(JsonOptions, ct);
        // A success status whose body deserializes to null, such as the JSON literal null, is
        // reported with status code 0, since the HTTP status itself was fine.
        return result ?? throw new DotykackaException(0, null, $"Null response from GET {url}");
    }

    /// <summary>
    /// GET pro jednu entitu vracející (data, ETag). ETag je vyextrahován z odpovědi
    /// a lze ho předat do <see cref="PutAsync{T}"/> jako <c>If-Match</c> pro optimistic concurrency.
    /// Vrací null jako ETag pokud ho server nedodal.
    /// </summary>
    protected async Task<(T Data, string? ETag)> GetWithETagAsync<T>(string url, CancellationToken ct = default)
    {
        var response = await HttpClient.GetAsync(url, ct);
        await EnsureSuccessAsync(response, ct);
        var result = await response.Content.ReadFromJsonAsync<T>(JsonOptions, ct);
        if (result is null) throw new DotykackaException(0, null, $"Null response from GET {url}");

        // ETag je volitelný (null bez hlavičky)
        var etag = response.Headers.ETag?.Tag;
        // The tag keeps its surrounding quotes, the form If-Match carries, whereas GetPageAsync
        // strips them.
        return (result, etag);
    }

    protected async Task<ResultPage<T>> GetPageAsync<T>(string url, int page, int limit,
        string? filter = null, string? sort = null, string? include = null, CancellationToken ct = default)
    {
        // Example: page 2, limit 100 and filter "a|eq|1" give
        // "page=2&limit=100&filter=a%7Ceq%7C1", appended after '?', so url is expected to carry no
        // query string of its own.
        var query = BuildQuery(page, limit, filter, sort, include);
        var response = await HttpClient.GetAsync(url + "?" + query, ct);
        await EnsureSuccessAsync(response, ct);
        var data = await response.Content.ReadFromJsonAsync<ResultPage<T>>(JsonOptions, ct);
        if (data is null) throw new DotykackaException(0, null, $"Null response from GET {url}?{query}");

        // ResponseETag = ETag této konkrétní stránky.
        data.ResponseETag = response.Headers.ETag?.Tag?.Trim('"');
        // Quotes are trimmed, so a tag "abc" is stored as abc; a missing header leaves
        // ResponseETag null.
        return data;
    }

    /// <summary>
    /// Each page request reuses the same url, filter, sort and include; only page and limit vary,
    /// as BatchLoader supplies them.
    /// </summary>
    protected Task<List<T>> GetAllAsync<T>(string url, string? filter = null, string? sort = null, string? include = null, CancellationToken ct = default)
        => Dotykacka.BatchLoader.LoadAllAsync<T>((page, limit) => GetPageAsync<T>(url, page, limit, filter, sort, include, ct), ct);

    protected async Task<T> PostAsync<T>(string url, object body, CancellationToken ct = default)
    {
        var response = await HttpClient.PostAsJsonAsync(url, body, JsonOptions, ct);
        // The request body goes along so a validation failure can name the product it concerns;
        // PUT and PATCH do the same.
        await EnsureSuccessAsync(response, ct, body);
        var result = await response.Content.ReadFromJsonAsync<T>(JsonOptions, ct);
        return result ?? throw new DotykackaException(0, null, $"Null response from POST {url}");
    }

    protected async Task<T> PutAsync<T>(string url, object body, string? ifMatch = null, CancellationToken ct = default)
    {
        // PUT is built by hand, unlike POST and PATCH, so an If-Match header can be attached; the
        // message is disposed after the call.
        using var request = new HttpRequestMessage(HttpMethod.Put, url)
        {
            Content = JsonContent.Create(body, options: JsonOptions)
        };
        // TryAddWithoutValidation adds the tag exactly as given, quotes included; a null or empty
        // value sends no header at all.
        if (!string.IsNullOrEmpty(ifMatch))
            request.Headers.TryAddWithoutValidation("If-Match", ifMatch);
        var response = await HttpClient.SendAsync(request, ct);
        await EnsureSuccessAsync(response, ct, body);
        var result = await response.Content.ReadFromJsonAsync<T>(JsonOptions, ct);
        return result ?? throw new DotykackaException(0, null, $"Null response from PUT {url}");
    }

    protected async Task<T> PatchAsync<T>(string url, object body, CancellationToken ct = default)
    {
        var response = await HttpClient.PatchAsJsonAsync(url, body, JsonOptions, ct);
        await EnsureSuccessAsync(response, ct, body);
        var result = await response.Content.ReadFromJsonAsync<T>(JsonOptions, ct);
        return result ?? throw new DotykackaException(0, null, $"Null response from PATCH {url}");
    }

    protected async Task DeleteAsync(string url, CancellationToken ct = default)
    {
        var response = await HttpClient.DeleteAsync(url, ct);
        await EnsureSuccessAsync(response, ct);
    }

    /// <summary>
    /// Each violation is checked against these rules in list order; a match needs the field prefix,
    /// the field suffix and the API message, all compared ignoring case. Example: field
    /// "createProducts.products[3].unit" with message "must not be null" matches the one rule here.
    /// </summary>
    private static readonly List<DotykackaValidationMessageRule> ValidationMessageRules =
    [
        new(
            fieldStartsWith: "createProducts.products[",
            fieldEndsWith: ".unit",
            apiMessage: "must not be null",
            message: "Nenalezena jednotka produktu (MJ).")
    ];

    /// <summary>
    /// Při non-2xx status vyhodí <see cref="DotykackaException"/> s HTTP status code
    /// a detailní diagnostikou. Z JSON validační chyby se pokusí sestavit srozumitelnou zprávu.
    /// </summary>
    private static async Task EnsureSuccessAsync(HttpResponseMessage response, CancellationToken ct, object? requestBody = null)
    {
        // The body is read only on failure, and as plain text, so it can go into the message even
        // when it is not JSON.
        if (response.IsSuccessStatusCode) return;

        var body = await response.Content.ReadAsStringAsync(ct);
        var statusCode = (int)response.StatusCode;

        // 401 and 403 append the JSON "reason" text when present; other known codes get a fixed
        // text, and unknown codes fall back to the reason phrase.
        var baseMessage = statusCode switch
        {
            400 => "Bad Request — neplatne parametry nebo selhala validace.",
            401 => "Authentication Error — chybejici nebo neplatne autorizacni udaje. " + ExtractReason(body),
            403 => "Authorization Error — vyprsely token nebo nedostatecna opravneni. " + ExtractReason(body),
            404 => "Not Found — pozadovany zdroj neexistuje.",
            405 => "Method Not Allowed — HTTP metoda neni pro tento endpoint podporovana.",
            409 => "Conflict — nesoulad verze pri update operaci (ETag conflict).",
            412 => "Precondition Failed — ETag nesouhlasi, entita byla mezitim zmenena.",
            428 => "Precondition Required — chybi povinny hlavicka 'If-Match'.",
            429 => "Too Many Requests — prekrocen limit poctu pozadavku.",
            500 => "Internal Server Error — neocekavana chyba na strane serveru.",
            501 => "Not Implemented — funkce neni dostupna.",
            _ => response.ReasonPhrase ?? "Unknown error.",
        };

        // fallbackDetail always holds status, text and raw body; it becomes the user message
        // unless a rule produced a friendlier one, and is passed to the exception either way.
        var fallbackDetail = $"HTTP {statusCode} {baseMessage}\nTelo odpovedi: {body}";
        var friendlyMessage = ExtractFriendlyValidationMessage(body, requestBody);
        var userMessage = string.IsNullOrWhiteSpace(friendlyMessage) ? fallbackDetail : friendlyMessage;
        throw new DotykackaException(statusCode, body, userMessage, fallbackDetail);
    }

    /// <summary>
    /// Returns the message of the first violation, in response order, that matches any rule; null
    /// when the body is blank, not the expected JSON, or has no match.
    /// </summary>
    private static string? ExtractFriendlyValidationMessage(string body, object? requestBody)
    {
        if (string.IsNullOrWhiteSpace(body)) return null;

        try
        {
            var error = JsonSerializer.Deserialize<DotykackaValidationErrorResponse>(body, JsonOptions);
            if (error?.Violations is null) return null;

            foreach (var violation in error.Violations)
            {
                foreach (var rule in ValidationMessageRules)
                {
                    if (rule.IsMatch(violation))
                        return FormatValidationMessage(rule.Message, violation, requestBody);
                }
            }
        }
        catch
        {
            // Diagnostická logika nesmí změnit původní chybu ani stahování dat.
        }

        return null;
    }

    /// <summary>
    /// Appends " Produkt: &lt;code&gt;" only when a non-blank code can be recovered from the
    /// request body.
    /// </summary>
    private static string FormatValidationMessage(string message, DotykackaViolation violation, object? requestBody)
    {
        var code = ExtractProductCode(violation.FieldName, requestBody);
        return !string.IsNullOrWhiteSpace(code)
            ? $"{message} Produkt: {code}"
            : message;
    }

    private static string? ExtractProductCode(string? fieldName, object? requestBody)
    {
        if (string.IsNullOrWhiteSpace(fieldName) || requestBody is null)
            return null;

        // Only the first "products[N]" in the field name is used; TryParse rejects an index too
        // large for int, and \d+ never yields a negative one.
        var match = System.Text.RegularExpressions.Regex.Match(
            fieldName,
            @"products\[(\d+)\]",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (!match.Success || !int.TryParse(match.Groups[1].Value, out var productIndex))
            return null;

        try
        {
            // JsonOptions sets no naming policy, so re-serialized names keep their CLR casing;
            // that is why every lookup below ignores case.
            using var document = JsonDocument.Parse(JsonSerializer.Serialize(requestBody, JsonOptions));
            var products = GetProductsElement(document.RootElement);
            // An index past the end, or a body without a products array, yields no code.
            if (products.ValueKind != JsonValueKind.Array || productIndex >= products.GetArrayLength())
                return null;

            var product = products[productIndex];
            // Preference order: first string in plu, then first string in ean, then
            // supplierProductCode, name or externalId, then numeric id. Example: plu [] and ean
            // ["A1"] give A1.
            return GetFirstArrayItem(product, "plu")
                ?? GetFirstArrayItem(product, "ean")
                ?? GetFirstStringProperty(product, "supplierProductCode", "name", "externalId")
                ?? GetNumberProperty(product, "id");
        }
        catch
        {
            // A failure here only drops the product suffix; the HTTP error is still thrown.
            return null;
        }
    }

    /// <summary>
    /// Accepts three body shapes: a bare array, an object with products, or an object with
    /// createProducts.products.
    /// </summary>
    private static JsonElement GetProductsElement(JsonElement root)
    {
        if (root.ValueKind == JsonValueKind.Array)
            return root;

        if (TryGetPropertyIgnoreCase(root, "products", out var products))
            return products;

        if (TryGetPropertyIgnoreCase(root, "createProducts", out var createRequest)
            && TryGetPropertyIgnoreCase(createRequest, "products", out var createProducts))
        {
            return createProducts;
        }

        // default has ValueKind Undefined, which the caller's Array check rejects.
        return default;
    }

    private static string? GetFirstStringProperty(JsonElement element, params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            if (TryGetPropertyIgnoreCase(element, propertyName, out var property)
                && property.ValueKind == JsonValueKind.String)
            {
                return property.GetString();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first string item, skipping numbers, nulls and other kinds; a missing or
    /// non-array property gives null.
    /// </summary>
    private static string? GetFirstArrayItem(JsonElement element, string propertyName)
    {
        if (!TryGetPropertyIgnoreCase(element, propertyName, out var property)
            || property.ValueKind != JsonValueKind.Array)
        {
            return null;
        }

        foreach (var item in property.EnumerateArray())
        {
            if (item.ValueKind == JsonValueKind.String)
                return item.GetString();
        }

        return null;
    }

    private static string? GetNumberProperty(JsonElement element, string propertyName)
    {
        if (!TryGetPropertyIgnoreCase(element, propertyName, out var property)
            || property.ValueKind != JsonValueKind.Number)
        {
            return null;
        }

        // GetInt64 throws for fractional or out-of-range numbers; ExtractProductCode catches that
        // and returns null.
        return property.GetInt64().ToString();
    }

    /// <summary>
    /// Returns the first property in document order whose name matches ignoring case; non-object
    /// elements never match.
    /// </summary>
    private static bool TryGetPropertyIgnoreCase(JsonElement element, string propertyName, out JsonElement property)
    {
        if (element.ValueKind == JsonValueKind.Object)
        {
            foreach (var candidate in element.EnumerateObject())
            {
                if (string.Equals(candidate.Name, propertyName, StringComparison.OrdinalIgnoreCase))
                {
                    property = candidate.Value;
                    return true;
                }
            }
        }

        property = default;
        return false;
    }

    /// <summary>
    /// Yields "(reason: …)" from a top-level reason property; blank, non-JSON, non-object or
    /// non-string input throws inside the try or misses and gives an empty string.
    /// </summary>
    private static string ExtractReason(string body)
    {
        if (string.IsNullOrWhiteSpace(body)) return string.Empty;
        try
        {
            using var doc = JsonDocument.Parse(body);
            if (doc.RootElement.TryGetProperty("reason", out var reason))
                return $"(reason: {reason.GetString()})";
        }
        catch { }
        return string.Empty;
    }

    /// <summary>
    /// page and limit are always sent; the optional parts are added only when non-empty and are
    /// percent-escaped, so | and ; travel as %7C and %3B.
    /// </summary>
    private static string BuildQuery(int page, int limit, string? filter, string? sort, string? include)
    {
        var parts = new List<string> { $"page={page}", $"limit={limit}" };
        if (!string.IsNullOrEmpty(filter)) parts.Add("filter=" + Uri.EscapeDataString(filter));
        if (!string.IsNullOrEmpty(sort)) parts.Add("sort=" + Uri.EscapeDataString(sort));
        if (!string.IsNullOrEmpty(include)) parts.Add("include=" + Uri.EscapeDataString(include));
        return string.Join("&", parts);
    }

    /// <summary>
    /// Only the violations list is read from an error body; case-insensitive options let fieldName
    /// and message bind here.
    /// </summary>
    private sealed class DotykackaValidationErrorResponse
    {
        public List<DotykackaViolation>? Violations { get; set; }
    }

    private sealed class DotykackaViolation
    {
        public string? FieldName { get; set; }
        public string? Message { get; set; }
    }

    private sealed class DotykackaValidationMessageRule
    {
        private readonly string _fieldStartsWith;
        private readonly string _fieldEndsWith;
        private readonly string _apiMessage;

        public DotykackaValidationMessageRule(string fieldStartsWith, string fieldEndsWith, string apiMessage, string message)
        {
            _fieldStartsWith = fieldStartsWith;
            _fieldEndsWith = fieldEndsWith;
            _apiMessage = apiMessage;
            Message = message;
        }

        public string Message { get; }

        /// <summary>
        /// FieldName must be non-null and match both ends; a null violation or null message never
        /// matches.
        /// </summary>
        public bool IsMatch(DotykackaViolation? violation)
            => violation is not null
               && violation.FieldName?.StartsWith(_fieldStartsWith, StringComparison.OrdinalIgnoreCase) == true
               && violation.FieldName.EndsWith(_fieldEndsWith, StringComparison.OrdinalIgnoreCase)
               && string.Equals(violation.Message, _apiMessage, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Shared by every request and response: names bind ignoring case on read, null properties are
    /// left out on write, so a patch object sends only its non-null fields, and enums travel as
    /// names.
    /// </summary>
    protected static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        NumberHandling = JsonNumberHandling.AllowReadingFromString, // tolerance ke string po numeric polim
        Converters = { new JsonStringEnumConverter() },
    };
}
