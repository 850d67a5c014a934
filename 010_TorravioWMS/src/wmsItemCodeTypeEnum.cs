/*
 * Item code kinds. Code and SupplierCode share the value 3 and compare equal.
 */
namespace Torravio.WMS;

public enum wmsItemCodeTypeEnum
{
    InternalBarCode = 1,
    BarCode = 2,
    Code = 3,
    SupplierCode = 3
}
