/*
 * Typed access to the product endpoints, built like the other Dotykacka services but with two
 * extras. An include argument is passed through on page and full-list reads. GetWithETagAsync
 * returns an item together with its etag, and the etag-taking UpsertAsync and UpdateAsync pass
 * that value on to the base PutAsync. The etag-less UpsertAsync passes null in the same slot.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Dotykacka;

/// <summary>
/// Service for managing Products.
/// </summary>
public class ProductService: DotykackaServiceBase
{
    private readonly string _base;
    public ProductService(HttpClient httpClient, string baseUrl): base(httpClient){ _base = baseUrl; }
    public Task<Product> GetAsync(long id, CancellationToken ct = default) => GetAsync<Product>($"{_base}/{id}", ct);
    /// <summary>
    /// Both halves of the pair are nullable, so check the item and the etag separately before
    /// reusing the etag in UpdateAsync.
    /// </summary>
    public Task<(Product? item,string? etag)> GetWithETagAsync(long id, CancellationToken ct = default) => GetWithETagAsync<Product>($"{_base}/{id}", ct);
    /// <summary>
    /// The include value, like filter and sort, goes to the helper unchanged. Null sends nothing
    /// extra.
    /// </summary>
    public Task<ResultPage<Product>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, string? include = null, CancellationToken ct = default) => GetPageAsync<Product>(_base, page, limit, filter, sort, include, ct);
    public Task<List<Product>> GetAllAsync(string? filter = null, string? sort = null, string? include = null, CancellationToken ct = default) => GetAllAsync<Product>(_base, filter, sort, include, ct);
    public Task<List<Product>> CreateAsync(IEnumerable<Product> items, CancellationToken ct = default) => PostAsync<List<Product>>(_base, items, ct);
    public Task<List<Product>> UpsertAsync(IEnumerable<Product> items, CancellationToken ct = default) => PutAsync<List<Product>>(_base, items, null, ct);
    /// <summary>
    /// Overload choice: UpsertAsync(items) or UpsertAsync(items, ct) picks the version above. A
    /// string or null as the second argument picks this one, because null cannot convert to
    /// CancellationToken.
    /// </summary>
    public Task<List<Product>> UpsertAsync(IEnumerable<Product> items, string? etag, CancellationToken ct = default) => PutAsync<List<Product>>(_base, items, etag, ct);
    /// <summary>
    /// Unlike UpdateAsync in the other services, the etag has no default and must be supplied, even
    /// if only as null.
    /// </summary>
    public Task<Product> UpdateAsync(long id, Product item, string? etag, CancellationToken ct = default) => PutAsync<Product>($"{_base}/{id}", item, etag, ct);
    public Task<Product> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<Product>($"{_base}/{id}", patch, ct);
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);
}
