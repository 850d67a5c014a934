/*
 * Maps a Pohoda stock reference to XML in the type namespace: a store, plus the stock item
 * identified by a numeric id, text ids and a PLU code.
 */
using System.Xml.Serialization;

namespace Alvilia.Aplikace.PohodaXMLSchema
{
    public class StockItem
    {
        [XmlElement(ElementName = "store", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public Store Store { get; set; }

        [XmlElement(ElementName = "stockItem", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public StockItemDetails StockItemDetails { get; set; }
    }

    /// <summary>
    /// Id and PLU are non-nullable ints, so they serialize as 0 when unset.
    /// </summary>
    public class StockItemDetails
    {
        [XmlElement(ElementName = "id", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public int Id { get; set; }

        [XmlElement(ElementName = "ids", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }

        [XmlElement(ElementName = "PLU", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public int PLU { get; set; }
    }
}
