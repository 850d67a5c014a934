/*
 * Asynchronous form of the direct-query contract: direct-query parameters go in and a direct-query
 * result comes back, and a cancellation token is passed with them.
 */
using System.Threading;
using System.Threading.Tasks;
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared
{
    /// <summary>
    /// Describe service for direct query.
    /// </summary>
    [ServiceContract]
    public interface IExecuteQueryServiceAsync
    {

        Task<AxSessionDirectQueryResult> DoAsync(AxSessionDirectQueryParameters request, CancellationToken cancellationToken);
    }

}
