/*
 * A single synchronous call returns a scanned barcode as a string.
 */
namespace Torravio.Mobile
{
    public interface IBarPelvoVo
    {
            string ScanBarcode();
    }
}
