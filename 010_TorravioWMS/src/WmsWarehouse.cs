/*
 * A warehouse record that carries only an Id and ThisString, serialized in that order.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public  class WmsWarehouse: WmsBaseClass
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public string ThisString { get; set; }
    }
}
