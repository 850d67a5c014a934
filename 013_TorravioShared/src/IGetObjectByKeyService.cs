/*
 * Service contract with one lookup operation that takes a prefetch request DTO and returns
 * prefetched data.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;
using Torravio.Shared.Datalayer;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IGetObjectByKeyService
    {

        PrefetchedDataDto GetObjectByKey(PrefetchedRequestDto request);
    }

}
