/*
 * Asynchronous, cancellable form of the modify-data contract: a statement batch goes in and an
 * AxBytesSerialization comes back.
 */
using System.Threading;
using System.Threading.Tasks;
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared
{
    [ServiceContract]
    public interface IModifyDataServiceAsync
    {

        Task<AxBytesSerialization> ModifyDataAsync(AxStatementBatch request, CancellationToken cancellationToken);
    }

}
