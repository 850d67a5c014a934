/*
 * Builds, validates, saves and records REGZEC XML registration reports for the employees selected
 * on this form. The export button handler checks the target folder and the selection, then calls
 * VygenerujREGZEC, which builds RegzecMinimalOptions from the header data and the chosen action,
 * runs two validators and hands MojiZamestnanci to RegzecMinimalGenerator. The resulting document
 * is written to disk, stored as an ERP report record by UlozRegzecHlaseni, and then checked
 * against XSD schemas downloaded over HTTP. Static helpers turn employee data and enums into the
 * codes and yyyy-MM-dd dates the XML uses, and two query helpers locate VREP message records by
 * Oid and note.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using System.Xml.Schema;
using UglyToad.PdfPig;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_RegistraceForm : FormSestavaTyp2<Zamestnanec>
    {
        private static string koduloziste = "komunikaceSP";

        /// <summary>
        /// Returns one line per missing mandatory personal or address field, or an empty string
        /// when nothing is missing. Jmeno, Prijmeni, RodneCislo and the address parts are checked
        /// only for null, so an empty string passes; RodnePrijmeni and MistoNarozeni must also be
        /// non-empty. Adresa itself must not be null, because it is dereferenced without a check.
        /// </summary>
        private string OtestujZamestnance(MujZamestnanec zam)
        {
            StringBuilder sb = new StringBuilder();
            if (zam.Jmeno == null)
            {
                sb.AppendLine("Jméno zaměstnance");
            }
            if (zam.Prijmeni == null)
            {
                sb.AppendLine("Příjmení zaměstnance");
            }
            if (string.IsNullOrEmpty(zam.RodnePrijmeni))
            {
                sb.AppendLine("Rodné příjmení zaměstnance");
            }
            if (!zam.DatumNarozeni.HasValue || zam.DatumNarozeni.Value == DateTime.MinValue)
            {
                sb.AppendLine("Datum narození zaměstnance");
            }
            if (zam.RodneCislo == null)
            {
                sb.AppendLine("Rodné číslo zaměstnance");
            }
            if (zam.Adresa.Obec == null)
            {
                sb.AppendLine("Obec u adresy zaměstnance");
            }
            if (zam.Adresa.Ulice == null)
            {
                sb.AppendLine("Ulice u adresy zaměstnance");
            }
            if (zam.Adresa.PSC == null)
            {
                sb.AppendLine("PSČ u adresy zaměstnance");
            }
            if (zam.CisloUlice == null)
            {
                sb.AppendLine("Číslo ulice u adresy zaměstnance");
            }
            if (string.IsNullOrEmpty(zam.MistoNarozeni))
            {
                sb.AppendLine("Místo narození zaměstnance");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Checks post office names across the whole list and prefixes each message with the
        /// employee's name. The permanent address always needs a post office. The contact and
        /// domestic addresses need one only when their street is filled in, so an employee with no
        /// contact street produces no contact message.
        /// </summary>
        private string OtestujPovinneUdajeZamestnancu(List<MujZamestnanec> zams)
        {
            StringBuilder sb = new StringBuilder();
            foreach (MujZamestnanec zam in zams)
            {
                // The null test plus the length test together work like string.IsNullOrEmpty.
                if (zam.PostaTrvaly == null || zam.PostaTrvaly?.Length == 0)
                {
                    sb.AppendLine(zam.Jmeno + " " + zam.Prijmeni + ": Chybí pošta u trvalé adresy zaměstnance");
                }

                if (zam.UliceKontaktni != null)
                {
                    if (zam.UliceKontaktni?.Length > 0)
                    {
                        if (zam.PostaKontaktni == null || zam.PostaKontaktni?.Length == 0)
                        {
                            sb.AppendLine(zam.Jmeno + " " + zam.Prijmeni + ": Chybí pošta u kontaktní adresy zaměstnance");
                        }
                    }
                }

                if (zam.UliceTuzemska != null)
                {
                    if (zam.UliceTuzemska?.Length > 0)
                    {
                        if (zam.PostaTuzemska == null || zam.PostaTuzemska?.Length == 0)
                        {
                            sb.AppendLine(zam.Jmeno + " " + zam.Prijmeni + ": Chybí pošta u tuzemské adresy zaměstnance");
                        }
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Derives an ISO birth date (yyyy-MM-dd) from the first six digits of a birth number. It
        /// returns an empty string for null or empty input. Non-digit characters in those positions
        /// make int.Parse throw, and input shorter than six characters makes Substring throw.
        /// </summary>
        private string UrciDatumNarozeniZRC(string rc)
        {
            int rok, mesic, den;
            if (!string.IsNullOrEmpty(rc))
            {
                rok = int.Parse(rc.Substring(0, 2));
                // Two-digit years below the current year's last two digits are put in the 2000s,
                // and all others in the 1900s. For example, when the current year ends in 25, "05"
                // becomes 2005 and "85" becomes 1985.
                if (rok < DateTime.Today.Year - 2000)
                {
                    rok = rok + 2000;
                }
                else
                {
                    rok = rok + 1900;
                }
                mesic = int.Parse(rc.Substring(2, 2));
                // Birth numbers for women store the month increased by 50, so 53 becomes 3. The
                // day is taken as it stands, and values are not checked for range. For example,
                // "855315" gives "1985-03-15".
                if (mesic > 50)
                {
                    mesic -= 50;
                }

                den = int.Parse(rc.Substring(4, 2));
                return rok + "-" + ((mesic < 10) ? "0" + mesic : mesic.ToString()) + "-" + ((den < 10) ? "0" + den : den.ToString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the invariant culture so the date is always written as yyyy-MM-dd, whatever the
        /// user's culture.
        /// </summary>
        private static string FormatDate(DateTime value)
        {
            return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A missing value gives null instead of a formatted string.
        /// </summary>
        private static string FormatDate(DateTime? value)
        {
            if (!value.HasValue)
            {
                return null;
            }

            return value.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A supplementary report (JeDohlaseni) is always written as action 3, whatever o.Act
        /// holds. For any other report, the chosen action is returned unchanged.
        /// </summary>
        private static int GetXmlAct(RegzecMinimalOptions o)
        {
            if (o.JeDohlaseni)
            {
                return 3;
            }

            return o.Act;
        }

        /// <summary>
        /// Chooses the effective date for one employee. A supplementary report uses the options
        /// date, which VygenerujREGZEC sets to today. Actions 3 to 8 need the employee's ZmenaOd
        /// and throw InvalidOperationException when it is missing. Any other action, such as 1 or
        /// 2, returns null.
        /// </summary>
        private static string GetFro(MujZamestnanec z, RegzecMinimalOptions o)
        {
            int act = GetXmlAct(o);

            if (o.JeDohlaseni)
            {
                return FormatDate(o.Dat.Date);
            }

            if (act is 3 or 4)
            {
                if (!z.ZmenaOd.HasValue)
                {
                    throw new InvalidOperationException(
                        $"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí datum změny.");
                }

                return FormatDate(z.ZmenaOd.Value);
            }

            if (act == 5)
            {
                if (!z.ZmenaOd.HasValue)
                {
                    throw new InvalidOperationException(
                        $"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí datum převodu pro akci 5.");
                }

                return FormatDate(z.ZmenaOd.Value);
            }

            if (act == 6)
            {
                if (!z.ZmenaOd.HasValue)
                {
                    throw new InvalidOperationException(
                        $"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí datum vzniku příslušnosti k českým právním předpisům pro akci 6.");
                }

                return FormatDate(z.ZmenaOd.Value);
            }

            if (act == 7)
            {
                if (!z.ZmenaOd.HasValue)
                {
                    throw new InvalidOperationException(
                        $"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí datum vzniku příslušnosti k českým právním předpisům pro akci 6.");
                }

                return FormatDate(z.ZmenaOd.Value);
            }

            if (act == 8)
            {
                if (!z.ZmenaOd.HasValue)
                {
                    throw new InvalidOperationException(
                        $"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí datum vzniku příslušnosti k českým právním předpisům pro akci 6.");
                }

                return FormatDate(z.ZmenaOd.Value);
            }

            return null;
        }

        /// <summary>
        /// Formats with the invariant culture, so a decimal point is always used; for example,
        /// 1234.5 gives "1234.5" and never "1234,5".
        /// </summary>
        private static string DecimalToString(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static string IntToString(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the generated document, or null when the user cancels the action 5 prompt or
        /// validation fails. ButtonExport_Clicked treats null as a signal to stop quietly, because
        /// the user has already been shown a message.
        /// </summary>
        private XDocument VygenerujREGZEC()
        {
            int akce = AkcePodani;
            string noveVs = null;

            if (akce == 5)
            {
                // Action 5 needs a new employer variable symbol, and only the user can supply it,
                // so the code asks for it here.
                noveVs = Interaction.InputBox(
                    "Zadejte nový variabilní symbol zaměstnavatele:",
                    "REGZEC - Akce 5",
                    "");

                // Interaction.InputBox returns an empty string when the user cancels, so
                // cancelling is handled by the same blank check as an empty entry.
                noveVs = noveVs?.Trim();

                if (string.IsNullOrWhiteSpace(noveVs))
                {
                    SupervisorCore.ShowDialogMessage(
                        "Nový variabilní symbol je pro Akci 5 povinný.",
                        "",
                        AXDialogButtons.OK,
                        AXDialogIcons.Exclamation);

                    return null;
                }
            }
            // Pokud má akce 4 a je pouze jeden zaměstnanec a je vyplněno datum, tak se jedná 
            // o akci 4 opravnou, kdy se doplňuje ke chybné akci 4, kterou se zaměstnanec vůbec nenahlásil
            DateTime? datumChybnehoNahlaseni = null;
            // The single-employee check is what decides whether this is a corrective action 4.
            // With exactly one employee, that employee's ZmenaOd becomes the date of the original
            // faulty report. With more employees, the date stays null.
            if (akce == 4 && MojiZamestnanci.Count() == 1)
            {
                var zam = MojiZamestnanci.FirstOrDefault();
                if (zam != null) 
                {
                    datumChybnehoNahlaseni = zam.ZmenaOd;
                }                
            }

            var options = new RegzecMinimalOptions
            {
                Dep = Hlavicka.KodOSSZ,
                Act = akce,
                Dat = DateTime.Today,
                EmployerVs = Hlavicka.VariabilniSymbol,
                EmployerName = Company_Name,
                JeDohlaseni = JeDohlaseni,
                NewEmployerVs = noveVs,
                DatumPuvodnihoChybnehoPodani = datumChybnehoNahlaseni
            };

            // Both validators run before either result is checked, so the report can list the
            // problems found by both at once.
            var validation = RegzecBusinessValidator.Validate(MojiZamestnanci, options);
            var generatorPrecheck = RegzecGeneratorPrecheckValidator.Validate(MojiZamestnanci, options);

            if (!validation.IsValid || !generatorPrecheck.IsValid)
            {
                ShowValidationReport(
                    "REGZEC - výsledky validace",
                    BuildValidationReport(validation, generatorPrecheck));

                return null;
            }

            // The generator is reached only when both validations pass.
            return RegzecMinimalGenerator.Generate(MojiZamestnanci, options);
        }

        /// <summary>
        /// Only failing results get a section, each with a heading and an underline. Two blank
        /// lines separate the sections when both fail. TrimEnd drops the trailing line break added
        /// by AppendLine, and the result is empty when neither result fails.
        /// </summary>
        private string BuildValidationReport(
            RegzecValidationResult validation,
            RegzecValidationResult generatorPrecheck)
        {
            var sb = new System.Text.StringBuilder();

            if (validation != null && !validation.IsValid)
            {
                sb.AppendLine("Hromadná business validace");
                sb.AppendLine("==========================");
                sb.AppendLine(validation.ToUserMessage());
            }

            if (generatorPrecheck != null && !generatorPrecheck.IsValid)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                    sb.AppendLine();
                }

                sb.AppendLine("Předběžná kontrola generátoru");
                sb.AppendLine("============================");
                sb.AppendLine(generatorPrecheck.ToUserMessage());
            }

            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Shows a plain warning instead of an empty protocol dialog when the text is blank. The
        /// dialog is shown modally and disposed by the using block once it closes.
        /// </summary>
        private void ShowValidationReport(string title, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                SupervisorCore.ShowDialogMessage(
                    "Nebyl nalezen žádný text validační zprávy.",
                    title,
                    AXDialogButtons.OK,
                    AXDialogIcons.Exclamation);

                return;
            }

            using (DialogTextovyProtokol dialog = new DialogTextovyProtokol())
            {
                dialog.IsNested = true;
                dialog.ShowOKButton = true;
                dialog.Title = title;
                dialog.Protokol = text;
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Turns the tax residence type into its one-letter code. Any other value, including one
        /// meaning no type, gives null.
        /// </summary>
        private static string MapTypDanoveRezidence(TypDanoveRezidenceEnum value)
        {
            return value switch
            {
                TypDanoveRezidenceEnum.DaňověRezident => "D",
                TypDanoveRezidenceEnum.RozhodnutíČRÚP => "R",
                TypDanoveRezidenceEnum.SmlouvaObZamČR => "S",
                TypDanoveRezidenceEnum.JinýDoklad => "J",
                _ => null
            };
        }

        /// <summary>
        /// Turns the document type into its one-letter code. _NEMÁ and any other unlisted value
        /// give null.
        /// </summary>
        private static string MapTypDokladu(TypDokladuEnum value)
        {
            return value switch
            {
                TypDokladuEnum.Cestovní_doklad => "I",
                TypDokladuEnum.P_Pas => "P",
                TypDokladuEnum.Průkaz_o_povolení_k_pobytu => "O",
                _ => null
            };
        }

        /// <summary>
        /// The code is the part of the enum member's name before the first underscore; for example,
        /// a member named "ABC_Name" gives "ABC". A name with no underscore, or one that starts
        /// with an underscore, gives null.
        /// </summary>
        private static string MapKrajskouPobocku(KrajskaPobockaEnum value)
        {
            var name = value.ToString();
            var idx = name.IndexOf('_');

            if (idx > 0)
            {
                return name.Substring(0, idx);
            }

            return null;
        }

        /// <summary>
        /// An integer that matches no KrajskaPobockaEnum member gives null instead of being cast to
        /// an undefined value.
        /// </summary>
        private static string MapKrajskouPobocku(int value)
        {
            if (!Enum.IsDefined(typeof(KrajskaPobockaEnum), value))
            {
                return null;
            }

            return MapKrajskouPobocku((KrajskaPobockaEnum)value);
        }

        /// <summary>
        /// Citizenship counts as Czech only for "CZ", ignoring surrounding spaces and letter case.
        /// Null or blank citizenship is not Czech.
        /// </summary>
        private static bool IsCzechCitizen(MujZamestnanec z)
        {
            return !string.IsNullOrWhiteSpace(z.StatniObcanstvi)
                   && z.StatniObcanstvi.Trim().Equals("CZ", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same "CZ" test as IsCzechCitizen, applied to the state of residence.
        /// </summary>
        private static bool IsCzechResident(MujZamestnanec z)
        {
            return !string.IsNullOrWhiteSpace(z.StatRezidentstvi)
                   && z.StatRezidentstvi.Trim().Equals("CZ", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Any single sign is enough to flag the employee as foreign: non-Czech or blank
        /// citizenship, free labour-market access, a work permit type above zero, document data, or
        /// links to a foreign state's law.
        /// </summary>
        private static bool IsForeignWorker(MujZamestnanec z)
        {
            return !IsCzechCitizen(z)
                   || z.VolnyPristupNaTrhPrace
                   || z.DruhPracovnihoOpravneni > 0
                   || !string.IsNullOrWhiteSpace(z.CisloDokladu)
                   || !string.IsNullOrWhiteSpace(z.StatKteryDokladVydal)
                   || z.PrislusnostKCizimStatPredpisum
                   || !string.IsNullOrWhiteSpace(z.StatPrislusnostiKCizimStatPredpisum);
        }

        /// <summary>
        /// A blank state of residence is neither foreign here nor Czech in IsCzechResident.
        /// </summary>
        private static bool HasForeignResidence(MujZamestnanec z)
        {
            return !string.IsNullOrWhiteSpace(z.StatRezidentstvi)
                   && !z.StatRezidentstvi.Trim().Equals("CZ", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Any document type other than _NEMÁ, or any filled document number, issuing authority or
        /// issuing state, counts as proof.
        /// </summary>
        private static bool HasForeignProof(MujZamestnanec z)
        {
            return z.TypDokladu != TypDokladuEnum._NEMÁ
                   || !string.IsNullOrWhiteSpace(z.CisloDokladu)
                   || !string.IsNullOrWhiteSpace(z.OrganKteryVydalDoklad)
                   || !string.IsNullOrWhiteSpace(z.StatKteryDokladVydal);
        }

        private static bool HasForeignLawAffiliation(MujZamestnanec z)
        {
            return z.PrislusnostKCizimStatPredpisum
                   || !string.IsNullOrWhiteSpace(z.StatPrislusnostiKCizimStatPredpisum);
        }

        /// <summary>
        /// Depends only on citizenship, so a blank citizenship also leads to the nocitizen data.
        /// </summary>
        private static bool ShouldGenerateNocitizen(MujZamestnanec z)
        {
            return !IsCzechCitizen(z);
        }

        /// <summary>
        /// Always returns true, whatever the employee data.
        /// </summary>
        private static bool ShouldGenerateTaxResidenceForAction1(MujZamestnanec z)
        {
            return true;
        }

        /// <summary>
        /// Action 3, including a supplementary report, always includes tax residence. For other
        /// actions it is included only when a state of residence is filled in and its change date
        /// is set.
        /// </summary>
        private static bool ShouldGenerateTaxResidenceForAction3And4(MujZamestnanec z, RegzecMinimalOptions o)
        {
            if (GetXmlAct(o) == 3)
            {
                return true;
            }

            if (!string.IsNullOrWhiteSpace(z.StatRezidentstvi))
            {
                return z.PlatnostZmenyStatuRezidentstviOd.HasValue;
            }

            return false;
        }

        /// <summary>
        /// For action 3, a blank state of residence defaults to "CZ" unless the employee is marked
        /// as a tax non-resident. Otherwise the trimmed value is returned, which may be null.
        /// </summary>
        private static string GetTaxResidenceStateForAction3And4(MujZamestnanec z, RegzecMinimalOptions o)
        {
            string stát = z.StatRezidentstvi?.Trim();

            if (GetXmlAct(o) == 3
                && string.IsNullOrWhiteSpace(stát)
                && !z.DanovyNerezident)
            {
                return "CZ";
            }

            return stát;
        }

        /// <summary>
        /// An explicit residence change date always wins, reduced to its date part. Without one,
        /// only action 3 falls back to the start date, raised to a fixed minimum date: an unset
        /// start date or one before the minimum gives the minimum, and a later start date is used
        /// as it is.
        /// </summary>
        private static DateTime? GetTaxResidenceChangeDateForAction3And4(MujZamestnanec z, RegzecMinimalOptions o)
        {
            if (z.PlatnostZmenyStatuRezidentstviOd.HasValue)
            {
                return z.PlatnostZmenyStatuRezidentstviOd.Value.Date;
            }

            if (GetXmlAct(o) != 3)
            {
                return null;
            }

            var minDate = new DateTime(2026, 1, 1);

            if (z.DatumNastupu == default || z.DatumNastupu.Date < minDate)
            {
                return minDate;
            }

            return z.DatumNastupu.Date;
        }

        /// <summary>
        /// An async void handler, so exceptions not caught inside it are not returned to any
        /// caller. It stops with a message when no folder is chosen or no employees are selected,
        /// and stops silently when TypZameru is above zero.
        /// </summary>
        private async void ButtonExport_Clicked(object sender, EventArgs e)
        {
            if (!(NazevSouboru.Data != null && NazevSouboru.Data.ToString().Length > 0))
            {
                SupervisorCore.ShowDialogMessage("Není vybrána cesta k souboru", "", AXDialogButtons.OK, AXDialogIcons.Exclamation);
                return;
            }

            if (MojiZamestnanci.Count == 0)
            {
                SupervisorCore.ShowDialogMessage("Nejsou vybrána žádná data", "", AXDialogButtons.OK, AXDialogIcons.Exclamation);
                return;
            }

            if (TypZameru > 0)
            {
                return;
            }

            try
            {
                XDocument xDocument = VygenerujREGZEC();

                if (xDocument == null)
                {
                    return;
                }

                // The name carries only the day, so every export made on the same day targets the
                // same path.
                string fileName = "regzec_" + DateTime.Now.ToString("ddMMyyyy") + ".xml";

                if (!Directory.Exists(NazevSouboru.Data?.ToString()))
                {
                    SupervisorCore.ShowDialogMessage(
                        "Adresář pro uložení XML souborů neexistuje.",
                        "",
                        AXDialogButtons.OK,
                        AXDialogIcons.Exclamation);

                    return;
                }

                string path = Path.Combine(NazevSouboru.Data?.ToString(), fileName);

                // The file is written before the ERP record and the schema check, because
                // ValidateCz reads it back from path.
                RegzecMinimalGenerator.Save(xDocument, path);

                // UlozRegzecHlaseni handles its own failures and returns null, so a failed ERP
                // record does not stop the export.
                UlozRegzecHlaseni(
                    xDocument,
                    REGZECZpusobOdeslaniEnum.Lokální_export,
                    REGZECStavHlaseniEnum.Vygenerovano,
                    fileName,
                    path);

                // kontrola proti xsd

                try
                {
                    // This inner try keeps download or validation failures from aborting the
                    // export. Whatever the schema check shows, the final message about the saved
                    // path still appears.
                    using (var http = new HttpClient())
                    {
                        byte[] xsd1Bytes =
                            await http.GetByteArrayAsync(
                                "https://storage.example/jmhz/XSD/REGZEC25_ver_1.4_0_2.xsd");

                        byte[] xsd2Bytes =
                            await http.GetByteArrayAsync(
                                "https://storage.example/jmhz/XSD/baseTypes2.xsd");

                        // Both schema files are passed as bytes, so validation never needs local
                        // copies of them.
                        var errors = RegzecMinimalGenerator.ValidateCz(path, xsd1Bytes, xsd2Bytes);

                        if (errors.Count == 0)
                        {
                            SupervisorCore.ShowDialogMessage(
                                "XML je validní a bez chyb",
                                "",
                                AXDialogButtons.OK,
                                AXDialogIcons.Information);
                        }
                        else
                        {
                            var sb = new System.Text.StringBuilder();
                            sb.AppendLine("XML obsahuje tyto chyby:");

                            foreach (var err in errors)
                            {
                                // Each error is reported with the line and position where the
                                // validator found it in the saved file.
                                sb.AppendLine(
                                    $"{err.UserMessage} Řádek {err.LineNumber}, pozice {err.LinePosition}.");
                            }

                            SupervisorCore.ShowDialogMessage(
                                sb.ToString(),
                                "",
                                AXDialogButtons.OK,
                                AXDialogIcons.Exclamation);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowDialogMessage(
                        "Nepodařilo se stáhnout validační XSD soubory nebo provést validaci."
                        + Environment.NewLine
                        + ex.Message,
                        "",
                        AXDialogButtons.OK,
                        AXDialogIcons.Exclamation);
                }
                // konec validace

                SupervisorCore.ShowDialogMessage(
                    string.Format("XML dokument uložen do {0}", path),
                    "",
                    AXDialogButtons.OK,
                    AXDialogIcons.Information);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is IOException || ex is UnauthorizedAccessException)
            {
                // Only InvalidOperationException, IOException and UnauthorizedAccessException
                // raised by generation, saving or file access end up here, and each is shown to
                // the user as a message.
                SupervisorCore.HideWaitForm();
                SupervisorCore.ShowDialogMessage(ex.Message, "", AXDialogButtons.OK, AXDialogIcons.Exclamation);
            }
        }

        /// <summary>
        /// Uloží vygenerované REGZEC hlášení do lokálního ERP jako záznam hlášení.
        /// </summary>
        /// <param name="document">Vygenerovaný XML dokument.</param>
        /// <param name="zpusobOdeslani">Způsob odeslání / vzniku hlášení.</param>
        /// <param name="stav">Aktuální stav hlášení.</param>
        /// <param name="nazevSouboru">
        /// Název uloženého XML souboru bez adresáře.
        /// Pokud je vyplněna <paramref name="ulozenaCesta"/>, do pole NazevSouboru se ukládá
        /// ulozenaCesta, protože tu potřebuji v odeslanych tak jak je
        /// </param>
        private REGZECHlaseni UlozRegzecHlaseni(
            XDocument document,
            REGZECZpusobOdeslaniEnum zpusobOdeslani,
            REGZECStavHlaseniEnum stav,
            string nazevSouboru,
            string ulozenaCesta = null,
            int? vrepZpravaOid = null,
            string correlationId = null)
        {
            // Any failure, including a failed Save, is logged and reported, and the method returns
            // null instead of throwing. As a result, ButtonExport_Clicked continues to the schema
            // check either way.
            try
            {
                using (var axSpace = new DatovyProstor<REGZECHlaseni>())
                {
                    var hlaseni = new REGZECHlaseni(axSpace)
                    {
                        TypAkce = AkcePodani,
                        VariabilniSymbol = Hlavicka?.VariabilniSymbol,
                        DatumVygenerovani = DateTime.Now,
                        ZpusobOdeslani = zpusobOdeslani,
                        Stav = stav,
                        NazevSouboru = ulozenaCesta ?? nazevSouboru,
                        CorrelationID = correlationId
                    };

                    // The sent date is set only when the report is created already in the Podáno
                    // state; in other states it stays empty.
                    if (stav == REGZECStavHlaseniEnum.Podáno)
                    {
                        hlaseni.DatumOdeslani = DateTime.Now;
                    }

                    // The VREP message is linked only when an Oid is supplied, by loading it in
                    // the same session as the new report.
                    if (vrepZpravaOid.HasValue)
                    {
                        hlaseni.VREPZprava = axSpace.Session
                            .GetObjectByKey<VREPZprava>(vrepZpravaOid.Value);
                    }

                    // The running number counts entries in MojiZamestnanci, not stored records.
                    // When an employee cannot be loaded, its number is still used up, so with
                    // three entries and the second missing, the records get 1 and 3.
                    int poradiZam = 1;

                    foreach (var zamItem in MojiZamestnanci.Where(x => x != null))
                    {
                        var zamestnanec = axSpace.Session
                            .GetObjectByKey<Zamestnanec>(zamItem.ZamOid);

                        if (zamestnanec == null)
                        {
                            poradiZam++;
                            continue;
                        }
                        // The form id is the running number as invariant text. The same id is
                        // written to both child records, which ties them to the same entry.
                        string idFormulare = poradiZam.ToString(CultureInfo.InvariantCulture);

                        var hlaseniZam = new REGZECHlaseniZamestnanec(axSpace)
                        {
                            Hlaseni = hlaseni,
                            Zamestnanec = zamestnanec,
                            Poradi = poradiZam,
                            IdFormulare = idFormulare,
                            Oic = zamItem.OIC,
                            IdPpv = zamItem.IDPPV,
                            RodneCislo = zamItem.RodneCislo
                        };

                        hlaseni.Zamestnanci.Add(hlaseniZam);

                        // Besides the report's child row, each employee also gets an entry in
                        // their own report history that points back to this report. Its date is
                        // the sent date when there is one, otherwise the generation date.
                        var zamHlaseni = new ZamestnanecHlaseni(axSpace)
                        {
                            Zamestnanec = zamestnanec,
                            TypHlaseni = ZamestnanecHlaseniTypEnum.Hlášení,
                            Datum = hlaseni.DatumOdeslani ?? hlaseni.DatumVygenerovani,
                            Nazev = VytvorNazevRegzecHlaseniZamestnance(hlaseni.TypAkce),
                            Stav = hlaseni.Stav.ToString(),
                            ZpusobOdeslani = hlaseni.ZpusobOdeslani.ToString(),
                            IdFormulare = idFormulare,
                            IkMpsv = zamItem.OIC,
                            IdPpv = zamItem.IDPPV,
                            REGZECHlaseni = hlaseni
                        };

                        zamHlaseni.DoplnInformaceOHlaseni(
                            $"Akce {hlaseni.TypAkce}",
                            axSpace.Session);

                        hlaseni.HlaseniZamestnancu.Add(zamHlaseni);

                        poradiZam++;
                    }

                    // The stream is rewound after saving, so that PrilozSoubor reads the XML from
                    // its start. The attachment uses the bare file name, even when NazevSouboru on
                    // the record holds the full path.
                    using (var memoryStream = new MemoryStream())
                    {
                        document.Save(memoryStream);
                        memoryStream.Position = 0;

                        hlaseni.PrilozSoubor(memoryStream, nazevSouboru);
                    }

                    // A failed Save is turned into an exception so that the catch below logs it
                    // and tells the user. When the data space has no stored exception, a generic
                    // one is used.
                    if (!axSpace.Save())
                    {
                        throw axSpace.Exception
                              ?? new Exception("Nepodařilo se uložit REGZEC hlášení.");
                    }

                    return hlaseni;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Info);

                SupervisorCore.ShowDialogMessage(
                    "XML bylo vytvořeno, ale nepodařilo se uložit záznam REGZEC hlášení v ERP.",
                    "",
                    AXDialogButtons.OK,
                    AXDialogIcons.Information);

                return null;
            }
        }

        /// <summary>
        /// Produces the same text that is passed to DoplnInformaceOHlaseni, except for the "REGZEC
        /// - " prefix.
        /// </summary>
        private static string VytvorNazevRegzecHlaseniZamestnance(int typAkce)
        {
            return $"REGZEC - Akce {typAkce}";
        }

        /// <summary>
        /// Produces the same name pattern as ButtonExport_Clicked, but always formats the date with
        /// the invariant culture.
        /// </summary>
        private static string DejNazevRegzecSouboru()
        {
            return "regzec_" + DateTime.Now.ToString("ddMMyyyy", CultureInfo.InvariantCulture) + ".xml";
        }

        /// <summary>
        /// Returns the highest VREP message Oid, or 0 when there are none, because FirstOrDefault
        /// on ints gives 0.
        /// </summary>
        private int DejPosledniOidVrepZpravy()
        {
            using (var axSpace = new DatovyProstor<VREPZprava>())
            {
                return axSpace.Session.Query<VREPZprava>()
                    .OrderByDescending(x => x.Oid)
                    .Select(x => x.Oid)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Finds the newest VREP message created after the given Oid whose note matches exactly, so
        /// it pairs with an Oid read earlier by DejPosledniOidVrepZpravy. Only the Oid and
        /// CorrelationID are copied out, so nothing from the session is used after it is disposed.
        /// The method returns null when no message matches.
        /// </summary>
        private VrepZpravaReference NajdiNovouVrepZpravu(int posledniOid, string poznamka)
        {
            using (var axSpace = new DatovyProstor<VREPZprava>())
            {
                var zprava = axSpace.Session.Query<VREPZprava>()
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
        /// Maps the first character of the activity code to an employment type. The code must not
        /// be empty, because druh[0] is read without a check. Q, S and '0' are tested first,
        /// because Q and S would otherwise fall into the letter range below.
        /// </summary>
        public TypPracovnihoPomeru UrciEnumTypuPracovnihoPomeru(string vydelecnaCinnost, int poradiCinnosti)
        {
            string druh = BLMzdy.UrciDruhPracovniCinnosti(vydelecnaCinnost, poradiCinnosti);

            if (druh[0] == 'Q')
            {
                return TypPracovnihoPomeru.Členové_kolektivních_orgánů_právnických_osob;
            }
            if (druh[0] == 'S')
            {
                return TypPracovnihoPomeru.Společník_jednatel_komanditista_ředitel_OPS;
            }
            if (druh[0] == '0')
            {
                return TypPracovnihoPomeru.Člen_družstva;
            }
            // Letters from T upward count from the Dohoda member; for example, 'U' gives the
            // member one after it.
            if (druh[0] - 'T' >= 0)
            {
                return TypPracovnihoPomeru.Dohoda_o_provedení_práce_neplatící_pojistné + (druh[0] - 'T');
            }
            // The remaining letters from A upward count from the S member, since 65 is 'A'; for
            // example, 'B' gives S + 1.
            if (druh[0] - 'A' >= 0)
            {
                return TypPracovnihoPomeru.S + (druh[0] - 65);
            }
            // What is left are mainly the digits 1 to 9, cast by their numeric value; for example,
            // '3' gives the enum value 3.
            return (TypPracovnihoPomeru)(druh[0] - 48);
        }

        public override object DejObjektPopisu()
        {
            // Vyhotoveno.Data is unboxed to DateTime, so it must hold a DateTime; otherwise the
            // cast throws.
            return new
            {
                Popis = DejPopisCriteria(),
                Vyhotoveno = (DateTime)Vyhotoveno.Data,
                Company_Name,
                Company_ID,
                Company_VS,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                CisloCSSZ,
                Company_NazevOSSZ,
                TypZameru,
                ZpracovalJmeno,
                ZpracovalPrijmeni,
                ZpracovalTelefon,
                ZpracovalEmail
            };
        }

        /// <summary>
        /// A bindable holder for employer and report header values. The fields shown here hold the
        /// social security office, the address, the variable symbol, the company id and the contact
        /// person who prepared the report.
        /// </summary>
        public class HlavickoveUdaje : AXBindableObjectBase
        {
            public string NazevOSSZ { get; set; }

            public string KodOSSZ { get; set; }

            public int VyplatniDen { get; set; }

            public string NazevOrganizace1 { get; set; }

            public string NazevOrganizace2 { get; set; }

            public string Ulice { get; set; }

            public string Cislo { get; set; }

            public string PSC { get; set; }

            public string Mesto { get; set; }

            public string Stat { get; set; }

            public string VariabilniSymbol { get; set; }

            public int KodSazby { get; set; }

            public string ICO { get; set; }

            public int PocetZamestnancu { get; set; }

            public DateTime DatumPlatby { get; set; }

            public string BU { get; set; }

            public string ZpracovalPrijmeni { get; set; }

            public string ZpracovalJmeno { get; set; }

            public string ZpracovalTelefon { get; set; }

            public string ZpracovalEmail { get; set; }
        }

        public partial class DruhDuchoduItem
        {
            public int Oid { get; set; }
        }

        /// <summary>
        /// ToString returns the name, so anything that displays the item as text shows the name
        /// instead of the code.
        /// </summary>
        public class ZemeItem
        {
            public string Kod { get; set; }

            public string Nazev { get; set; }

            public override string ToString()
            {
                return Nazev;
            }
        }
    }
}
