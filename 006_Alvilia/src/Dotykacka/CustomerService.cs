using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka
{
    /// <summary>
    /// Provides access to Dotykačka customer records with full CRUD capabilities.
    /// </summary>
    public class CustomerService : DotykackaServiceBase
    {
        /// <summary>
        /// Collection URL for customers. Item operations append "/{id}".
        /// </summary>
        private readonly string _base;

        /// <summary>
        /// The HttpClient is shared with the base class, so its lifetime belongs to the caller.
        /// </summary>
        public CustomerService(HttpClient httpClient, string baseUrl)
            : base(httpClient) => _base = baseUrl;

        /// <summary>
        /// Retrieves a customer by identifier.
        /// </summary>
        public Task<Customer?> GetAsync(long id, CancellationToken ct = default)
            => GetAsync<Customer>($"{_base}/{id}", ct);

        /// <summary>
        /// Retrieves a paginated list of customers with sorting and filtering.
        /// </summary>
        public Task<ResultPage<Customer>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetPageAsync<Customer>(_base, page, limit, filter, sort, null, ct);

        /// <summary>
        /// Retrieves all available customers.
        /// </summary>
        public Task<List<Customer>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetAllAsync<Customer>(_base, filter, sort, null, ct);

        /// <summary>
        /// Creates new customer records in batch.
        /// </summary>
        public Task<List<Customer>> CreateAsync(IEnumerable<Customer> items, CancellationToken ct = default)
            => PostAsync<List<Customer>>(_base, items, ct)!;

        /// <summary>
        /// Performs a batch upsert (PUT) of multiple customer records.
        /// </summary>
        public Task<List<Customer>> UpsertAsync(IEnumerable<Customer> items, CancellationToken ct = default)
            => PutAsync<List<Customer>>(_base, items, null, ct)!;

        /// <summary>
        /// Partially updates an existing customer profile.
        /// </summary>
        public Task<Customer> PatchAsync(long id, object patch, CancellationToken ct = default)
            => PatchAsync<Customer>($"{_base}/{id}", patch, ct)!;

        /// <summary>
        /// Deletes a customer profile by identifier.
        /// </summary>
        public Task DeleteAsync(long id, CancellationToken ct = default)
            => DeleteAsync($"{_base}/{id}", ct);

        /// <summary>
        /// Updates an existing customer record entirely.
        /// </summary>
        public Task<Customer> UpdateAsync(long id, Customer item, CancellationToken ct = default)
            => PutAsync<Customer>($"{_base}/{id}", item, null, ct)!;
    }
}
