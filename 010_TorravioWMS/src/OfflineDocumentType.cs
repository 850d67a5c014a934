/*
 * Offline document kinds. The numbers differ from WmsDocumentTypeEnum: RECEIVING is 0 here and 1
 * there.
 */
namespace Torravio.WMS
{
    public enum OfflineDocumentType
    {
        RECEIVING = 0,
        ORDER = 1,
        SHIPPING = 2,
        INVENTORY = 3,
        ISSUE = 4,
        TRANSFER = 5,
        PICKING = 6
    }
}
