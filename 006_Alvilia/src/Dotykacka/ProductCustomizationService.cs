/*
 * Typed access to product customizations at one base URL. Single reads, paging and loading all
 * pages use GET. Collection create and upsert send the items as a JSON array to the base URL.
 * Update, patch and delete address one record at base/{id}.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka;

public class ProductCustomizationService : DotykackaServiceBase
{
    private readonly string _base;

    public ProductCustomizationService(HttpClient httpClient, string baseUrl) : base(httpClient) => _base = baseUrl;

    public Task<ProductCustomization> GetAsync(long id, CancellationToken ct = default) => GetAsync<ProductCustomization>($"{_base}/{id}", ct);
    /// <summary>
    /// Paging never asks for related data, since include is passed as null.
    /// </summary>
    public Task<ResultPage<ProductCustomization>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<ProductCustomization>(_base, page, limit, filter, sort, null, ct);
    public Task<List<ProductCustomization>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<ProductCustomization>(_base, filter, sort, null, ct);
    public Task<List<ProductCustomization>> CreateAsync(IEnumerable<ProductCustomization> items, CancellationToken ct = default) => PostAsync<List<ProductCustomization>>(_base, items, ct);
    /// <summary>
    /// Upsert PUTs the whole collection to the base URL without an If-Match header.
    /// </summary>
    public Task<List<ProductCustomization>> UpsertAsync(IEnumerable<ProductCustomization> items, CancellationToken ct = default) => PutAsync<List<ProductCustomization>>(_base, items, null, ct);
    public Task<ProductCustomization> UpdateAsync(long id, ProductCustomization item, CancellationToken ct = default) => PutAsync<ProductCustomization>($"{_base}/{id}", item, null, ct);
    /// <summary>
    /// patch is serialized with JsonOptions, so its null properties are not sent and only the
    /// non-null fields reach the server.
    /// </summary>
    public Task<ProductCustomization> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<ProductCustomization>($"{_base}/{id}", patch, ct);
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);
}
