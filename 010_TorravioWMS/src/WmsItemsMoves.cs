using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    /// <summary>
    /// Plain value type; DateTime is nullable, and Priority is kept alongside it.
    /// </summary>
    public struct wmsDateTimeOfItemMove
    {
        public int Priority { get; set; }
        public DateTime? DateTime { get; set; }
    }
    [DataContract]
    public class WmsItemsList
    {
        /// <summary>
        /// Initializes a new instance of WmsItemsList and creates empty lists for Products, Parts, and Series.
        /// </summary>
        public WmsItemsList()
        {
            Products = new List<WmsProduct>();
            Parts = new List<WmsProductPart>();
            Series = new List<WmsSerie>();
        }

        /// <summary>
        /// Initializes a new instance of WmsItemsList by categorizing the supplied IwmsItem collection into typed Products, Parts, and Series lists.
        /// </summary>
        /// <param name="items">The collection of IwmsItem elements to categorize into Products, Parts, and Series.</param>
        public WmsItemsList(IEnumerable<IwmsItem> items)
        {
            // OfType is lazy: these properties re-filter the source on each enumeration, so later
            // changes to items show through and a one-shot source can be read only once.
            Products = items.OfType<WmsProduct>();
            Parts = items.OfType<WmsProductPart>();
            Series = items.OfType<WmsSerie>();
        }

        [DataMember(Order = 1)] public IEnumerable<WmsProduct> Products { get; set; }
        [DataMember(Order = 2)] public IEnumerable<WmsProductPart> Parts { get; set; }
        [DataMember(Order = 3)] public IEnumerable<WmsSerie> Series { get; set; }

        public IEnumerable<IwmsItem> Items => Products.OfType<IwmsItem>().Concat(Parts).Concat(Series);
        /// <summary>
        /// Lets an IwmsItem array be passed wherever a WmsItemsList is expected.
        /// </summary>
        public static implicit operator WmsItemsList(IwmsItem[] items) => new WmsItemsList(items);
    }
}
