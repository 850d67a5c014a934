/*
 * Service contract whose single operation returns a connection string wrapped in an
 * AxTaskResultData result.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;
using Torravio.Shared.Datalayer;

namespace Torravio.Shared.WinERP
{
    [ServiceContract]
    public interface IAxConnStringService
    {

        AxTaskResultData<string> GetConnectionString();
    }

}
