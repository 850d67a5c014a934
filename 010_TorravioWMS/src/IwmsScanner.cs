/*
 * Resolves a scanned code to an item scan result asynchronously.
 */
using System.Threading.Tasks;

namespace Torravio.WMS
{
    public interface IwmsScanner
    {
        Task<WmsItemScanResult> ScanItemAsync(WmsScanCodeParameters parameters);
    }
}
