/*
 * Asynchronous form of the prefetch contract: it uses the same request and result DTOs and adds a
 * cancellation token for abandoning the call.
 */
using System.Threading;
using System.Threading.Tasks;
using Torravio.Shared.WinERP;
using System.ServiceModel;
using Torravio.Shared.Datalayer;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IPrefetchDataServiceAsync
    {

        Task<PrefetchedDataDto> PrefetchDataAsync(PrefetchedRequestDto request, CancellationToken cancellationToken);
    }

}
