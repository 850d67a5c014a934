/*
 * What a WMS command serves: a document, order packing or internal picking.
 */
namespace Torravio.WMS;

public enum WmsCommandPurpose
{
    DOCUMENT = 0,
    ORDER_PACKING = 1,
    INTERNAL_PICKING = 2
}
