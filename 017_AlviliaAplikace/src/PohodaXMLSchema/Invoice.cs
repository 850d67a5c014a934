/*
 * Object model for XmlSerializer that writes or reads a data pack of invoices. DataPack is the
 * root; it holds DataPackItem entries, each of which holds Invoice entries. Each Invoice has a
 * header, a detail with its lines, and a summary. Attributes fix every element name and namespace,
 * and container elements sit in the invoice namespace while the values inside them sit in the type
 * namespace. Nullable prices and flags have ShouldSerialize methods and are left out when null.
 * Non-nullable numbers are always written, so an unset one appears as 0.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Alvilia.Aplikace.PohodaXMLSchema
{
    /// <summary>
    /// Pohoda data pack (dat:dataPack): its items, each holding documents.
    /// </summary>
    [XmlRoot(ElementName = "dataPack", Namespace = "http://www.stormware.cz/schema/version_2/data.xsd")]
    public class DataPack
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("ico")]
        public string Ico { get; set; }

        [XmlAttribute("application")]
        public string Application { get; set; }

        /// <summary>
        /// New packs carry version "2.0" unless it is changed. XmlSerializer skips attributes whose
        /// string value is null, so an unset Id, Ico, Application or Note is simply absent from the
        /// root element.
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; } = "2.0";

        [XmlAttribute("note")]
        public string Note { get; set; }

        /// <summary>
        /// XmlElement on a list writes one dataPackItem per entry directly under the root, with no
        /// wrapper element. The list is created up front so items can be added without a null
        /// check, and an empty list writes nothing.
        /// </summary>
        [XmlElement(ElementName = "dataPackItem", Namespace = "http://www.stormware.cz/schema/version_2/data.xsd")]
        public List<DataPackItem> DataPackItem { get; set; } = new List<DataPackItem>();
    }

    /// <summary>
    /// One item of a data pack (dat:dataPackItem) with its invoices.
    /// </summary>
    public class DataPackItem
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Invoices are written in the invoice namespace even though their parent item is in the
        /// data namespace. The serializer therefore emits the matching prefixes or namespace
        /// declarations.
        /// </summary>
        [XmlElement(ElementName = "invoice", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public List<Invoice> Invoice { get; set; } = new List<Invoice>();
    }

    /// <summary>
    /// Invoice (inv:invoice): header, lines and summary.
    /// </summary>
    public class Invoice
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// A null header, detail or summary is omitted rather than written empty, because these
        /// reference-type elements are not marked nullable.
        /// </summary>
        [XmlElement(ElementName = "invoiceHeader", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public InvoiceHeader InvoiceHeader { get; set; }

        [XmlElement(ElementName = "invoiceDetail", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public InvoiceDetail InvoiceDetail { get; set; }

        [XmlElement(ElementName = "invoiceSummary", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public InvoiceSummary InvoiceSummary { get; set; }
    }

    /// <summary>
    /// Document number: the number asked for (typ:numberRequested).
    /// </summary>
    public class InvoiceNumber
    {
        [XmlElement(ElementName = "numberRequested", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string NumberRequested { get; set; }
    }

    /// <summary>
    /// Payment method: by its abbreviation (ids) or by the type value (paymentType).
    /// </summary>
    public class PaymentType
    {
        [XmlElement(ElementName = "ids", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }

        /// <summary>
        /// The property cannot be named PaymentType because C# forbids a member with the same name
        /// as its class. The element name keeps it as paymentType in the XML.
        /// </summary>
        [XmlElement(ElementName = "paymentType", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string PaymentTypeValue { get; set; }
    }

    /// <summary>
    /// The business partner of the document, by address.
    /// </summary>
    public class PartnerIdentity
    {
        /// <summary>
        /// The address element sits in the type namespace, as does the identical one in MyIdentity.
        /// Both classes share the same Address type.
        /// </summary>
        [XmlElement(ElementName = "address", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public Address Address { get; set; }
    }

    /// <summary>
    /// The issuing company, by address.
    /// </summary>
    public class MyIdentity
    {
        [XmlElement(ElementName = "address", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public Address Address { get; set; }
    }

    /// <summary>
    /// Postal address with the company's identification numbers.
    /// </summary>
    public class Address
    {
        [XmlElement(ElementName = "company", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Company { get; set; }

        [XmlElement(ElementName = "division", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Division { get; set; }

        [XmlElement(ElementName = "name", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Name { get; set; }

        [XmlElement(ElementName = "city", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string City { get; set; }

        [XmlElement(ElementName = "street", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Street { get; set; }

        [XmlElement(ElementName = "zip", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Zip { get; set; }

        [XmlElement(ElementName = "ico", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ico { get; set; }

        [XmlElement(ElementName = "dic", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Dic { get; set; }

        /// <summary>
        /// Country is a nested element carrying its code in ids; a null Country leaves the element
        /// out.
        /// </summary>
        [XmlElement(ElementName = "country", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public Country Country { get; set; }

        [XmlElement(ElementName = "mobilPhone", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string MobilePhone { get; set; }

        [XmlElement(ElementName = "email", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Email { get; set; }
    }

    /// <summary>
    /// Country by its code (ids).
    /// </summary>
    public class Country
    {
        [XmlElement(ElementName = "ids", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }
    }

    /// <summary>
    /// Currency by its code (ids).
    /// </summary>
    public class Currency
    {
        [XmlElement(ElementName = "ids", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }
    }

    /// <summary>
    /// Pre-set accounting entry by its abbreviation (ids).
    /// </summary>
    public class Accounting
    {
        [XmlElement(ElementName = "ids", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }
    }

    /// <summary>
    /// Cost centre by its abbreviation (ids).
    /// </summary>
    public class Centre
    {
        [XmlElement(ElementName = "ids", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }
    }

    /// <summary>
    /// Activity by its abbreviation (ids).
    /// </summary>
    public class Activity
    {
        [XmlElement(ElementName = "ids", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }
    }

    /// <summary>
    /// Store by its abbreviation (ids).
    /// </summary>
    public class Store
    {
        [XmlElement(ElementName = "ids", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }
    }

    /// <summary>
    /// Rounding of the document total.
    /// </summary>
    public class Round
    {
        /// <summary>
        /// A non-nullable decimal, so an unset rounding writes priceRound as 0 instead of omitting
        /// it.
        /// </summary>
        [XmlElement(ElementName = "priceRound", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceRound { get; set; }
    }

    /// <summary>
    /// The lines of the invoice.
    /// </summary>
    public class InvoiceDetail
    {
        /// <summary>
        /// Same list pattern as DataPackItem: one invoiceItem per line, no wrapper, and nothing
        /// written when empty.
        /// </summary>
        [XmlElement(ElementName = "invoiceItem", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public List<InvoiceItem> InvoiceItems { get; set; } = new List<InvoiceItem>();
    }

    /// <summary>
    /// One invoice line: text, quantity, VAT rate and prices in home or foreign currency.
    /// </summary>
    public class InvoiceItem
    {
        [XmlElement(ElementName = "text", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string Text { get; set; }

        /// <summary>
        /// Always written because it is not nullable. A line whose quantity was never set therefore
        /// goes out as 0, not as a missing element.
        /// </summary>
        [XmlElement(ElementName = "quantity", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public decimal Quantity { get; set; }

        [XmlElement(ElementName = "unit", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string Unit { get; set; }

        /// <summary>
        /// Nullable so that "not stated" differs from false. ShouldSerializePayVAT below decides
        /// whether the element appears at all.
        /// </summary>
        [XmlElement(ElementName = "payVAT", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public bool? PayVAT { get; set; }

        [XmlElement(ElementName = "rateVAT", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string RateVAT { get; set; }

        [XmlElement(ElementName = "homeCurrency", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public HomeCurrency HomeCurrency { get; set; }

        [XmlElement(ElementName = "foreignCurrency", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public ForeignCurrency ForeignCurrency { get; set; }

        [XmlElement(ElementName = "accounting", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public Accounting Accounting { get; set; }

        [XmlElement(ElementName = "classificationVAT", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public ClassificationVAT ClassificationVAT { get; set; }

        /// <summary>
        /// XmlSerializer finds ShouldSerializeX methods by name. Without this one, a null PayVAT
        /// would be written as an element marked xsi:nil instead of being left out.
        /// </summary>
        public bool ShouldSerializePayVAT() { return PayVAT.HasValue; }
    }

    /// <summary>
    /// Line prices in home currency.
    /// </summary>
    public class HomeCurrency
    {
        /// <summary>
        /// Each price is nullable so a line can carry only some of them. Example: UnitPrice 100
        /// with Price and PriceVAT null writes only unitPrice.
        /// </summary>
        [XmlElement(ElementName = "unitPrice", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal? UnitPrice { get; set; }

        [XmlElement(ElementName = "price", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal? Price { get; set; }

        [XmlElement(ElementName = "priceVAT", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal? PriceVAT { get; set; }

        /// <summary>
        /// The three ShouldSerialize methods pair by name with UnitPrice, Price and PriceVAT, and
        /// suppress the nil element for each null value.
        /// </summary>
        public bool ShouldSerializeUnitPrice() { return UnitPrice.HasValue; }
        public bool ShouldSerializePrice() { return Price.HasValue; }
        public bool ShouldSerializePriceVAT() { return PriceVAT.HasValue; }
    }

    /// <summary>
    /// Line prices in the document's foreign currency.
    /// </summary>
    public class ForeignCurrency
    {
        /// <summary>
        /// Same layout and namespace as HomeCurrency, so the serializer writes identical child
        /// elements under foreignCurrency.
        /// </summary>
        [XmlElement(ElementName = "unitPrice", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal? UnitPrice { get; set; }

        [XmlElement(ElementName = "price", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal? Price { get; set; }

        [XmlElement(ElementName = "priceVAT", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal? PriceVAT { get; set; }

        /// <summary>
        /// Same pairing as in HomeCurrency: a null foreign price is omitted, not written as nil.
        /// </summary>
        public bool ShouldSerializeUnitPrice() { return UnitPrice.HasValue; }
        public bool ShouldSerializePrice() { return Price.HasValue; }
        public bool ShouldSerializePriceVAT() { return PriceVAT.HasValue; }
    }

    /// <summary>
    /// Totals of the invoice: rounding and the sums in home or foreign currency.
    /// </summary>
    public class InvoiceSummary
    {
        [XmlElement(ElementName = "roundingDocument", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string RoundingDocument { get; set; }

        /// <summary>
        /// The summary uses its own HomeCurrencySummary and ForeignCurrencySummary types, not the
        /// line types, although the element names are the same as on an invoice line.
        /// </summary>
        [XmlElement(ElementName = "homeCurrency", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public HomeCurrencySummary HomeCurrency { get; set; }

        [XmlElement(ElementName = "foreignCurrency", Namespace = "http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public ForeignCurrencySummary ForeignCurrency { get; set; }
    }

    /// <summary>
    /// Totals in foreign currency with its rate against the home currency.
    /// </summary>
    public class ForeignCurrencySummary
    {
        [XmlElement(ElementName = "currency", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public Currency Currency { get; set; }

        /// <summary>
        /// Rate, Amount and PriceSum are not nullable, so they are always written. A summary with
        /// only Currency set still outputs rate 0, amount 0 and priceSum 0.
        /// </summary>
        [XmlElement(ElementName = "rate", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal Rate { get; set; }

        [XmlElement(ElementName = "amount", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public int Amount { get; set; }

        [XmlElement(ElementName = "priceSum", Namespace = "http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal PriceSum { get; set; }
    }
}
