/*
 * Read-only access to money log records: one record by id, one page with default page 1 and limit
 * 100, or every page through the base loader.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka;

/// <summary>Only read (GET) - API nepodporuje POST/PUT/DELETE.</summary>
public class MoneyLogService : DotykackaServiceBase
{
    private readonly string _base;

    public MoneyLogService(HttpClient httpClient, string baseUrl) : base(httpClient) => _base = baseUrl;

    /// <summary>
    /// The id is appended as a path segment after the base URL.
    /// </summary>
    public Task<MoneyLog> GetAsync(long id, CancellationToken ct = default) => GetAsync<MoneyLog>($"{_base}/{id}", ct);
    public Task<ResultPage<MoneyLog>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<MoneyLog>(_base, page, limit, filter, sort, null, ct);
    public Task<List<MoneyLog>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<MoneyLog>(_base, filter, sort, null, ct);
}
