/*
 * Turns reports into attachment files in the temp folder and sends them in one email through the
 * platform supervisor. When documents are given, the first document supplies subject and body, and
 * each report is paired by index with a document. PDFs may get an ISDOC embedded, a watermark and
 * a signature. Depending on the document type and the JeVelrerel flag, extra files are added,
 * removed, or saved back to the invoice. Without documents, only the first report is exported, and
 * subject, body and recipient come from its export options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using Torravio.Framework;
using DevExpress.XtraPrinting;
using System.IO;

namespace Alvilia.Aplikace
{
    public static class EmailHelper
    {
        public static async Task SendEmail(List<IBlokovaneCislo> doklady, List<AXReport> reports, List<string> prijemci, string emailBody = null, string pripona = "pdf", bool convertHtmlToPlainText = true, bool otevritPostovniKlient = false)
        {
            
            // Null or empty document lists fall to the single-report branch at the end.
            if (doklady?.Any() ?? false)
            {
                var kb = doklady.FirstOrDefault() as DatovyObjekt;
                // Subject and body come from the first document, which receives all documents that
                // are DatovyObjekt instances.
                var emailObsah = kb.DejEmailovyObsah(doklady.OfType<DatovyObjekt>());

                string predmet = emailObsah.Predmet;
                string telo = emailObsah.Telo;
                bool jehtml = emailObsah.TeloJeHtml;
                if (jehtml && convertHtmlToPlainText)
                {
                    var imp = new ImplementaceHelper();
                    telo = imp.ConvertHTMLString2PlainString(telo);
                    jehtml = false;
                }
                List<string> tempfiles = new List<string>();
                int i = 0;
                // Reports are matched to documents by position, so there must be no more reports
                // than documents or doklady[i] throws.
                foreach (AXReport report in reports)
                {
                    IBlokovaneCislo doklad = doklady[i];
                    i++;
                    // The file is named after the document's text with slashes replaced, e.g.
                    // "FV/12" becomes "FV_12.pdf"; two documents with the same text write to the
                    // same file.
                    string tempfile = Path.Combine(SupervisorCore.PlatformSuperVisor.GetTempFolder(), $"{doklady[i-1].ThisString.Replace("/", "_")}.{pripona}");
                    if (pripona == "pdf")
                    {
                        // The signer's certificate name is set on the first data row before export
                        // so the rendered PDF can show it; with no certificate, null is stored.
                        if (report.DataSource is IEnumerable<AXReportDataStructure> ds)
                        {
                            ds.First().ElektronickyPodpis = AplikaceHelperCore.Implementace.DejCertifikatPodpisu(Uzivatel.PrihlasenehyUzivatel)?.FriendlyName;
                        }

                        using (MemoryStream ms = new MemoryStream())
                        {
                            report.ExportToPdf(ms);
                            if (doklad is FakturaVystavena fv)
                            {
                                // PrilozIsdoc may return null, in which case the plain export in
                                // ms is used below.
                                using (var stream = AplikaceHelperCore.Implementace.PrilozIsdoc(ms, fv))
                                {
                                    Stream mojestream = null;
                                    // Marks that mojestream is a new watermarked stream owned
                                    // here; otherwise it is stream or ms, which their own using
                                    // blocks dispose.
                                    bool neniZMs = false;
                                    try
                                    {
                                        if (SupervisorKlasikCore.JeVelrerel)
                                        {
                                            var uzivatel = Uzivatel.PrihlasenehyUzivatel;
                                            if (AplikaceHelperCore.Implementace.DejCertifikatPodpisu(uzivatel) != null)
                                            {
                                                mojestream = AplikaceHelperCore.Implementace.AddWatermark(stream ?? ms);
                                                neniZMs = true;
                                            }
                                            else
                                            {
                                                mojestream = stream ?? ms;
                                            }

                                        }
                                        else
                                        {

                                            mojestream = stream ?? ms;
                                        }

                                        using (var mojestream2 = AplikaceHelperCore.Implementace.PodepisPdf(mojestream, false))
                                        {
                                            using (var tempos = new FileStream(tempfile, FileMode.Create))
                                            {
                                                // Rewinds so the copy starts from the beginning
                                                // wherever signing left the position.
                                                mojestream2.Position = 0;
                                                mojestream2.CopyTo(tempos);
                                                tempos.Flush();
                                            }


                                        }
                                    }
                                    finally
                                    {
                                        if (SupervisorKlasikCore.JeVelrerel && neniZMs)
                                        {
                                            mojestream?.Dispose();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                using (var mojestream2 = AplikaceHelperCore.Implementace.PodepisPdf(ms, false))
                                {
                                    using (var tempos = new FileStream(tempfile, FileMode.Create))
                                    {
                                        mojestream2.Position = 0;
                                        mojestream2.CopyTo(tempos);
                                        tempos.Flush();
                                    }


                                }
                            }
                        }
                    }
                    else
                    {
                        // Any extension other than "pdf", including null, is exported as DOCX
                        // under that extension.
                        using (var tempos = new FileStream(tempfile, FileMode.Create))
                        {
                            report.ExportToDocx(tempos);
                            tempos.Flush();
                        }
                    }
                    // Marks where this document's files start in tempfiles; RemoveRange and Skip
                    // below rely on it.
                    int zacatek = tempfiles.Count;
                    tempfiles.Add(tempfile);
                    // Adds a separate ISDOC file unless the subject is missing or set to send
                    // issued invoices without ISDOC; the export is named after the document
                    // number.
                    if (doklad is FakturaVystavena fv2 && fv2.Subjekt != null && !fv2.Subjekt.OdesilatFVBezISDOC)
                    {
                        var uzivatel = Uzivatel.PrihlasenehyUzivatel;
                       var cert = AplikaceHelperCore.Implementace.DejCertifikatPodpisu(uzivatel);
                       if (Komunikace.Core.ISDOC.ExportFaktury(fv2.Oid, out string dok, cert, $"{((Doklad)doklad).Cislo}", null, null, fv2))
                        {
                            if (dok != null)
                            {
                                tempfiles.Add(dok);
                            }
                        }
                    }
                    if (SupervisorKlasikCore.JeVelrerel)
                    {
                        if (doklad is FakturaDosla fd)
                        {
                            // Removes the attachments collected for this document only, keeping
                            // files from documents earlier in the loop.
                            tempfiles.RemoveRange(zacatek, tempfiles.Count - zacatek);
                        }
                        // For received or issued orders and received invoices with a linked
                        // folder, every file's current version is downloaded to the temp folder
                        // and attached.
                        if ((doklad is ObjednavkaDosla od || doklad is ObjednavkaVystavena ov || doklad is FakturaDosla fdb) && ((DatovyObjekt)doklad).GUID?.Slozka != null)
                        {
                            foreach (var soubor in ((DatovyObjekt)doklad).GUID.Slozka.Soubory)
                            {
                                var pp = await soubor.Soubor.AktualniVerze.Stahnout(Torravio.Framework.SupervisorCore.PlatformSuperVisor.GetTempFolder());
                                tempfiles.Add(pp);
                            }
                        }
                        if (doklad is FakturaVystavena fv3)
                        {
                            // Attaches this invoice's own PDF files back to it and saves it; files
                            // from earlier documents are excluded by Skip(zacatek).
                            await fv3.PrilozSouborAUloz(tempfiles.Skip(zacatek).Where(x => x.EndsWith("pdf")).ToArray());
                        }
                    }
                }

                // With an explicit body, the HTML flag is the inverse of the conversion switch;
                // otherwise it follows the document body after any conversion, e.g. an HTML body
                // with conversion on is sent as plain text.
                bool tehtml = emailBody != null ? !convertHtmlToPlainText : jehtml;
                // The attachment list is copied, and the last argument is false when the mail
                // client should open and null otherwise.
                SupervisorCore.PlatformSuperVisor.SendEmail(predmet, emailBody ?? telo, prijemci, new List<string>(tempfiles), tehtml, otevritPostovniKlient ? false : null);


            }
            else
            {
                // Uses only the first report; an empty list leaves report null and fails at
                // report.Name.
                var report = reports.FirstOrDefault();

                using (var rr = new DevExpress.XtraRichEdit.RichEditDocumentServer())
                {
                    var nazev = report.Name;
                    // The name is the trimmed, lowercased report name, or "sestava", followed by
                    // date and time stamps and the extension defaulting to pdf; spaces become
                    // underscores, so "Faktura Vydana" gives "faktura_vydana_<date>_<time>.pdf".
                    var filnime = $"{(String.IsNullOrWhiteSpace(nazev) ? "sestava" : nazev.Trim()).ToLower()}_{DateTime.Now.ToString("yyyMMdd")}_{DateTime.Now.ToString("HHmm")}.{pripona ?? "pdf"}";
                    filnime = filnime.Replace(" ", "_");
                    var tempfile = Path.Combine(SupervisorCore.PlatformSuperVisor.GetTempFolder(), filnime);
                    // Unlike the document branch, a null extension here is treated as PDF.
                    if (pripona == null || pripona == "pdf")
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            if (report.DataSource is IEnumerable<AXReportDataStructure> ds)
                            {
                                ds.First().ElektronickyPodpis = AplikaceHelperCore.Implementace.DejCertifikatPodpisu(Uzivatel.PrihlasenehyUzivatel)?.FriendlyName;
                            }
                            report.ExportToPdf(ms);
                            using (var mojestream2 =
                            AplikaceHelperCore.Implementace.PodepisPdf(ms, false)
                            )
                            {
                                using (var tempos = new FileStream(tempfile, FileMode.Create))
                                {
                                    mojestream2.Position = 0;
                                    mojestream2.CopyTo(tempos);
                                }
                            }
                        }

                    }
                    else
                    {
                        using (var tempos = new FileStream(tempfile, FileMode.Create))
                        {
                            report.ExportToDocx(tempos);
                        }
                    }
                    // The HTML flag is the inverse of the conversion switch, whether or not an
                    // explicit body replaces the report's own.
                    SupervisorCore.PlatformSuperVisor.SendEmail(
                        report.ExportOptions.Email.Subject,
                        emailBody ?? report.ExportOptions.Email.Body,
                        new List<string>() { report.ExportOptions.Email.RecipientAddress },
                        new List<string>() { tempfile },
                        !convertHtmlToPlainText,
                        otevritPostovniKlient ? false : null
                    );
                }


            }





        }
    }
}
