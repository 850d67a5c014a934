/*
 * Service contract whose single parameterless operation returns the cache content as
 * AxCacheContent.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;
using Torravio.Shared.Datalayer;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IGetCacheDataService
    {

        AxCacheContent GetCache();
    }

}
