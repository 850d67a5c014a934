/*
 * Builds a model answer from one JSON template in which only the VAT amount and the confidence
 * reported for it vary, parses it with AiInvoiceDocument.Parse, and checks what
 * AiInvoiceConsistencyChecker.FindIssues reports at a threshold of 90 and what Validate refuses.
 * Each test parses its own document, so the tests share no state.
 */
using System.Linq;
using Alvilia.Aplikace;
using Alvilia.Komunikace.Core.AI.Invoices;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The arithmetic check of an invoice read by the AI: the model's JSON answer is parsed and its
    /// lines, VAT groups and totals are checked against each other.
    /// </summary>
    public class AiInvoiceConsistencyCheckerTests
    {
        /// <summary>
        /// One line of 100 pieces at 10 gives the 1000 net in a single 21 % group. The inclusive
        /// and payable totals are set to 1000 + taxAmount, so only the VAT amount can disagree with
        /// the rate. The invariant culture keeps the decimal point valid in JSON on any machine.
        /// </summary>
        private static string Answer(decimal taxAmount, double taxConfidence) => @"{
  ""documentType"": ""invoice"", ""invoiceNumber"": ""FV-2026-17"", ""originalInvoiceNumber"": null,
  ""issueDate"": ""2026-11-30"", ""taxPointDate"": ""2026-11-30"", ""dueDate"": ""2026-12-14"",
  ""currency"": ""CZK"", ""exchangeRate"": null, ""variableSymbol"": ""202617"", ""orderNumber"": null, ""note"": null,
  ""supplier"": { ""name"": ""Dodavatel s.r.o."", ""companyId"": ""12345678"", ""vatId"": ""CZ12345678"", ""street"": ""Hlavní"",
                  ""buildingNumber"": ""1"", ""city"": ""Brno"", ""postalCode"": ""60200"", ""countryCode"": ""CZ"" },
  ""payment"": { ""method"": ""bank_transfer"", ""accountNumber"": ""123456789"", ""bankCode"": ""0100"", ""iban"": null,
                 ""bic"": null, ""constantSymbol"": null, ""specificSymbol"": null },
  ""totals"": { ""taxExclusiveAmount"": 1000, ""taxAmount"": " + taxAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) + @",
                ""taxInclusiveAmount"": " + (1000 + taxAmount).ToString(System.Globalization.CultureInfo.InvariantCulture) + @",
                ""roundingAmount"": 0, ""payableAmount"": " + (1000 + taxAmount).ToString(System.Globalization.CultureInfo.InvariantCulture) + @" },
  ""taxes"": [ { ""rate"": 21, ""taxableAmount"": 1000, ""taxAmount"": " + taxAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) + @", ""reverseCharge"": false } ],
  ""lines"": [ { ""description"": ""Šroub M8"", ""quantity"": 100, ""unitCode"": ""KS"", ""unitPrice"": 10, ""netAmount"": 1000,
                 ""vatRate"": 21, ""ean"": null, ""supplierCode"": null } ],
  ""fieldConfidences"": [ { ""path"": ""taxes[0].taxAmount"", ""confidence"": " + taxConfidence.ToString(System.Globalization.CultureInfo.InvariantCulture) + @" } ],
  ""warnings"": []
}";

        [Fact]
        public void ConsistentInvoiceHasNoIssues()
        {
            // 210 is exactly 21 % of 1000, and the confidence 0.98 (98 on the scale the messages
            // use) lies above 90.
            AiInvoiceDocument document = AiInvoiceDocument.Parse(Answer(210m, 0.98));

            Assert.Empty(AiInvoiceConsistencyChecker.FindIssues(document, 90));
            // The ISO date string "2026-11-30" must come back as that calendar day.
            Assert.Equal(new System.DateTime(2026, 11, 30), document.IssueDate);
        }

        [Fact]
        public void WrongVatAndUncertainFieldAreReported()
        {
            // 200 falls 10 short of 21 % of 1000, and 0.4 lies below the threshold, so two issues
            // are expected.
            AiInvoiceDocument document = AiInvoiceDocument.Parse(Answer(200m, 0.4));

            var issues = AiInvoiceConsistencyChecker.FindIssues(document, 90);

            Assert.Contains(issues, x => x.Contains("taxes[0]"));
            // The confidence 0.4 appears in the message as 40, after the field path.
            Assert.Contains(issues, x => x.Contains("taxes[0].taxAmount (40"));
        }

        [Fact]
        public void CorrectionWithoutLinesIsRefused()
        {
            AiInvoiceDocument corrected = AiInvoiceDocument.Parse(Answer(210m, 0.98)).Clone();
            // A document with no lines left must fail Validate with InvalidDataException.
            corrected.Lines.Clear();

            Assert.Throws<System.IO.InvalidDataException>(() => corrected.Validate());
        }
    }
}
