/*
 * Records one quantity movement of an item between locations, together with the user, document and
 * request it belongs to and the device and operation that produced it. ItemType and ItemId
 * together identify the item, and the Item property resolves them to an object through the base
 * class's object store.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsItemMove : WmsBaseClass, IwmsItemMove
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public string? BarCode { get; set; }

        [DataMember(Order = 3)]
        public wmsItemTypeEnum ItemType { get; set; }

        /// <summary>
        /// Sets both halves of the item reference in one call and returns this same instance, so
        /// calls can be chained.
        /// </summary>
        public WmsItemMove SetItem(int id, wmsItemTypeEnum type)
        {
            ItemId = id;
            ItemType = type;
            return this;
        }

        [DataMember(Order = 4)]
        public int ItemId { get; set; }

        /// <summary>
        /// Picks the object type from ItemType and fetches ItemId from the store. For example, Part
        /// with ItemId 5 returns the WmsProductPart with key 5. Any other ItemType yields null, and
        /// reading this with no store attached throws.
        /// </summary>
        public IwmsItem Item => ItemType switch
        {
            wmsItemTypeEnum.Product => getvalue<WmsProduct>(ItemId),
            wmsItemTypeEnum.Part => getvalue<WmsProductPart>(ItemId),
            wmsItemTypeEnum.Serie => getvalue<WmsSerie>(ItemId),
            
            _ => null
        };

        [DataMember(Order = 5)]
        public int? LocationFromId { get; set; }

        [DataMember(Order = 6)]
        public int? LocationToId { get; set; }

        [DataMember(Order = 7)]
        public double Quantity { get; set; }

        [DataMember(Order = 8)]
        public DateTime Date { get; set; }

        [DataMember(Order = 9)]
        public int? UserId { get; set; }
        
        [DataMember(Order = 10)]
        public int? DocumentId { get; set; }
        
        [DataMember(Order = 11)]
        public int? RequestId { get; set; }

        [DataMember(Order = 17)] 
        public string? ThisString { get; set; }

        [DataMember(Order = 18)]
        public int? CompletedById { get; set; }

        [DataMember(Order = 12)]
        public bool UsedScanner { get; set; }

        [DataMember(Order = 13)]
        public Guid OperationId { get; set; }

        [DataMember(Order = 14)]
        public Guid DeviceId { get; set; }

        [DataMember(Order = 15)]
        public DateTime ClientCreatedAt { get; set; }

        [DataMember(Order = 16)]
        public long BaseEntityVersion { get; set; }

        [DataMember(Order = 20)]
        public long DeviceGeneration { get; set; }

        /// <summary>
        /// The inherited LastUpdated has no DataMember attribute; redeclaring it here puts it into
        /// this contract at Order 19 while it still reads and writes the base value.
        /// </summary>
        [DataMember(Order = 19)]
        public new DateTime LastUpdated { get => base.LastUpdated; set => base.LastUpdated = value; }
    }
}
