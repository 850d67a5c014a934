/*
 * Links a product to one of its parts by ItemPartId, with the quantity of that part;
 * WmsProduct.Parts holds these.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsItemPart:  WmsBaseClass,IwmsItemPart

    {
        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public int ItemPartId { get; set; }

        [DataMember(Order = 3)]
        public double Quantity { get; set; }

    }
}
