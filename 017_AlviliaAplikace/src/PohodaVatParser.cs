/*
 * Reads a VAT classification list in the Pohoda XML format from a file and turns each entry's
 * header into a flat item. Elements are addressed by the list, classification and type namespaces.
 * Absent elements become null, or 0 for the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// One VAT classification taken from a header element. Every string and the date may be null
    /// when the source element is missing.
    /// </summary>
    public class PohodaVatItem
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string VatTypeId { get; set; }
        public string VatTypeIds { get; set; }
        public DateTime? ValidFrom { get; set; }
        public string LineInVatReturn { get; set; }
        public string VatLedgerSection { get; set; }
        public string SupplyModeCode { get; set; }
    }

    public static class PohodaVatParser
    {
        public static List<PohodaVatItem> LoadFromXml(string xmlPath)
        {
            var doc = XDocument.Load(xmlPath);

            var nsResponse = (XNamespace)"http://www.stormware.cz/schema/version_2/response.xsd";
            var nsList = (XNamespace)"http://www.stormware.cz/schema/version_2/list.xsd";
            var nsVat = (XNamespace)"http://www.stormware.cz/schema/version_2/classificationVAT.xsd";
            var nsType = (XNamespace)"http://www.stormware.cz/schema/version_2/type.xsd";

            var items = new List<PohodaVatItem>();

            // Each classificationVAT element yields its header child or null. The null ones are
            // skipped below, so entries without a header produce no item.
            var vatElements = doc.Descendants(nsList + "classificationVAT")
                                 .Select(x => x.Element(nsVat + "classificationVATHeader")); // pohoda má header s námi potřebnými daty

            foreach (var ce in vatElements)
            {
                if (ce == null) continue;

                var vatType = ce.Element(nsVat + "VATType");

                // Explicit XElement conversions return null for a missing element. A present id or
                // validFrom whose text does not parse as an integer or an XML date throws
                // FormatException.
                items.Add(new PohodaVatItem
                {
                    Id = (int?)ce.Element(nsVat + "id") ?? 0,
                    Code = (string)ce.Element(nsVat + "code"),
                    Name = (string)ce.Element(nsVat + "name"),
                    VatTypeId = (string)vatType?.Element(nsType + "id"),
                    VatTypeIds = (string)vatType?.Element(nsType + "ids"),
                    ValidFrom = (DateTime?)ce.Element(nsVat + "validFrom"),
                    LineInVatReturn = (string)ce.Element(nsVat + "lineInVATReturn"),
                    VatLedgerSection = (string)ce.Element(nsVat + "sectionInVATLedgerStatement"),
                    SupplyModeCode = (string)ce.Element(nsVat + "codeOfSupplyMode")
                });
            }

            return items;
        }
    }
}
