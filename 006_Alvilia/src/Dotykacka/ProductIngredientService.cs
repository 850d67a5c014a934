/*
 * Exposes the product-ingredient endpoints as typed calls. Each method builds a path from the base
 * URL given to the constructor, sometimes followed by "/" and an id, and hands it to a generic
 * helper inherited from DotykackaServiceBase, which does the HTTP work. It covers reads by id, by
 * page or in full, and create, upsert, update, patch and delete.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Dotykacka;

/// <summary>
/// Service for managing ProductIngredients.
/// </summary>
public class ProductIngredientService: DotykackaServiceBase
{
    /// <summary>
    /// Base path for every call, stored exactly as given. With base B and id 7, the item calls
    /// target "B/7".
    /// </summary>
    private readonly string _base;
    public ProductIngredientService(HttpClient httpClient, string baseUrl): base(httpClient){ _base = baseUrl; }
    public Task<ProductIngredient> GetAsync(long id, CancellationToken ct = default) => GetAsync<ProductIngredient>($"{_base}/{id}", ct);
    /// <summary>
    /// Defaults are page 1 and 100 items per page. The include slot is passed as null, unlike
    /// ProductService.
    /// </summary>
    public Task<ResultPage<ProductIngredient>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default) => GetPageAsync<ProductIngredient>(_base, page, limit, filter, sort, null, ct);
    public Task<List<ProductIngredient>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default) => GetAllAsync<ProductIngredient>(_base, filter, sort, null, ct);
    /// <summary>
    /// Sends the whole collection in one POST to the base path and returns the list the helper
    /// deserializes.
    /// </summary>
    public Task<List<ProductIngredient>> CreateAsync(IEnumerable<ProductIngredient> items, CancellationToken ct = default) => PostAsync<List<ProductIngredient>>(_base, items, ct);
    /// <summary>
    /// Upsert and Update both use PUT. The null third argument is the slot ProductService fills
    /// with an etag, so these writes send none.
    /// </summary>
    public Task<List<ProductIngredient>> UpsertAsync(IEnumerable<ProductIngredient> items, CancellationToken ct = default) => PutAsync<List<ProductIngredient>>(_base, items, null, ct);
    public Task<ProductIngredient> UpdateAsync(long id, ProductIngredient item, CancellationToken ct = default) => PutAsync<ProductIngredient>($"{_base}/{id}", item, null, ct);
    public Task<ProductIngredient> PatchAsync(long id, object patch, CancellationToken ct = default) => PatchAsync<ProductIngredient>($"{_base}/{id}", patch, ct);
    public Task DeleteAsync(long id, CancellationToken ct = default) => DeleteAsync($"{_base}/{id}", ct);
}
