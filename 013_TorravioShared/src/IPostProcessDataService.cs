/*
 * Service contract that accepts an AxDataPostProcessRequest, which lists type and Guid pairs, and
 * reports the overall outcome as an AxTaskResult.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;
using Torravio.Shared.Datalayer;

namespace Torravio.Shared
{
    /// <summary>
    /// Post process service definition.
    /// </summary>
    [ServiceContract]
    public interface IPostProcessDataService
    {

        AxTaskResult PostProcessData(AxDataPostProcessRequest request);
    }

}
