/*
 * Generic, cancellable service contract: list parameters go in and an AxGetListResult of T comes
 * back, with T limited to IAxDataObject types.
 */
using System.Threading;
using System.Threading.Tasks;
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared.Model
{
    [ServiceContract]
    public interface IGetDataServiceAsync<T> where T : IAxDataObject
    {

        Task<AxGetListResult<T>> GetDataAsync(AxGetListParameters request, CancellationToken cancellationToken);
    }

}
