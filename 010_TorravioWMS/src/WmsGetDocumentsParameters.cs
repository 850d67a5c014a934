/*
 * Request contract for listing one warehouse's documents of a given type. Parameters has no
 * initializer and stays null unless set.
 */
using System.Runtime.Serialization;
using Torravio.Shared.Model;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsGetDocumentsParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)] public AxGetListParameters Parameters { get; set; }
        [DataMember(Order = 2)] public int WarehouseId { get; set; }
        [DataMember(Order = 3)] public WmsDocumentTypeEnum DocumentType { get; set; }
        [DataMember(Order = 4)] public bool HeadersOnly { get; set; }
    }
}
