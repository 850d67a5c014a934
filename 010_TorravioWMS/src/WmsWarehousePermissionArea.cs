/*
 * Warehouse areas a permission can cover, as a data-contract enum numbered from 1, so the default
 * 0 names no area.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public enum WmsWarehousePermissionArea
    {
        [EnumMember] Receiving = 1,
        [EnumMember] Issue = 2,
        [EnumMember] Transfer = 3,
        [EnumMember] Shipping = 4,
        [EnumMember] Inventory = 5
    }
}
