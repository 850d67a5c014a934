/*
 * A product as sent through the data contract: identity, codes, physical measures, descriptive
 * texts, default location and unit, plus its parts and its supplier. Parts are serialized as
 * WmsItemPart links and are also exposed through IwmsItem as the interface type. The supplier is
 * not stored on the product; it is looked up from the object store by SupplierId.
 */
using Torravio.Shared;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;
using System.ComponentModel;


namespace Torravio.WMS
{
    [DataContract]
    public class WmsProduct : WmsBaseClass, IwmsProduct
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }
        
        [DataMember(Order = 2)]
        public string? ThisString { get; set; }

        [DataMember(Order = 3)]
        public string Code { get; set; }
        
        [DataMember(Order = 4)]
        public string? Name { get; set; }
        
        [DataMember(Order = 5)]
        public Guid Guid { get; set; }
        
        [DataMember(Order = 6)]
        public string? BarCode { get; set; }

        [DataMember(Order = 7)]
        public string? InternalBarCode { get; set; }

        [DataMember(Order = 8)]
        public double Weight { get; set; }

        [DataMember(Order = 9)]
        public double Volume { get; set; }

        [DataMember(Order = 10)]
        public string? ImageUrl { get; set; }

        [DataMember(Order = 11)]
        public string? Description { get; set; }

        /// <summary>
        /// Codes has no DataMember attribute and is not part of the serialized form.
        /// </summary>
        public IEnumerable<IwmsScanCode> Codes { get; set; }

        /// <summary>
        /// Starts as an empty list, so it is not null on a product created with new.
        /// </summary>
        [DataMember(Order = 15)]
        public IEnumerable<WmsItemPart> Parts { get; set; }=new List<WmsItemPart>();

        /// <summary>
        /// Explicit interface member that returns the same collection, typed as IwmsItemPart.
        /// </summary>
        IEnumerable<IwmsItemPart> IwmsItem.Parts => Parts;
        [DataMember(Order = 12)]
        public string? SupplierCode { get; set; }

        [DataMember(Order = 13)]
        public int? SupplierId { get; set; }

        /// <summary>
        /// PartsCount is serialized, but HasParts below is not, and neither is computed from the
        /// other.
        /// </summary>
        [DataMember(Order = 14)]
        public int PartsCount { get; set; }
        public bool HasParts { get; set; }

        /// <summary>
        /// Resolves SupplierId through the object store on every read and throws
        /// KeyNotFoundException when no store is attached.
        /// </summary>
        public IwmsSubjekt? Supplier { get => getvalue<WmsSubject>(SupplierId); }

        public wmsItemTypeEnum Type { get; }

        [DataMember(Order = 16)]
        public string? Name2 { get; set; }

        [DataMember(Order = 17)]
        public string? Text1 { get; set; }

        [DataMember(Order = 18)]
        public string? Text2 { get; set; }

        [DataMember(Order = 19)]
        public string? Text3 { get; set; }

        [DataMember(Order = 20)]
        public string? DefaultLocation { get; set; }

        [DataMember(Order = 21)]
        public string? Unit { get; set; }
    }
}
