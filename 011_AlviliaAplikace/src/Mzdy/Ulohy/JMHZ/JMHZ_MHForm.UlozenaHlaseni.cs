/*
 * Supports saving and checking JMHZ reports from the form. It matches stored employees to person
 * forms, names and clears generated XML attachments, and checks whether a regular report for the
 * selected period already exists or was already sent. It also reads header values from report XML,
 * numbers corrections, and carries form IDs across a reload of a corrective report. State shared
 * between calls lives in form fields: the loaded report key, the period the person forms were
 * loaded for, and the snapshot of original form IDs. The snapshot must be taken before the forms
 * are reloaded so that the restore step can reuse the IDs.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using Svg;
using Svg.Skia;
using Alvilia.Komunikace.Core;
using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using MimeKit;
using Newtonsoft.Json.Linq;
using System.Xml.Linq;
using static Torravio.Framework.SupervisorCore;
using MailMessage = System.Net.Mail.MailMessage;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {

        /// <summary>
        /// Finds the employee for a person form in order of preference: the stored key, then both
        /// identifiers together, then each identifier alone when it matches exactly one employee.
        /// Returns null for null inputs or when nothing matches.
        /// </summary>
        private static Zamestnanec NajdiZamestnanceProHlaseni(DatovyProstor<JMHZHlaseni> prostor, BezPriznakuDto formular)
        {
            if (prostor == null || formular == null)
            {
                return null;
            }

            // A positive key that no longer resolves is not an error; the lookup falls through to
            // identifier matching.
            if (formular.ZamestnanecOid > 0)
            {
                var ulozeny = prostor.Session.GetObjectByKey<Zamestnanec>(formular.ZamestnanecOid);
                if (ulozeny != null)
                {
                    return ulozeny;
                }
            }

            // The normalized values are what the queries compare against the stored Oic and IDPPV.
            string ikMpsv = NormalizujIdentifikator(formular.Identifikace?.IkMpsv);
            string idPpv = NormalizujIdentifikator(formular.Identifikace?.IdPpv);

            if (!string.IsNullOrWhiteSpace(ikMpsv) && !string.IsNullOrWhiteSpace(idPpv))
            {
                // With both identifiers present, the first record matching the pair is taken; if
                // none matches, single-identifier matching follows.
                var podleIdentifikace = prostor.Session.Query<Zamestnanec>()
                    .FirstOrDefault(x => x.Oic != null && x.IDPPV != null
                        && x.Oic == ikMpsv
                        && x.IDPPV == idPpv);
                if (podleIdentifikace != null)
                {
                    return podleIdentifikace;
                }
            }

            if (!string.IsNullOrWhiteSpace(idPpv))
            {
                // Take(2) is enough to tell a unique match from an ambiguous one. For example, two
                // employees sharing the same IDPPV give Count 2, so this step is skipped and the
                // IK lookup is tried.
                var shodyId = prostor.Session.Query<Zamestnanec>()
                    .Where(x => x.IDPPV == idPpv)
                    .Take(2)
                    .ToList();
                if (shodyId.Count == 1)
                {
                    return shodyId[0];
                }
            }

            if (!string.IsNullOrWhiteSpace(ikMpsv))
            {
                var shodyIk = prostor.Session.Query<Zamestnanec>()
                    .Where(x => x.Oic == ikMpsv)
                    .Take(2)
                    .ToList();
                if (shodyIk.Count == 1)
                {
                    return shodyIk[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Joins the prefix, "month/year" and the enum name of the submission type with spaces,
        /// dropping blank parts. With Mesic 3 and a positive Rok the period appears; if either is
        /// 0, only the prefix and the type name remain. A null report yields the bare prefix.
        /// </summary>
        private static string VytvorNazevJmhzHlaseniZamestnance(JMHZHlaseni hlaseni)
        {
            if (hlaseni == null)
            {
                return JmhzXmlPrilohaPrefix;
            }

            string obdobi = hlaseni.Mesic > 0 && hlaseni.Rok > 0
                ? $"{hlaseni.Mesic}/{hlaseni.Rok}"
                : string.Empty;

            return string.Join(" ", new[]
            {
                JmhzXmlPrilohaPrefix,
                obdobi,
                hlaseni.TypPodani.ToString()
            }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        /// <summary>
        /// Deletes every file in the report's folder that the name test treats as a generated XML.
        /// The matches are copied to a list first so that deleting does not happen while the folder
        /// collection is being enumerated.
        /// </summary>
        private static void OdstranStareJmhzXmlPrilohy(JMHZHlaseni hlaseni)
        {
            Slozka slozka = hlaseni?.GUID?.Slozka;
            if (slozka?.Soubory == null)
            {
                return;
            }

            foreach (SouborVeSlozce priloha in slozka.Soubory.Where(x => JeGenerovanaJmhzXmlPriloha(x?.Soubor)).ToList())
            {
                priloha.Delete();
            }
        }

        /// <summary>
        /// Builds base_timestampToMilliseconds_32hexGuid plus extension so repeated exports of the
        /// same file get distinct names. A blank base falls back to the prefix and a missing
        /// extension becomes ".XML". A result only passes the generated-attachment test if its base
        /// starts with the prefix.
        /// </summary>
        private static string DejNazevJmhzXmlPrilohy(string nazevSouboru)
        {
            string pripona = Path.GetExtension(nazevSouboru);
            string zakladNazvu = Path.GetFileNameWithoutExtension(nazevSouboru);
            if (string.IsNullOrWhiteSpace(zakladNazvu))
            {
                zakladNazvu = JmhzXmlPrilohaPrefix;
            }

            if (string.IsNullOrWhiteSpace(pripona))
            {
                pripona = ".XML";
            }

            return $"{zakladNazvu}_{DateTime.Now:yyyyMMddHHmmssfff}_{Guid.NewGuid():N}{pripona}";
        }

        /// <summary>
        /// Recognition is by name alone: the name must start with the prefix and end in .xml, both
        /// compared ignoring case. A null file or blank name is never treated as generated.
        /// </summary>
        private static bool JeGenerovanaJmhzXmlPriloha(Soubor soubor)
        {
            string nazev = soubor?.CelyNazev;
            if (string.IsNullOrWhiteSpace(nazev))
            {
                return false;
            }

            return nazev.StartsWith(JmhzXmlPrilohaPrefix, StringComparison.OrdinalIgnoreCase)
                && nazev.EndsWith(".xml", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sets the first regular report with the given submission ID to cancelled. Blank IDs and
        /// missing matches do nothing. The change is only made in the caller's session; nothing
        /// here commits it.
        /// </summary>
        private static void OznacRadneHlaseniJakoStornovane(DatovyProstor<JMHZHlaseni> prostor, string idRadnehoPodani)
        {
            if (prostor == null || string.IsNullOrWhiteSpace(idRadnehoPodani))
            {
                return;
            }

            var radne = prostor.Session.Query<JMHZHlaseni>()
                .Where(x => x.TypPodani == JMHZTypPodaniEnum.R_Řádné && x.IdPodani == idRadnehoPodani)
                .FirstOrDefault();

            if (radne != null)
            {
                radne.Stav = JMHZStavHlaseniEnum.Stornováno;
            }
        }

        /// <summary>
        /// Only meaningful for regular submissions; any other type returns false. Cancelled reports
        /// are ignored. The variable symbol narrows the search only when it is given, so a blank
        /// symbol matches any regular report of that year and month.
        /// </summary>
        private static bool ExistujeRadneJmhzHlaseni(DatovyProstor<JMHZHlaseni> prostor, JMHZTypPodaniEnum typPodani, int rok, int mesic, string variabilniSymbol)
        {
            if (typPodani != JMHZTypPodaniEnum.R_Řádné)
            {
                return false;
            }

            var dotaz = prostor.Session.Query<JMHZHlaseni>()
                .Where(x => x.TypPodani == JMHZTypPodaniEnum.R_Řádné)
                .Where(x => x.Stav != JMHZStavHlaseniEnum.Stornováno)
                .Where(x => x.Rok == rok && x.Mesic == mesic);

            if (!string.IsNullOrWhiteSpace(variabilniSymbol))
            {
                dotaz = dotaz.Where(x => x.VariabilniSymbol == variabilniSymbol);
            }

            return dotaz.Any();
        }

        /// <summary>
        /// Returns the loaded report only if it can still be overwritten: it exists, has no send
        /// date, and has the same submission type. Otherwise it returns null.
        /// </summary>
        private JMHZHlaseni NajdiAktualizovatelneJmhzHlaseni(DatovyProstor<JMHZHlaseni> prostor, JMHZTypPodaniEnum typPodani)
        {
            if (nacteneJmhzHlaseniOid <= 0)
            {
                return null;
            }

            JMHZHlaseni hlaseni = prostor.Session.GetObjectByKey<JMHZHlaseni>(nacteneJmhzHlaseniOid);
            if (hlaseni == null)
            {
                return null;
            }

            if (hlaseni.DatumOdeslani != null)
            {
                return null;
            }

            if (hlaseni.TypPodani != typPodani)
            {
                return null;
            }

            return hlaseni;
        }

        /// <summary>
        /// Checks run in a fixed order: an already-sent regular report, person data loaded for a
        /// different period, a duplicate regular report, and then the corrective form IDs. The
        /// first failing check shows its message and stops the rest.
        /// </summary>
        private bool LzeExportovatNeboOdeslatJmhz()
        {
            if (JeNacteneOdeslaneRadneJmhzHlaseni())
            {
                ShowDialogMessage("Řádné hlášení už bylo odesláno. Nelze ho znovu exportovat ani odeslat. Pro změnu vytvořte opravné hlášení nebo storno z karty JMHZ hlášení.");
                return false;
            }

            if (!JsouFormulareOsobNacteneProAktualniObdobi())
            {
                int aktualniRok = DejAktualniRokHlaseni();
                int aktualniMesic = DejAktualniMesicHlaseni();
                ShowDialogMessage($"Ve formuláři jsou načtena data osob za období {nactenyMesicFormularuOsob}/{nactenyRokFormularuOsob}, ale zvolené období je {aktualniMesic}/{aktualniRok}. Stiskněte Vybrat a načtěte data znovu.");
                return false;
            }

            if (ExistujeJineRadneJmhzHlaseniProAktualniObdobi())
            {
                int rokHlaseni = DejAktualniRokHlaseni();
                int mesicHlaseni = DejAktualniMesicHlaseni();
                ShowDialogMessage($"Řádné hlášení za období {mesicHlaseni}/{rokHlaseni} už je vytvořené. Další řádné hlášení nelze exportovat ani odeslat. Opravné hlášení nebo storno vytvořte z knihy JMHZ hlášení.");
                return false;
            }

            if (!ValidujIdFormulareOpravnehoHlaseni())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cancellations and an empty form list pass, because there is no person data to compare.
        /// For example, forms loaded for month 2 while month 3 is selected return false.
        /// </summary>
        private bool JsouFormulareOsobNacteneProAktualniObdobi()
        {
            if (Hlavicka?.TypPodani == JMHZTypPodaniEnum.S_Storno)
            {
                return true;
            }

            if (FormulareBezPriznaku == null || FormulareBezPriznaku.Count == 0)
            {
                return true;
            }

            int rokHlaseni = DejAktualniRokHlaseni();
            int mesicHlaseni = DejAktualniMesicHlaseni();
            return nactenyRokFormularuOsob == rokHlaseni && nactenyMesicFormularuOsob == mesicHlaseni;
        }

        /// <summary>
        /// Opens its own data space so that the check reads the stored report rather than the form
        /// state. Both the header type and the stored type must be regular, and the stored report
        /// must have a send date.
        /// </summary>
        private bool JeNacteneOdeslaneRadneJmhzHlaseni()
        {
            if (nacteneJmhzHlaseniOid <= 0)
            {
                return false;
            }

            if (Hlavicka?.TypPodani != JMHZTypPodaniEnum.R_Řádné)
            {
                return false;
            }

            using (var prostor = new DatovyProstor<JMHZHlaseni>())
            {
                var hlaseni = prostor.Session.GetObjectByKey<JMHZHlaseni>(nacteneJmhzHlaseniOid);
                return hlaseni != null
                    && hlaseni.TypPodani == JMHZTypPodaniEnum.R_Řádné
                    && hlaseni.DatumOdeslani != null;
            }
        }

        /// <summary>
        /// Returns false when the suppression flag is set or the header is not a regular
        /// submission.
        /// </summary>
        private bool ExistujeJineRadneJmhzHlaseniProAktualniObdobi()
        {
            if (potlacitKontroluExistujicihoRadnehoHlaseni)
            {
                return false;
            }

            if (Hlavicka?.TypPodani != JMHZTypPodaniEnum.R_Řádné)
            {
                return false;
            }

            int rokHlaseni = DejAktualniRokHlaseni();
            int mesicHlaseni = DejAktualniMesicHlaseni();
            // A period that does not parse comes through as 0 and disables the check instead of
            // matching reports with zero values.
            if (rokHlaseni <= 0 || mesicHlaseni <= 0)
            {
                return false;
            }

            // The variable symbol comes from the header first and then from the VS field. If both
            // are blank, any regular report of the period counts.
            string variabilniSymbol = Hlavicka?.VariabilniSymbol;
            if (string.IsNullOrWhiteSpace(variabilniSymbol))
            {
                variabilniSymbol = VS?.Data?.ToString();
            }

            using (var prostor = new DatovyProstor<JMHZHlaseni>())
            {
                IQueryable<JMHZHlaseni> dotaz = prostor.Session.Query<JMHZHlaseni>()
                    .Where(x => x.TypPodani == JMHZTypPodaniEnum.R_Řádné)
                    .Where(x => x.Stav != JMHZStavHlaseniEnum.Stornováno)
                    .Where(x => x.Rok == rokHlaseni && x.Mesic == mesicHlaseni);

                // Excludes the currently loaded report, so saving that report again is not
                // reported as a duplicate of itself.
                if (nacteneJmhzHlaseniOid > 0)
                {
                    dotaz = dotaz.Where(x => x.Oid != nacteneJmhzHlaseniOid);
                }

                if (!string.IsNullOrWhiteSpace(variabilniSymbol))
                {
                    dotaz = dotaz.Where(x => x.VariabilniSymbol == variabilniSymbol);
                }

                return dotaz.Any();
            }
        }

        /// <summary>
        /// Only warns; unlike the export check it does not block anything.
        /// </summary>
        private void UpozorniNaExistujiciRadneHlaseniProAktualniObdobi()
        {
            if (!ExistujeJineRadneJmhzHlaseniProAktualniObdobi())
            {
                return;
            }

            int rokHlaseni = DejAktualniRokHlaseni();
            int mesicHlaseni = DejAktualniMesicHlaseni();
            ShowDialogMessage($"Řádné hlášení za období {mesicHlaseni}/{rokHlaseni} už je vytvořené. Opravné hlášení nebo storno vytvořte z knihy JMHZ hlášení.");
        }

        /// <summary>
        /// The print year takes precedence. Otherwise the Rok field is parsed, and an empty or
        /// non-numeric value gives 0 because TryParse sets the out value to 0 on failure.
        /// </summary>
        private int DejAktualniRokHlaseni()
        {
            if (RokTisku > 0)
            {
                return RokTisku;
            }

            int.TryParse(Rok?.Data?.ToString(), out int rokHlaseni);
            return rokHlaseni;
        }

        /// <summary>
        /// Same rule as the year: the print month first, then the parsed Mesic field, else 0.
        /// </summary>
        private int DejAktualniMesicHlaseni()
        {
            if (MesicTisku > 0)
            {
                return MesicTisku;
            }

            int.TryParse(Mesic?.Data?.ToString(), out int mesicHlaseni);
            return mesicHlaseni;
        }

        private string DejNazevJmhzXmlSouboru()
        {
            return DejZakladNazvuJmhzExportu() + ".XML";
        }

        /// <summary>
        /// Returns the highest VREP message key, or 0 when there are none. This serves as a marker
        /// for NajdiNovouVrepZpravu, which only looks at messages created after it.
        /// </summary>
        private int DejPosledniOidVrepZpravy()
        {
            using (var prostor = new DatovyProstor<VREPZprava>())
            {
                return prostor.Session.Query<VREPZprava>()
                    .OrderByDescending(x => x.Oid)
                    .Select(x => x.Oid)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Picks the newest message above the marker whose note matches exactly, and returns just
        /// its key and correlation ID. Returns null when there is none.
        /// </summary>
        private VrepZpravaReference NajdiNovouVrepZpravu(int posledniOid, string poznamka)
        {
            using (var prostor = new DatovyProstor<VREPZprava>())
            {
                VREPZprava zprava = prostor.Session.Query<VREPZprava>()
                    .Where(x => x.Oid > posledniOid)
                    .Where(x => x.Poznamka == poznamka)
                    .OrderByDescending(x => x.Oid)
                    .FirstOrDefault();

                if (zprava == null)
                {
                    return null;
                }

                return new VrepZpravaReference
                {
                    Oid = zprava.Oid,
                    CorrelationID = zprava.CorrelationID
                };
            }
        }

        /// <summary>
        /// Reads a direct child of the namespaced hlavicka element under the root. Returns null if
        /// the document, root, header or element is missing.
        /// </summary>
        private static string DejJmhzHlavickaHodnotu(XDocument document, string nazevElementu)
        {
            return document?.Root?.Element(JmhzPodaniNamespace + "hlavicka")?.Element(JmhzPodaniNamespace + nazevElementu)?.Value;
        }

        /// <summary>
        /// A missing or non-numeric value gives 0.
        /// </summary>
        private static int DejJmhzIntHlavickaHodnotu(XDocument document, string nazevElementu)
        {
            int.TryParse(DejJmhzHlavickaHodnotu(document, nazevElementu), out int hodnota);
            return hodnota;
        }

        /// <summary>
        /// Only "O" and "S" are mapped; any other code, including null or an empty string, is
        /// treated as a regular submission.
        /// </summary>
        private static JMHZTypPodaniEnum DejTypPodaniHlaseni(string typPodaniKod)
        {
            switch (typPodaniKod)
            {
                case "O":
                    return JMHZTypPodaniEnum.O_Opravné;
                case "S":
                    return JMHZTypPodaniEnum.S_Storno;
                default:
                    return JMHZTypPodaniEnum.R_Řádné;
            }
        }

        /// <summary>
        /// Regular submissions get 0. Otherwise the result is one more than the number of existing
        /// non-regular reports already linked to the regular submission ID. For example, one
        /// correction and one cancellation give 3.
        /// </summary>
        private static int VypocitejPoradiOpravy(DatovyProstor prostor, JMHZTypPodaniEnum typPodani, int rok, int mesic, string variabilniSymbol, string idRadnehoPodani)
        {
            if (typPodani == JMHZTypPodaniEnum.R_Řádné)
            {
                return 0;
            }

            if (!string.IsNullOrWhiteSpace(idRadnehoPodani))
            {
                int poradi = prostor.Session.Query<JMHZHlaseni>()
                    .Where(x => x.TypPodani != JMHZTypPodaniEnum.R_Řádné)
                    .Where(x => x.IdRadnehoPodani == idRadnehoPodani)
                    .Count();

                return poradi + 1;
            }

            // Without a regular submission ID, the count falls back to non-regular reports of the
            // same period, narrowed by variable symbol only when one is given.
            int fallbackPoradi = prostor.Session.Query<JMHZHlaseni>()
                .Where(x => x.Rok == rok && x.Mesic == mesic)
                .Where(x => x.TypPodani != JMHZTypPodaniEnum.R_Řádné)
                .Where(x => string.IsNullOrEmpty(variabilniSymbol) || x.VariabilniSymbol == variabilniSymbol)
                .Count();

            return fallbackPoradi + 1;
        }

        private bool JeAktualniPodaniOpravne()
        {
            return Hlavicka != null
                && DejTypPodaniKod(Hlavicka.TypPodani) == "O";
        }

        /// <summary>
        /// Replaces the set with the normalized, non-blank IDs. A null input leaves the set empty.
        /// </summary>
        private void NastavNeprijatePuvodniIdFormulare(IEnumerable<string> idFormulare)
        {
            neprijatePuvodniIdFormulare.Clear();
            foreach (string id in idFormulare ?? Enumerable.Empty<string>())
            {
                string normalized = NormalizujIdentifikator(id);
                if (!string.IsNullOrWhiteSpace(normalized))
                {
                    neprijatePuvodniIdFormulare.Add(normalized);
                }
            }
        }

        /// <summary>
        /// Takes the snapshot only for a corrective submission and only if none exists yet, so a
        /// second reload does not replace the original IDs with IDs the reload already changed.
        /// </summary>
        private void ZachovejIdFormularuOpravnehoHlaseniPredNactenimZErp()
        {
            if (!JeAktualniPodaniOpravne())
            {
                return;
            }

            if (puvodniIdFormularePodleIdentifikace.Count > 0)
            {
                return;
            }

            UlozPuvodniIdFormularuOpravnehoHlaseni(FormulareBezPriznaku);
        }

        /// <summary>
        /// Clears the map and records the first ID seen for each identity key. Forms with no key or
        /// a blank ID are skipped, so later duplicates of a key never override it.
        /// </summary>
        private void UlozPuvodniIdFormularuOpravnehoHlaseni(IEnumerable<BezPriznakuDto> formulare)
        {
            puvodniIdFormularePodleIdentifikace.Clear();

            foreach (BezPriznakuDto formular in formulare ?? Enumerable.Empty<BezPriznakuDto>())
            {
                string klicIdentifikace = VytvorKlicIdentifikaceProIdFormulare(formular);
                if (string.IsNullOrWhiteSpace(klicIdentifikace))
                {
                    continue;
                }

                if (!string.IsNullOrWhiteSpace(formular?.IdFormulare) && !puvodniIdFormularePodleIdentifikace.ContainsKey(klicIdentifikace))
                {
                    puvodniIdFormularePodleIdentifikace.Add(klicIdentifikace, formular.IdFormulare);
                }
            }
        }

        /// <summary>
        /// Has three outcomes. If the key is known and its original form was not accepted, the type
        /// becomes "R" with a fresh ID. If the key is known and the form was accepted, the type
        /// becomes "O" and the original ID is reused. If the key is unknown, the type becomes "R"
        /// and a new ID is given only when it is blank.
        /// </summary>
        private void ObnovIdFormulareZPuvodnihoOpravnehoHlaseni(BezPriznakuDto formular)
        {
            if (!JeAktualniPodaniOpravne())
            {
                return;
            }

            if (puvodniIdFormularePodleIdentifikace.Count == 0)
            {
                return;
            }

            string klicIdentifikace = VytvorKlicIdentifikaceProIdFormulare(formular);
            if (string.IsNullOrWhiteSpace(klicIdentifikace))
            {
                return;
            }

            if (puvodniIdFormularePodleIdentifikace.TryGetValue(klicIdentifikace, out string idFormulare)
                && !string.IsNullOrWhiteSpace(idFormulare))
            {
                if (JePuvodniFormularNeprijaty(idFormulare))
                {
                    formular.TypFormulare = "R";
                    // A blank ID, or one equal to the rejected original after normalization and
                    // ignoring case, is replaced with a new GUID so the rejected ID is not sent
                    // again. A different existing ID is kept.
                    if (string.IsNullOrWhiteSpace(formular.IdFormulare)
                        || string.Equals(NormalizujIdentifikator(formular.IdFormulare), NormalizujIdentifikator(idFormulare), StringComparison.OrdinalIgnoreCase))
                    {
                        formular.IdFormulare = Guid.NewGuid().ToString();
                    }

                    return;
                }

                formular.TypFormulare = "O";
                formular.IdFormulare = idFormulare;
                return;
            }

            formular.TypFormulare = "R";
            if (string.IsNullOrWhiteSpace(formular.IdFormulare))
            {
                formular.IdFormulare = Guid.NewGuid().ToString();
            }
        }
    }
}
