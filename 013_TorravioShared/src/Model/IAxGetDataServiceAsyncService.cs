/*
 * Generic service contract that asynchronously returns a list result of type T data objects for
 * the given list parameters.
 */
using System.Threading.Tasks;
using Torravio.Shared.WinERP;
using System.ServiceModel;

namespace Torravio.Shared.Model
{
    [ServiceContract]
    public interface IAxGetDataServiceAsyncService<T> where T : IAxDataObject
    {

        Task<AxGetListResult<T>> GetDataAsync(AxGetListParameters parameters);
    }

}
