/*
 * One part of a product, identified by its Code and its Number within the parent product given by
 * ParentId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Torravio.WMS
{
    [DataContract]
    public class WmsProductPart: WmsBaseClass, IwmsProductPart
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public string ThisString { get; set; }

        [DataMember(Order = 3)]
        public string Code { get; set; }

        [DataMember(Order = 4)]
        public string? Name { get; set; }

        [DataMember(Order = 5)]
        public int ParentId { get; set; }

        /// <summary>
        /// Looks the parent product up in the object store by ParentId each time it is read, and
        /// throws if no store is set.
        /// </summary>
        public IwmsProduct? Parent { get => getvalue<WmsProduct>(ParentId); }

        [DataMember(Order = 6)]
        public int Number { get; set; }

        /// <summary>
        /// Guid and every member after Unit lack a DataMember attribute, so only Id through Unit
        /// appear in the serialized form.
        /// </summary>
        public Guid Guid { get; set; }

        [DataMember(Order = 7)]
        public string? BarCode { get; set; }

        [DataMember(Order = 8)]
        public string? Unit { get; set; }
        public double Weight { get; set; }

        public double Volume { get; set; }

        public string? ImageUrl { get; set; }

        public string? Description { get; set; }    

        public IEnumerable<IwmsScanCode>? Codes { get; set; }

        public IEnumerable<IwmsItemPart>? Parts { get; set; }

        /// <summary>
        /// Fixed at Part, the case that WmsItemMove.Item uses to fetch a WmsProductPart.
        /// </summary>
        public wmsItemTypeEnum Type => wmsItemTypeEnum.Part;

        public string InternalBarCode { get; set; }
    }
}
