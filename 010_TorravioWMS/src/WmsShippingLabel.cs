/*
 * Ties a shipping label, reached at LabelUrl, to a document by DocumentId; Id and ThisString are
 * serialized ahead of both.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsShippingLabel:WmsBaseClass, IwmsShippinLabel
    {
        [DataMember(Order = 3)]
        public int DocumentId { get; set; } 
        [DataMember(Order = 4)]
        public string LabelUrl { get; set; }

        [DataMember(Order = 1)]
        public int Id { get; set; }
        [DataMember(Order = 2)]
        public string ThisString { get; set; }

    }
}
