/*
 * Barcode kinds EAN and QR, with Unknown set apart at 999.
 */
namespace Torravio.WMS
{
    public enum wmsItemBarCodeTypeEnum
    {
        EAN = 0,
        QR = 1,
        Unknown = 999
    }
}
