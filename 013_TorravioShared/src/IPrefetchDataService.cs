/*
 * Service contract that turns a prefetch request DTO into a prefetched data DTO synchronously.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;
using Torravio.Shared.Datalayer;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IPrefetchDataService
    {

        PrefetchedDataDto PrefetchData(PrefetchedRequestDto request);
    }

}
