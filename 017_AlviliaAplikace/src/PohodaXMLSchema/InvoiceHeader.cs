/*
 * Classes that XmlSerializer maps to an invoice header and three nested types: VAT classification,
 * cash liquidation and bank account. The header's own elements use the invoice schema namespace,
 * while the nested types' child elements use the type schema namespace, so each element's
 * namespace comes from its own attribute. Id properties marked XmlIgnore exist only for the
 * application and never appear in the XML. The nullable dates are written only when they have a
 * value, through ShouldSerialize methods. The non-nullable dates are always written, and
 * properties of reference type that are left null are normally omitted by XmlSerializer.
 */
using System;
using System.Xml.Serialization;

namespace Alvilia.Aplikace.PohodaXMLSchema
{
    /// <summary>
    /// Reprezentuje záhlaví faktury ve formátu Pohoda XML
    /// </summary>
    public class InvoiceHeader
    {
        /// <summary>
        /// XmlIgnore keeps this identifier out of both serialization and deserialization, so it is
        /// never read from or written to the XML.
        /// </summary>
        [XmlIgnore]
        public int Id { get; set; }
        
        /// <summary>
        /// Typ faktury (issuedInvoice, receivedInvoice, ...)
        /// </summary>
        [XmlElement(ElementName="invoiceType", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string InvoiceType { get; set; }
        
        /// <summary>
        /// Číslo faktury - obsahuje číslo a číselnou řadu
        /// </summary>
        [XmlElement(ElementName="number", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public InvoiceNumber Number { get; set; }
        
        /// <summary>
        /// Variabilní symbol faktury
        /// </summary>
        [XmlElement(ElementName="symVar", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string SymVar { get; set; }
        
        /// <summary>
        /// Datum vystavení faktury
        /// </summary>
        [XmlElement(ElementName="date", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd", DataType="date")]
        public DateTime Date { get; set; }
        
        /// <summary>
        /// Datum DUZP
        /// </summary>
        [XmlElement(ElementName="dateTax", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd", DataType="date")]
        public DateTime DateTax { get; set; }
        
        /// <summary>
        /// Datum účetního případu
        /// </summary>
        [XmlElement(ElementName="dateAccounting", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd", DataType="date")]
        public DateTime? DateAccounting { get; set; }
        /// <summary>
        /// XmlSerializer finds a public ShouldSerialize{Property} method by naming convention and
        /// calls it before writing. Returning false when DateAccounting is null drops the
        /// dateAccounting element. When the value is set, DataType "date" writes only the date
        /// part, without the time.
        /// </summary>
        public bool ShouldSerializeDateAccounting() { return DateAccounting.HasValue; }
        
        /// <summary>
        /// Datum splatnosti
        /// </summary>
        [XmlElement(ElementName="dateDue", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd", DataType="date")]
        public DateTime DateDue { get; set; }
        
        /// <summary>
        /// Účet účtování
        /// </summary>
        [XmlElement(ElementName="accounting", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public Accounting Accounting { get; set; }
        
        /// <summary>
        /// Klasifikace DPH
        /// </summary>
        [XmlElement(ElementName="classificationVAT", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public ClassificationVAT ClassificationVAT { get; set; }
        
        /// <summary>
        /// Text faktury
        /// </summary>
        [XmlElement(ElementName="text", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string Text { get; set; }
        
        /// <summary>
        /// Identifikace partnera (odběratel)
        /// </summary>
        [XmlElement(ElementName="partnerIdentity", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public PartnerIdentity PartnerIdentity { get; set; }
        
        /// <summary>
        /// Identifikace mé firmy (dodavatel)
        /// </summary>
        [XmlElement(ElementName="myIdentity", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public MyIdentity MyIdentity { get; set; }
        
        /// <summary>
        /// Datum objednávky
        /// </summary>
        [XmlElement(ElementName="dateOrder", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd", DataType="date")]
        public DateTime? DateOrder { get; set; }
        /// <summary>
        /// The same convention applies to DateOrder: no value means no dateOrder element, and a set
        /// value is written as a date only.
        /// </summary>
        public bool ShouldSerializeDateOrder() { return DateOrder.HasValue; }
        
        /// <summary>
        /// Forma úhrady
        /// </summary>
        [XmlElement(ElementName="paymentType", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public PaymentType PaymentType { get; set; }
        
        /// <summary>
        /// Zadaný účet
        /// </summary>
        [XmlElement(ElementName="account", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public Account Account { get; set; }
        
        /// <summary>
        /// Konstantní symbol
        /// </summary>
        [XmlElement(ElementName="symConst", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string SymConst { get; set; }
        
        /// <summary>
        /// Středisko
        /// </summary>
        [XmlElement(ElementName="centre", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public Centre Centre { get; set; }
        
        /// <summary>
        /// Činnost
        /// </summary>
        [XmlElement(ElementName="activity", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public Activity Activity { get; set; }
        
        /// <summary>
        /// Likvidace pokladnou
        /// </summary>
        [XmlElement(ElementName="liquidation", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public Liquidation Liquidation { get; set; }
        
        /// <summary>
        /// Poznámka
        /// </summary>
        [XmlElement(ElementName="note", Namespace="http://www.stormware.cz/schema/version_2/invoice.xsd")]
        public string Note { get; set; }
    }
    
    /// <summary>
    /// VAT classification nested in the header. Both values are strings, so either one is left out
    /// of the XML when it is null.
    /// </summary>
    public class ClassificationVAT
    {
        /// <summary>
        /// Kept out of the XML by XmlIgnore, like the header's Id.
        /// </summary>
        [XmlIgnore]
        public int Id { get; set; }
        
        /// <summary>
        /// The element name is placed in the type schema namespace even though the parent element
        /// belongs to the invoice namespace.
        /// </summary>
        [XmlElement(ElementName="ids", Namespace="http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }
        
        /// <summary>
        /// A free string with no validation here, so whatever value is set is written as it is.
        /// </summary>
        [XmlElement(ElementName="classificationVATType", Namespace="http://www.stormware.cz/schema/version_2/type.xsd")]
        public string ClassificationVATType { get; set; }
    }
    
    /// <summary>
    /// Both properties are value types, so whenever a Liquidation object is attached, date and
    /// amountHome are both written. To leave liquidation out, the header's Liquidation must stay
    /// null.
    /// </summary>
    public class Liquidation
    {
        /// <summary>
        /// DataType "date" keeps the time of day out of the element.
        /// </summary>
        [XmlElement(ElementName="date", Namespace="http://www.stormware.cz/schema/version_2/type.xsd", DataType="date")]
        public DateTime Date { get; set; }
        
        /// <summary>
        /// XmlSerializer formats decimals in an invariant way, with a dot as the separator; for
        /// example, 1234.5m is written as 1234.5.
        /// </summary>
        [XmlElement(ElementName="amountHome", Namespace="http://www.stormware.cz/schema/version_2/type.xsd")]
        public decimal AmountHome { get; set; }
    }
    
    /// <summary>
    /// Bank account for the invoice, given either by Ids or by account number plus bank code; each
    /// string is omitted when it is null.
    /// </summary>
    public class Account
    {
        /// <summary>
        /// Excluded from the XML by XmlIgnore.
        /// </summary>
        [XmlIgnore]
        public int Id { get; set; }
        
        /// <summary>
        /// A string, so it is written exactly as set, with no lookup or check.
        /// </summary>
        [XmlElement(ElementName="ids", Namespace="http://www.stormware.cz/schema/version_2/type.xsd")]
        public string Ids { get; set; }
        
        /// <summary>
        /// Kept as a string so any leading zeros and separators pass through unchanged.
        /// </summary>
        [XmlElement(ElementName="accountNo", Namespace="http://www.stormware.cz/schema/version_2/type.xsd")]
        public string AccountNo { get; set; }
        
        /// <summary>
        /// A string rather than a number, so a code such as "0100" keeps its leading zero in the
        /// XML.
        /// </summary>
        [XmlElement(ElementName="bankCode", Namespace="http://www.stormware.cz/schema/version_2/type.xsd")]
        public string BankCode { get; set; }
    }
}
