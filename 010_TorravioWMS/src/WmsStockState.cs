/*
 * Quantity of one item, identified by ItemId and ItemType, at one location on a stock card; unlike
 * the other classes it has no base class and no object store.
 */
using System.Runtime.Serialization;


namespace Torravio.WMS
{
    [DataContract]
    public class WmsStockState
    {
        [DataMember(Order = 1)]
        public int StockCardId { get; set; }

        [DataMember(Order = 2)]
        public int ItemId { get; set; }

        [DataMember(Order = 3)]
        public wmsItemTypeEnum ItemType { get; set; }

        [DataMember(Order = 4)]
        public int LocationId { get; set; }

        [DataMember(Order = 5)]
        public double Quantity { get; set; }

        [DataMember(Order = 6)]
        public byte[]? RowVersion { get; set; }
    }
}
