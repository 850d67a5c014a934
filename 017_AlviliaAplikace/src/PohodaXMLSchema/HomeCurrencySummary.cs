/*
 * Holds the national-currency totals of an invoice summary, serialized as XML elements in the
 * Pohoda type namespace. It has a base for the zero band, base, VAT and sum for the low and high
 * bands, and rounding.
 */
using System.Xml.Serialization;

namespace Alvilia.Aplikace.PohodaXMLSchema
{
    public class HomeCurrencySummary
    {
        /// <summary>
        /// Pohoda.Create adds to this the bases of VAT rows that fall in the none band.
        /// </summary>
        [XmlElement(ElementName = "priceNone", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceNone { get; set; }

        [XmlElement(ElementName = "priceLow", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceLow { get; set; }

        [XmlElement(ElementName = "priceLowVAT", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceLowVAT { get; set; }

        /// <summary>
        /// Pohoda.Create sets this to PriceLow plus PriceLowVAT, e.g. 1000 + 120 = 1120.
        /// </summary>
        [XmlElement(ElementName = "priceLowSum", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceLowSum { get; set; }

        [XmlElement(ElementName = "priceHigh", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceHigh { get; set; }

        [XmlElement(ElementName = "priceHighVAT", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceHighVAT { get; set; }

        /// <summary>
        /// Filled the same way, from PriceHigh plus PriceHighVAT.
        /// </summary>
        [XmlElement(ElementName = "priceHighSum", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceHighSum { get; set; }

        [XmlElement(ElementName = "round", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public Round Round { get; set; }
    }
}
