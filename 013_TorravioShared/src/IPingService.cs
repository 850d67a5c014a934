/*
 * Service contract with one parameterless operation that reports its outcome as an AxTaskResult.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared
{
    /// <summary>
    /// Ping definition.
    /// </summary>
    [ServiceContract]
    public interface IPingService
    {

        AxTaskResult Ping();
    }

}
