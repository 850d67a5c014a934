/*
 * Maps an ISDOC invoice onto classes that XmlSerializer reads and writes in the ISDOC 2013
 * namespace. Load deserializes from a stream or a file. Save(Stream) writes UTF-8 XML, and
 * Save(string) reloads that output into an XmlDocument so it can sign it before writing the file.
 * Optional dates and rates are nullable, each paired with a read-only Specified property that
 * makes the serializer leave the element out when there is no value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Serialization;

namespace ISDOCNet
{
    /// <summary>
    /// Faktura ve formátu ISDOC 6 (kořenový element Invoice), s načtením ze souboru či proudu a uložením.
    /// </summary>
    [DebuggerStepThrough()]
    [XmlRoot("Invoice", Namespace = Invoice.IsdocNamespace)]
    public class Invoice {

        /// <summary>
        /// The XmlRoot attribute and Serializer both use this namespace, so a document whose root
        /// Invoice is in another namespace fails to deserialize.
        /// </summary>
        public const string IsdocNamespace = "http://isdoc.cz/namespace/2013";

        [XmlAttribute]
        public string version { get; set; }

        public DocumentType DocumentType { get; set; }

        public string ID { get; set; }

        public string UUID { get; set; }

        public string ReferenceNumber { get; set; }

        public string IssuingSystem { get; set; }

        /// <summary>
        /// DataType date writes only the calendar day in yyyy-MM-dd form and drops any time of day.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime? IssueDate { get; set; }

        /// <summary>
        /// XmlSerializer treats a member named after the property plus Specified as the switch for
        /// writing the element. Because this one has no setter, it is not filled in on load.
        /// </summary>
        [XmlIgnore]
        public bool IssueDateSpecified => IssueDate.HasValue;

        [XmlElement(DataType = "date")]
        public DateTime? TaxPointDate { get; set; }

        [XmlIgnore]
        public bool TaxPointDateSpecified => TaxPointDate.HasValue;

        /// <summary>
        /// This is a plain bool, so it is written on every save, including when it is false.
        /// </summary>
        public bool VATApplicable { get; set; }

        public Note ElectronicPossibilityAgreementReference { get; set; }

        public string Note { get; set; }

        public string OfficeCode { get; set; }

        public string LocalCurrencyCode { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public decimal? CurrRate { get; set; }

        [XmlIgnore]
        public bool CurrRateSpecified => CurrRate.HasValue;

        public decimal? RefCurrRate { get; set; }

        [XmlIgnore]
        public bool RefCurrRateSpecified => RefCurrRate.HasValue;

        public AccountingSupplierParty AccountingSupplierParty { get; set; }

        public SellerSupplierParty SellerSupplierParty { get; set; }

        public AccountingCustomerParty AccountingCustomerParty { get; set; }

        public BuyerCustomerParty BuyerCustomerParty { get; set; }

        /// <summary>
        /// Produces an OrderReferences element with one OrderReference child per item. A null list
        /// writes no wrapper, and an empty list writes an empty one.
        /// </summary>
        [XmlArray("OrderReferences")]
        [XmlArrayItem("OrderReference")]
        public List<OrderReference> OrderReferences { get; set; }

        [XmlArray("DeliveryNoteReferences")]
        [XmlArrayItem("DeliveryNoteReference")]
        public List<DeliveryNoteReference> DeliveryNoteReferences { get; set; }

        public OriginalDocumentReference OriginalDocumentReference { get; set; }

        [XmlArray("InvoiceLines")]
        [XmlArrayItem("InvoiceLine")]
        public List<InvoiceLine> InvoiceLines { get; set; }

        public TaxTotal TaxTotal { get; set; }

        public LegalMonetaryTotal LegalMonetaryTotal { get; set; }

        public PaymentMeans PaymentMeans { get; set; }

        [XmlArray("SupplementsList")]
        [XmlArrayItem("Supplement")]
        public List<Supplement> SupplementsList { get; set; }

        /// <summary>
        /// A new serializer is built on each call, and the namespace argument is the default for
        /// members that don't declare their own.
        /// </summary>
        private static XmlSerializer Serializer() {
            return new XmlSerializer(typeof(Invoice), IsdocNamespace);
        }

        public static Invoice Load(Stream stream) {
            return (Invoice)Serializer().Deserialize(stream);
        }

        public static Invoice Load(string fileName) {
            using (var stream = File.OpenRead(fileName)) {
                return Load(stream);
            }
        }

        /// <summary>
        /// Writes the invoice as UTF-8 XML; the stream is left open.
        /// </summary>
        public void Save(Stream stream) {
            // UTF8Encoding(false) leaves out the byte order mark. CloseOutput false keeps the
            // caller's stream open after the writer is disposed, which Save(string) needs so it
            // can rewind and read it.
            var settings = new XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, settings)) {
                Serializer().Serialize(writer, this);
            }
        }

        /// <summary>
        /// Writes the invoice to a file; with a certificate the document gets an enveloped XML
        /// signature made with its private key.
        /// </summary>
        public void Save(string fileName, X509Certificate2 certificate = null) {
            // PreserveWhitespace keeps the indentation as text nodes, so the signed content is
            // exactly what gets saved.
            var xml = new XmlDocument { PreserveWhitespace = true };
            using (var stream = new MemoryStream()) {
                Save(stream);
                stream.Position = 0;
                xml.Load(stream);
            }
            if (certificate != null) {
                var signed = new SignedXml(xml) { SigningKey = certificate.PrivateKey };
                // An empty URI references the whole document that contains the signature.
                var reference = new Reference("");
                // The enveloped transform removes the Signature element from the digested content,
                // so appending it to the root afterwards leaves the digest valid.
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signed.AddReference(reference);
                signed.KeyInfo = new KeyInfo();
                // Embeds the certificate in the signature, so a reader can verify it without
                // looking the certificate up elsewhere.
                signed.KeyInfo.AddClause(new KeyInfoX509Data(certificate));
                signed.ComputeSignature();
                // The element from GetXml belongs to another XmlDocument, so it is imported first
                // and then appended as the root's last child.
                xml.DocumentElement.AppendChild(xml.ImportNode(signed.GetXml(), true));
            }
            xml.Save(fileName);
        }
    }

    [DebuggerStepThrough()]
    public class OrderReference {

        [XmlAttribute]
        public string id { get; set; }

        public string SalesOrderID { get; set; }

        public string ExternalOrderID { get; set; }

        [XmlElement(DataType = "date")]
        public DateTime? IssueDate { get; set; }

        [XmlIgnore]
        public bool IssueDateSpecified => IssueDate.HasValue;

        [XmlElement(DataType = "date")]
        public DateTime? ExternalOrderIssueDate { get; set; }

        [XmlIgnore]
        public bool ExternalOrderIssueDateSpecified => ExternalOrderIssueDate.HasValue;

        public string ReferenceNumber { get; set; }
    }

    [DebuggerStepThrough()]
    public class DeliveryNoteReference {

        public string ID { get; set; }

        [XmlElement(DataType = "date")]
        public DateTime? IssueDate { get; set; }

        [XmlIgnore]
        public bool IssueDateSpecified => IssueDate.HasValue;
    }

    /// <summary>
    /// Odkaz opravného dokladu na původní daňový doklad.
    /// </summary>
    [DebuggerStepThrough()]
    public class OriginalDocumentReference {

        public string ID { get; set; }
    }

    [DebuggerStepThrough()]
    public class Note {

        /// <summary>
        /// XmlText makes the string the content of the Note element itself rather than a child
        /// element.
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }

    /// <summary>
    /// Příloha dokladu; preview označuje náhled (PDF).
    /// </summary>
    [DebuggerStepThrough()]
    public class Supplement {

        /// <summary>
        /// This is an attribute of Supplement and is always written, as true or false.
        /// </summary>
        [XmlAttribute]
        public bool preview { get; set; }

        public string Filename { get; set; }
    }

    [DebuggerStepThrough()]
    public class SellerSupplierParty {

        /// <summary>
        /// Starts with an empty Party so the property isn't null after construction. On load,
        /// XmlSerializer sets a new Party when the element is present.
        /// </summary>
        public SellerSupplierParty() {
            this.Party = new Party();
        }

        public Party Party { get; set; }
    }
}
