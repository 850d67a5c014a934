/*
 * Generic asynchronous read access to a DTO type: a list, optionally narrowed by a filter string,
 * or a single item by oid.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Torravio.Shared.Model
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IAxDataProvider<TDto> where TDto : class
    {

        /// <summary>
        /// The filter defaults to null, so callers may omit it entirely.
        /// </summary>
        Task<IReadOnlyList<TDto>> GetListAsync(string filter = null, CancellationToken ct = default);

        Task<TDto> GetAsync(int oid, CancellationToken ct = default);

    }
}
