/*
 * Read-only access to restaurant tables. Only get-by-id, page and full-list reads are offered,
 * each delegating to the inherited GET helpers with the base URL from the constructor.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Dotykacka;

/// <summary>
/// Service for managing restaurant Tables (read-only).
/// </summary>
public class TableService: DotykackaServiceBase
{
    private readonly string _base;
    public TableService(HttpClient httpClient, string baseUrl): base(httpClient){ _base = baseUrl; }
    public Task<Table> GetAsync(long id, CancellationToken ct = default) => GetAsync<Table>($"{_base}/{id}", ct);
    /// <summary>
    /// Page 1 and limit 100 are the defaults. Filter and sort pass through unchanged.
    /// </summary>
    public Task<ResultPage<Table>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<Table>(_base, page, limit, filter, sort, null, ct);
    public Task<List<Table>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<Table>(_base, filter, sort, null, ct);
}
