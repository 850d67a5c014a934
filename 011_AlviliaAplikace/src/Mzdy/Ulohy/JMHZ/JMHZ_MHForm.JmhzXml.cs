/*
 * Builds the monthly JMHZ submission XML and checks it against the XSD schemas. VygenerujJmhzXml
 * assembles the root from the vendor, sender and header parts and, unless the submission is a
 * cancellation, the summary, PVPOJ and per-person forms. Each person form gets a content builder
 * chosen by its scenario, and section builders return null to leave optional parts out.
 * ValidujJmhzXmlAsync downloads the schema files into a fresh temporary folder, and ValidujJmhzXml
 * then collects each reported problem from a saved file with a translated message. The builders
 * read the form's Hlavicka, Souhrn, Soucty, FormulareBezPriznaku, mesic and rok, and
 * DejIdFormulare writes a generated ID back into a person form.
 */
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Ověří, že se mezi měsíčními záznamy nevyskytuje dítě s vyšším
        /// pořadím bez dítěte s nižším pořadím nebo s pořadím N.
        /// </summary>
        private static void ValidujNavaznostPoradiMesicovychDeti(
            ZvyhodneniDetiMesicBezPriznakuDto zvyhodneniDeti,
            string zamestnanec,
            List<string> errors)
        {
            // A null DTO or null list becomes an empty sequence, so no errors are added. Each
            // order is normalized once, and only values accepted by JeMesicovePoradiDite are kept
            // for the checks below.
            var uplatnenaPoradi = (zvyhodneniDeti?.VyzivovaneDeti ?? Enumerable.Empty<VyzivovaneDiteJmhzBezPriznakuDto>())
                .Select(x => NormalizujMesicovePoradiDite(x?.Poradi))
                .Where(JeMesicovePoradiDite)
                .ToList();

            // Each distinct numbered order above 1 is checked once, from lowest to highest, so the
            // errors come out in ascending order. Orders that parse to 0 drop out here and are
            // never checked themselves.
            foreach (var vyssiPoradi in uplatnenaPoradi
                .Select(PrevedMesicovePoradiNaCislo)
                .Where(x => x > 1)
                .Distinct()
                .OrderBy(x => x))
            {
                // The rule only needs any lower numbered order or N to exist; the orders do not
                // have to be contiguous. For example, orders 1 and 3 pass, because 1 is below 3.
                // Orders 2 and 3 without 1 or N add an error for 2 but not for 3, because 2 counts
                // as lower than 3.
                var existujePredchoziPoradi = uplatnenaPoradi.Any(x =>
                    x == "N" ||
                    PrevedMesicovePoradiNaCislo(x) > 0 && PrevedMesicovePoradiNaCislo(x) < vyssiPoradi);

                if (!existujePredchoziPoradi)
                {
                    // The message starts with the employee label from the caller, so errors for
                    // several employees can be told apart in one list.
                    errors.Add($"{zamestnanec}: nelze uplatnit dítě s pořadím {vyssiPoradi}, pokud v daném měsíci není uvedeno dítě s nižším pořadím nebo s pořadím N.");
                }
            }
        }

        /// <summary>
        /// Values that do not parse as integers, such as N, map to 0, and callers treat 0 as having
        /// no numbered order.
        /// </summary>
        private static int PrevedMesicovePoradiNaCislo(string poradi)
        {
            return int.TryParse(NormalizujMesicovePoradiDite(poradi), out var hodnota)
                ? hodnota
                : 0;
        }

        /// <summary>
        /// Returns the Czech names of the substitute-identification fields that are blank or
        /// missing, in a fixed order. An empty list means the substitute identification is
        /// complete, and a null identification lists all five fields. It checks the raw values, not
        /// the values normalized by VytvorIdentifikaceElement.
        /// </summary>
        private static List<string> SestavChybejiciNahradniIdentifikaci(IdentifikaceBezPriznakuDto identifikace)
        {
            var result = new List<string>();

            if (string.IsNullOrWhiteSpace(identifikace?.Prijmeni))
                result.Add("příjmení");

            if (string.IsNullOrWhiteSpace(identifikace?.Jmeno))
                result.Add("jméno");

            if (identifikace?.DatumNarozeni == null)
                result.Add("datum narození");

            if (identifikace?.DatumNastupu == null)
                result.Add("datum nástupu");

            if (string.IsNullOrWhiteSpace(identifikace?.DruhCinnosti))
                result.Add("druh činnosti");

            return result;
        }

        /// <summary>
        /// Builds the employee label used in validation messages.
        /// </summary>
        private string SestavPopisZamestnance(BezPriznakuDto formular)
        {
            // The trim handles a missing part: with a surname but no first name, "X " becomes "X".
            // With both missing, only a space remains, which trims to empty and triggers the
            // fallback label.
            var jmeno = (formular?.Identifikace?.Prijmeni + " " + formular?.Identifikace?.Jmeno).Trim();
            if (string.IsNullOrWhiteSpace(jmeno))
                jmeno = "Neznámý zaměstnanec";

            var osCislo = formular?.Identifikace?.OsobniCislo ?? 0;

            // The personal number is added only when it is positive. For example, surname X and
            // number 12 give "X (os. číslo 12)", while a missing number (0) gives just "X".
            return osCislo > 0
                ? $"{jmeno} (os. číslo {osCislo})"
                : jmeno;
        }
        /// <summary>
        /// Each call downloads every file listed in JmhzXsdFileNames into its own GUID-named
        /// folder, so parallel calls do not share files. A failed download throws out of this
        /// method, but the finally block still removes the folder.
        /// </summary>
        private async Task<List<JmhzValidationMessage>> ValidujJmhzXmlAsync(string xmlPath)
        {
            var tempDir = Path.Combine(Path.GetTempPath(), "JMHZ_XSD_MH_" + Guid.NewGuid().ToString("N"));

            try
            {
                Directory.CreateDirectory(tempDir);

                using var client = new HttpClient();

                foreach (var fileName in JmhzXsdFileNames)
                {
                    var url = JmhzXsdBlobBaseUrl + fileName;
                    // The files are fetched one after another. Validation starts only after all of
                    // them are on disk, because the schema set loads them by path.
                    var bytes = await client.GetByteArrayAsync(url);
                    var path = Path.Combine(tempDir, fileName);

                    File.WriteAllBytes(path, bytes);
                }

                // Validation runs before the finally block, so the schema files still exist while
                // they are being read.
                return ValidujJmhzXml(xmlPath, tempDir);
            }
            finally
            {
                // A failed delete is swallowed, so cleanup problems never hide the validation
                // result or the original exception.
                try
                {
                    if (Directory.Exists(tempDir))
                        Directory.Delete(tempDir, true);
                }
                catch
                {
                    // dočasnou složku neřešíme, může zůstat v temp
                }
            }
        }

        /// <summary>
        /// Returns an empty list when the file passes validation. Schema errors do not throw,
        /// because the handler below collects them. A file that is not well-formed XML, or a schema
        /// file that cannot be loaded, still throws.
        /// </summary>
        private static List<JmhzValidationMessage> ValidujJmhzXml(string xmlPath, string xsdDirectory)
        {
            var result = new List<JmhzValidationMessage>();

            var schemaSet = new XmlSchemaSet();

            // Each schema file is added under the target namespace it declares, and the paths
            // depend on the download folder having exactly these file names.
            schemaSet.Add("http://schemas.cssz.cz/baseTypes/v2", Path.Combine(xsdDirectory, "baseTypes2.xsd"));

            // The form schema is split over several files that share one target namespace, and
            // each file is added to the set separately.
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "form.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formBezPriznaku.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formCinnostKS.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formCommonTypes.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formJinyPrijem.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formMezinarodniPronajemSily.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formOdlozenyPrijem.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formOzpTpp.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formPestoun.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/form/1.0", Path.Combine(xsdDirectory, "formVezen.xsd"));

            // The summary, PVPOJ and submission envelope schemas each use their own namespace.
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/souhrn/1.0", Path.Combine(xsdDirectory, "souhrn.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/PVPOJ/1.0", Path.Combine(xsdDirectory, "PVPOJ.xsd"));
            schemaSet.Add("http://schemas.cssz.cz/JMHZ/podani/1.0", Path.Combine(xsdDirectory, "jmhzPodani.xsd"));

            var settings = new XmlReaderSettings
            {
                ValidationType = ValidationType.Schema,
                Schemas = schemaSet
            };

            // Because a handler is attached, the reader reports each validation problem here
            // instead of throwing, so one pass collects all of them.
            settings.ValidationEventHandler += (_, e) =>
            {
                // The raw parser text is kept next to the translated one. The line and position
                // default to 0 when the event has no exception.
                result.Add(new JmhzValidationMessage
                {
                    OriginalMessage = e.Message,
                    UserMessage = JmhzValidationTranslator.Translate(e.Message),
                    LineNumber = e.Exception?.LineNumber ?? 0,
                    LinePosition = e.Exception?.LinePosition ?? 0
                });
            };

            // The empty loop reads the whole file to the end. Validation happens only while the
            // reader moves through the nodes, so stopping early would miss later errors.
            using (var reader = XmlReader.Create(xmlPath, settings))
            {
                while (reader.Read())
                {
                }
            }

            return result;
        }

        /// <summary>
        /// For a cancellation, only the vendor, sender and header are written. LINQ to XML skips
        /// null content, so the null branches and null-returning builders simply leave those
        /// elements out.
        /// </summary>
        private XDocument VygenerujJmhzXml()
        {
            var jeStorno = Hlavicka?.TypPodani == JMHZTypPodaniEnum.S_Storno;

            var root = new XElement(
                JmhzPodaniNamespace + "jmhz",
                new XAttribute("verze", "1.4.3"),

                VytvorJmhzVendor(),
                VytvorJmhzSender(),
                VytvorJmhzHlavicku(),

                jeStorno ? null : VytvorJmhzSouhrn(),
                jeStorno ? null : VytvorPvpojElement(),
                jeStorno ? null : VytvorFormulareOsobElement()
            );

            return new XDocument(
                new XDeclaration("1.0", "utf-8", null),
                root
            );
        }

        /// <summary>
        /// The package is always written as part 1 of 1, so the total form count equals the count
        /// in this package. A cancellation leaves both count elements out.
        /// </summary>
        private XElement VytvorJmhzHlavicku()
        {
            var pocetFormularuVBaliku = VypocitejPocetFormularuVBaliku();

            var jeStorno = Hlavicka?.TypPodani == JMHZTypPodaniEnum.S_Storno;

            return new XElement(
                JmhzPodaniNamespace + "hlavicka",
                new XElement(JmhzPodaniNamespace + "idPodani", Hlavicka?.IdPodani ?? string.Empty),
                new XElement(JmhzPodaniNamespace + "typPodani", Hlavicka != null ? DejTypPodaniKod(Hlavicka.TypPodani) : "R"),
                new XElement(JmhzPodaniNamespace + "variabilniSymbol", Hlavicka?.VariabilniSymbol ?? string.Empty),
                new XElement(JmhzPodaniNamespace + "mesic", mesic),
                new XElement(JmhzPodaniNamespace + "rok", rok),
                new XElement(JmhzPodaniNamespace + "datumVyplneni", DateTime.Now),
                new XElement(JmhzPodaniNamespace + "balikPoradi", 1),
                new XElement(JmhzPodaniNamespace + "balikyPocet", 1),

                jeStorno ? null : new XElement(JmhzPodaniNamespace + "formularePocetVBaliku", pocetFormularuVBaliku),
                jeStorno ? null : new XElement(JmhzPodaniNamespace + "formularePocetCelkem", pocetFormularuVBaliku)
            );
        }

        /// <summary>
        /// Counts one per person form, plus one for the summary and one for the totals when they
        /// are present. For example, 3 person forms with Souhrn set and Soucty null give 4.
        /// </summary>
        private int VypocitejPocetFormularuVBaliku()
        {
            var pocet = FormulareBezPriznaku?.Count ?? 0;

            if (Souhrn != null)
                pocet++;

            if (Soucty != null)
                pocet++;

            return pocet;
        }


        /// <summary>
        /// Product name and version are fixed attribute values, so every document carries the same
        /// vendor element.
        /// </summary>
        private XElement VytvorJmhzVendor()
        {
            return new XElement(
                JmhzPodaniNamespace + "VENDOR",
                new XAttribute("productName", "Torravio ERP"),
                new XAttribute("productVersion", "JMHZ-MH")
            );
        }

        /// <summary>
        /// Returns null when all three values are blank, and the root then has no SENDER element.
        /// Otherwise only the non-blank values become attributes.
        /// </summary>
        private XElement VytvorJmhzSender()
        {
            var emailNotifikace = (string)null;
            var isdsReport = (string)null;
            var verzeProtokolu = (string)null;

            if (string.IsNullOrWhiteSpace(emailNotifikace) &&
                string.IsNullOrWhiteSpace(isdsReport) &&
                string.IsNullOrWhiteSpace(verzeProtokolu))
            {
                return null;
            }

            var sender = new XElement(JmhzPodaniNamespace + "SENDER");

            if (!string.IsNullOrWhiteSpace(emailNotifikace))
                sender.SetAttributeValue("EmailNotifikace", emailNotifikace);

            if (!string.IsNullOrWhiteSpace(isdsReport))
                sender.SetAttributeValue("ISDSreport", isdsReport);

            if (!string.IsNullOrWhiteSpace(verzeProtokolu))
                sender.SetAttributeValue("VerzeProtokolu", verzeProtokolu);

            return sender;
        }

        /// <summary>
        /// Returns null for a missing or empty list, so no empty formulareOsob element is written.
        /// </summary>
        private XElement VytvorFormulareOsobElement()
        {
            if (FormulareBezPriznaku == null || FormulareBezPriznaku.Count == 0)
                return null;

            var formulareOsob = new XElement(JmhzPodaniNamespace + "formulareOsob");

            // Forms are written in list order. Each one gets a header followed by content chosen
            // by its scenario.
            foreach (var formular in FormulareBezPriznaku)
            {
                formulareOsob.Add(new XElement(
                    JmhzPodaniNamespace + "formularOsoby",

                    VytvorFormularOsobyHlavicku(formular),

                    VytvorFormularOsobyObsahElement(formular)
                ));
            }

            return formulareOsob;
        }

        /// <summary>
        /// primarniPpv is written as false when the form is null or the value is not set.
        /// </summary>
        private XElement VytvorFormularOsobyHlavicku(BezPriznakuDto formular)
        {
            return new XElement(
                JmhzPodaniNamespace + "hlavicka",
                new XElement(JmhzPodaniNamespace + "idFormulare", DejIdFormulare(formular)),
                new XElement(JmhzPodaniNamespace + "typFormulare", DejTypFormulare(formular)),
                new XElement(JmhzPodaniNamespace + "primarniPpv", formular?.PrimarniPpv ?? false)
            );
        }

        /// <summary>
        /// The form's own trimmed type wins. Otherwise the code of the submission type from the
        /// header is used, and without a header it falls back to "R".
        /// </summary>
        private string DejTypFormulare(BezPriznakuDto formular)
        {
            var typFormulare = formular?.TypFormulare?.Trim();

            if (!string.IsNullOrWhiteSpace(typFormulare))
                return typFormulare;

            if (Hlavicka == null)
                return "R";

            return DejTypPodaniKod(Hlavicka.TypPodani);
        }

        /// <summary>
        /// A generated ID is stored back into the form, so later calls for the same form return the
        /// same ID. A null form gets a new, unsaved GUID on each call.
        /// </summary>
        private string DejIdFormulare(BezPriznakuDto formular)
        {
            if (formular == null)
                return Guid.NewGuid().ToString();

            if (string.IsNullOrWhiteSpace(formular.IdFormulare))
                formular.IdFormulare = Guid.NewGuid().ToString();

            return formular.IdFormulare;
        }

        private XElement VytvorFormularOsobyObsahElement(BezPriznakuDto formular)
        {
            // Each scenario has its own element builder. Any scenario other than these three
            // throws instead of writing an incomplete form.
            switch (DejScenarFormulareOsoby(formular))
            {
                case ScenarFormulareOsobyEnum.CinnostKS:
                    return VytvorCinnostKSElement(formular);

                case ScenarFormulareOsobyEnum.OdlozenyPrijem:
                    return VytvorOdlozenyPrijemElement(formular);

                case ScenarFormulareOsobyEnum.BezPriznaku:
                    return VytvorBezPriznakuElement(formular);

                default:
                    // The scenario is worked out a second time here only to describe it in the
                    // message.
                    throw new InvalidOperationException(
                        "Scénář formuláře osoby " +
                        PopisScenareFormulareOsoby(DejScenarFormulareOsoby(formular)) +
                        " zatím není implementovaný.");
            }
        }

        /// <summary>
        /// The child order here is the order written to the XML, and that output is what the schema
        /// validation checks. Null results from the section builders are left out.
        /// </summary>
        private XElement VytvorBezPriznakuElement(BezPriznakuDto formular)
        {
            return new XElement(
                JmhzFormNamespace + "bezPriznaku",
                VytvorIdentifikaceElement(formular),
                VytvorSouhrnDataZecElement(formular),
                VytvorPojisteniElement(formular),
                VytvorVykonavanaPoziceElement(formular),
                VytvorPrubehZamestnaniElement(formular),
                VytvorPrijemElement(formular),
                VytvorMzdaElement(formular)
            );
        }

        /// <summary>
        /// Compared with bezPriznaku, this uses the reduced summary variant, leaves both flags of
        /// the insurance element off, and writes no employment-history or wage sections.
        /// </summary>
        private XElement VytvorCinnostKSElement(BezPriznakuDto formular)
        {
            return new XElement(
                JmhzFormNamespace + "cinnostKS",
                VytvorIdentifikaceElement(formular),
                VytvorSouhrnDataZecCinnostKSElement(formular),
                VytvorPojisteniElement(formular, incluvePriznakCizince: false, incluvePosloupnostPojisteni: false),
                VytvorVykonavanaPoziceElement(formular),
                VytvorPrijemElement(formular)
            );
        }

        /// <summary>
        /// A blank type is written as "1", and any other value is trimmed. The type element comes
        /// first, before the identification.
        /// </summary>
        private XElement VytvorOdlozenyPrijemElement(BezPriznakuDto formular)
        {
            return new XElement(
                JmhzFormNamespace + "odlozenyPrijem",

                new XElement(
                    JmhzFormNamespace + "typ",
                    string.IsNullOrWhiteSpace(formular?.TypOdlozenehoPrijmu)
                        ? "1"
                        : formular.TypOdlozenehoPrijmu.Trim()),

                VytvorIdentifikaceElement(formular),
                VytvorSouhrnDataZecElement(formular),
                VytvorPojisteniOdlozenyPrijemElement(formular),
                VytvorPrijemElement(formular)
            );
        }

        /// <summary>
        /// A null form is treated as an empty identification, which produces the substitute form
        /// with empty elements.
        /// </summary>
        private XElement VytvorIdentifikaceElement(BezPriznakuDto formular)
        {
            var identifikace = formular?.Identifikace ?? new IdentifikaceBezPriznakuDto();

            var ikMpsv = identifikace.IkMpsv?.Trim();
            var idPpv = identifikace.IdPpv?.Trim();

            // The short identification is used only when both IDs are present after trimming. If
            // either is missing, the full substitute identification is written instead.
            if (!string.IsNullOrWhiteSpace(ikMpsv) && !string.IsNullOrWhiteSpace(idPpv))
            {
                return new XElement(
                    JmhzFormNamespace + "identifikace",
                    new XElement(JmhzFormNamespace + "ikMpsv", ikMpsv),
                    new XElement(JmhzFormNamespace + "idPpv", idPpv)
                );
            }

            // Missing values become empty elements rather than being left out.
            // SestavChybejiciNahradniIdentifikaci lists the same five fields for error messages.
            return new XElement(
                JmhzFormNamespace + "identifikace",
                new XElement(JmhzFormNamespace + "prijmeni", NormalizujTextOsobyProJmhz(identifikace.Prijmeni) ?? string.Empty),
                new XElement(JmhzFormNamespace + "jmeno", NormalizujTextOsobyProJmhz(identifikace.Jmeno) ?? string.Empty),
                new XElement(JmhzFormNamespace + "datumNarozeni", NaDatum(identifikace.DatumNarozeni) ?? string.Empty),
                new XElement(JmhzFormNamespace + "datumNastupu", NaDatum(identifikace.DatumNastupu) ?? string.Empty),
                new XElement(JmhzFormNamespace + "druhCinnosti", identifikace.DruhCinnosti?.Trim() ?? string.Empty)
            );
        }

        /// <summary>
        /// Written only for the primary PPV of a person and only when summary data exists.
        /// Otherwise it returns null and the section is left out.
        /// </summary>
        private XElement VytvorSouhrnDataZecElement(BezPriznakuDto formular)
        {
            if (formular?.PrimarniPpv != true)
                return null;

            if (formular?.SouhrnDataZec == null)
                return null;

            return new XElement(
                JmhzFormNamespace + "souhrnDataZec",

                VytvorPrijmyElement(formular),
                VytvorZalohaNaDanElement(formular),
                VytvorZvlastniSazbaDaneElement(formular),

                new XElement(
                    JmhzFormNamespace + "prohlaseniPoplatnika",
                    formular.SouhrnDataZec.ProhlaseniPoplatnika),

                VytvorProhlaseniPoplatnikaDaneElement(formular),
                VytvorRocniUhrnyElement(formular),

                new XElement(
                    JmhzFormNamespace + "mzdaCista",
                    new XElement(
                        JmhzFormNamespace + "mzdaCista",
                        NaCeleKoruny(formular.SouhrnDataZec.MzdaCista?.MzdaCista)),

                    new XElement(
                        JmhzFormNamespace + "srazkyZeMzdyEvidovany",
                        formular.SouhrnDataZec.MzdaCista?.SrazkyZeMzdyEvidovany ?? false),

                    VytvorSrazkyElement(formular)),

                new XElement(
                    JmhzFormNamespace + "zdravPojZamestnavatel",
                    new XElement(
                        JmhzFormNamespace + "zdravotniPojisteni",
                        NaCeleKoruny(formular.SouhrnDataZec.ZdravPojZamestnavatel?.ZdravotniPojisteni))),

                new XElement(
                    JmhzFormNamespace + "zdravPojZamestnanec",
                    new XElement(
                        JmhzFormNamespace + "zdravotniPojisteni",
                        NaCeleKoruny(formular.SouhrnDataZec.ZdravPojZamestnanec?.ZdravotniPojisteni)))
            );
        }

        /// <summary>
        /// Same conditions and opening parts as VytvorSouhrnDataZecElement, but without the
        /// net-wage and employer health-insurance sections. Only the employee health-insurance
        /// amount is written.
        /// </summary>
        private XElement VytvorSouhrnDataZecCinnostKSElement(BezPriznakuDto formular)
        {
            if (formular?.PrimarniPpv != true)
                return null;

            if (formular?.SouhrnDataZec == null)
                return null;

            return new XElement(
                JmhzFormNamespace + "souhrnDataZec",

                VytvorPrijmyElement(formular),
                VytvorZalohaNaDanElement(formular),
                VytvorZvlastniSazbaDaneElement(formular),

                new XElement(
                    JmhzFormNamespace + "prohlaseniPoplatnika",
                    formular.SouhrnDataZec.ProhlaseniPoplatnika),

                VytvorProhlaseniPoplatnikaDaneElement(formular),
                VytvorRocniUhrnyElement(formular),

                new XElement(
                    JmhzFormNamespace + "zdravPojZamestnanec",
                    new XElement(
                        JmhzFormNamespace + "zdravotniPojisteni",
                        NaCeleKoruny(formular.SouhrnDataZec.ZdravPojZamestnanec?.ZdravotniPojisteni)))
            );
        }

        /// <summary>
        /// zuctovanoCelkem is always written. The exempt amount and employer contributions are
        /// added only when MaNenuloveCeleKoruny accepts the total, so a zero total hides them even
        /// if they hold values.
        /// </summary>
        private XElement VytvorPrijmyElement(BezPriznakuDto formular)
        {
            var prijmy = formular?.SouhrnDataZec?.Prijmy;
            var zaokrouhleno = MaNenuloveCeleKoruny(prijmy?.ZuctovanoCelkem);

            var element = new XElement(
                JmhzFormNamespace + "prijmy",

                new XElement(
                    JmhzFormNamespace + "zuctovanoCelkem",
                    NaCeleKoruny(prijmy?.ZuctovanoCelkem)));

            if (zaokrouhleno)
            {
                element.Add(VytvorVolitelnyNenulovyCeleCisloElement(
                    JmhzFormNamespace + "osvobozenoCelkem",
                    prijmy?.OsvobozenoCelkem));

                var prispevekZamestnavatele = VytvorPrispevekZamestnavateleElement(prijmy?.PrispevekZamestnavatele);

                // The contribution builder returns null when all five amounts fail
                // MaNenuloveCeleKoruny.
                if (prispevekZamestnavatele != null)
                    element.Add(prispevekZamestnavatele);
            }

            return element;
        }

        private XElement VytvorPrispevekZamestnavateleElement(PrispevekZamestnavateleBezPriznakuDto prispevky)
        {
            // The parent element is written only when at least one of the five amounts passes
            // MaNenuloveCeleKoruny. Each child then decides on its own whether it is written.
            var maPrispevky =
                MaNenuloveCeleKoruny(prispevky?.PrispevekPenzPripoj) ||
                MaNenuloveCeleKoruny(prispevky?.PrispevekDoplnPenzPripoj) ||
                MaNenuloveCeleKoruny(prispevky?.PrispevekPenzPoj) ||
                MaNenuloveCeleKoruny(prispevky?.PrispevekZivotPoj) ||
                MaNenuloveCeleKoruny(prispevky?.PrispevekDip);

            if (!maPrispevky)
                return null;

            return new XElement(
                JmhzFormNamespace + "prispevekZamestnavatele",

                VytvorVolitelnyNenulovyCeleCisloElement(
                    JmhzFormNamespace + "prispevekPenzPripoj",
                    prispevky?.PrispevekPenzPripoj),

                VytvorVolitelnyNenulovyCeleCisloElement(
                    JmhzFormNamespace + "prispevekDoplnPenzPripoj",
                    prispevky?.PrispevekDoplnPenzPripoj),

                VytvorVolitelnyNenulovyCeleCisloElement(
                    JmhzFormNamespace + "prispevekPenzPoj",
                    prispevky?.PrispevekPenzPoj),

                VytvorVolitelnyNenulovyCeleCisloElement(
                    JmhzFormNamespace + "prispevekZivotPoj",
                    prispevky?.PrispevekZivotPoj),

                VytvorVolitelnyNenulovyCeleCisloElement(
                    JmhzFormNamespace + "prispevekDip",
                    prispevky?.PrispevekDip)
            );
        }

        /// <summary>
        /// The whole section is left out unless one amount is non-zero by these checks. The bonus
        /// is tested with the Abs variant, while the other three use the plain check.
        /// </summary>
        private XElement VytvorZalohaNaDanElement(BezPriznakuDto formular)
        {
            var zaloha = formular?.SouhrnDataZec?.ZalohaNaDan;

            var maData =
                MaNenuloveCeleKoruny(zaloha?.ZakladDane) ||
                MaNenuloveCeleKoruny(zaloha?.VypoctenaZaloha) ||
                MaNenuloveCeleKoruny(zaloha?.DanZalohaPoSleve) ||
                MaNenuloveCeleKorunyAbs(zaloha?.DanBonus);

            if (!maData)
                return null;

            return new XElement(
                JmhzFormNamespace + "zalohaNaDan",

                VytvorVolitelnyCeleCisloElement(
                    JmhzFormNamespace + "zakladDane",
                    zaloha?.ZakladDane == null ? null : NaCeleKoruny(zaloha.ZakladDane)),

                VytvorVolitelnyCeleCisloElement(
                    JmhzFormNamespace + "vypoctenaZaloha",
                    zaloha?.VypoctenaZaloha == null ? null : NaCeleKoruny(zaloha.VypoctenaZaloha)),

                VytvorVolitelnyCeleCisloElement(
                    JmhzFormNamespace + "danZalohaPoSleve",
                    zaloha?.DanZalohaPoSleve == null ? null : NaCeleKoruny(zaloha.DanZalohaPoSleve)),

                VytvorVolitelnyNenulovyCeleCisloAbsElement(
                    JmhzFormNamespace + "danBonus",
                    zaloha?.DanBonus)
            );
        }

        /// <summary>
        /// Left out unless the tax base passes MaNenuloveCeleKoruny. A withheld tax amount without
        /// a base is therefore never written.
        /// </summary>
        private XElement VytvorZvlastniSazbaDaneElement(BezPriznakuDto formular)
        {
            var sazba = formular?.SouhrnDataZec?.ZvlastniSazbaDane;

            if (!MaNenuloveCeleKoruny(sazba?.ZakladDane))
                return null;

            return new XElement(
                JmhzFormNamespace + "zvlastniSazbaDane",

                VytvorVolitelnyCeleCisloElement(
                    JmhzFormNamespace + "zakladDane",
                    sazba?.ZakladDane == null ? null : NaCeleKoruny(sazba.ZakladDane)),

                VytvorVolitelnyNenulovyCeleCisloElement(
                    JmhzFormNamespace + "srazenaDan",
                    sazba?.SrazenaDan)
            );
        }
    }
}
