/*
 * Location types as bit values. ALL is 7 (1|2|4), so it excludes TEMPORARY (8).
 */
namespace Torravio.WMS
{
    public enum WmsLocationTypeEnum
    {
        RECEIVING = 1,
        SHIPPING = 2,
        STORAGE = 4,
        ALL = 7,
        TEMPORARY = 8

    }
}
