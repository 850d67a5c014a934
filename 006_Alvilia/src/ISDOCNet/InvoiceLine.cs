/*
 * Describes one invoice line of an ISDOC document as plain classes that XmlSerializer maps to
 * elements. A line points to an order line and carries a quantity with its unit, several amounts
 * and unit prices, a tax category, a note and the item with its identifications and store batches.
 * Optional numbers are nullable, and each has a read-only XxxSpecified flag that XmlSerializer
 * checks, so a null amount is left out of the XML instead of being written as nil. Unless an
 * attribute says otherwise, property names serve as element names.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these accessors instead of into them.
    /// </summary>
    [DebuggerStepThrough()]
    public class InvoiceLine {

        public string ID { get; set; }

        public OrderLineReference OrderReference { get; set; }

        public Quantity InvoicedQuantity { get; set; }

        public decimal? LineExtensionAmount { get; set; }

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML. XmlSerializer reads it only to decide
        /// whether to write LineExtensionAmount, so 0 is written but null is omitted. The same
        /// pairing repeats for each nullable member below.
        /// </summary>
        [XmlIgnore]
        public bool LineExtensionAmountSpecified => LineExtensionAmount.HasValue;

        public decimal? LineExtensionAmountCurr { get; set; }

        [XmlIgnore]
        public bool LineExtensionAmountCurrSpecified => LineExtensionAmountCurr.HasValue;

        public decimal? LineExtensionAmountTaxInclusive { get; set; }

        [XmlIgnore]
        public bool LineExtensionAmountTaxInclusiveSpecified => LineExtensionAmountTaxInclusive.HasValue;

        public decimal? LineExtensionAmountTaxInclusiveCurr { get; set; }

        [XmlIgnore]
        public bool LineExtensionAmountTaxInclusiveCurrSpecified => LineExtensionAmountTaxInclusiveCurr.HasValue;

        public decimal? LineExtensionTaxAmount { get; set; }

        [XmlIgnore]
        public bool LineExtensionTaxAmountSpecified => LineExtensionTaxAmount.HasValue;

        public decimal? UnitPrice { get; set; }

        [XmlIgnore]
        public bool UnitPriceSpecified => UnitPrice.HasValue;

        public decimal? UnitPriceTaxInclusive { get; set; }

        [XmlIgnore]
        public bool UnitPriceTaxInclusiveSpecified => UnitPriceTaxInclusive.HasValue;

        public ClassifiedTaxCategory ClassifiedTaxCategory { get; set; }

        public Note Note { get; set; }

        /// <summary>
        /// Klasifikace řádku (kód účtu příjemce).
        /// </summary>
        public string EgovClassifier { get; set; }

        public Item Item { get; set; }
    }

    /// <summary>
    /// Odkaz řádku na řádek objednávky; ref je id objednávky v OrderReferences.
    /// </summary>
    [DebuggerStepThrough()]
    public class OrderLineReference {

        /// <summary>
        /// Written as the ref attribute of OrderReference, as in &lt;OrderReference ref="X"&gt;.
        /// The @ lets the C# keyword serve as a property name.
        /// </summary>
        [XmlAttribute("ref")]
        public string @ref { get; set; }

        public string LineID { get; set; }
    }

    /// <summary>
    /// Množství s kódem jednotky v atributu unitCode.
    /// </summary>
    [DebuggerStepThrough()]
    public class Quantity {

        /// <summary>
        /// The parameterless constructor lets XmlSerializer create the object before filling in its
        /// properties.
        /// </summary>
        public Quantity() { }

        public Quantity(string unitCode, decimal value) {
            this.unitCode = unitCode;
            this.Value = value;
        }

        [XmlAttribute]
        public string unitCode { get; set; }

        /// <summary>
        /// XmlText makes Value the element's content, so new Quantity(u, 5m) becomes an element
        /// with a unitCode attribute of u and the text 5.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [DebuggerStepThrough()]
    public class ClassifiedTaxCategory {

        public decimal? Percent { get; set; }

        [XmlIgnore]
        public bool PercentSpecified => Percent.HasValue;

        public VATCalculationMethod VATCalculationMethod { get; set; }

        public bool? VATApplicable { get; set; }

        [XmlIgnore]
        public bool VATApplicableSpecified => VATApplicable.HasValue;
    }

    [DebuggerStepThrough()]
    public class Item {

        public string Description { get; set; }

        public CatalogueItemIdentification CatalogueItemIdentification { get; set; }

        public SellersItemIdentification SellersItemIdentification { get; set; }

        public SecondarySellersItemIdentification SecondarySellersItemIdentification { get; set; }

        public TertiarySellersItemIdentification TertiarySellersItemIdentification { get; set; }

        public BuyersItemIdentification BuyersItemIdentification { get; set; }

        /// <summary>
        /// The batches are wrapped in one StoreBatches element, with a StoreBatch element for each
        /// list entry. A null list writes no wrapper at all.
        /// </summary>
        [XmlArray("StoreBatches")]
        [XmlArrayItem("StoreBatch")]
        public List<StoreBatch> StoreBatches { get; set; }
    }

    [DebuggerStepThrough()]
    public class SellersItemIdentification {

        public string ID { get; set; }
    }

    [DebuggerStepThrough()]
    public class SecondarySellersItemIdentification {

        public string ID { get; set; }
    }

    /// <summary>
    /// Šarže nebo sériové číslo zboží na řádku.
    /// </summary>
    [DebuggerStepThrough()]
    public class StoreBatch {

        public string Name { get; set; }

        public Quantity Quantity { get; set; }

        public BatchOrSerialNumberType BatchOrSerialNumber { get; set; }
    }
}
