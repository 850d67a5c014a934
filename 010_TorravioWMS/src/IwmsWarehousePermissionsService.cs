/*
 * Fetches warehouse permissions asynchronously for the given parameters object.
 */
using System.Threading.Tasks;

namespace Torravio.WMS
{
    public interface IwmsWarehousePermissionsService
    {
        Task<WmsWarehousePermissionsResult> GetWarehousePermissionsAsync(WmsWarehousePermissionsParameters parameters);
    }
}
