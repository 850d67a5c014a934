/*
 * Contract for asynchronously starting a store, reporting a task result.
 */
using System.Threading.Tasks;
using Torravio.Shared;
using Torravio.Shared.Model;
namespace Torravio.WMS
{
    public interface IwmsStoreStartAsync
    {
        Task<AxTaskResult> StartAsync();
    }
}
