using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka
{
    /// <summary>
    /// Provides access to Dotykačka product categories with full CRUD and optimistic concurrency support.
    /// </summary>
    public class CategoryService : DotykackaServiceBase
    {
        /// <summary>
        /// Collection URL for categories. Item URLs are built as "{_base}/{id}", so a trailing
        /// slash would produce a double slash.
        /// </summary>
        private readonly string _base;

        /// <summary>
        /// The HttpClient goes to the base class, which performs all requests except those written
        /// out here.
        /// </summary>
        public CategoryService(HttpClient httpClient, string baseUrl)
            : base(httpClient) => _base = baseUrl;

        /// <summary>
        /// Retrieves a category by identifier.
        /// </summary>
        public Task<Category?> GetAsync(long id, CancellationToken ct = default)
            => GetAsync<Category>($"{_base}/{id}", ct);

        /// <summary>
        /// Retrieves a category along with its HTTP response ETag header.
        /// </summary>
        public Task<(Category? data, string? etag)> GetWithETagAsync(long id, CancellationToken ct = default)
            => GetWithETagAsync<Category>($"{_base}/{id}", ct);

        /// <summary>
        /// Retrieves a paginated list of categories with sorting and filtering.
        /// </summary>
        public Task<ResultPage<Category>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetPageAsync<Category>(_base, page, limit, filter, sort, null, ct);

        /// <summary>
        /// Retrieves all available categories.
        /// </summary>
        public Task<List<Category>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetAllAsync<Category>(_base, filter, sort, null, ct);

        /// <summary>
        /// Retrieves all categories along with their response ETags across all pages.
        /// </summary>
        public async Task<List<(Category Item, string? ETag)>> GetAllWithETagAsync(string? filter = null, string? sort = null, CancellationToken ct = default)
        {
            // Each item is paired with the ETag of the page it arrived on, not with an ETag of its
            // own. For example, all 100 items of page 2 share page 2's ETag.
            List<(Category Item, string? ETag)> result = new();
            int page = 1;
            ResultPage<Category> response;
            do
            {
                // The page size is fixed at 100 because the stop test below compares the item
                // count against 100 when the server reports no last page.
                response = await GetPageAsync<Category>(_base, page, 100, filter, sort, null, ct);
                // A page with null Data adds nothing, but the loop still advances.
                foreach (var item in response.Data ?? new List<Category>())
                    result.Add((item, response.ResponseETag));
                page++;
            } while (response.LastPage == null ? (response.Data?.Count == 100) : (page <= response.LastPage));
            return result;
        }

        /// <summary>
        /// Creates new categories in batch.
        /// </summary>
        public Task<List<Category>> CreateAsync(IEnumerable<Category> items, CancellationToken ct = default)
            => PostAsync<List<Category>>(_base, items, ct)!;

        /// <summary>
        /// Performs a batch upsert (PUT) of multiple categories.
        /// </summary>
        public Task<List<Category>> UpsertAsync(IEnumerable<Category> items, CancellationToken ct = default)
            => PutAsync<List<Category>>(_base, items, null, ct)!;

        /// <summary>
        /// Performs a batch upsert (PUT) of multiple categories with optimistic concurrency validation (If-Match ETag).
        /// </summary>
        public Task<List<Category>> UpsertAsync(IEnumerable<Category> items, string? etag, CancellationToken ct = default)
            => PutAsync<List<Category>>(_base, items, etag, ct)!;

        /// <summary>
        /// Updates a single category with an If-Match ETag optimistic lock.
        /// </summary>
        public Task<Category> UpdateAsync(long id, Category item, string? etag, CancellationToken ct = default)
            => PutAsync<Category>($"{_base}/{id}", item, etag, ct)!;

        /// <summary>
        /// Partially updates a category.
        /// </summary>
        public Task<Category> PatchAsync(long id, object patch, CancellationToken ct = default)
            => PatchAsync<Category>($"{_base}/{id}", patch, ct)!;

        /// <summary>
        /// Deletes a category by its identifier.
        /// </summary>
        public Task DeleteAsync(long id, CancellationToken ct = default)
            => DeleteAsync($"{_base}/{id}", ct);
    }
}
