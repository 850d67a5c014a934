/*
 * Gives typed supplier calls with the same shape as the reservation and warehouse-branch services.
 * Collection operations go to the base URL from the constructor, and single-item operations go to
 * that URL plus "/id". All HTTP work is done by the inherited generic helpers.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Dotykacka;

/// <summary>
/// Service for managing Suppliers.
/// </summary>
public class SupplierService: DotykackaServiceBase
{
    private readonly string _base;
    public SupplierService(HttpClient httpClient, string baseUrl): base(httpClient){ _base = baseUrl; }
    /// <summary>
    /// The id is appended after a slash: base B and id 12 give "B/12".
    /// </summary>
    public Task<Supplier> GetAsync(long id, CancellationToken ct = default) => GetAsync<Supplier>($"{_base}/{id}", ct);
    public Task<ResultPage<Supplier>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<Supplier>(_base, page, limit, filter, sort, null, ct);
    public Task<List<Supplier>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<Supplier>(_base, filter, sort, null, ct);
    /// <summary>
    /// Posts all suppliers in one request and returns the list the helper deserializes.
    /// </summary>
    public Task<List<Supplier>> CreateAsync(IEnumerable<Supplier> items, CancellationToken ct = default) => PostAsync<List<Supplier>>(_base, items, ct);
    public Task<List<Supplier>> UpsertAsync(IEnumerable<Supplier> items, CancellationToken ct = default) => PutAsync<List<Supplier>>(_base, items, null, ct);
    public Task<Supplier> UpdateAsync(long id, Supplier item, CancellationToken ct = default) => PutAsync<Supplier>($"{_base}/{id}", item, null, ct);
    /// <summary>
    /// The patch object may have any shape. It is handed to the base PatchAsync as is.
    /// </summary>
    public Task<Supplier> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<Supplier>($"{_base}/{id}", patch, ct);
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);
}
