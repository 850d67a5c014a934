/*
 * Object kinds named by a scan code's ItemType. The numbering differs from wmsItemTypeEnum: Serie
 * is 1 here and 2 there.
 */
namespace Torravio.WMS
{
    public enum wmsObjectTypeEnum
    {
        Item = 0,
        Serie = 1,
        ItemPart = 2,
        Location = 3,
        User = 4
    }
}
