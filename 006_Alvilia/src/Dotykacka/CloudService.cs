using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka
{
    /// <summary>
    /// Provides read access to Dotykačka cloud account information.
    /// </summary>
    public class CloudService : DotykackaServiceBase
    {
        /// <summary>
        /// Base URL of the cloud collection. The cloud listing takes no filter or sort, which is
        /// why those arguments are passed as null.
        /// </summary>
        private readonly string _base;

        /// <summary>
        /// Authentication for the cloud endpoints depends on how the supplied HttpClient is
        /// configured.
        /// </summary>
        public CloudService(HttpClient httpClient, string baseUrl)
            : base(httpClient) => _base = baseUrl;

        /// <summary>
        /// Retrieves cloud account details by identifier.
        /// </summary>
        public Task<Cloud?> GetAsync(long id, CancellationToken ct = default)
            => GetAsync<Cloud>($"{_base}/{id}", ct);

        /// <summary>
        /// Retrieves a paginated list of clouds.
        /// </summary>
        public Task<ResultPage<Cloud>> GetPageAsync(int page = 1, int limit = 100, CancellationToken ct = default)
            => GetPageAsync<Cloud>(_base, page, limit, null, null, null, ct);

        /// <summary>
        /// Retrieves all available clouds.
        /// </summary>
        public Task<List<Cloud>> GetAllAsync(CancellationToken ct = default)
            => GetAllAsync<Cloud>(_base, null, null, null, ct);
    }
}
