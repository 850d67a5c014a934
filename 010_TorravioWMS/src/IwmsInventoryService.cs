/*
 * Inventory counting workflow: list active inventories, load one, resolve a scanned code, save a
 * count and report a product problem. The problem report returns only a generic task result.
 */
using System.Threading.Tasks;
using Torravio.Shared;

namespace Torravio.WMS
{
    public interface IwmsInventoryService
    {
        Task<WmsInventoryHeadersResult> GetActiveInventoriesAsync(WmsInventoryEmptyParameters parameters);

        Task<WmsInventoryDataResult> GetInventoryAsync(WmsInventoryParameters parameters);

        Task<WmsInventoryScanResult> ScanInventoryCodeAsync(WmsInventoryScanParameters parameters);

        Task<WmsInventorySaveResult> SaveInventoryCountAsync(WmsInventorySaveParameters parameters);

        Task<AxTaskResult> ReportInventoryProductIssueAsync(WmsInventoryProductIssueParameters parameters);
    }
}
