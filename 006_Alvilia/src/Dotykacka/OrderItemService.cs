using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka;

/// <summary>Only read (GET) - API nepodporuje POST/PUT/DELETE.</summary>
public class OrderItemService : DotykackaServiceBase
{
    private readonly string _base;

    public OrderItemService(HttpClient httpClient, string baseUrl) : base(httpClient) => _base = baseUrl;

    public Task<OrderItem> GetAsync(long id, CancellationToken ct = default) => GetAsync<OrderItem>($"{_base}/{id}", ct);
    public Task<ResultPage<OrderItem>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<OrderItem>(_base, page, limit, filter, sort, null, ct);
    public Task<List<OrderItem>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<OrderItem>(_base, filter, sort, null, ct);

    /// <summary>
    /// Stáhne všechny OrderItem s completed v dané UTC range.
    /// Použije filtr completed|gteq|&lt;from&gt; + completed|lt|&lt;to&gt;.
    /// </summary>
    public Task<List<OrderItem>> GetAllByCompletedRangeAsync(DateTimeOffset from, DateTimeOffset to, CancellationToken ct = default)
    {
        // Hranice se posílají v UTC s literálem 'Z'.
        var f = $"completed|gteq|{from.UtcDateTime:yyyy-MM-dd'T'HH:mm:ss.fffZ}";
        var f2 = $"completed|lt|{to.UtcDateTime:yyyy-MM-dd'T'HH:mm:ss.fffZ}";
        // The two conditions are joined with ";" in the filter parameter.
        return GetAllAsync($"{f};{f2}", null, ct);
    }
}
