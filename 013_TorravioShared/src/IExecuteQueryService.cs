using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared
{
    /// <summary>
    /// Describe service for direct query.
    /// </summary>
    [ServiceContract]
    public interface IExecuteQueryService
    {

        /// <summary>
        /// Runs a direct query synchronously and returns its result.
        /// </summary>
        AxSessionDirectQueryResult Do(AxSessionDirectQueryParameters request);
    }

}
