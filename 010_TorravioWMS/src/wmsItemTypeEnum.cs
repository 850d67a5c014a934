/*
 * Item kinds, matching the product, product-part and serie item contracts.
 */
namespace Torravio.WMS
{
    public enum wmsItemTypeEnum
    {
        Product = 0,
        Part = 1,
        Serie = 2
    }
}
