/*
 * Service contract whose single parameterless operation returns an AxTaskResult as a ValueTask.
 */
using System.Threading.Tasks;
using Torravio.Shared.WinERP;
using System.ServiceModel;
using Torravio.Shared.Datalayer;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IConnsInfoService
    {

        ValueTask<AxTaskResult> GetInfo();
    }

}
