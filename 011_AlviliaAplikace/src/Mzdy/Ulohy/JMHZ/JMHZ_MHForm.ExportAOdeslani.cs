/*
 * Exports, validates and sends the monthly JMHZ report, and turns a GovTalk processing response
 * into readable text. Export and both send paths take the report period from the print fields or
 * the form controls and store it in the shared fields rok and mesic, which the file-name and note
 * helpers read later, so those helpers must run after the period is set. Person forms are checked
 * first, except for storno, and the generated XML is then saved to a temporary file for XSD
 * validation. A JMHZ report record is stored only after a valid export or a confirmed send. The
 * two send handlers share PripravJmhzDokumentProOdeslani, which returns null after it has already
 * shown the reason for stopping.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Builds a response DTO from the first ProcessingResult element in the CSSZ namespace and
        /// returns an empty DTO when there is none. Numeric attributes go through ParseInt, so
        /// missing or non-numeric values become 0. A single protocol is added only when a Details
        /// element exists.
        /// </summary>
        DzmhOdpovedDto NactiDzmhOdpovedZGovTalkObalky(XDocument dokument)
        {
            DzmhOdpovedDto odpoved = new DzmhOdpovedDto();

            XElement processingResult = dokument.Descendants(CsszEnvelopeNamespace + "ProcessingResult").FirstOrDefault();
            if (processingResult == null)
            {
                return odpoved;
            }

            // Casting a missing attribute to string gives null, so absent attributes leave the
            // text fields null rather than throwing.
            odpoved.StavNazev = (string)processingResult.Attribute("result");
            odpoved.HlavniKodChyby = ParseInt((string)processingResult.Attribute("errNumber"));
            odpoved.HlavniTextChyby = (string)processingResult.Attribute("errMsg");
            odpoved.PocetChyb = ParseInt((string)processingResult.Attribute("countErr"));
            odpoved.PocetPolozek = ParseInt((string)processingResult.Attribute("count"));
            odpoved.PocetVarovani = ParseInt((string)processingResult.Attribute("countWar"));

            // Descendants searches the whole document, not only the ProcessingResult subtree, and
            // takes the first CorrelationID found in the GovTalk namespace.
            string correlationId = dokument.Descendants(GovTalkEnvelopeNamespace + "CorrelationID")
                .Select(x => x.Value)
                .FirstOrDefault();

            // A blank correlation ID does not overwrite any IdPodani value already in the DTO.
            if (!string.IsNullOrWhiteSpace(correlationId))
            {
                odpoved.IdPodani = correlationId;
            }

            XElement details = processingResult.Element(CsszEnvelopeNamespace + "Details");
            if (details == null)
            {
                return odpoved;
            }

            // The protocol reuses the top-level error code and status name and gets no dates, so
            // the text builder sorts it as DateTime.MinValue.
            DzmhProtokolDto protokol = new DzmhProtokolDto
            {
                Kod = odpoved.HlavniKodChyby,
                Nazev = odpoved.StavNazev
            };

            foreach (XElement item in details.Elements(CsszEnvelopeNamespace + "Item"))
            {
                string result = (string)item.Attribute("result");
                string subtype = (string)item.Attribute("subtype");
                string id = (string)item.Attribute("identifier");
                string idFormulare = (string)item.Attribute("sqnr");
                string popis = (string)item.Attribute("errMsg");
                int kodChyby = ParseInt((string)item.Attribute("errNum"));

                // The match ignores case, so "error" and "ERROR" are both kept, while an item with
                // result "WARNING" or no result attribute is skipped and never shows up in the
                // error list.
                if (!string.Equals(result, "ERROR", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                protokol.Chyby.Add(new DzmhChybaDto
                {
                    CastPodani = subtype,
                    Id = id,
                    IdFormulare = idFormulare,
                    Kod = kodChyby,
                    Popis = popis
                });
            }

            // The protocol is added even when no item was an error, and the text builder then
            // prints "Bez chyb" for it.
            odpoved.Protokoly.Add(protokol);
            return odpoved;
        }

        /// <summary>
        /// Builds the Czech status text. Header lines appear only for non-blank strings and
        /// positive numbers, followed by one block per protocol.
        /// </summary>
        string SestavTextDzmhOdpovedi(DzmhOdpovedDto odpoved)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("Výsledek dotazu na stav JMHZ");
            text.AppendLine();

            if (!string.IsNullOrWhiteSpace(odpoved.VariabilniSymbol))
            {
                text.AppendLine($"VS: {odpoved.VariabilniSymbol}");
            }

            // The period is printed only when both parts are positive, without zero padding. For
            // example, Mesic 3 and Rok 2024 give "Období: 3/2024".
            if (odpoved.Mesic > 0 && odpoved.Rok > 0)
            {
                text.AppendLine($"Období: {odpoved.Mesic}/{odpoved.Rok}");
            }

            if (!string.IsNullOrWhiteSpace(odpoved.IdPodani))
            {
                text.AppendLine($"ID podání: {odpoved.IdPodani}");
            }

            // A positive status code is printed with its name. Otherwise the name alone is printed
            // if it is not blank.
            if (odpoved.StavKod > 0)
            {
                text.AppendLine($"Stav hlášení: {odpoved.StavKod} - {odpoved.StavNazev}");
            }
            else if (!string.IsNullOrWhiteSpace(odpoved.StavNazev))
            {
                text.AppendLine($"Stav hlášení: {odpoved.StavNazev}");
            }

            if (odpoved.DatumZpracovani.HasValue)
            {
                text.AppendLine($"Datum zpracování: {odpoved.DatumZpracovani.Value:dd.MM.yyyy HH:mm:ss}");
            }

            // The three counters are printed together when any one of them is positive, so zeros
            // can appear next to a non-zero count.
            if (odpoved.PocetPolozek > 0 || odpoved.PocetChyb > 0 || odpoved.PocetVarovani > 0)
            {
                text.AppendLine($"Počet položek: {odpoved.PocetPolozek}");
                text.AppendLine($"Počet chyb: {odpoved.PocetChyb}");
                text.AppendLine($"Počet varování: {odpoved.PocetVarovani}");
            }

            if (odpoved.HlavniKodChyby > 0)
            {
                text.AppendLine($"Hlavní chyba: {odpoved.HlavniKodChyby} - {odpoved.HlavniTextChyby}");
            }

            text.AppendLine();

            // With no protocols the text ends with a notice and the per-protocol section is
            // skipped.
            if (odpoved.Protokoly.Count == 0)
            {
                text.AppendLine("Nebyl vrácen žádný protokol.");
                return text.ToString();
            }

            // Protocols print newest first, and those with no date go last because a missing date
            // is treated as DateTime.MinValue.
            foreach (DzmhProtokolDto protokol in odpoved.Protokoly.OrderByDescending(x => x.DatumProtokolu ?? DateTime.MinValue).ToList())
            {
                text.AppendLine($"Protokol: {protokol.Kod} - {protokol.Nazev}");
                if (protokol.DatumProtokolu.HasValue)
                {
                    text.AppendLine($"  Datum protokolu: {protokol.DatumProtokolu.Value:dd.MM.yyyy HH:mm:ss}");
                }

                if (protokol.DatumPodani.HasValue)
                {
                    text.AppendLine($"  Datum podání: {protokol.DatumPodani.Value:dd.MM.yyyy HH:mm:ss}");
                }

                if (!string.IsNullOrWhiteSpace(protokol.IdKonkretnihoPodani))
                {
                    text.AppendLine($"  ID konkrétního podání: {protokol.IdKonkretnihoPodani}");
                }

                if (protokol.Chyby.Count == 0)
                {
                    text.AppendLine("  Bez chyb");
                    text.AppendLine();
                    continue;
                }

                text.AppendLine($"  Počet chyb: {protokol.Chyby.Count}");
                foreach (DzmhChybaDto chyba in protokol.Chyby)
                {
                    // The optional parts print only when not blank. IdFormulare "5" with an empty
                    // Id gives "  - [subtype] 12 (formulář 5): text".
                    string idFormulare = string.IsNullOrWhiteSpace(chyba.IdFormulare) ? string.Empty : $" (formulář {chyba.IdFormulare})";
                    string id = string.IsNullOrWhiteSpace(chyba.Id) ? string.Empty : $" [{chyba.Id}]";
                    text.AppendLine($"  - [{chyba.CastPodani}] {chyba.Kod}{idFormulare}{id}: {chyba.Popis}");
                }

                text.AppendLine();
            }

            return text.ToString();
        }

        /// <summary>
        /// Returns 0 when TryParse fails, so null, blank and non-numeric input all look the same as
        /// a real 0 to callers.
        /// </summary>
        static int ParseInt(string hodnota)
        {
            int.TryParse(hodnota, out int vysledek);
            return vysledek;
        }

        /// <summary>
        /// Parses with the invariant culture and allows extra whitespace. RoundtripKind keeps the
        /// Kind that a "Z" or offset suffix gives. Blank or unparseable input returns null.
        /// </summary>
        static DateTime? ParseDateTime(string hodnota)
        {
            if (string.IsNullOrWhiteSpace(hodnota))
            {
                return null;
            }

            if (DateTime.TryParse(
                hodnota,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AllowLeadingWhite |
                DateTimeStyles.AllowTrailingWhite |
                DateTimeStyles.AllowInnerWhite |
                DateTimeStyles.RoundtripKind,
                out DateTime vysledek))
            {
                return vysledek;
            }

            return null;
        }

        /// <summary>
        /// Sends the report as a VREP message. An async void handler has no task to carry an
        /// exception, so everything is wrapped in try/catch and shown to the user.
        /// </summary>
        async void OdeslatPresVREP_Clicked(object sender, EventArgs e)
        {
            try
            {
            // A null result means a check failed and its message has already been shown.
            XDocument document = await PripravJmhzDokumentProOdeslani();
            if (document == null)
            {
                return;
            }

            XmlDocument xmlDocument = BLKomunikaceMzdy.ToXmlDocument(document);
            // This note uses a dash ("JMHZ 3-2024") and is also passed to NajdiNovouVrepZpravu
            // after sending. The data box path uses a different note format.
            string poznamkaVrep = $"JMHZ {mesic}-{rok}";
            // The last message OID is read before sending and passed with the note to
            // NajdiNovouVrepZpravu to locate the message this send created.
            int posledniOidVrepZpravy = DejPosledniOidVrepZpravy();

            await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.Zadna, null, xmlDocument, null, poznamkaVrep);

            VrepZpravaReference odeslanaVrepZprava = NajdiNovouVrepZpravu(posledniOidVrepZpravy, poznamkaVrep);

            // If the sent message is not found, no report record is stored and the user sees no
            // message.
            if (odeslanaVrepZprava != null)
            {
                UlozJmhzHlaseni(
                    document,
                    JMHZZpusobOdeslaniEnum.VREP,
                    JMHZStavHlaseniEnum.Odesláno,
                    DejNazevJmhzXmlSouboru(),
                    null,
                    odeslanaVrepZprava.Oid,
                    odeslanaVrepZprava.CorrelationID);
            }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        /// <summary>
        /// Shows a report in a modal text dialog that is disposed once it closes. Blank text shows
        /// a warning message box instead.
        /// </summary>
        void ShowValidationReport(string title, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                SupervisorCore.ShowDialogMessage("Nebyl nalezen žádný text validační zprávy.", title, AXDialogButtons.Ok, AXDialogIcons.Warning);
                return;
            }

            using (DialogTextovyProtokol dialog = new DialogTextovyProtokol(null))
            {
                dialog.IsNested = true;
                dialog.ShowOKButton = true;
                dialog.Title = title;
                dialog.Protokol = text;
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Returns the intro line, then the optional file path, then a blank line. The caller
        /// appends the body.
        /// </summary>
        static string BuildXsdValidationReportHeader(string intro, string filePath = null)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(intro);

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                text.AppendLine(filePath);
            }

            text.AppendLine();
            return text.ToString();
        }

        /// <summary>
        /// Writes one "- " line per non-blank user message. Null entries are skipped through the
        /// null-conditional, and identical messages are reduced to one by Distinct.
        /// </summary>
        static string BuildXsdValidationReportBody(IEnumerable<JmhzValidationMessage> errors)
        {
            StringBuilder text = new StringBuilder();

            foreach (string item in errors
                .Select(x => x?.UserMessage)
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Distinct())
            {
                text.AppendLine("- " + item);
            }

            return text.ToString();
        }

        /// <summary>
        /// Exports the report as a ZIP into the directory chosen on the form and validates the XML
        /// against the XSD.
        /// </summary>
        async void ButtonExport_Clicked(object sender, EventArgs e)
        {
            if (!LzeExportovatNeboOdeslatJmhz())
            {
                return;
            }

            // Positive print values take priority. Otherwise the controls are parsed, and a failed
            // parse leaves the field at 0.
            if (RokTisku > 0)
            {
                rok = RokTisku;
            }
            else
            {
                int.TryParse(Rok.Data?.ToString(), out rok);
            }

            if (MesicTisku > 0)
            {
                mesic = MesicTisku;
            }
            else
            {
                int.TryParse(Mesic.Data?.ToString(), out mesic);
            }

            // The value of the NazevSouboru control is used as the target directory and must
            // already exist.
            string adresar = NazevSouboru.Data?.ToString();
            if (string.IsNullOrWhiteSpace(adresar) || !Directory.Exists(adresar))
            {
                SupervisorCore.ShowDialogMessage("Adresář pro uložení XML souborů neexistuje.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return;
            }

            // Storno submissions skip the check for required person-form data.
            List<string> neplatneFormulare = Hlavicka?.TypPodani == JMHZTypPodaniEnum.S_Storno
                ? new List<string>()
                : ValidujFormulareOsobSrozumitelne();

            if (neplatneFormulare.Count > 0)
            {
                StringBuilder zprava = new StringBuilder();
                zprava.AppendLine("Některé formuláře osob nemají vyplněné povinné údaje:");
                zprava.AppendLine();

                foreach (string item in neplatneFormulare)
                {
                    zprava.AppendLine("- " + item);
                }

                ShowValidationReport("JMHZ - kontrola formulářů", zprava.ToString());
                return;
            }

            // For example, month 3, year 2024 and a regular submission give entry
            // "JMHZ_3_2024_Radne.XML" inside "JMHZ_3_2024_Radne.zip". The GUID in the temp name
            // keeps parallel exports from clashing.
            string zakladNazvuSouboru = DejZakladNazvuJmhzExportu();
            string nazevXmlSouboru = zakladNazvuSouboru + ".XML";
            string souborProUlozeni = Path.Combine(adresar, zakladNazvuSouboru + ".zip");
            string tempXmlSoubor = Path.Combine(Path.GetTempPath(), $"{zakladNazvuSouboru}_{Guid.NewGuid():N}.XML");
            // Tracks whether the wait window is shown, so that each path hides it at most once.
            bool waitZobrazen = false;

            try
            {
                SupervisorCore.ShowWaitWindow("Generuji JMHZ XML...", string.Empty);
                waitZobrazen = true;

                XDocument document = VygenerujJmhzXml();
                // The temp copy is only for validation, which reads from a path. The ZIP is
                // written before validation, so an invalid export still leaves the ZIP on disk, as
                // the message at 376 states.
                document.Save(tempXmlSoubor);
                UlozJmhzZip(document, souborProUlozeni, nazevXmlSouboru);

                SupervisorCore.ShowWaitWindow("Validuji JMHZ XML...", string.Empty);
                List<JmhzValidationMessage> errors = await ValidujJmhzXmlAsync(tempXmlSoubor);

                // Only an export that passes validation is recorded as Validni, with the ZIP path.
                // A failed export stores no record.
                if (errors.Count == 0)
                {
                    UlozJmhzHlaseni(
                        document,
                        JMHZZpusobOdeslaniEnum.Export,
                        JMHZStavHlaseniEnum.Validni,
                        nazevXmlSouboru,
                        souborProUlozeni, null, null);
                    // Clearing the flag after hiding keeps the finally block from hiding the
                    // window again.
                    SupervisorCore.HideWaitForm();
                    waitZobrazen = false;
                    SupervisorCore.ShowDialogMessage($"ZIP soubor uložen a XML prošlo XSD validací: {souborProUlozeni}", "", AXDialogButtons.Ok, AXDialogIcons.Information);
                }
                else
                {
                    string errorsText = BuildXsdValidationReportHeader("ZIP soubor byl uložen, ale XML neprošlo XSD validací:", souborProUlozeni)
                        + BuildXsdValidationReportBody(errors);
                    SupervisorCore.HideWaitForm();
                    waitZobrazen = false;
                    ShowValidationReport("JMHZ - XSD validace", errorsText);
                }
            }
            catch (Exception ex)
            {
                // An exception may come before or after the window was hidden, so the flag decides
                // whether to hide it.
                if (waitZobrazen)
                {
                    SupervisorCore.HideWaitForm();
                    waitZobrazen = false;
                }

                // Generation, ZIP writing and validation errors all end up in this one warning,
                // which includes the target path.
                SupervisorCore.ShowDialogMessage($"Nepodařilo se uložit ZIP soubor nebo provést validaci XML.{Environment.NewLine}{souborProUlozeni}{Environment.NewLine}{ex.Message}", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
            }
            finally
            {
                if (waitZobrazen)
                {
                    SupervisorCore.HideWaitForm();
                }

                // The temporary XML is removed on every outcome, including exceptions.
                if (File.Exists(tempXmlSoubor))
                {
                    File.Delete(tempXmlSoubor);
                }
            }
        }

        /// <summary>
        /// Builds the export base name from the shared period fields. Corrective gives
        /// "JMHZ_3_2024_Oprava", storno gives "_Storno", and any other type or a null header gives
        /// "_Radne".
        /// </summary>
        string DejZakladNazvuJmhzExportu()
        {
            string zaklad = $"JMHZ_{mesic}_{rok}";

            switch (Hlavicka?.TypPodani)
            {
                case JMHZTypPodaniEnum.O_Opravné:
                    return zaklad + "_Oprava";
                case JMHZTypPodaniEnum.S_Storno:
                    return zaklad + "_Storno";
                default:
                    return zaklad + "_Radne";
            }
        }

        /// <summary>
        /// Builds the data-box message note. Corrective submissions get today's date as eight
        /// digits (ddMMyyyy) so that repeated corrections differ.
        /// </summary>
        string DejPoznamkuDatoveZpravyJmhz()
        {
            string poznamka = $"JMHZ {mesic}/{rok}";

            switch (Hlavicka?.TypPodani)
            {
                case JMHZTypPodaniEnum.O_Opravné:
                    return poznamka + " - Opravné " + DateTime.Now.ToString("ddMMyyyy");
                case JMHZTypPodaniEnum.S_Storno:
                    return poznamka + " - Storno";
                default:
                    return poznamka + " - Řádné";
            }
        }

        /// <summary>
        /// Writes a single-entry ZIP. FileMode.Create overwrites any existing file with the same
        /// name, and the nested usings close the entry before the archive and the archive before
        /// the file stream, which completes the archive.
        /// </summary>
        static void UlozJmhzZip(XDocument document, string zipSoubor, string nazevXmlSouboru)
        {
            using (FileStream fileStream = new FileStream(zipSoubor, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
            {
                ZipArchiveEntry entry = archive.CreateEntry(nazevXmlSouboru, CompressionLevel.Optimal);

                using (Stream entryStream = entry.Open())
                {
                    document.Save(entryStream);
                }
            }
        }

        /// <summary>
        /// Sends the report as a data-box message with the XML as its only attachment.
        /// </summary>
        async void ButtonOdeslat_Clicked(object sender, EventArgs e)
        {
            try
            {
                XDocument document = await PripravJmhzDokumentProOdeslani();
                if (document == null)
                {
                    return;
                }

                if (document != null)
                {
                    // The recipient box ID is read from the ZakonnaSrazkaZeMzdy record whose Kod
                    // equals JmhzXmlPrilohaPrefix. If it is blank, sending stops with a warning.
                    var kod = DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == JmhzXmlPrilohaPrefix).Select(x => x.IDDatoveSchranky).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(kod))
                    {
                        SupervisorCore.ShowWaitWindow("Odesílám měsíční hlášení", string.Empty);

                        byte[] dataSouboru;
                        // The document is serialized in memory because the send API takes
                        // attachments as byte arrays with a parallel list of names.
                        using (MemoryStream ms = new MemoryStream())
                        {
                            document.Save(ms);
                            dataSouboru = ms.ToArray();
                        }

                        string nazevSouboru = DejNazevJmhzXmlSouboru();
                        List<byte[]> seznamSouboru = new List<byte[]> { dataSouboru };
                        List<string> seznamNazvuSouboru = new List<string> { nazevSouboru };

                        var zprava = await BLKomunikaceMzdy.PosliDatovouZpravu(kod, DejPoznamkuDatoveZpravyJmhz(), seznamNazvuSouboru, seznamSouboru);
                        SupervisorCore.HideWaitForm();

                        // The report is recorded as sent only when the send returns true.
                        if (zprava)
                        {
                            UlozJmhzHlaseni(
                                document,
                                JMHZZpusobOdeslaniEnum.Datová_schránka,
                                JMHZStavHlaseniEnum.Odesláno,
                                nazevSouboru,
                                null, null, null);

                            SupervisorCore.ShowDialogMessage("Měsíční hlášení bylo odesláno.", "", AXDialogButtons.Ok, AXDialogIcons.Information);
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage("Měsíční hlášení nebylo odesláno.", "", AXDialogButtons.Ok, AXDialogIcons.Information);
                        }

                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Datová schránka pro posílání JMHZ není nastavena", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                        return;

                    }
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("JMHZ nevygenerováno.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    return;

                }


            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);

            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, so the wait window
                // cannot stay open.
                SupervisorCore.HideWaitForm();
            }

        }

        /// <summary>
        /// Runs the same checks as export, then generates the XML and validates it. Every failure
        /// shows its own message and returns null. Exceptions from VygenerujJmhzXml are outside the
        /// try and reach the caller's catch.
        /// </summary>
        async Task<XDocument> PripravJmhzDokumentProOdeslani()
        {
            if (!LzeExportovatNeboOdeslatJmhz())
            {
                return null;
            }

            // These lines set the shared rok and mesic fields that the callers later use for names
            // and notes.
            if (RokTisku > 0)
            {
                rok = RokTisku;
            }
            else
            {
                int.TryParse(Rok.Data?.ToString(), out rok);
            }

            if (MesicTisku > 0)
            {
                mesic = MesicTisku;
            }
            else
            {
                int.TryParse(Mesic.Data?.ToString(), out mesic);
            }

            List<string> neplatneFormulare = Hlavicka?.TypPodani == JMHZTypPodaniEnum.S_Storno
                ? new List<string>()
                : ValidujFormulareOsobSrozumitelne();

            if (neplatneFormulare.Count > 0)
            {
                StringBuilder zprava = new StringBuilder();
                zprava.AppendLine("Některé formuláře osob nemají vyplněné povinné údaje:");
                zprava.AppendLine();

                foreach (string item in neplatneFormulare)
                {
                    zprava.AppendLine("- " + item);
                }

                ShowValidationReport("JMHZ - kontrola formulářů", zprava.ToString());
                return null;
            }

            XDocument document = VygenerujJmhzXml();
            if (document == null)
            {
                SupervisorCore.ShowDialogMessage("JMHZ nevygenerováno.", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return null;
            }

            // The GUID keeps the temporary file name unique, and the file is deleted in finally.
            string tempFile = Path.Combine(Path.GetTempPath(), $"JMHZ_{mesic}_{rok}_{Guid.NewGuid().ToString("N")}.xml");
            try
            {
                document.Save(tempFile);
                List<JmhzValidationMessage> errors = await ValidujJmhzXmlAsync(tempFile);

                // Any XSD error blocks sending, unlike export, which keeps the ZIP even when
                // validation fails.
                if (errors.Count > 0)
                {
                    string errorsText = BuildXsdValidationReportHeader("XML soubor neprošel XSD validací:") + BuildXsdValidationReportBody(errors);

                    ShowValidationReport("JMHZ - XSD validace", errorsText);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Save or validation failures are turned into a warning and a null result instead
                // of propagating.
                SupervisorCore.ShowDialogMessage("Nepodařilo se ověřit XML před odesláním." + Environment.NewLine + ex.Message, "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                return null;
            }
            finally
            {
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }

            return document;
        }

        /// <summary>
        /// Saves the header contact and office fields for the period selected in the controls,
        /// ignoring RokTisku and MesicTisku. It works in its own DatovyProstor, which is disposed
        /// afterwards.
        /// </summary>
        void ButtonUloz_Clicked(object sender, EventArgs e)
        {
            int lokalniRok = 0;
            int lokalniMesic = 0;
            int.TryParse(Rok.Data.ToString(), out lokalniRok);
            int.TryParse(Mesic.Data.ToString(), out lokalniMesic);


            using (DatovyProstor lokalniSpace = new DatovyProstor<HlavickaHlaseniMzdy>(null, true))
            {
                // When several records match the period, the last one returned is updated.
                var lokalniData = lokalniSpace.Session.Query<HlavickaHlaseniMzdy>().Where(x => x.Rok == lokalniRok && x.Mesic == lokalniMesic).Select(p=>p).ToList().LastOrDefault();
                if (lokalniData != null)
                {
                    lokalniData.NazevOSSZ = Hlavicka.NazevOSSZ;
                    lokalniData.KodOSSZ = Hlavicka.KodOSSZ;
                    lokalniData.VyplatniDen = Hlavicka.VyplatniDen;
                    lokalniData.BU = Hlavicka.BU;
                    lokalniData.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                    lokalniData.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                    // The phone and e-mail values are stored in fields with different names on the
                    // record.
                    lokalniData.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                    lokalniData.KontaktniEmail = Hlavicka.ZpracovalEmail;
                    lokalniData.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;
                    // A failed save is logged as a warning and its exception is rethrown to the
                    // caller.
                    if (!lokalniSpace.Save(true))
                    {
                        SupervisorCore.LogException(lokalniSpace.Exception, LogSeverityEnum.Warning);
                        throw lokalniSpace.Exception;
                    }
                }
                else
                {
                    // A new record is created only when none exists for that year and month, and
                    // it stores the period with the fields.
                    HlavickaHlaseniMzdy zaznam = new HlavickaHlaseniMzdy(lokalniSpace)
                    {
                        NazevOSSZ = Hlavicka.NazevOSSZ
                        ,
                        KodOSSZ = Hlavicka.KodOSSZ
                        ,
                        VyplatniDen = Hlavicka.VyplatniDen
                        ,
                        BU = Hlavicka.BU,
                        ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni,
                        ZpracovalJmeno = Hlavicka.ZpracovalJmeno,
                        KontaktniTelefon = Hlavicka.ZpracovalTelefon,
                        KontaktniEmail = Hlavicka.ZpracovalEmail,
                        Rok = lokalniRok
                        ,
                        Mesic = lokalniMesic,
                        VariabilniSymbolSP = Hlavicka.VariabilniSymbol
                    };
                    if (!lokalniSpace.Save(true))
                    {
                        SupervisorCore.LogException(lokalniSpace.Exception, LogSeverityEnum.Warning);
                        throw lokalniSpace.Exception;
                    }
                }
            }
        }


        /// <summary>
        /// Returns null for any index outside the list, including a negative index, so callers must
        /// handle null.
        /// </summary>
        BezPriznakuDto AktualniFormularBezPriznaku =>
            AktualniIndexFormulareOsoby >= 0 && AktualniIndexFormulareOsoby < FormulareBezPriznaku.Count
                ? FormulareBezPriznaku[AktualniIndexFormulareOsoby]
                : null;

    }
}
