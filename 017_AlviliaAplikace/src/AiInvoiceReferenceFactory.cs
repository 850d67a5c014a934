/*
 * Converts a received invoice (FakturaDosla) into an AiInvoiceDocument. Create fills the header,
 * the supplier party from the registered address, payment details from the bank account, totals,
 * VAT summaries and lines. CreateTaxes and CreateLines build the collections, and MapPaymentMethod
 * picks the payment method. DateOrNull and EmptyToNull turn default dates and blank strings into
 * null. The class is static and keeps no state, so each call depends only on the invoice passed
 * in.
 */
using Alvilia.Komunikace.Core.AI.Invoices;
using System;
using System.Globalization;
using System.Linq;

namespace Alvilia.Aplikace
{
    public static class AiInvoiceReferenceFactory
    {
        /// <summary>
        /// Throws ArgumentNullException for a null invoice. Every optional text field goes through
        /// EmptyToNull, so the output has null rather than an empty or whitespace string.
        /// </summary>
        public static AiInvoiceDocument Create(FakturaDosla invoice)
        {
            ArgumentNullException.ThrowIfNull(invoice);

            // The address and account may be null. Each read from them below uses ?., so a missing
            // address or account gives null fields instead of an exception.
            PostovniAdresa adresa = invoice.SubjektSidlo;
            // For AccountNumber, invoice.CisloBU is used only when the account object or its Cislo
            // is null. An empty-string Cislo does not fall back, and EmptyToNull then turns it
            // into null.
            BankovniUcet bankovniUcet = invoice.BankovniUcet;

            // Prefers the ISO code and falls back to Kod. The result is null when Mena itself is
            // null.
            string mena = invoice.Mena?.ISOKod ?? invoice.Mena?.Kod;

            // True only when a currency is known and differs from CZK, ignoring case. For example
            // "eur" gives true, while "czk" or null give false. ExchangeRate is emitted only when
            // this is true and KurzMeny is positive; otherwise it stays null.
            bool cizoMena = !string.IsNullOrWhiteSpace(mena) &&
                            !string.Equals(mena, "CZK", StringComparison.OrdinalIgnoreCase);

            // The document is a credit_note when the payable amount is negative or an original
            // invoice number is present. For example, CastkaPredpis -1210 gives credit_note.
            // TaxInclusiveAmount is base plus VAT without CastkaZaokrouhleni, and PayableAmount is
            // copied from CastkaPredpis rather than computed. So with base 1000, VAT 210 and
            // rounding 0.40, the inclusive total is 1210.
            AiInvoiceDocument result = new()
            {
                DocumentType =
                    invoice.CastkaPredpis < 0 ||
                    !string.IsNullOrWhiteSpace(invoice.CisloPuvodnihoDD)
                        ? "credit_note"
                        : "invoice",

                InvoiceNumber =
                    invoice.EvidencniCisloDD,

                OriginalInvoiceNumber =
                    EmptyToNull(invoice.CisloPuvodnihoDD),

                IssueDate =
                    invoice.DatumVystaveni,

                TaxPointDate =
                    DateOrNull(invoice.DUZP),

                DueDate =
                    DateOrNull(invoice.DatumSplatnosti),

                Currency =
                    mena,

                ExchangeRate =
                    cizoMena && invoice.KurzMeny > 0
                        ? Convert.ToDecimal(
                            invoice.KurzMeny,
                            CultureInfo.InvariantCulture)
                        : null,

                VariableSymbol =
                    EmptyToNull(invoice.VariabilniSymbol),

                OrderNumber =
                    EmptyToNull(invoice.HS_Obj),

                Note =
                    EmptyToNull(invoice.Poznamka),

                Supplier =
                    new AiInvoiceParty
                    {
                        Name =
                            EmptyToNull(invoice.PravniSubjektJmeno),

                        CompanyId =
                            EmptyToNull(invoice.Ico),

                        VatId =
                            EmptyToNull(invoice.DIC),

                        Street =
                            EmptyToNull(adresa?.Ulice),

                        BuildingNumber =
                            EmptyToNull(
                                PostovniAdresa.UrciCisloDomu(adresa)),

                        City =
                            EmptyToNull(adresa?.Obec),

                        PostalCode =
                            EmptyToNull(adresa?.PSC),

                        CountryCode =
                            EmptyToNull(
                                adresa?.Zeme?.Kod)
                    },

                Payment =
                    new AiInvoicePayment
                    {
                        Method =
                            MapPaymentMethod(
                                invoice.ZpusobUhrady,
                                bankovniUcet),

                        AccountNumber =
                            EmptyToNull(
                                bankovniUcet?.Cislo ??
                                invoice.CisloBU),

                        BankCode =
                            EmptyToNull(
                                bankovniUcet?.KodBanky),

                        Iban =
                            EmptyToNull(
                                bankovniUcet?.IBAN),

                        Bic =
                            EmptyToNull(
                                bankovniUcet?.BIC),

                        ConstantSymbol =
                            EmptyToNull(
                                invoice.KonstantniSymbol),

                        SpecificSymbol =
                            EmptyToNull(
                                invoice.SpecifickySymbol)
                    },

                Totals =
                    new AiInvoiceTotals
                    {
                        TaxExclusiveAmount =
                            invoice.CastkaBezDPH,

                        TaxAmount =
                            invoice.CastkaDPH,

                        TaxInclusiveAmount =
                            invoice.CastkaBezDPH +
                            invoice.CastkaDPH,

                        RoundingAmount =
                            invoice.CastkaZaokrouhleni,

                        PayableAmount =
                            invoice.CastkaPredpis
                    },

                Taxes =
                    CreateTaxes(invoice),

                Lines =
                    CreateLines(invoice)
            };

            return result;
        }

