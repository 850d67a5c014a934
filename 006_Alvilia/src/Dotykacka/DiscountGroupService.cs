using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka
{
    /// <summary>
    /// Provides access to Dotykačka discount groups.
    /// </summary>
    public class DiscountGroupService : DotykackaServiceBase
    {
        /// <summary>
        /// Collection URL for discount groups. Single-group operations append "/{id}".
        /// </summary>
        private readonly string _base;

        /// <summary>
        /// The HttpClient is handed to the base class. This service adds no headers of its own.
        /// </summary>
        public DiscountGroupService(HttpClient httpClient, string baseUrl)
            : base(httpClient) => _base = baseUrl;

        /// <summary>
        /// Retrieves a discount group by identifier.
        /// </summary>
        public Task<DiscountGroup?> GetAsync(long id, CancellationToken ct = default)
            => GetAsync<DiscountGroup>($"{_base}/{id}", ct);

        /// <summary>
        /// Retrieves a paginated list of discount groups.
        /// </summary>
        public Task<ResultPage<DiscountGroup>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetPageAsync<DiscountGroup>(_base, page, limit, filter, sort, null, ct);

        /// <summary>
        /// Retrieves all available discount groups.
        /// </summary>
        public Task<List<DiscountGroup>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetAllAsync<DiscountGroup>(_base, filter, sort, null, ct);

        /// <summary>
        /// Creates new discount groups in batch.
        /// </summary>
        public Task<List<DiscountGroup>> CreateAsync(IEnumerable<DiscountGroup> items, CancellationToken ct = default)
            => PostAsync<List<DiscountGroup>>(_base, items, ct)!;

        /// <summary>
        /// Performs a batch upsert (PUT) of multiple discount groups.
        /// </summary>
        public Task<List<DiscountGroup>> UpsertAsync(IEnumerable<DiscountGroup> items, CancellationToken ct = default)
            => PutAsync<List<DiscountGroup>>(_base, items, null, ct)!;

        /// <summary>
        /// Updates an existing discount group entirely.
        /// </summary>
        public Task<DiscountGroup> UpdateAsync(long id, DiscountGroup item, CancellationToken ct = default)
            => PutAsync<DiscountGroup>($"{_base}/{id}", item, null, ct)!;

        /// <summary>
        /// Partially updates a discount group.
        /// </summary>
        public Task<DiscountGroup> PatchAsync(long id, object patch, CancellationToken ct = default)
            => PatchAsync<DiscountGroup>($"{_base}/{id}", patch, ct)!;

        /// <summary>
        /// Deletes a discount group by identifier.
        /// </summary>
        public Task DeleteAsync(long id, CancellationToken ct = default)
            => DeleteAsync($"{_base}/{id}", ct);
    }
}
