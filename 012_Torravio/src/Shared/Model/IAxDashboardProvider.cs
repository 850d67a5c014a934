/*
 * An asynchronous dashboard source keyed by a dashboard code. It supplies the dashboard
 * definition, the tile data for a list of filters, and the underlying records for one tile. Every
 * method takes an optional cancellation token that defaults to none.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace Torravio.Shared.Model
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;


    public interface IAxDashboardProvider
    {
        Task<AxDashboardDefiniceDto> DefiniceAsync(string kod, CancellationToken ct = default);

        Task<IReadOnlyList<AxDlazdiceDataDto>> DataAsync(string kod, IReadOnlyList<AxDashboardFiltrDto> filtr,
                                                          CancellationToken ct = default);

        /// <summary>
        /// Takes the same code and filters as DataAsync, plus a tile identifier that narrows the
        /// request to one tile.
        /// </summary>
        Task<AxPodkladDto> PodkladAsync(string kod, string dlazdice, IReadOnlyList<AxDashboardFiltrDto> filtr,
                                         CancellationToken ct = default);
    }
}
