/*
 * Fills an existing PokladniDoklad from an ISDOC invoice, read either from a stream or from an
 * already loaded Invoice. The Invoice overload checks the document state and the invoice's
 * required parts before it writes anything. It then sets the supplier, the header (dates,
 * currency, rate) and the tax lines, in that order, and logs the import under the invoice ID. The
 * supplier is matched by normalized Ico or Dic, or created as a new Firma. The currency must
 * already exist in the Mena codebook.
 */
using System.Globalization;
using Torravio.Framework;
using DevExpress.Xpo;
using ISDOCNet;
using System.IO;

namespace Alvilia.Aplikace;

public static partial class ISDOCPokladniDokladImporter
{
    public static async Task<PokladniDoklad> Load(
        Stream stream,
        PokladniDoklad doklad)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(nameof(stream));
        }

        // Parsing is left to Invoice.Load, and the parsed invoice then goes through the same
        // checks as one passed in directly.
        var invoice = Invoice.Load(stream);
        return await Load(invoice, doklad);
    }

    public static async Task<PokladniDoklad> Load(
        Invoice invoice,
        PokladniDoklad doklad)
    {
        if (invoice == null)
        {
            throw new ArgumentNullException(nameof(invoice));
        }

        if (doklad == null)
        {
            throw new ArgumentNullException(nameof(doklad));
        }

        // A null DatovyProstor also fails this check, because the null-conditional gives null,
        // which is not true.
        if (doklad.DatovyProstor?.Editable != true)
        {
            throw new InvalidOperationException("Pokladní doklad není otevřen ve změně.");
        }

        // Checked here because ApplyHeader reads IssueDate.Value without a check of its own.
        if (!invoice.IssueDate.HasValue)
        {
            throw new InvalidDataException("ISDOC neobsahuje datum vystavení.");
        }

        var taxLines = invoice.TaxTotal?.TaxSubTotal;

        if (taxLines == null || taxLines.Count == 0)
        {
            throw new InvalidDataException("ISDOC neobsahuje daňovou rekapitulaci.");
        }

        var session = doklad.Session;

        var supplier = invoice.AccountingSupplierParty?.Party;

        if (supplier == null)
        {
            throw new InvalidDataException("ISDOC neobsahuje dodavatele.");
        }

        // The supplier is applied before the header, so a currency missing from the codebook
        // throws only after Subjekt has already been set on the document.
        await ApplySupplierAsync(doklad, supplier);

        ApplyHeader(doklad, invoice);
        ApplyTaxLines(
            doklad,
            invoice,
            taxLines);

        SupervisorCore.LogEvent(
            "Import pokladního dokladu ve formátu ISDOC",
            invoice.ID,
            LogSeverityEnum.Informace);

        return doklad;
    }

    private static async Task ApplySupplierAsync(
        PokladniDoklad doklad,
        Party supplier)
    {
        var session = doklad.Session;

        var ico = Normalize(
            supplier.PartyIdentification?.ID);

        var dic = Normalize(
            supplier.PartyTaxScheme?.CompanyID);

        // Ico takes precedence, and Dic is searched only when no Firma matches the Ico. A blank
        // value skips its query entirely.
        var firma =
            !string.IsNullOrWhiteSpace(ico)
                ? session.Query<Firma>().FirstOrDefault(x => x.Ico == ico)
                : null;

        firma =
            firma
            ?? (!string.IsNullOrWhiteSpace(dic)
                ? session.Query<Firma>().FirstOrDefault(x => x.Dic == dic)
                : null);

        if (firma == null)
        {
            // A new Firma keeps the normalized identifiers and the supplier's name, and the ARES
            // lookup is tried only when an Ico exists.
            firma = new Firma(session)
            {
                Ico = ico,
                Dic = dic,
                Nazev = supplier.PartyName?.Name
            };

            if (!string.IsNullOrWhiteSpace(ico))
            {
                await BLAdresarCore.ZkusNacistZAresuPodleIca(
                    firma,
                    false);
            }
        }

        doklad.Subjekt = firma;
    }

    private static void ApplyHeader(
        PokladniDoklad doklad,
        Invoice invoice)
    {
        var issueDate = invoice.IssueDate.Value;

        doklad.DruhDokladu = DruhPokladnihoDokladuEnum.VÝDEJ;
        doklad.Datum = issueDate;
        // DUZP falls back to the issue date when the invoice has no TaxPointDate.
        doklad.DUZP = invoice.TaxPointDate ?? issueDate;
        doklad.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
        doklad.Popis = invoice.Note;

        // A non-blank foreign currency code wins over the local one. The code is then matched
        // first against ISOKod and only then against Kod.
        var currencyCode =
            !string.IsNullOrWhiteSpace(
                invoice.ForeignCurrencyCode)
                ? invoice.ForeignCurrencyCode
                : invoice.LocalCurrencyCode;

        var mena =
            doklad.Session.Query<Mena>()
                .FirstOrDefault(x => x.ISOKod == currencyCode)
            ?? doklad.Session.Query<Mena>()
                .FirstOrDefault(x => x.Kod == currencyCode);

        if (mena == null)
        {
            throw new InvalidOperationException(
                $"V číselníku měn nebyl nalezen kód '{currencyCode}'.");
        }

        doklad.Mena = mena;

        if (!string.IsNullOrWhiteSpace(
            invoice.ForeignCurrencyCode))
        {
            // Only foreign-currency invoices set KurzMeny. A missing CurrRate becomes 1, and the
            // decimal is narrowed to float. Local-currency imports leave KurzMeny as the document
            // already had it.
            doklad.KurzMeny = Convert.ToSingle(
                invoice.CurrRate ?? 1M,
                CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Removes spaces, trims any remaining whitespace and upper-cases, so " cz 123 " becomes
    /// "CZ123". Blank input returns null, which makes the callers skip their query.
    /// </summary>
    private static string Normalize(string value)
    {
        return string.IsNullOrWhiteSpace(value)
            ? null
            : value
                .Replace(" ", string.Empty)
                .Trim()
                .ToUpperInvariant();
    }
}
