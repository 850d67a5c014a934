/*
 * Service contract with one asynchronous operation that maps an AxDokonceniZapujckyRequest to its
 * response.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IAxDokonceniZapujckyAsyncService
    {

        Task<AxDokonceniZapujckyResponse> DokonceniZapujckyAsync(AxDokonceniZapujckyRequest request);
    }

}
