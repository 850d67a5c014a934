/*
 * Carries one payment transaction to and from JSON through Newtonsoft, each property bound to the
 * key named in its attribute. Amounts are decimals and times are DateTime. Identifiers and codes
 * stay strings, except the merchant id, which is a 64-bit number. A transaction statement page
 * lists instances of this class in its transactions array.
 */
using Newtonsoft.Json;

namespace Alvilia.Aplikace.GlobalPaymentSchema
{
    public class Transaction
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("merchantId")]
        public long MerchantId { get; set; }

        [JsonProperty("terminalId")]
        public string TerminalId { get; set; }

        /// <summary>
        /// Not nullable, so a JSON null here fails deserialization, and a missing key leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("transactionTime")]
        public DateTime TransactionTime { get; set; }

        [JsonProperty("mainType")]
        public string MainType { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("merchantSpecId")]
        public string MerchantSpecId { get; set; }

        [JsonProperty("accountCurrency")]
        public string AccountCurrency { get; set; }

        [JsonProperty("grossAmountInAC")]
        public decimal GrossAmountInAC { get; set; }

        [JsonProperty("netAmountInAC")]
        public decimal NetAmountInAC { get; set; }

        /// <summary>
        /// The key here and in the next attribute ends in "Ac", unlike the "AC" of the two amounts
        /// above. Serialization writes exactly these names.
        /// </summary>
        [JsonProperty("feeInAc")]
        public decimal FeeInAc { get; set; }

        [JsonProperty("additionalFeeInAc")]
        public decimal AdditionalFeeInAc { get; set; }

        [JsonProperty("submissionDate")]
        public DateTime SubmissionDate { get; set; }

        /// <summary>
        /// Nullable, so an absent or null pay date stays null, unlike the submission date above.
        /// </summary>
        [JsonProperty("payDate")]
        public DateTime? PayDate { get; set; }

        [JsonProperty("variableSymbol")]
        public string VariableSymbol { get; set; }

        [JsonProperty("negativeSymbol")]
        public string NegativeSymbol { get; set; }

        [JsonProperty("panMasked")]
        public string PanMasked { get; set; }

        [JsonProperty("summaryNumber")]
        public string SummaryNumber { get; set; }

        [JsonProperty("brandAbbreviation")]
        public string BrandAbbreviation { get; set; }

        [JsonProperty("slipNumber")]
        public string SlipNumber { get; set; }

        [JsonProperty("holdEndDate")]
        public DateTime? HoldEndDate { get; set; }

        [JsonProperty("cardType")]
        public string CardType { get; set; }

        [JsonProperty("cardRegion")]
        public string CardRegion { get; set; }

        /// <summary>
        /// The three fee parts below are non-nullable decimals, so they stay zero when their keys
        /// are absent.
        /// </summary>
        [JsonProperty("interchangeFee")]
        public decimal InterchangeFee { get; set; }

        [JsonProperty("assessmentFee")]
        public decimal AssessmentFee { get; set; }

        [JsonProperty("acquirerFee")]
        public decimal AcquirerFee { get; set; }

        [JsonProperty("referenceNumber")]
        public string ReferenceNumber { get; set; }

        [JsonProperty("authorizationCode")]
        public string AuthorizationCode { get; set; }

        [JsonProperty("dccReward")]
        public decimal DccReward { get; set; }

        [JsonProperty("paymentNumber")]
        public string PaymentNumber { get; set; }

        [JsonProperty("orderNumber")]
        public string OrderNumber { get; set; }
    }
}
