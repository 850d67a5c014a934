/*
 * Warehouse document kinds 0 to 9, with WMS as the zero value; the numbers differ from
 * OfflineDocumentType.
 */
namespace Torravio.WMS
{
    public enum WmsDocumentTypeEnum
    {
        WMS = 0,
        RECEIVING = 1,
        SHIPPING = 2,
        TRANSFER = 3,
        INVENTORY = 4,
        ADJUSTMENT = 5,
        ORDER = 6,
        RETURN = 7,
        ISSUE = 8,
        PICKING = 9
    }
}
