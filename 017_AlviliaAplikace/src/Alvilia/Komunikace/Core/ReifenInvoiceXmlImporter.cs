/*
 * Reads a Reifen-format invoice XML and writes it into a FakturaDosla that is open for editing.
 * ReadXml turns the stream into text, FindInvoiceElement accepts either a root invoice or an
 * invoice_list holding exactly one unqualified invoice, and Deserialize maps that element onto the
 * ReifenInvoice model. Load checks the input and the target, then fills supplier, header, VAT
 * recapitulation and lines in that order, all through the invoice's Session. ReadXml and
 * IsSupported both put a seekable stream back at its starting position, so a stream can be probed
 * with IsSupported and then passed to Load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;

namespace Alvilia.Komunikace.Core;

public static partial class ReifenInvoiceXmlImporter
{
    /// <summary>
    /// Required on the root invoice or invoice_list element; the elements inside it are matched
    /// without a namespace.
    /// </summary>
    public const string Namespace = "http://www.reifen.net";

    /// <summary>
    /// Returns true only when the content holds exactly one usable invoice element; any read,
    /// decode or parse failure counts as unsupported rather than throwing.
    /// </summary>
    public static bool IsSupported(Stream stream)
    {
        if (stream is null)
        {
            return false;
        }

        long position = stream.CanSeek ? stream.Position : 0;
        try
        {
            return FindInvoiceElement(ReadXml(stream)) is not null;
        }
        catch
        {
            return false;
        }
        finally
        {
            if (stream.CanSeek)
            {
                stream.Position = position;
            }
        }
    }

    public static ReifenInvoice Deserialize(Stream stream)
    {
        if (stream is null)
        {
            throw new ArgumentNullException(nameof(stream));
        }

        XElement rootElement = FindInvoiceElement(ReadXml(stream))
            ?? throw new InvalidDataException("XML neobsahuje právě jednu fakturu ve formátu Reifen.");
        // The root name is rebuilt with the found element's own namespace, which is Namespace for
        // a top-level invoice and empty for one nested in invoice_list, so the one model class
        // reads both shapes.
        var serializer = new XmlSerializer(typeof(ReifenInvoice), new XmlRootAttribute("invoice") { Namespace = rootElement.Name.NamespaceName });
        using var reader = rootElement.CreateReader();
        return serializer.Deserialize(reader) as ReifenInvoice
            ?? throw new InvalidDataException("XML neobsahuje fakturu ve formátu Reifen.");
    }

    private static XElement? FindInvoiceElement(string xml)
    {
        XElement? rootElement = XDocument.Parse(xml).Root;
        if (rootElement?.Name.LocalName == "invoice" && rootElement.Name.NamespaceName == Namespace)
        {
            return rootElement;
        }

        if (rootElement?.Name.LocalName != "invoice_list" || rootElement.Name.NamespaceName != Namespace)
        {
            return null;
        }

        // Importer zpracovává jeden dokument. S rozšířeným obaletem zvládá
        // export právě jednoho rozhraní, ne libovolnou sbírku faktur.
        List<XElement> invoices = rootElement.Elements()
            .Where(x => x.Name.LocalName == "invoice" && string.IsNullOrEmpty(x.Name.NamespaceName))
            .Take(2)
            .ToList();
        // Take(2) is enough to tell one invoice from several: zero matches and two or more matches
        // both give null.
        return invoices.Count == 1 ? invoices[0] : null;
    }

    /// <summary>
    /// The checks down to the posted-receipt loop run before faktura is modified, so rejecting
    /// input at any of them leaves the invoice unchanged.
    /// </summary>
    public static async Task<FakturaDosla> Load(Stream stream, FakturaDosla faktura)
    {
        if (faktura is null)
        {
            throw new ArgumentNullException(nameof(faktura));
        }

        if (faktura.DatovyProstor?.Editable != true)
        {
            throw new InvalidOperationException("Faktura není otevřena ve změně.");
        }

        var invoice = Deserialize(stream);
        if (string.IsNullOrWhiteSpace(invoice.DocumentNumber))
        {
            throw new InvalidDataException("Reifen XML neobsahuje číslo faktury (DocumentNumber).");
        }

        if (invoice.LineLevels is null || invoice.LineLevels.Count == 0)
        {
            throw new InvalidDataException($"Faktura {invoice.DocumentNumber} neobsahuje žádné řádky LineLevel.");
        }

        // ToList snapshots the rows first; a single row whose Prijemka has JeZuctovan set blocks
        // the whole reload.
        foreach (RadekFakturyDosle existingRow in faktura.Radky.ToList())
        {
            if (existingRow.Prijemka?.JeZuctovan == true)
            {
                throw new InvalidOperationException("Fakturu nelze znovu načíst, protože obsahuje řádek spárovaný se zaúčtovanou příjemkou.");
            }
        }

        faktura.DatovyProstor.PridejValidacniLogiku(typeof(Prijemka));

        // A ZpusobPorizeni of Zápis_řádků is switched to Zápis_DPH and DoplnSablonuRadkuDPH is
        // called before ApplyTaxSummary writes into RadkyDPH; any other mode is left as it is.
        if (faktura.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_řádků)
        {
            faktura.ZpusobPorizeni = ZpusobPorizeniFDEnum.Zápis_DPH;
            faktura.DoplnSablonuRadkuDPH();
        }

        Session session = faktura.Session;
        // SellerParty wins; InvoiceIssuerParty is used only when SellerParty is absent.
        ReifenParty? seller = invoice.SellerParty ?? invoice.InvoiceIssuerParty;
        if (seller is null)
        {
            throw new InvalidDataException($"Faktura {invoice.DocumentNumber} neobsahuje SellerParty ani InvoiceIssuerParty.");
        }

        await ApplySupplierAsync(faktura, seller);
        // ApplyHeader must run before ApplyTaxSummary, because it sets MistoPlneni to Tuzemsko and
        // ApplyTaxSummary passes that value to LoadVatGroups.
        ApplyHeader(faktura, invoice);
        ApplyTaxSummary(faktura, invoice);
        ApplyLines(faktura, invoice);

        SupervisorCore.LogEvent("Import faktury došlé ve formátu Reifen XML", invoice.DocumentNumber, LogSeverityEnum.Information);
        return faktura;
    }

    private static void ApplyHeader(FakturaDosla faktura, ReifenInvoice invoice)
    {
        Session session = faktura.Session;

        faktura.Schvaleno = true;

        faktura.JsouCenySDPH = false;
        faktura.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
        faktura.EvidencniCisloDD = invoice.DocumentNumber;
        faktura.VariabilniSymbol = invoice.DocumentNumber;

        // XmlSerializer leaves IssueDate at default(DateTime) when the element is missing, and
        // this check rejects that; the fields assigned above are already written by then.
        if (invoice.IssueDate == default)
        {
            throw new InvalidDataException($"Faktura {invoice.DocumentNumber} neobsahuje platné IssueDate.");
        }

        faktura.DatumVystaveni = invoice.IssueDate;
        faktura.Datum = invoice.IssueDate;
        faktura.DUZP = invoice.IssueDate;
        DateTime? paymentDueDate = invoice.PaymentTerms?.PaymentNet?.PaymentDueDate;
        // PaymentDueDate is a non-nullable DateTime, so a missing element also yields default. In
        // that case the due date becomes the issue date plus 14 days.
        faktura.DatumSplatnosti = paymentDueDate.HasValue && paymentDueDate.Value != default
            ? paymentDueDate.Value
            : invoice.IssueDate.AddDays(14);
        // Taken from the invoice's own DatumPorizeni, not from the XML.
        faktura.MesicDPHDatum = new DateTime?(faktura.DatumPorizeni);
        faktura.Popis = "zboží";
        faktura.CastkaPredpis = invoice.Summary?.TotalAmount?.AmountValue ?? 0;
        // Order IDs "A1", "A1", " " and "B2" across the lines give "A1 B2": blanks are dropped and
        // duplicates merged before the result is cut to 100 characters.
        faktura.HS_Obj = Truncate(
            string.Join(" ", invoice.LineLevels
                .Select(x => x.References?.SuppliersOrderReference?.DocumentID)
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Distinct()),
            100);

        if (!string.IsNullOrWhiteSpace(invoice.DocumentCurrency))
        {
            // A match on ISOKod is tried before Kod. If DocumentCurrency is empty, the whole block
            // is skipped and Mena keeps its current value.
            Mena? mena = session.Query<Mena>().FirstOrDefault(x => x.ISOKod == invoice.DocumentCurrency)
                ?? session.Query<Mena>().FirstOrDefault(x => x.Kod == invoice.DocumentCurrency);
            faktura.Mena = mena ?? throw new InvalidOperationException($"V číselníku měn nebyl nalezen kód '{invoice.DocumentCurrency}'.");
        }
    }

    private static async Task ApplySupplierAsync(FakturaDosla faktura, ReifenParty seller)
    {
        Session session = faktura.Session;
        string? vatId = Normalize(seller.VATRegistrationID);
        string? ico = ExtractCzechIco(vatId);

        // The lookup goes by DIC first and then by the ICO derived from it. A non-Czech VAT ID
        // yields no ICO, so only the DIC match is tried.
        Firma? supplier = !string.IsNullOrWhiteSpace(vatId)
            ? session.Query<Firma>().FirstOrDefault(x => x.Dic == vatId)
            : null;
        supplier ??= !string.IsNullOrWhiteSpace(ico)
            ? session.Query<Firma>().FirstOrDefault(x => x.Ico == ico)
            : null;

        if (supplier is null)
        {
            // The new Firma is created in the invoice's Session, and
            // BLAdresarCore.ZkusNacistZAresuPodleIca is awaited only when an ICO could be derived.
            supplier = new Firma(session)
            {
                Ico = ico,
                Dic = vatId,
                Nazev = seller.Name,
            };
            if (!string.IsNullOrWhiteSpace(ico))
            {
                await BLAdresarCore.ZkusNacistZAresuPodleIca(supplier, false);
            }
        }

        // ICO, DIC and name are copied from the XML even when an existing Firma with different
        // values was found.
        faktura.Subjekt = supplier;
        faktura.Ico = ico;
        faktura.DIC = vatId;
        faktura.PravniSubjektJmeno = seller.Name;

        // A new PostovniAdresa is created on every import, and the same instance becomes both
        // SubjektSidlo and ProvozovnaAdresa.
        var address = new PostovniAdresa(session)
        {
            Ulice = seller.Address?.Street,
            Obec = seller.Address?.City,
            PSC = seller.Address?.PostCode,
        };
        if (!string.IsNullOrWhiteSpace(seller.Address?.CountryCode))
        {
            // Zeme stays null when no Zeme has a matching Kod.
            address.Zeme = session.Query<Zeme>().FirstOrDefault(x => x.Kod == seller.Address.CountryCode);
        }

        faktura.SubjektSidlo = address;
        faktura.ProvozovnaAdresa = address;
    }

    private static void ApplyTaxSummary(FakturaDosla faktura, ReifenInvoice invoice)
    {
        Session session = faktura.Session;
        List<ReifenTaxDetails> taxDetails = invoice.Summary?.TaxDetails ?? new List<ReifenTaxDetails>();
        List<SkupinaDPH> vatGroups = LoadVatGroups(session, taxDetails.Select(x => x.TaxRate), faktura.MistoPlneni);

        // Existing recapitulation rows are zeroed, not removed, so a rate that no longer appears
        // in the XML ends at zero instead of keeping earlier amounts.
        foreach (RadekDPH radekDPH in faktura.RadkyDPH.ToList())
        {
            radekDPH.ZakladCM = 0;
            radekDPH.DanOdpocetCM = 0;
        }

        foreach (ReifenTaxDetails tax in taxDetails)
        {
            SkupinaDPH vatGroup = ResolveVatGroup(vatGroups, tax.TaxRate);
            RadekDPH? recapitulation = faktura.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH?.Oid == vatGroup.Oid);
            if (recapitulation is null)
            {
                recapitulation = new RadekDPH(faktura.Session)
                {
                    SkupinaDPH = vatGroup,
                };
                faktura.RadkyDPH.Add(recapitulation);
            }

            // The amounts are assigned, not added, so if one rate appears twice the row keeps the
            // last entry's amounts; a missing amount element gives 0.
            recapitulation.ZakladCM = tax.TaxableAmount?.AmountValue ?? 0;
            recapitulation.DanOdpocetCM = tax.TaxAmount?.AmountValue ?? 0;
        }
    }

    /// <summary>
    /// An EAN match wins. Otherwise BuyersArticleID is compared with both Kod and KodDodavatele,
    /// and the result is null when neither identifier finds a product.
    /// </summary>
    private static Produkt? ResolveProduct(IEnumerable<Produkt> products, ReifenArticle? article)
    {
        string? ean = article?.ArticleIdentification?.EANUCCArticleID;
        string? code = article?.ArticleIdentification?.BuyersArticleID;

        Produkt? product = !string.IsNullOrWhiteSpace(ean)
            ? products.FirstOrDefault(x => x.EAN == ean)
            : null;
        if (product is null)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return null;
            }

            product = products.FirstOrDefault(x => x.Kod == code || x.KodDodavatele == code);
        }

        return product;
    }

    private static SkupinaDPH ResolveVatGroup(IEnumerable<SkupinaDPH> groups, decimal rate)
    {
        double numericRate = Convert.ToDouble(rate);
        // Sazba is compared by exact double equality after conversion, so a rate of 21m matches a
        // Sazba of 21.0. A group whose MistoPlneni is not Zadne is preferred over one that is.
        return groups.FirstOrDefault(x => x.Sazba == numericRate && x.MistoPlneni != MistoPlneniDPHEnum.Zadne)
            ?? groups.FirstOrDefault(x => x.Sazba == numericRate)
            ?? throw new InvalidOperationException($"Nebyla nalezena nákupní skupina DPH se sazbou {rate.ToString(CultureInfo.InvariantCulture)} %.");
    }

    /// <summary>
    /// Always reads the whole content from position 0 of a seekable stream, whatever its current
    /// position, and restores that position afterwards.
    /// </summary>
    private static string ReadXml(Stream stream)
    {
        long position = stream.CanSeek ? stream.Position : 0;
        try
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            byte[] bytes = memory.ToArray();
            string xml;
            try
            {
                // With throwOnInvalidBytes, malformed bytes raise DecoderFallbackException instead
                // of being replaced, and that exception is what triggers the fallback below.
                xml = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true)
                    .GetString(bytes);
            }
            catch (DecoderFallbackException)
            {
                // Czech source exports may use legacy Windows code pages;
                // invalid UTF-8 falls back to Windows-1250.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                xml = Encoding.GetEncoding(1250).GetString(bytes);
            }

            // Removing the BOM and leading whitespace puts any declaration at the very start,
            // where the anchored pattern can replace it with a bare version declaration. This
            // drops encoding and other attributes that no longer describe the already-decoded
            // string.
            return Regex.Replace(
                xml.TrimStart('\uFEFF', ' ', '\r', '\n', '\t'),
                @"^<\?xml[^?]*\?>",
                "<?xml version=\"1.0\"?>",
                RegexOptions.IgnoreCase);
        }
        finally
        {
            if (stream.CanSeek)
            {
                stream.Position = position;
            }
        }
    }

    /// <summary>
    /// Example: " cz 123 456 78 " becomes "CZ12345678".
    /// </summary>
    private static string? Normalize(string? value) =>
        value?.Replace(" ", string.Empty).Trim().ToUpperInvariant();

    /// <summary>
    /// Example: "CZ12345678" gives "12345678". "CZ1234567890" (ten digits) and "SK1234567890" both
    /// give null.
    /// </summary>
    private static string? ExtractCzechIco(string? vatId)
    {
        if (string.IsNullOrWhiteSpace(vatId) || !vatId.StartsWith("CZ", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        string digits = vatId[2..];
        return digits.Length == 8 && digits.All(char.IsDigit) ? digits : null;
    }

    /// <summary>
    /// A null value passes through unchanged; a 120-character value is cut to its first 100
    /// characters.
    /// </summary>
    private static string? Truncate(string? value, int length) =>
        value?.Length > length ? value[..length] : value;

}
