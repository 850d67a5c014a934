/*
 * Asynchronous, cancellable form of the select-data contract: it takes a statement batch and
 * returns an AxSelectedDataResult.
 */
using System.Threading;
using System.Threading.Tasks;
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface ISelectDataServiceAsync
    {

        Task<AxSelectedDataResult> SelectDataAsync(AxStatementBatch request, CancellationToken cancellationToken);
    }

}