        /// <summary>
        /// Builds one VAT summary per rate and reverse-charge flag. Rows linked to a DokladZaloha
        /// and rows without a SkupinaDPH are left out. Reverse-charge groups report a tax amount of
        /// 0 whatever their rows hold. Results are sorted by rate, with false before true within a
        /// rate.
        /// </summary>
        private static System.Collections.Generic.List<AiInvoiceTax> CreateTaxes(
            FakturaDosla invoice)
        {
            // The rate is rounded to 2 decimals before grouping, so rates differing only beyond
            // that merge. Rows 21% 1000/210, 21% 500/105 and 12% 200/24 give [12%: 200/24, 21%:
            // 1500/315].
            return invoice.RadkyDPH
                .Where(x => x.DokladZaloha == null)
                .Where(x => x.SkupinaDPH != null)
                .GroupBy(x => new
                {
                    Rate =
                        Math.Round(
                            Convert.ToDecimal(
                                x.SkupinaDPH.Sazba),
                            2),

                    ReverseCharge =
                        x.SkupinaDPH
                            .JePrenesenaDanovaPovinnost
                })
                .Select(group => new AiInvoiceTax
                {
                    Rate =
                        group.Key.Rate,

                    ReverseCharge =
                        group.Key.ReverseCharge,

                    TaxableAmount =
                        group.Sum(x => x.ZakladCM),

                    TaxAmount =
                        group.Key.ReverseCharge
                            ? 0
                            : group.Sum(
                                x => x.DanOdpocetCM)
                })
                .OrderBy(x => x.Rate)
                .ThenBy(x => x.ReverseCharge)
                .ToList();
        }

        /// <summary>
        /// Lines are ordered by CisloRadku, with Oid breaking ties so the order is repeatable. The
        /// description uses Text, or the product name when Text is blank. The unit uses the ISO
        /// code, or else Kod. VatRate is 0 without a SkupinaDPH and is not rounded, unlike
        /// CreateTaxes. Ean and SupplierCode are always null.
        /// </summary>
        private static System.Collections.Generic.List<AiInvoiceLine> CreateLines(
            FakturaDosla invoice)
        {
            return invoice.Radky
                .OrderBy(x => x.CisloRadku)
                .ThenBy(x => x.Oid)
                .Select(x => new AiInvoiceLine
                {
                    Description =
                        EmptyToNull(x.Text) ??
                        EmptyToNull(
                            x.Produkt?.Nazev),

                    Quantity =
                        Convert.ToDecimal(
                            x.Mnozstvi),

                    UnitCode =
                        EmptyToNull(
                            x.Jednotka?.ISOKod ??
                            x.Jednotka?.Kod),

                    UnitPrice =
                        x.Cena,

                    NetAmount =
                        x.Castka,

                    VatRate =
                        x.SkupinaDPH == null
                            ? 0
                            : Convert.ToDecimal(
                                x.SkupinaDPH.Sazba),

                    Ean =
                        null,

                    SupplierCode =
                        null
                })
                .ToList();
        }

        /// <summary>
        /// A cash-on-delivery flag wins over the type. Záloha maps to bank_transfer like Převodem.
        /// An unknown or null type, including a null paymentMethod, gives bank_transfer only when a
        /// bank account exists, and null otherwise.
        /// </summary>
        private static string MapPaymentMethod(
            ZpusobUhrady paymentMethod,
            BankovniUcet account)
        {
            if (paymentMethod?.JeDobirka == true)
            {
                return "cash_on_delivery";
            }

            return paymentMethod?.Typ switch
            {
                ZpusobUhrady.TypZpusobuUhradyEnum.Hotově =>
                    "cash",

                ZpusobUhrady.TypZpusobuUhradyEnum.Kartou =>
                    "card",

                ZpusobUhrady.TypZpusobuUhradyEnum.Převodem =>
                    "bank_transfer",

                ZpusobUhrady.TypZpusobuUhradyEnum.Záloha =>
                    "bank_transfer",

                _ =>
                    account != null
                        ? "bank_transfer"
                        : null
            };
        }

        /// <summary>
        /// The DateTime default is treated as no date and becomes null. Any other value keeps only
        /// its date part, dropping the time.
        /// </summary>
        private static DateTime? DateOrNull(
            DateTime value)
        {
            return value == default
                ? null
                : value.Date;
        }

        /// <summary>
        /// Null or whitespace-only input gives null; anything else is trimmed. For example "  123 "
        /// gives "123".
        /// </summary>
        private static string EmptyToNull(
            string value)
        {
            return string.IsNullOrWhiteSpace(value)
                ? null
                : value.Trim();
        }
    }
}
