/*
 * Holds the fields of one payment as a sealed plain data class with no behaviour. Every string
 * property starts as an empty string rather than null, and CurrencyCode starts as "EUR". Amount
 * and PaymentDueDate are nullable, so an absent value can be told apart from zero or a real date.
 */
using System;

namespace Alvilia.Aplikace
{
    public sealed class PayBySquarePayment
    {
        public string InvoiceID { get; set; } = "";
        public decimal? Amount { get; set; }
        public string CurrencyCode { get; set; } = "EUR";
        public DateTime? PaymentDueDate { get; set; }
        public string VariableSymbol { get; set; } = "";
        public string ConstantSymbol { get; set; } = "";
        public string SpecificSymbol { get; set; } = "";
        public string OriginatorsReferenceInformation { get; set; } = "";
        public string PaymentNote { get; set; } = "";

        public string IBAN { get; set; } = "";
        public string BIC { get; set; } = "";
        public string BeneficiaryName { get; set; } = "";
        public string BeneficiaryAddressLine1 { get; set; } = "";
        public string BeneficiaryAddressLine2 { get; set; } = "";
    }
}
