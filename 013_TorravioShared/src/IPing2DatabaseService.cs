/*
 * Service contract with one parameterless operation, Ping2Database, whose outcome is reported as
 * an AxTaskResult.
 */
using Torravio.Shared.WinERP;
using System.ServiceModel;
using Torravio.Shared.Datalayer;

namespace Torravio.Shared
{
    /// <summary>
    /// Ping definition.
    /// </summary>
    [ServiceContract]
    public interface IPing2DatabaseService
    {

        AxTaskResult Ping2Database();
    }

}
