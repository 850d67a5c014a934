/*
 * An item of type Serie that may belong to a parent product. It has its own codes and measures and
 * a stock figure: an InStock quantity plus Warehouse and Location as text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsSerie:WmsBaseClass, IwmsSerie
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public string ThisString { get; set; }

        [DataMember(Order = 3)]
        public string Code { get; set; }

        [DataMember(Order = 4)]
        public string? Name { get; set; }
        
        /// <summary>
        /// Nullable here, unlike WmsProductPart.ParentId, so a Serie may have no parent.
        /// </summary>
        [DataMember(Order = 5)]
        public int? ParentId { get; set; }

        /// <summary>
        /// Fetches the parent WmsProduct from the object store by ParentId. A null ParentId is
        /// passed to the store as is, and with no store set this throws KeyNotFoundException.
        /// </summary>
        public IwmsProduct Parent { get => getvalue<WmsProduct>(ParentId); }
        [DataMember(Order = 6)]
        public string? Number { get; set; }
       
        [DataMember(Order = 7)]
        public string? Unit { get; set; }
        [DataMember(Order = 8)]
        public Guid Guid { get; set; }
        [DataMember(Order = 9)]
        public string? BarCode { get; set; }
        [DataMember(Order = 10)]
        public string? InternalBarCode { get; set; }
        [DataMember(Order = 11)]
        public double Weight { get; set; }
        [DataMember(Order = 12)]
        public double Volume { get; set; }
        [DataMember(Order = 13)]
        public string? ImageUrl { get; set; }
        [DataMember(Order = 14)]
        public string? Description { get; set; }

        [DataMember(Order = 15)]
        public double InStock { get; set; }

        [DataMember(Order = 16)]
        public string? Warehouse { get; set; }

        [DataMember(Order = 17)]
        public string? Location { get; set; }

        /// <summary>
        /// Codes and Parts are not serialized. Type is fixed at Serie, the case that
        /// WmsItemMove.Item maps to WmsSerie.
        /// </summary>
        public IEnumerable<IwmsScanCode>? Codes { get; set; }

        public IEnumerable<IwmsItemPart>? Parts { get; set; }

        public wmsItemTypeEnum Type =>    wmsItemTypeEnum.Serie; 

    }
}
