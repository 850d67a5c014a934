/*
 * XmlSerializer classes that mirror the Reifen invoice XML: ReifenInvoice is the root, and nested
 * classes cover parties, references, payment terms, lines with articles, prices, amounts, tax
 * details and totals. Value-typed members such as dates and decimals keep their defaults when an
 * element is absent, and the importer checks for those defaults to detect a missing IssueDate or
 * PaymentDueDate.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Alvilia.Komunikace.Core;

/// <summary>
/// This namespace applies only when the serializer gets no root override.
/// ReifenInvoiceXmlImporter.Deserialize passes its own XmlRootAttribute, so the namespace actually
/// used is the one on the element it found.
/// </summary>
[XmlRoot("invoice", Namespace = ReifenInvoiceXmlImporter.Namespace)]
public class ReifenInvoice
{
    /// <summary>
    /// Namespace = "" keeps the child elements unqualified, matching the invoice children that the
    /// importer accepts. IssueDate is non-nullable, so a missing element leaves default(DateTime),
    /// which Load rejects.
    /// </summary>
    [XmlElement("IssueDate", Namespace = "")]
    public DateTime IssueDate { get; set; }

    [XmlElement("DocumentID", Namespace = "")]
    public string? DocumentID { get; set; }

    [XmlElement("DocumentNumber", Namespace = "")]
    public string? DocumentNumber { get; set; }

    [XmlElement("DocumentTypeCode", Namespace = "")]
    public string? DocumentTypeCode { get; set; }

    [XmlElement("DocumentFunctionCode", Namespace = "")]
    public string? DocumentFunctionCode { get; set; }

    [XmlElement("GoodsServiceIDCode", Namespace = "")]
    public string? GoodsServiceIDCode { get; set; }

    [XmlElement("DocumentCurrency", Namespace = "")]
    public string? DocumentCurrency { get; set; }

    [XmlElement("References", Namespace = "")]
    public ReifenReferences? References { get; set; }

    [XmlElement("BuyerParty", Namespace = "")]
    public ReifenParty? BuyerParty { get; set; }

    [XmlElement("InvoiceIssuerParty", Namespace = "")]
    public ReifenParty? InvoiceIssuerParty { get; set; }

    [XmlElement("InvoiceeParty", Namespace = "")]
    public ReifenParty? InvoiceeParty { get; set; }

    [XmlElement("SellerParty", Namespace = "")]
    public ReifenParty? SellerParty { get; set; }

    [XmlElement("PaymentTerms", Namespace = "")]
    public ReifenPaymentTerms? PaymentTerms { get; set; }

    [XmlElement("Controls", Namespace = "")]
    public ReifenControls? Controls { get; set; }

    [XmlElement("Summary", Namespace = "")]
    public ReifenSummary? Summary { get; set; }

    /// <summary>
    /// An XmlElement on a list maps repeated LineLevel siblings with no wrapper element. The
    /// initializer gives an empty list when there are none, and Load rejects an empty list.
    /// </summary>
    [XmlElement("LineLevel", Namespace = "")]
    public List<ReifenInvoiceLine> LineLevels { get; set; } = new();
}

/// <summary>
/// The same shape serves buyer, issuer, invoicee, seller and consignee. The supplier import reads
/// only Name, VATRegistrationID and Address.
/// </summary>
public class ReifenParty
{
    [XmlElement("PartyId")]
    public string? PartyId { get; set; }

    [XmlElement("AgencyCode")]
    public string? AgencyCode { get; set; }

    [XmlElement("Name")]
    public string? Name { get; set; }

    [XmlElement("Address")]
    public ReifenAddress? Address { get; set; }

    [XmlElement("VATRegistrationID")]
    public string? VATRegistrationID { get; set; }

    [XmlElement("CompanyLegalForm")]
    public string? CompanyLegalForm { get; set; }
}

public class ReifenAddress
{
    [XmlElement("Street")]
    public string? Street { get; set; }

    [XmlElement("LegalName")]
    public string? LegalName { get; set; }

    [XmlElement("City")]
    public string? City { get; set; }

    [XmlElement("PostCode")]
    public string? PostCode { get; set; }

    [XmlElement("CountryCode")]
    public string? CountryCode { get; set; }
}

public class ReifenReferences
{
    [XmlElement("SellerReference")]
    public ReifenDocumentReference? SellerReference { get; set; }

    [XmlElement("DeliveryNoteReference")]
    public ReifenDocumentReference? DeliveryNoteReference { get; set; }

    [XmlElement("SuppliersOrderReference")]
    public ReifenDocumentReference? SuppliersOrderReference { get; set; }
}

public class ReifenDocumentReference
{
    /// <summary>
    /// On line references under SuppliersOrderReference, these IDs are joined into the invoice's
    /// HS_Obj.
    /// </summary>
    [XmlElement("DocumentID")]
    public string? DocumentID { get; set; }

    [XmlElement("LineID")]
    public string? LineID { get; set; }

    /// <summary>
    /// Nullable, so an absent date stays null instead of becoming default(DateTime).
    /// </summary>
    [XmlElement("IssueDate")]
    public DateTime? IssueDate { get; set; }
}

public class ReifenPaymentTerms
{
    [XmlElement("PaymentNet")]
    public ReifenPaymentNet? PaymentNet { get; set; }
}

public class ReifenPaymentNet
{
    /// <summary>
    /// Non-nullable: an absent element gives default, and the importer then uses the issue date
    /// plus 14 days.
    /// </summary>
    [XmlElement("PaymentDueDate")]
    public DateTime PaymentDueDate { get; set; }
}

public class ReifenInvoiceLine
{
    [XmlElement("LineID")]
    public string? LineID { get; set; }

    [XmlElement("References")]
    public ReifenReferences? References { get; set; }

    [XmlElement("LineItemNetAmount")]
    public ReifenAmount? LineItemNetAmount { get; set; }

    [XmlElement("Article")]
    public ReifenArticle? Article { get; set; }
}

public class ReifenArticle
{
    [XmlElement("ArticleIdentification")]
    public ReifenArticleIdentification? ArticleIdentification { get; set; }

    [XmlElement("ArticleDescription")]
    public ReifenArticleDescription? ArticleDescription { get; set; }

    [XmlElement("InvoicedQuantity")]
    public ReifenQuantity? InvoicedQuantity { get; set; }

    [XmlElement("PriceDetails")]
    public ReifenPriceDetails? PriceDetails { get; set; }

    [XmlElement("TaxDetails")]
    public ReifenTaxDetails? TaxDetails { get; set; }

    [XmlElement("Consignee")]
    public ReifenParty? Consignee { get; set; }
}

public class ReifenArticleIdentification
{
    /// <summary>
    /// ResolveProduct matches EANUCCArticleID against EAN first and then BuyersArticleID against
    /// Kod or KodDodavatele.
    /// </summary>
    [XmlElement("BuyersArticleID")]
    public string? BuyersArticleID { get; set; }

    [XmlElement("EANUCCArticleID")]
    public string? EANUCCArticleID { get; set; }
}

public class ReifenArticleDescription
{
    [XmlElement("ArticleDescriptionText")]
    public string? ArticleDescriptionText { get; set; }
}

public class ReifenQuantity
{
    /// <summary>
    /// XmlSerializer reads decimals in XML Schema form, which is culture-independent and uses a dot
    /// as the separator.
    /// </summary>
    [XmlElement("QuantityValue")]
    public decimal QuantityValue { get; set; }

    [XmlElement("MeasureUnitCode")]
    public string? MeasureUnitCode { get; set; }
}

public class ReifenPriceDetails
{
    [XmlElement("GrossUnitPrice")]
    public ReifenPrice? GrossUnitPrice { get; set; }

    [XmlElement("NetUnitPrice")]
    public ReifenPrice? NetUnitPrice { get; set; }
}

public class ReifenPrice
{
    [XmlElement("PriceAmount")]
    public decimal PriceAmount { get; set; }
}

public class ReifenAmount
{
    [XmlElement("AmountValue")]
    public decimal AmountValue { get; set; }
}

public class ReifenTaxDetails
{
    [XmlElement("TaxTypeCode")]
    public string? TaxTypeCode { get; set; }

    /// <summary>
    /// Converted to double and compared exactly with SkupinaDPH.Sazba, so 21 in the XML must meet a
    /// Sazba of 21.0.
    /// </summary>
    [XmlElement("TaxRate")]
    public decimal TaxRate { get; set; }

    /// <summary>
    /// In the summary list, TaxAmount feeds DanOdpocetCM and TaxableAmount feeds ZakladCM, and a
    /// missing element gives 0.
    /// </summary>
    [XmlElement("TaxAmount")]
    public ReifenAmount? TaxAmount { get; set; }

    [XmlElement("TaxableAmount")]
    public ReifenAmount? TaxableAmount { get; set; }
}

public class ReifenControls
{
    [XmlElement("NumberOfLineItems")]
    public int NumberOfLineItems { get; set; }

    [XmlElement("TotalQuantityValues")]
    public decimal TotalQuantityValues { get; set; }
}

public class ReifenSummary
{
    /// <summary>
    /// Becomes CastkaPredpis, or 0 when the element is missing.
    /// </summary>
    [XmlElement("TotalAmount")]
    public ReifenAmount? TotalAmount { get; set; }

    [XmlElement("TaxableAmount")]
    public ReifenAmount? TaxableAmount { get; set; }

    [XmlElement("TaxAmount")]
    public ReifenAmount? TaxAmount { get; set; }

    [XmlElement("TotalLineItemsAmount")]
    public ReifenAmount? TotalLineItemsAmount { get; set; }

    /// <summary>
    /// Repeated TaxDetails elements sit directly under Summary; each one fills or creates the
    /// RadekDPH for its rate.
    /// </summary>
    [XmlElement("TaxDetails")]
    public List<ReifenTaxDetails> TaxDetails { get; set; } = new();
}
