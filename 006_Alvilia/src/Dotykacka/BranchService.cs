using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka
{
    /// <summary>
    /// Provides access to Dotykačka branch read operations.
    /// </summary>
    public class BranchService : DotykackaServiceBase
    {
        /// <summary>
        /// Base URL of the branch collection. Single branches are addressed by appending "/{id}",
        /// so it should not end with a slash.
        /// </summary>
        private readonly string _base;

        /// <summary>
        /// The HttpClient is passed to the base class, so any authentication or default headers
        /// must already be set on it by the caller.
        /// </summary>
        public BranchService(HttpClient httpClient, string baseUrl)
            : base(httpClient) => _base = baseUrl;

        /// <summary>
        /// Retrieves a branch by identifier.
        /// </summary>
        public Task<Branch?> GetAsync(long id, CancellationToken ct = default)
            => GetAsync<Branch>($"{_base}/{id}", ct);

        /// <summary>
        /// Retrieves a paginated list of branches.
        /// </summary>
        public Task<ResultPage<Branch>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetPageAsync<Branch>(_base, page, limit, filter, sort, null, ct);

        /// <summary>
        /// Retrieves all available branches.
        /// </summary>
        public Task<List<Branch>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetAllAsync<Branch>(_base, filter, sort, null, ct);
    }
}
