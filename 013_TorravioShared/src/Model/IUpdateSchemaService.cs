/*
 * Service contract that runs a schema update asynchronously from its parameters and reports the
 * outcome as an AxTaskResult.
 */
using System.Threading.Tasks;
using System.ServiceModel;

namespace Torravio.Shared.Model
{

    [ServiceContract]
    public interface IUpdateSchemaService
    {

        Task<AxTaskResult> UpdateSchemaAsync(AxUpdateSchemaParameters parameters);
    }

}
