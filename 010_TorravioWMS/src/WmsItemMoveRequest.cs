/*
 * A move request whose serialized members are mostly ids, with related objects resolved on each
 * read. Document and Item look up by id through getvalue, and SubRequests queries ObjectStore.
 * LocationFrom and LocationTo build a one-location group from an id or fall back to the store's
 * group for the location type. Done raises a change notification only when its value actually
 * differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsItemMoveRequest : WmsBaseClass, IwmsItemMoveRequest
    {
        /// <summary>
        /// Serialized order follows the Order values, not the position of members in the source, so
        /// members declared out of sequence still serialize in numeric order.
        /// </summary>
        [DataMember(Order = 6)] public int? DocumentId { get; set; }
        [DataMember(Order = 23)] public int? RelatedRequestId { get; set; }
        [DataMember(Order = 24)] public string LocationFromCode { get; set; }
        [DataMember(Order = 7)] public WmsLocationTypeEnum LocationFromType { get; set; } = WmsLocationTypeEnum.ALL;
        [DataMember(Order = 8)] public WmsLocationTypeEnum LocationToType { get; set; } = WmsLocationTypeEnum.ALL;
        [DataMember(Order = 10)] public IEnumerable<int> SubRequestOids { get; set; } = new List<int>();
        [DataMember(Order = 15)] public string LocationToCode { get; set; }
        [DataMember(Order = 16)] public long? TargetDocumentNumber { get; set; }
        [DataMember(Order = 17)] public int? SourceMovementId { get; set; }
        [DataMember(Order = 18)] public int? RelatedMovementId { get; set; }
        [DataMember(Order = 19)] public int? SeriesId { get; set; }
        [DataMember(Order = 20)] public string SeriesNumber { get; set; }
        [DataMember(Order = 21)] public DateTime? ExpirationDate { get; set; }
        [DataMember(Order = 22)] public string Unit { get; set; }
        /// <summary>
        /// Not a DataMember, so the document is never serialized with the request. It is resolved
        /// again through getvalue on every read, passing DocumentId even when that is null.
        /// </summary>
        public IwmsDocument Document => getvalue<WmsDocument>(DocumentId);
        /// <summary>
        /// A public field without DataMember, so the cached group is not part of the contract and
        /// is lost on a serialization round trip.
        /// </summary>
        public IwmsLocationGroup locationFrom;
        [DataMember(Order = 11)] public int? LocationFromId { get; set; }

        /// <summary>
        /// When no group is cached and LocationFromId has a value, a new group holding only that id
        /// is built and cached. For example, LocationFromId = 7 yields a group whose LocationIds
        /// contains just 7. Because the group is cached, a later change to LocationFromId has no
        /// effect until the setter assigns null. The store fallback is never cached, and it returns
        /// null when ObjectStore is null.
        /// </summary>
        public IwmsLocationGroup LocationFrom
        {
            get
            {
                if (locationFrom == null)
                {
                    if (LocationFromId != null)
                    {
                        WmsLocationGroup L = new WmsLocationGroup();
                        L.LocationIds.Add((int)LocationFromId);
                        locationFrom = L;
                    }
                }
                return locationFrom ?? ObjectStore?.GetLocationGroup(LocationFromType);
            }
            set
            {
                locationFrom = value;
            }
        }

        public IwmsLocationGroup locationTo;
        [DataMember(Order = 12)] public int? LocationToId { get; set; }

        /// <summary>
        /// Works the same way as LocationFrom, using LocationToId, the locationTo cache and
        /// LocationToType.
        /// </summary>
        public IwmsLocationGroup LocationTo
        {
            get
            {
                if (locationTo == null)
                {
                    if (LocationToId != null)
                    {
                        WmsLocationGroup L = new WmsLocationGroup();
                        L.LocationIds.Add((int)LocationToId);
                        locationTo = L;
                    }
                }
                return locationTo ?? ObjectStore?.GetLocationGroup(LocationToType);
            }
            set
            {
                locationTo = value;
            }
        }
        [DataMember(Order = 5)] public wmsItemTypeEnum ItemType { get; set; }

        /// <summary>
        /// Sets id and type together so that Item resolves against the matching lookup type, and
        /// returns this to allow call chaining.
        /// </summary>
        public WmsItemMoveRequest SetItem(int id, wmsItemTypeEnum type)
        {
            ItemId = id;
            ItemType = type;
            return this;
        }
        [DataMember(Order = 3)] public int ItemId { get; set; }
        /// <summary>
        /// ItemType selects which typed lookup receives ItemId. Any value other than the three
        /// listed returns null without using ItemId.
        /// </summary>
        public IwmsItem Item
        {
            get
            {
                switch (ItemType)
                {
                    case wmsItemTypeEnum.Product: { return getvalue<WmsProduct>(ItemId); }
                    case wmsItemTypeEnum.Part: { return getvalue<WmsProductPart>(ItemId); }
                    case wmsItemTypeEnum.Serie: { return getvalue<WmsSerie>(ItemId); }
                    default: { return null; }
                }
            }
        }

        [DataMember(Order = 4)] public double Quantity { get; set; }
        [DataMember(Order = 1)] public int Id { get; set; }
        [DataMember(Order = 2)] public string ThisString { get; set; }
        double done;
        /// <summary>
        /// The setter compares values before assigning, so setting 2.0 over 2.0 raises no
        /// OnPropertyChanged. Any differing value raises exactly one notification.
        /// </summary>
        [DataMember(Order = 9)]
        public double Done
        {
            get { return done; }
            set { if (done != value) { done = value; OnPropertyChanged("Done"); } }
        }

        /// <summary>
        /// Returns an empty sequence when ObjectStore is null or SubRequestOids is null or empty.
        /// The ?.Any() == true test covers the null case. Nothing is cached, so every read issues a
        /// fresh store lookup on a copied id array.
        /// </summary>
        public IEnumerable<WmsItemMoveRequest> SubRequests
        {
            get
            {
                if (ObjectStore != null && SubRequestOids?.Any() == true)
                {
                    return ObjectStore.GetObjectsByKey<WmsItemMoveRequest>(SubRequestOids.ToArray());
                }
                return Enumerable.Empty<WmsItemMoveRequest>();
            }
        }

        [DataMember(Order = 13)] public int? ParentId { get; set; }
        [DataMember(Order = 14)] public double InStock { get; set; }
    }
}
