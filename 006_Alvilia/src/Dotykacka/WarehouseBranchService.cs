/*
 * Typed calls for warehouse branches, following the common service pattern. Reads by id, by page
 * or in full, and collection create and upsert, use the constructor's base URL. Update, patch and
 * delete address one branch at "base/id". Every request is passed to a generic helper inherited
 * from DotykackaServiceBase.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Dotykacka;

/// <summary>
/// Service for managing Warehouse branches.
/// </summary>
public class WarehouseBranchService: DotykackaServiceBase
{
    /// <summary>
    /// Stored without trimming, so every path is built directly on this value.
    /// </summary>
    private readonly string _base;
    public WarehouseBranchService(HttpClient httpClient, string baseUrl): base(httpClient){ _base = baseUrl; }
    public Task<WarehouseBranch> GetAsync(long id, CancellationToken ct = default) => GetAsync<WarehouseBranch>($"{_base}/{id}", ct);
    /// <summary>
    /// Defaults are page 1 and 100 per page. The include slot is null.
    /// </summary>
    public Task<ResultPage<WarehouseBranch>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<WarehouseBranch>(_base, page, limit, filter, sort, null, ct);
    public Task<List<WarehouseBranch>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<WarehouseBranch>(_base, filter, sort, null, ct);
    public Task<List<WarehouseBranch>> CreateAsync(IEnumerable<WarehouseBranch> items, CancellationToken ct = default) => PostAsync<List<WarehouseBranch>>(_base, items, ct);
    /// <summary>
    /// PUT of the whole collection to the base path. The null third argument means no etag is sent.
    /// </summary>
    public Task<List<WarehouseBranch>> UpsertAsync(IEnumerable<WarehouseBranch> items, CancellationToken ct = default) => PutAsync<List<WarehouseBranch>>(_base, items, null, ct);
    public Task<WarehouseBranch> UpdateAsync(long id, WarehouseBranch item, CancellationToken ct = default) => PutAsync<WarehouseBranch>($"{_base}/{id}", item, null, ct);
    /// <summary>
    /// The patch object goes to the helper unchanged and is not checked here.
    /// </summary>
    public Task<WarehouseBranch> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<WarehouseBranch>($"{_base}/{id}", patch, ct);
    /// <summary>
    /// Completes without returning a body.
    /// </summary>
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);
}
