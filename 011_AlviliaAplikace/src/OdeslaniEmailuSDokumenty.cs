/*
 * Sends saved documents by e-mail together with generated PDFs and stored files. OdeslatAsync
 * groups the selection by recipient, document type and template, and gives each group a new
 * temporary folder. Into it go a PDF for every document from DejDokladyKPrilozeni, an ISDOC copy
 * for qualifying issued invoices, and every file from the documents' folders listed by
 * DejDokumentyKPrilozeni, each named through DejVolnouCestu. The collected paths go either to
 * OtevritSmtpAsync, which uploads them into a new e-mail record and shows its form, or to the
 * platform mail client. The folder is deleted afterwards unless the mail client path succeeded.
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Alvilia.Aplikace;

internal static class OdeslaniEmailuSDokumenty
{
    /// <summary>
    /// A failure in any group throws out of the loop, so groups already handled stay sent and later
    /// groups are not processed.
    /// </summary>
    public static async Task OdeslatAsync(IEnumerable<Doklad> vyber, bool presSmtp)
    {
        // Nulls and duplicates are dropped, with Distinct using the documents' own equality; a
        // single unsaved document stops the whole call before any file is created.
        Doklad[] doklady = vyber.Where(x => x != null).Distinct().ToArray();
        if (doklady.Any(x => x.IsNew))
            throw new InvalidOperationException("Před odesláním s dokumenty nejprve uložte doklad.");
        // Documents share one e-mail only when recipient text, runtime type and template Oid all
        // match. A blank recipient is replaced by a new GUID string, so each document without an
        // address gets its own group: two invoices to "a@x" with the same template make one
        // e-mail, and two without an address make two.
        foreach (IGrouping<(string, Type, int?), Doklad> skupina in doklady.GroupBy(x => (
            string.IsNullOrWhiteSpace(DejPrijemce(x)) ? Guid.NewGuid().ToString() : DejPrijemce(x),
            x.GetType(),
            x.Sablona?.Oid)))
        {
            Doklad[] hlavniDoklady = skupina.ToArray();

            // Holds the group's documents plus any delivery notes and orders their templates ask
            // to attach.
            List<DatovyObjekt> dokladyKPrilozeni = DejDokladyKPrilozeni(hlavniDoklady);
            // A new folder with a 32-hex-digit name ("N" format) for each group keeps the files of
            // different groups apart and lets cleanup remove the folder as a whole.
            string adresar = Path.Combine(PlatformSuperVisor.GetTempFolder(),
                "EmailSDokumenty", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(adresar);
            List<string> cesty = [];
            // Stays false on any exception and on the SMTP path, so in those cases the finally
            // block removes the folder.
            bool ponechatProKlienta = false;
            try
            {
                foreach (DatovyObjekt data in dokladyKPrilozeni)
                {
                    // The PDF is named after the document's ThisString; repeated names get " (2)",
                    // " (3)" and so on.
                    string cesta = DejVolnouCestu(adresar, data.ThisString + ".pdf");
                    VytvorPdf(data, cesta);
                    cesty.Add(cesta);
                    // ISDOC is added only for issued invoices that have a subject whose
                    // OdesilatFVBezISDOC is false; an invoice without a subject gets only the PDF.
                    if (data is FakturaVystavena faktura && faktura.Subjekt != null
                        && !faktura.Subjekt.OdesilatFVBezISDOC)
                    {
                        X509Certificate2 certifikat = AplikaceHelper.DejCertifikatPodpisu(
                            Uzivatel.PrihlasenehyUzivatel);
                        // A false result or an empty output path aborts the whole group, and the
                        // folder is then cleaned up by the finally block.
                        if (!Komunikace.Core.ISDOC.ExportFaktury(faktura.Oid, out string cestaISDOC,
                                certifikat, faktura.Cislo.ToString(), null, null, faktura)
                            || string.IsNullOrEmpty(cestaISDOC))
                            throw new InvalidOperationException(
                                "Nepodařilo se připravit ISDOC faktury " + faktura.ThisString + ".");
                        // The export output is copied into the group folder under a free name; the
                        // file at cestaISDOC stays where the export wrote it.
                        string cestaKopie = DejVolnouCestu(adresar, Path.GetFileName(cestaISDOC));
                        File.Copy(cestaISDOC, cestaKopie);
                        cesty.Add(cestaKopie);
                    }
                }

                foreach (Soubor soubor in DejDokumentyKPrilozeni(hlavniDoklady))
                {
                    try
                    {
                        if (soubor.AktualniVerze == null)
                            throw new InvalidOperationException("Soubor nemá aktuální verzi.");
                        using (Stream obsah = await DokumentyHelperCore.Implementace.StahniDokument(soubor.AktualniVerze))
                        {
                            if (obsah == null)
                                throw new IOException("Úložiště nevrátilo obsah souboru.");
                            // Seekable streams are rewound before copying; a non-seekable stream
                            // is copied from its current position.
                            if (obsah.CanSeek)
                                obsah.Position = 0;
                            string cesta = DejVolnouCestu(adresar, soubor.CelyNazev);
                            using (FileStream cil = File.Create(cesta))
                                await obsah.CopyToAsync(cil);
                            cesty.Add(cesta);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Every failure for one file, including a missing version or a null
                        // stream, is rethrown with the file name and the original as inner
                        // exception, so one bad file stops the e-mail for the whole group.
                        throw new InvalidOperationException(
                            $"Nelze přiložit dokument „{soubor.CelyNazev}“. E-mail nebyl připraven.", ex);
                    }
                }

                // All documents in the group share the same recipient text; the first one builds
                // the subject and body for all of them.
                Doklad hlavni = hlavniDoklady[0];
                EmailovyObsah emailObsah = hlavni.DejEmailovyObsah(hlavniDoklady.Cast<DatovyObjekt>());
                if (presSmtp)
                {
                    await OtevritSmtpAsync(hlavniDoklady, emailObsah, cesty);
                    // Skips the mail-client branch with ponechatProKlienta still false, so the
                    // folder is deleted once the attachments have been uploaded.
                    continue;
                }

                string telo = emailObsah.Telo;
                bool telaJeHtml = emailObsah.TeloJeHtml;
                // An HTML body is kept only when the configured client is EmailKlientEnum.Outlook;
                // for any other client it is converted to plain text first.
                if (telaJeHtml && AplikaceHelper.NastaveniProgramuObsolote.Vzhled
                    .EmailovyKlient != EmailKlientEnum.Outlook)
                {
                    telo = new ImplementaceHelper().ConvertHTMLString2PlainString(telo);
                    telaJeHtml = false;
                }

                // The recipient text is split on semicolons and commas and trimmed, e.g. "a@x;
                // b@y," gives ["a@x", "b@y"]; a null or blank recipient gives an empty list.
                List<string> prijemce = (DejPrijemce(hlavni) ?? "")
                    .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Trim()).ToList();
                // SendEmail reports failure as a non-empty error string, which is turned into an
                // exception here.
                string chyba = PlatformSuperVisor.SendEmail(emailObsah.Predmet, telo,
                    prijemce, cesty, telaJeHtml, false);
                if (!string.IsNullOrEmpty(chyba))
                    throw new InvalidOperationException(chyba);
                // After a successful handoff the folder is kept, so the attachment paths passed to
                // the mail client remain on disk.
                ponechatProKlienta = true;
            }
            finally
            {
                if (!ponechatProKlienta)
                {
                    // Only IO and access errors during cleanup are caught and logged as warnings;
                    // any exception from the try block still propagates.
                    try
                    {
                        // Deleting files alone is enough because every path in the folder was
                        // created directly inside it.
                        foreach (string cesta in Directory.GetFiles(adresar))
                            File.Delete(cesta);
                        Directory.Delete(adresar);
                    }
                    catch (IOException ex) { 
                        SupervisorCore.LogException(ex, LogSeverityEnum.Warning); }
                    catch (UnauthorizedAccessException ex) { 
                        SupervisorCore.LogException(ex, LogSeverityEnum.Warning); }
                }
            }
        }
    }

    /// <summary>
    /// Starts with the main documents. For each issued invoice whose template is a
    /// SablonaFakturaVystavena, it appends delivery notes from the invoice's groups when
    /// PrilozitDLkEmailu is set, and service orders or loans from its rows when
    /// PrilozitZakazkyKEmailu is set. Items with an empty ThisString are skipped because that text
    /// becomes the PDF file name. The Contains checks keep an item once even when several invoices
    /// refer to it.
    /// </summary>
    internal static List<DatovyObjekt> DejDokladyKPrilozeni(IEnumerable<Doklad> hlavniDoklady)
    {
        List<DatovyObjekt> dokumenty = hlavniDoklady.Cast<DatovyObjekt>().Distinct().ToList();
        // ToArray takes a snapshot of the invoices because the list gains items inside the loop.
        foreach (FakturaVystavena faktura in dokumenty.OfType<FakturaVystavena>().ToArray())
        {
            if (faktura.Sablona is not SablonaFakturaVystavena sablona)
                continue;
            if (sablona.PrilozitDLkEmailu)
            {
                foreach (DodaciList dl in faktura.Skupiny.Select(x => x.DL)
                    .Where(x => x != null && !string.IsNullOrEmpty(x.ThisString)))
                    if (!dokumenty.Contains(dl))
                        dokumenty.Add(dl);
            }
            if (sablona.PrilozitZakazkyKEmailu)
            {
                // The type tests also drop rows without an order, since null matches neither type.
                foreach (Zakazka zakazka in faktura.Radky.Select(x => x.Zakazka)
                    .Where(x => (x is ServisniZakazka || x is Zapujcka) && !string.IsNullOrEmpty(x.ThisString)).Distinct())
                    if (!dokumenty.Contains(zakazka))
                        dokumenty.Add(zakazka);
            }
        }
        return dokumenty;
    }

    /// <summary>
    /// Collects the files from the folders of documents that have one; documents without a GUID or
    /// folder add nothing, and a file reached through several documents appears once.
    /// </summary>
    internal static List<Soubor> DejDokumentyKPrilozeni(IEnumerable<Doklad> hlavniDoklady)
        => hlavniDoklady.Where(x => x.GUID?.Slozka != null)
            .SelectMany(x => x.GUID.Slozka.VsechnySoubory).Where(x => x != null).Distinct().ToList();

    /// <summary>
    /// Turns a name into a path in adresar that does not exist yet. Invalid characters become '_',
    /// trailing spaces and dots are removed, and a null or blank result becomes "priloha". If the
    /// name is taken, a counter goes before the extension: "FV 1/7.pdf" becomes "FV 1_7.pdf", then
    /// "FV 1_7 (2).pdf". The file is not created here, so callers create it before asking for the
    /// next name.
    /// </summary>
    internal static string DejVolnouCestu(string adresar, string nazev)
    {
        char[] zakazane = Path.GetInvalidFileNameChars();
        string bezpecnyNazev = new(((nazev ?? "priloha")).Select(x => zakazane.Contains(x) ? '_' : x)
            .ToArray());
        bezpecnyNazev = bezpecnyNazev.TrimEnd(' ', '.');
        if (string.IsNullOrWhiteSpace(bezpecnyNazev))
            bezpecnyNazev = "priloha";
        string cesta = Path.Combine(adresar, bezpecnyNazev);
        int poradi = 2;
        while (File.Exists(cesta))
            cesta = Path.Combine(adresar, Path.GetFileNameWithoutExtension(bezpecnyNazev)
                + " (" + poradi++ + ")" + Path.GetExtension(bezpecnyNazev));
        return cesta;
    }

    private static string DejPrijemce(Doklad doklad)
    {
        // Complaints go to the supplier's e-mail address; every other document uses its own
        // DejPrijemceEmailu.
        if (doklad is Reklamace reklamace)
            return reklamace.DodavatelEmail;
        return doklad.DejPrijemceEmailu();
    }

    /// <summary>
    /// Renders the document's report to PDF, passes it through PrilozIsdoc for issued invoices and
    /// optionally through AddWatermark, always runs it through PodepisPdf, and writes the result to
    /// cesta.
    /// </summary>
    private static void VytvorPdf(DatovyObjekt data, string cesta)
    {
        using AXReport report = AplikaceHelper.DejReport(data, null);
        if (report == null)
            throw new InvalidOperationException(
                "Pro doklad " + data.ThisString + " nebyla nalezena tisková sestava.");
        X509Certificate2 certifikat = AplikaceHelper.DejCertifikatPodpisu(Uzivatel.PrihlasenehyUzivatel);
        // Before export, the signing certificate's friendly name, or null when there is no
        // certificate, is written into the first data record.
        if (report.DataSource is IEnumerable<AXReportDataStructure> struktura)
        {
            AXReportDataStructure hlavni = struktura.FirstOrDefault();
            if (hlavni != null)
                hlavni.ElektronickyPodpis = certifikat?.FriendlyName;
        }
        using MemoryStream ms = new();
        report.ExportToPdf(ms);
        ms.Position = 0;
        // Only issued invoices get a PrilozIsdoc stream; for other documents it stays null and the
        // plain PDF is used.
        Stream isdoc = (data as FakturaVystavena) is FakturaVystavena faktura
            ? AplikaceHelper.PrilozIsdoc(ms, faktura) : null;
        try
        {
            // A watermark is applied only when the document is an issued invoice, JeVelrerel is
            // set and a certificate exists.
            Stream baze = isdoc ?? ms;
            using Stream vodoznak = (data is FakturaVystavena && SupervisorKlasikCore.JeVelrerel
                && certifikat != null) ? AplikaceHelper.AddWatermark(baze) : null;
            using Stream podepsano = AplikaceHelper.PodepisPdf(vodoznak ?? baze, false);
            using FileStream vystup = File.Create(cesta);
            // Rewinds the signed stream so that CopyTo writes its whole content.
            podepsano.Position = 0;
            podepsano.CopyTo(vystup);
        }
        finally
        {
            // The ISDOC stream is not under a using declaration, so it is disposed here even when
            // signing or writing fails.
            isdoc?.Dispose();
        }
    }

    /// <summary>
    /// Creates a new e-mail record through the detail form for EmailovaZprava and fills it from the
    /// first document and obsah. It links all the group's documents, uploads every file in cesty
    /// into the record's folder and then shows the form. On any exception the form is disposed and
    /// the exception is rethrown, so a half-filled form is never shown.
    /// </summary>
    private static async Task OtevritSmtpAsync(Doklad[] doklady, EmailovyObsah obsah, List<string> cesty)
    {
        if (ChovaniAplikace.DejFormDetailu(null, typeof(EmailovaZprava)) is not
            Forms.FormKarta<EmailovaZprava> form)
            throw new InvalidOperationException("Nelze otevřít formulář e-mailové zprávy.");
        try
        {
            object o = form.Poridit(null, 0, null);
            if (o is not EmailovaZprava email)
                throw new InvalidOperationException("Nelze vytvořit e-mailovou zprávu.");
            email.OdeslatPresSMTPBranu = true;
            email.Prijemci = DejPrijemce(doklady[0]);
            email.Odesilatel = doklady[0].DejEmailOdesilatele();
            email.Nazev = obsah.Predmet;
            email.Telo = obsah.Telo;
            email.TeloJeHtml = obsah.TeloJeHtml;
            foreach (Doklad doklad in doklady)
                email.PridejVazbuNaObjekt(doklad);
            // The folder has to exist before VytvorDokument can add versions to it.
            email.GUID.VytvorSlozkuObjektuPokudPotreba(true);
            foreach (string cesta in cesty)
            {
                string nazev = Path.GetFileName(cesta);
                VerzeSouboru verze = await DokumentyHelper.VytvorDokument(nazev, email.GUID.Slozka, cesta);
                if (verze == null)
                    throw new IOException("Nepodařilo se připravit přílohu „" + nazev + "“.");
                IAXDokumentyProviderCore provider = DokumentyHelper.Provider.Implementace;
                Guid guid = verze.GUID.GUID;
                using (FileStream stream = File.OpenRead(cesta))
                {
                    // The upload call is synchronous, so it runs on a pool thread while the caller
                    // awaits it; the file stream stays open until it returns.
                    string url = await Task.Run(() =>
                        provider.NahrejSouborBase(guid, nazev, stream));
                    // An empty URL counts as a failed upload.
                    if (string.IsNullOrWhiteSpace(url))
                        throw new IOException("Nepodařilo se přiložit soubor „" + nazev + "“.");
                    verze.Url = url;
                    // The stream length equals the size of the uploaded file.
                    verze.Velikost = stream.Length;
                }
            }
            form.Show();
        }
        catch
        {
            form.Dispose();
            throw;
        }
    }
}
