/*
 * Contract for clearing a cache asynchronously, reporting through a batch result.
 */
using System.Threading.Tasks;

namespace Torravio.WMS
{
    public interface IwmsDropCacheAsync
    {
        Task<WmsGetBatchResult> DropCacheAsync(DropCacheParameters parameters);
    }
}
