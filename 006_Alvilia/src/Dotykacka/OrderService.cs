/*
 * Read-only access to orders at the base URL, with an include parameter passed through so related
 * collections can be requested alongside each order.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka;

/// <summary>Only read (GET) - API nepodporuje POST/PUT/DELETE pro order resources.</summary>
public class OrderService : DotykackaServiceBase
{
    private readonly string _base;

    public OrderService(HttpClient httpClient, string baseUrl) : base(httpClient) => _base = baseUrl;

    public Task<Order> GetAsync(long id, CancellationToken ct = default) => GetAsync<Order>($"{_base}/{id}", ct);

    /// <summary>
    /// include is forwarded into the escaped include query parameter; null or empty leaves it out.
    /// </summary>
    public Task<ResultPage<Order>> GetPageAsync(int page = 1, int limit = 100,
        string? filter = null, string? sort = null, string? include = null, CancellationToken ct = default)
        => GetPageAsync<Order>(_base, page, limit, filter, sort, include, ct);

    /// <summary>
    /// Every page request shares the same filter, sort and include.
    /// </summary>
    public Task<List<Order>> GetAllAsync(string? filter = null, string? sort = null, string? include = null, CancellationToken ct = default)
        => GetAllAsync<Order>(_base, filter, sort, include, ct);

    /// <summary>
    /// Načte všechny objednávky včetně vnořených položek (orderItems) a pohybů peněz (moneyLogs).
    /// </summary>
    public Task<List<Order>> GetAllWithItemsAsync(string? filter = null, CancellationToken ct = default)
        => GetAllAsync(filter: filter, include: "orderItems,moneyLogs", ct: ct);
}
