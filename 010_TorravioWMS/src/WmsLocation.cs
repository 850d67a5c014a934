/*
 * One storage location with its warehouse, an optional document, a group code and a storage type;
 * WmsLocationGroup matches locations by Id or by StorageType.
 */
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsLocation : WmsBaseClass, IwmsLocation
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public string ThisString { get; set; }

        [DataMember(Order = 3)]
        public int? DocumentId { get; set; }

        [DataMember(Order = 4)]
        public int? WarehouseId { get; set; }

        [DataMember(Order = 5)]
        public string LocatinouGroupCode { get; set; }

        [DataMember(Order = 6)]
        public WmsLocationTypeEnum StorageType { get; set; }

        /// <summary>
        /// Code and Name have no DataMember attribute, so they are left out of the serialized form.
        /// </summary>
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
