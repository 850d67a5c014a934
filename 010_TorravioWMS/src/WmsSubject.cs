/*
 * A subject with a name and address; WmsProduct.Supplier resolves its SupplierId to one of these
 * through the object store.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsSubject: WmsBaseClass, IwmsSubjekt
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }
        
        [DataMember(Order = 2)]
        public string? ThisString { get; set; }
        
        [DataMember(Order = 3)]
        public string? Name { get; set; }

        [DataMember(Order = 4)]
        public string? Address { get; set; }

    }
}
