using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik Commodity as the API sends and takes it.
    /// </summary>
    public class Commodity
    {
        public string Code { get; set; }
        public string EAN { get; set; }
        public double? ShippingWeight { get; set; }
        public bool IsDisabled { get; set; }
        public List<CommodityLang> Descriptions { get; set; }
        public List<CommodityCategory> Categories { get; set; }
        public List<CommodityPerson> Persons { get; set; }
    }
}
