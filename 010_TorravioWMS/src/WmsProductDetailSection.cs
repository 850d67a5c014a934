/*
 * Data-contract enum choosing a product-detail section: all, series or movements.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public enum WmsProductDetailSection
    {
        [EnumMember]
        All = 0,

        [EnumMember]
        Series = 1,

        [EnumMember]
        Movements = 2
    }
}
