using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Alvilia.Komunikace.Core.AI.Invoices;

/// <summary>
/// Invoice as the model returns it, in the shape of AiInvoiceSchema.Json (camelCase JSON names).
/// </summary>
public sealed class AiInvoiceDocument
{
   static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);
   static readonly JsonSerializerOptions JsonOptionsIndented = new JsonSerializerOptions(JsonSerializerDefaults.Web) { WriteIndented = true };

   public string DocumentType { get; set; }
   public string InvoiceNumber { get; set; }
   public string? OriginalInvoiceNumber { get; set; }
   public DateTime? IssueDate { get; set; }
   public DateTime? TaxPointDate { get; set; }
   public DateTime? DueDate { get; set; }
   public string Currency { get; set; }
   public decimal? ExchangeRate { get; set; }
   public string? VariableSymbol { get; set; }
   public string? OrderNumber { get; set; }
   public string? Note { get; set; }
   public AiInvoiceParty Supplier { get; set; }
   public AiInvoicePayment Payment { get; set; }
   public AiInvoiceTotals Totals { get; set; }
   public List<AiInvoiceTax> Taxes { get; set; } = new List<AiInvoiceTax>();
   public List<AiInvoiceLine> Lines { get; set; } = new List<AiInvoiceLine>();
   public List<AiInvoiceFieldConfidence> FieldConfidences { get; set; } = new List<AiInvoiceFieldConfidence>();
   public List<string> Warnings { get; set; } = new List<string>();

   /// <summary>
   /// Reads the model's JSON answer; an empty answer or JSON null is an error.
   /// </summary>
   public static AiInvoiceDocument Parse(string json)
   {
      if (string.IsNullOrWhiteSpace(json))
         throw new FormatException("AI nevrátila žádná data faktury.");
      return JsonSerializer.Deserialize<AiInvoiceDocument>(json, JsonOptions)
         ?? throw new FormatException("AI nevrátila žádná data faktury.");
   }

   public string ToJson(bool indented) => JsonSerializer.Serialize(this, indented ? JsonOptionsIndented : JsonOptions);

   /// <summary>
   /// A deep copy (through the JSON form), so edits of the copy leave this document as it was.
   /// </summary>
   public AiInvoiceDocument Clone() => Parse(ToJson(false));

   static readonly string[] DocumentTypes = { "invoice", "credit_note" };
   static readonly string[] PaymentMethods = { "bank_transfer", "cash", "card", "cash_on_delivery", "direct_debit", "other" };

   /// <summary>
   /// Checks what AiInvoiceSchema.Json requires: the document type and payment method from their
   /// lists, the invoice number, issue date, currency and supplier's name, totals, at least one line
   /// with a description, and confidences within 0..1. The first failure is thrown.
   /// </summary>
   public void Validate()
   {
      if (!DocumentTypes.Contains(DocumentType))
         throw new System.IO.InvalidDataException($"Neplatný typ dokladu '{DocumentType}'.");
      if (string.IsNullOrWhiteSpace(InvoiceNumber))
         throw new System.IO.InvalidDataException("Chybí číslo faktury.");
      if (!IssueDate.HasValue)
         throw new System.IO.InvalidDataException("Chybí datum vystavení.");
      if (string.IsNullOrWhiteSpace(Currency))
         throw new System.IO.InvalidDataException("Chybí měna.");
      if (string.IsNullOrWhiteSpace(Supplier?.Name))
         throw new System.IO.InvalidDataException("Chybí název dodavatele.");
      if (Payment == null || !PaymentMethods.Contains(Payment.Method))
         throw new System.IO.InvalidDataException($"Neplatný způsob platby '{Payment?.Method}'.");
      if (Totals == null)
         throw new System.IO.InvalidDataException("Chybí součty faktury.");
      if (Lines == null || Lines.Count == 0)
         throw new System.IO.InvalidDataException("Faktura nemá žádný řádek.");
      for (int index = 0; index < Lines.Count; index++)
      {
         if (string.IsNullOrWhiteSpace(Lines[index]?.Description))
            throw new System.IO.InvalidDataException($"Řádek {index + 1} nemá popis.");
      }
      foreach (var confidence in FieldConfidences ?? new List<AiInvoiceFieldConfidence>())
      {
         if (confidence.Confidence < 0 || confidence.Confidence > 1)
            throw new System.IO.InvalidDataException($"Jistota pole '{confidence.Path}' není v rozsahu 0 až 1.");
      }
   }

   /// <summary>
   /// The confidence the model gave the field at this path (e.g. "taxes[0].rate"); null when it gave none.
   /// </summary>
   public double? GetConfidence(string path)
   {
      return FieldConfidences?
         .Where(x => string.Equals(x.Path, path, StringComparison.OrdinalIgnoreCase))
         .Select(x => (double?)x.Confidence)
         .FirstOrDefault();
   }
}

public sealed class AiInvoiceParty
{
   public string Name { get; set; }
   public string? CompanyId { get; set; }
   public string? VatId { get; set; }
   public string? Street { get; set; }
   public string? BuildingNumber { get; set; }
   public string? City { get; set; }
   public string? PostalCode { get; set; }
   public string? CountryCode { get; set; }
}

public sealed class AiInvoicePayment
{
   public string Method { get; set; }
   public string? AccountNumber { get; set; }
   public string? BankCode { get; set; }
   public string? Iban { get; set; }
   public string? Bic { get; set; }
   public string? ConstantSymbol { get; set; }
   public string? SpecificSymbol { get; set; }
}

public sealed class AiInvoiceTotals
{
   public decimal TaxExclusiveAmount { get; set; }
   public decimal TaxAmount { get; set; }
   public decimal TaxInclusiveAmount { get; set; }
   public decimal RoundingAmount { get; set; }
   public decimal PayableAmount { get; set; }
}

public sealed class AiInvoiceTax
{
   public decimal Rate { get; set; }
   public decimal TaxableAmount { get; set; }
   public decimal TaxAmount { get; set; }
   public bool ReverseCharge { get; set; }
}

public sealed class AiInvoiceLine
{
   public string Description { get; set; }
   public decimal Quantity { get; set; }
   public string? UnitCode { get; set; }
   public decimal UnitPrice { get; set; }
   public decimal NetAmount { get; set; }
   public decimal VatRate { get; set; }
   public string? Ean { get; set; }
   public string? SupplierCode { get; set; }
}

public sealed class AiInvoiceFieldConfidence
{
   public string Path { get; set; }
   public double Confidence { get; set; }
}
