/*
 * Checks JMHZ data before XML is produced, and switches person forms between type R and type O
 * while keeping their form IDs consistent in a corrective filing. Type switching and the ID check
 * both read the shared map puvodniIdFormularePodleIdentifikace, looked up by a key built from IK
 * MPSV + ID PPV or, failing that, from an ALT key of name, birth date, start date and activity
 * type. When that map is empty, lookups fail: type O is refused and the ID check is skipped.
 * OtestujFormular returns the missing header items as text, ValidujFormulareOsobSrozumitelne
 * returns readable messages per employee, and ValidujIdFormulareOpravnehoHlaseni shows its own
 * report and returns a pass flag.
 */
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        private bool NastavTypFormulareRucne(BezPriznakuDto formular, string typFormulare)
        {
            // A null form returns false without showing any dialog, so callers cannot tell it
            // apart from a refused type O by the result alone.
            if (formular == null)
            {
                return false;
            }

            // Normalization yields null for blank input, "O" for any casing of O after trimming,
            // and "R" for everything else, so "o " becomes "O" and "X" becomes "R".
            string novyTypFormulare = NormalizujTypFormulare(typFormulare);

            if (String.IsNullOrWhiteSpace(novyTypFormulare))
            {
                // Blank input is treated as R, the same as any value other than O.
                novyTypFormulare = "R";
            }

            if (novyTypFormulare == "O")
            {
                // Opravný formulář může existovat jen v rámci opravného hlášení.
                if (!JeAktualniPodaniOpravne())
                {
                    // A refused O request is pushed back to R through the same path as a normal R
                    // request, so the form's ID may be regenerated here as well.
                    NastavFormularJakoRadny(formular);
                    ZobrazUpozorneniTypFormulare("Typ O lze nastavit jen u opravného hlášení.");
                    return false;
                }

                // ID původního formuláře nelze definovat ručně. Je nutné ho najít z původního
                // řádného hlášení podle identifikace zaměstnance, aby opravné hlášení navázalo
                // na konkrétní původní pracovní poměr.
                if (!ZkusNajitPuvodniIdFormulare(formular, out string puvodniIdFormulare))
                {
                    // Without a match in the original-ID map, the form stays R; this also happens
                    // whenever the map is empty or the form has no usable identification key.
                    NastavFormularJakoRadny(formular);
                    ZobrazUpozorneniTypFormulare("Pro tento formulář se nepodařilo najít původní ID formuláře z řádného hlášení. Typ formuláře zůstává R.");
                    return false;
                }

                // Type O takes over the ID stored for this employee in the original filing and
                // overwrites whatever ID the form had.
                formular.TypFormulare = "O";
                formular.IdFormulare = puvodniIdFormulare;

                return true;
            }

            // Every request other than O, including blank input, ends here and returns true.
            NastavFormularJakoRadny(formular);

            return true;
        }

        /// <summary>
        /// Sets type R and replaces the form ID with a new GUID in three cases: the ID is blank;
        /// the current filing is corrective but the original-ID map is empty; or an original ID
        /// exists for this form's key and the form's ID equals it, compared after
        /// NormalizujIdentifikator and ignoring case. In any other case the existing ID is kept, so
        /// an R form that already has its own ID keeps it.
        /// </summary>
        private void NastavFormularJakoRadny(BezPriznakuDto formular)
        {
            if (formular == null)
            {
                return;
            }

            // Pokud se formulář vrací z typu O do typu R, ID formuláře by se mohlo
            // shodovat s ID původního formuláře. Proto se v takovém případě vygeneruje nové ID.
            bool jeOpravneHlaseni = ZkusNajitPuvodniIdFormulare(formular, out string puvodniIdFormulare);

            formular.TypFormulare = "R";

            if (String.IsNullOrWhiteSpace(formular.IdFormulare) ||
                (!jeOpravneHlaseni &&
                 JeAktualniPodaniOpravne() &&
                 puvodniIdFormularePodleIdentifikace.Count == 0) ||
                (jeOpravneHlaseni &&
                 string.Equals(
                     NormalizujIdentifikator(formular.IdFormulare),
                     NormalizujIdentifikator(puvodniIdFormulare),
                     StringComparison.OrdinalIgnoreCase)))
            {
                // Example: in a corrective filing whose original ID is "abc", a form carrying
                // "ABC" is turned into R with a fresh GUID, so the R form no longer reuses the
                // original ID.
                formular.IdFormulare = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Returns true only when the map is non-empty, the form yields a non-blank key, that key
        /// is in the map and the stored ID is not blank; on every other path the out value is null.
        /// </summary>
        private bool ZkusNajitPuvodniIdFormulare(BezPriznakuDto formular, out string idFormulare)
        {
            idFormulare = null;

            // Pokud mapa původních ID formulářů ještě není naplněná, nelze ID dohledat.
            if (puvodniIdFormularePodleIdentifikace.Count == 0)
            {
                return false;
            }

            string klicIdentifikace = VytvorKlicIdentifikaceProIdFormulare(formular);

            // A null form or one without enough identification gives a null key and is treated as
            // not found.
            if (String.IsNullOrWhiteSpace(klicIdentifikace))
            {
                return false;
            }

            // The stored ID is returned as it is held in the map; callers that compare it
            // normalize both sides first.
            return puvodniIdFormularePodleIdentifikace.TryGetValue(klicIdentifikace, out idFormulare) &&
                   !String.IsNullOrWhiteSpace(idFormulare);
        }

        /// <summary>
        /// Shows a modal message with an OK button and a warning icon, titled for the form-type
        /// topic; both refusal paths in NastavTypFormulareRucne use it.
        /// </summary>
        private void ZobrazUpozorneniTypFormulare(string zprava)
        {
            Torravio.Framework.SupervisorCore.ShowDialogMessage(
                zprava,
                "JMHZ - typ formuláře",
                Torravio.Framework.SupervisorCore.AXDialogButtons.Ok,
                Torravio.Framework.SupervisorCore.AXDialogIcons.Warning);
        }

        /// <summary>
        /// Returns true without checking anything unless the current filing is corrective and the
        /// original-ID map has entries. Otherwise each form that has a key found in the map and is
        /// not of type R must carry the same ID as the original form; each mismatch adds a message,
        /// and if any exist the whole list is shown in one validation report and false is returned.
        /// </summary>
        private bool ValidujIdFormulareOpravnehoHlaseni()
        {
            // Kontrola se provádí jen u opravného hlášení.
            if (!JeAktualniPodaniOpravne())
            {
                return true;
            }

            // Pokud mapa původních ID není naplněná, kontrolu nelze provést a přeskočíme ji.
            if (puvodniIdFormularePodleIdentifikace.Count == 0)
            {
                return true;
            }

            List<string> chyby = new List<string>();

            // A null form list is treated as empty, which yields no errors and a pass.
            List<BezPriznakuDto> formulare = FormulareBezPriznaku ?? new List<BezPriznakuDto>();

            foreach (BezPriznakuDto formular in formulare)
            {
                string klicIdentifikace = VytvorKlicIdentifikaceProIdFormulare(formular);

                if (String.IsNullOrWhiteSpace(klicIdentifikace))
                {
                    // Forms without a usable key cannot be matched to an original and are skipped
                    // rather than reported.
                    continue;
                }

                // Pokud se k identifikaci zaměstnance nepodaří najít původní ID,
                // nelze spolehlivě určit, že jde o nepovolenou změnu.
                if (!puvodniIdFormularePodleIdentifikace.TryGetValue(klicIdentifikace, out string puvodniIdZRadnehoHlaseni))
                {
                    continue;
                }

                // Formulář, který není typu R, musí zachovat původní ID formuláře.
                if (!JeRadnyFormularOpravnehoHlaseni(formular) &&
                    !string.Equals(
                        NormalizujIdentifikator(formular?.IdFormulare),
                        NormalizujIdentifikator(puvodniIdZRadnehoHlaseni),
                        StringComparison.OrdinalIgnoreCase))
                {
                    chyby.Add(SestavPopisZamestnance(formular) +
                              ": formulář má jiné ID formuláře než v původním řádném hlášení. " +
                              "Opravné hlášení musí zachovat původní ID formuláře pro stejnou dvojici IK MPSV a ID PPV.");
                }
            }

            if (chyby.Count == 0)
            {
                return true;
            }

            // The report starts with a heading line and a blank line, followed by one "- " line
            // per employee message.
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Opravné hlášení nemá zachovaná původní ID formulářů:");
            sb.AppendLine();

            foreach (string chyba in chyby)
            {
                sb.AppendLine("- " + chyba);
            }

            ShowValidationReport("JMHZ - kontrola opravného hlášení", sb.ToString());

            return false;
        }

        /// <summary>
        /// True only for a non-blank ID whose normalized form is contained in
        /// neprijatePuvodniIdFormulare; a blank ID is never reported as not accepted.
        /// </summary>
        private bool JePuvodniFormularNeprijaty(string idFormulare)
        {
            string normalizovaneIdFormulare = NormalizujIdentifikator(idFormulare);

            return !String.IsNullOrWhiteSpace(normalizovaneIdFormulare) &&
                   neprijatePuvodniIdFormulare.Contains(normalizovaneIdFormulare);
        }

        /// <summary>
        /// Trims and ignores case, so " r" counts as R; a null form or null type gives false.
        /// </summary>
        private static bool JeRadnyFormularOpravnehoHlaseni(BezPriznakuDto formular)
        {
            return String.Equals(
                formular?.TypFormulare?.Trim(),
                "R",
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Collapses every non-blank type to exactly "O" or "R", which lets callers compare with
        /// plain string equality.
        /// </summary>
        private static string NormalizujTypFormulare(string typFormulare)
        {
            if (String.IsNullOrWhiteSpace(typFormulare))
            {
                return null;
            }

            string hodnota = typFormulare.Trim().ToUpperInvariant();

            return hodnota == "O"
                ? "O"
                : "R";
        }

        /// <summary>
        /// A null form passes a null identification on, which ends in a null key.
        /// </summary>
        private static string VytvorKlicIdentifikaceProIdFormulare(BezPriznakuDto formular)
        {
            IdentifikaceBezPriznakuDto identifikace = formular?.Identifikace;

            return VytvorKlicIdentifikaceProIdFormulare(identifikace);
        }

        /// <summary>
        /// The primary key needs both IK MPSV and ID PPV non-blank after NormalizujIdentifikator;
        /// for example, values normalizing to 1234567890 and 7 give "1234567890|7". If either is
        /// blank the fallback key is tried instead.
        /// </summary>
        private static string VytvorKlicIdentifikaceProIdFormulare(IdentifikaceBezPriznakuDto identifikace)
        {
            string ikMpsv = NormalizujIdentifikator(identifikace?.IkMpsv);
            string idPpv = NormalizujIdentifikator(identifikace?.IdPpv);

            if (!String.IsNullOrWhiteSpace(ikMpsv) &&
                !String.IsNullOrWhiteSpace(idPpv))
            {
                // Klíč je dvojice IK MPSV + ID PPV oddělená svislítkem.
                return ikMpsv + "|" + idPpv;
            }

            return VytvorKlicNahradniIdentifikaceProIdFormulare(identifikace);
        }

        /// <summary>
        /// The fallback key needs all five parts and returns null if any is missing; its "ALT|"
        /// prefix keeps it from colliding with the two-part primary keys.
        /// </summary>
        private static string VytvorKlicNahradniIdentifikaceProIdFormulare(IdentifikaceBezPriznakuDto identifikace)
        {
            if (identifikace == null)
            {
                return null;
            }

            // Náhradní klíč používáme pouze tehdy, pokud formulář nemá
            // jednoznačný identifikátor IK MPSV + ID PPV.
            string prijmeni = NormalizujTextProKlic(identifikace.Prijmeni);
            string jmeno = NormalizujTextProKlic(identifikace.Jmeno);
            // Dates are reduced to the day, so two values with different times on the same day
            // give the same key.
            string datumNarozeni = NormalizujDatumProKlic(identifikace.DatumNarozeni);
            string datumNastupu = NormalizujDatumProKlic(identifikace.DatumNastupu);
            string druhCinnosti = NormalizujTextProKlic(identifikace.DruhCinnosti);

            if (String.IsNullOrWhiteSpace(prijmeni) ||
                String.IsNullOrWhiteSpace(jmeno) ||
                String.IsNullOrWhiteSpace(datumNarozeni) ||
                String.IsNullOrWhiteSpace(datumNastupu) ||
                String.IsNullOrWhiteSpace(druhCinnosti))
            {
                return null;
            }

            return "ALT|" + prijmeni + "|" + jmeno + "|" + datumNarozeni + "|" + datumNastupu + "|" + druhCinnosti;
        }

        /// <summary>
        /// Trims, splits on spaces, tabs and line breaks, drops empty pieces, joins them with
        /// single spaces and uppercases with the invariant culture; for example " a  b\tc " becomes
        /// "A B C", and blank input gives null.
        /// </summary>
        private static string NormalizujTextProKlic(string hodnota)
        {
            if (String.IsNullOrWhiteSpace(hodnota))
            {
                return null;
            }

            string[] casti = hodnota
                .Trim()
                .Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            return String.Join(" ", casti).ToUpperInvariant();
        }

        /// <summary>
        /// The time part is dropped and the date is written as year-month-day with four, two and
        /// two digits.
        /// </summary>
        private static string NormalizujDatumProKlic(DateTime? datum)
        {
            if (datum == null)
            {
                return null;
            }

            return datum.Value.Date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Maps the filing type to its one-letter code; any value outside the three cases falls
        /// back to "R".
        /// </summary>
        private static string DejTypPodaniKod(JMHZTypPodaniEnum typPodani)
        {
            switch (typPodani)
            {
                case JMHZTypPodaniEnum.R_Řádné:
                    return "R";

                case JMHZTypPodaniEnum.O_Opravné:
                    return "O";

                case JMHZTypPodaniEnum.S_Storno:
                    return "S";

                default:
                    return "R";
            }
        }

        /// <summary>
        /// Provede tvrdou validaci formuláře před vytvořením XML.
        /// Vrací text s chybějícími položkami; prázdný text znamená, že formulář prošel validací.
        /// </summary>
        private string OtestujFormular()
        {
            // Each missing item is appended as its own line; a null header produces the single
            // item for header data instead of checking every field.
            StringBuilder sb = new StringBuilder();

            if (Hlavicka == null)
            {
                sb.AppendLine("Hlavičkové údaje");
            }
            else
            {
                if (string.IsNullOrWhiteSpace(Hlavicka.NazevOSSZ))
                    sb.AppendLine("Název OSSZ");

                if (string.IsNullOrWhiteSpace(Hlavicka.VariabilniSymbol))
                    sb.AppendLine("Variabilní symbol");

                if (string.IsNullOrWhiteSpace(Hlavicka.KodOSSZ))
                    sb.AppendLine("Kód OSSZ");

                if (string.IsNullOrWhiteSpace(Hlavicka.NazevOrganizace1))
                    sb.AppendLine("Název organizace");

                if (string.IsNullOrWhiteSpace(Hlavicka.Ulice))
                    sb.AppendLine("Název ulice");

                if (string.IsNullOrWhiteSpace(Hlavicka.Cislo))
                    sb.AppendLine("Číslo ulice");

                if (string.IsNullOrWhiteSpace(Hlavicka.PSC))
                    sb.AppendLine("PSČ");

                if (string.IsNullOrWhiteSpace(Hlavicka.Mesto))
                    sb.AppendLine("Název města");

                if (string.IsNullOrWhiteSpace(Hlavicka.ICO))
                    sb.AppendLine("IČO organizace");

                if (string.IsNullOrWhiteSpace(Hlavicka.BU))
                    sb.AppendLine("Číslo bankovního účtu");
            }

            // The file name counts as missing when its data is null or its text is empty.
            if (NazevSouboru.Data == null || NazevSouboru.Data.ToString().Length == 0)
                sb.AppendLine("Není vybrán soubor pro uložení XML souborů");

            return sb.ToString();
        }

        /// <summary>
        /// Makes two passes over the forms and collects readable messages, each prefixed with the
        /// employee description. The first pass checks scenario support, identification and the
        /// scenario's own sections; the second checks dependent children, annual data and other
        /// supporting persons. An empty or null form list returns a single message.
        /// </summary>
        private List<string> ValidujFormulareOsobSrozumitelne()
        {
            List<string> chyby = new List<string>();

            if (FormulareBezPriznaku == null || FormulareBezPriznaku.Count == 0)
            {
                chyby.Add("Nejsou načteny žádné formuláře osob.");
                return chyby;
            }

            foreach (BezPriznakuDto formular in FormulareBezPriznaku)
            {
                string zamestnanec = SestavPopisZamestnance(formular);

                IdentifikaceBezPriznakuDto identifikace = formular?.Identifikace;
                ScenarFormulareOsobyEnum scenarFormulare = DejScenarFormulareOsoby(formular);

                // An unsupported scenario gives one message and skips the rest of the first pass
                // for that form, but the second pass still checks its children and annual data.
                if (!JeImplementovanyScenarFormulareOsoby(scenarFormulare))
                {
                    string druhCinnostiText = string.IsNullOrWhiteSpace(identifikace?.DruhCinnosti)
                        ? "neuvedeno"
                        : identifikace.DruhCinnosti.Trim();

                    chyby.Add(
                        zamestnanec + ": druh činnosti " + druhCinnostiText + " patří do scénáře " +
                        PopisScenareFormulareOsoby(scenarFormulare) +
                        ", který zatím není v JMHZ implementovaný.");

                    // U nepodporovaného druhu činnosti nemá smysl dále kontrolovat podrobnosti.
                    continue;
                }

                bool maIkMpsv = !string.IsNullOrWhiteSpace(identifikace?.IkMpsv);
                bool maIdPpv = !string.IsNullOrWhiteSpace(identifikace?.IdPpv);

                // The fallback identification is complete when SestavChybejiciNahradniIdentifikaci
                // returns an empty list.
                List<string> nahradniIdentifikaceChybi = SestavChybejiciNahradniIdentifikaci(identifikace);
                bool maNahradniIdentifikaci = nahradniIdentifikaceChybi.Count == 0;

                // Běžná identifikace je IK MPSV + ID PPV.
                if (!(maIkMpsv && maIdPpv) && !maNahradniIdentifikaci)
                {
                    List<string> chybejiciBeznaIdentifikace = new List<string>();

                    if (!maIkMpsv)
                    {
                        chybejiciBeznaIdentifikace.Add("IK MPSV");
                    }

                    if (!maIdPpv)
                    {
                        chybejiciBeznaIdentifikace.Add("ID PPV");
                    }

                    chyby.Add($"{zamestnanec}: chybí identifikace zaměstnance. Pro běžnou identifikaci chybí: {string.Join(", ", chybejiciBeznaIdentifikace)}. " +
                              $"Náhradní identifikaci nelze použít, protože chybí: {string.Join(", ", nahradniIdentifikaceChybi)}.");
                }

                // The length is checked on the trimmed value whenever IK MPSV is present, even if
                // identification is otherwise complete; for example, a 9-character value is
                // reported.
                if (maIkMpsv && identifikace.IkMpsv.Trim().Length != 10)
                {
                    chyby.Add(zamestnanec + ": IK MPSV musí mít 10 znaků.");
                }

                if (scenarFormulare == ScenarFormulareOsobyEnum.OdlozenyPrijem)
                {
                    // U odložených příjmů standardní zaměstnanecké sekce
                    // (místo výkonu práce, pojištění, ELDP) nevalidujeme.
                    string typOdlozenehoPrijmu = formular?.TypOdlozenehoPrijmu?.Trim();

                    // Only types "1" and "4" pass, compared exactly after trimming; a missing type
                    // is reported as unsupported.
                    if (typOdlozenehoPrijmu != "1" && typOdlozenehoPrijmu != "4")
                    {
                        chyby.Add(
                            zamestnanec + ": odložený příjem má nepodporovaný typ. " +
                            "Podporujeme zatím typ 1 - příjem po skončení zaměstnání " +
                            "a typ 4 - roční zúčtování po skončení zaměstnání.");
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(formular?.VykonavanaPozice?.MistoVykonuPrace?.Obec))
                    {
                        chyby.Add(zamestnanec + ": není vyplněna obec místa výkonu práce.");
                    }

                    if (string.IsNullOrWhiteSpace(formular?.VykonavanaPozice?.MistoVykonuPrace?.KodObce))
                    {
                        chyby.Add(zamestnanec + ": není vyplněn kód obce místa výkonu práce.");
                    }

                    if (string.IsNullOrWhiteSpace(formular?.VykonavanaPozice?.MistoVykonuPrace?.KodStatu))
                    {
                        chyby.Add(zamestnanec + ": není vyplněn kód státu místa výkonu práce.");
                    }

                    if (formular?.Pojisteni?.Trvani?.PojisteniOd == null)
                    {
                        chyby.Add(zamestnanec + ": není vyplněno pojištění od.");
                    }

                    if (formular?.Pojisteni?.Trvani?.PojisteniDo == null)
                    {
                        chyby.Add(zamestnanec + ": není vyplněno pojištění do.");
                    }

                    // The order is checked only when both dates exist; equal dates pass.
                    if (formular?.Pojisteni?.Trvani?.PojisteniOd != null &&
                        formular?.Pojisteni?.Trvani?.PojisteniDo != null)
                    {
                        if (formular.Pojisteni.Trvani.PojisteniOd.Value >
                            formular.Pojisteni.Trvani.PojisteniDo.Value)
                        {
                            chyby.Add(zamestnanec + ": datum pojištění od je větší než datum pojištění do.");
                        }
                    }

                    if (formular?.Pojisteni?.EldpSeznam?.AktualniEldp?.PocetDnu == null)
                    {
                        chyby.Add(zamestnanec + ": ELDP nemá vyplněný počet dnů.");
                    }

                    // The length is measured on the untrimmed code, and a blank code is not
                    // checked; for example, "12" is reported and "1234" passes.
                    if (!string.IsNullOrWhiteSpace(formular?.Pojisteni?.EldpSeznam?.AktualniEldp?.Kod))
                    {
                        int delkaKodu = formular.Pojisteni.EldpSeznam.AktualniEldp.Kod.Length;

                        if (delkaKodu < 3 || delkaKodu > 4)
                        {
                            chyby.Add(zamestnanec + ": kód ELDP musí mít délku 3 až 4 znaky.");
                        }
                    }
                }
            }

            // Kontrola identifikace vyživovaných dětí, ročních údajů a dalších vyživujících osob.
            foreach (BezPriznakuDto formular in FormulareBezPriznaku)
            {
                // The second pass runs for every form, including those skipped above for an
                // unsupported scenario.
                string zamestnanec = SestavPopisZamestnance(formular);
                ZvyhodneniDetiMesicBezPriznakuDto zvyhodneneDetiMesic =
                    formular?.SouhrnDataZec?.ProhlaseniPoplatnikaDane?.ZvyhodneniDetiMesic;

                if (zvyhodneneDetiMesic?.VyzivovaneDeti != null)
                {
                    foreach (VyzivovaneDiteJmhzBezPriznakuDto vyzivovaneDite in zvyhodneneDetiMesic.VyzivovaneDeti)
                    {
                        // The text for a child is built only when a check fails, and "bez bližší
                        // identifikace" is used when nothing identifies the child.
                        if (string.IsNullOrWhiteSpace(vyzivovaneDite?.Dite?.Jmeno) ||
                            string.IsNullOrWhiteSpace(vyzivovaneDite?.Dite?.Prijmeni))
                        {
                            string identifikaceDiteText = SestavTextVyzivovanehoDite(vyzivovaneDite);
                            if (string.IsNullOrWhiteSpace(identifikaceDiteText))
                            {
                                identifikaceDiteText = "bez bližší identifikace";
                            }

                            chyby.Add(zamestnanec + ": vyživované dítě " + identifikaceDiteText + " musí mít vyplněno jméno i příjmení.");
                        }

                        // A birth number or a birth date is enough; only a child with neither is
                        // reported.
                        if (string.IsNullOrWhiteSpace(vyzivovaneDite?.Dite?.RodneCislo) &&
                            (vyzivovaneDite == null || vyzivovaneDite.Dite == null || vyzivovaneDite.Dite.DatumNarozeni == null))
                        {
                            string identifikaceDiteText = SestavTextVyzivovanehoDite(vyzivovaneDite);
                            if (string.IsNullOrWhiteSpace(identifikaceDiteText))
                            {
                                identifikaceDiteText = "bez bližší identifikace";
                            }

                            chyby.Add(zamestnanec + ": vyživované dítě " + identifikaceDiteText + " nemá vyplněno rodné číslo ani datum narození.");
                        }

                        // A blank order is normalized to N and passes, and lowercase values are
                        // uppercased first, so "n" passes too.
                        if (!JeMesicovePoradiDite(vyzivovaneDite?.Poradi))
                        {
                            string identifikaceDiteText = SestavTextVyzivovanehoDite(vyzivovaneDite);
                            if (string.IsNullOrWhiteSpace(identifikaceDiteText))
                            {
                                identifikaceDiteText = "bez bližší identifikace";
                            }

                            chyby.Add(zamestnanec + ": vyživované dítě " + identifikaceDiteText + " má neplatné pořadí. Povolené hodnoty jsou 1, 2, 3 nebo N.");
                        }
                    }

                    // Receives the same list and employee description, so its messages join the
                    // ones above; it runs only when the children list exists.
                    ValidujNavaznostPoradiMesicovychDeti(zvyhodneneDetiMesic, zamestnanec, chyby);
                }

                // Roční údaje se kontrolují jen tam, kde existuje výsledek ročního zúčtování.
                if (formular?.SouhrnDataZec?.RocniUhrny?.VysledekRocnihoZuctovani != null)
                {
                    ValidujRocniUhrnyFormulareOsoby(formular, zamestnanec, chyby);
                }

                // With the flag set, an empty or missing person list gives one message; each
                // listed person needs first name, last name and birth number, and a birth date is
                // not accepted in place of the birth number here.
                if (zvyhodneneDetiMesic?.VyzivujeJinaOsoba == true)
                {
                    if (zvyhodneneDetiMesic.JineOsoby == null || zvyhodneneDetiMesic.JineOsoby.Count == 0)
                    {
                        chyby.Add(zamestnanec + ": je zaškrtnuto, že tytéž děti vyživuje i jiná osoba, ale chybí identifikace této osoby.");
                    }
                    else
                    {
                        foreach (OsobaJmhzBezPriznakuDto jinaOsoba in zvyhodneneDetiMesic.JineOsoby)
                        {
                            if (string.IsNullOrWhiteSpace(jinaOsoba?.Jmeno) ||
                                string.IsNullOrWhiteSpace(jinaOsoba?.Prijmeni))
                            {
                                chyby.Add(zamestnanec + ": druhá osoba vyživující děti ve stejné domácnosti musí mít vyplněno jméno i příjmení.");
                            }

                            if (string.IsNullOrWhiteSpace(jinaOsoba?.RodneCislo))
                            {
                                chyby.Add(zamestnanec + ": druhá osoba vyživující děti ve stejné domácnosti musí mít vyplněno rodné číslo.");
                            }
                        }
                    }
                }
            }

            return chyby;
        }

        /// <summary>
        /// Validuje roční údaje u formuláře osoby.
        /// Nalezené chyby přidává do předaného seznamu.
        /// </summary>
        private void ValidujRocniUhrnyFormulareOsoby(BezPriznakuDto formular, string zamestnanec, List<string> errors)
        {
            // Returns with nothing added when there is no annual settlement result; the caller
            // also checks this before the call.
            VysledekRocnihoZuctovaniBezPriznakuDto vysledek = formular?.SouhrnDataZec?.RocniUhrny?.VysledekRocnihoZuctovani;

            if (vysledek == null)
            {
                return;
            }

            // An error is raised when the partner credit is claimed but no partner is listed;
            // listed partners are still checked below even when the claim flag is off.
            if (vysledek.UplatnenaSlevaNaPartnera &&
                (vysledek.SlevaNaPartnera == null || vysledek.SlevaNaPartnera.Partneri?.Any() != true))
            {
                errors.Add(zamestnanec + ": roční sleva na partnera je uplatněna, ale chybí detail partnera.");
            }

            foreach (PartnerRocniBezPriznakuDto partner in vysledek.SlevaNaPartnera?.Partneri ?? Enumerable.Empty<PartnerRocniBezPriznakuDto>())
            {
                if (string.IsNullOrWhiteSpace(partner?.PartnerUdaje?.Jmeno) ||
                    string.IsNullOrWhiteSpace(partner?.PartnerUdaje?.Prijmeni))
                {
                    errors.Add(zamestnanec + ": roční sleva na partnera má neúplné údaje partnera - chybí jméno nebo příjmení.");
                }

                if (string.IsNullOrWhiteSpace(partner?.PartnerUdaje?.RodneCislo) &&
                    (partner == null || partner.PartnerUdaje == null || partner.PartnerUdaje.DatumNarozeni == null))
                {
                    errors.Add(zamestnanec + ": roční sleva na partnera má neúplné údaje partnera - chybí rodné číslo nebo datum narození.");
                }

                // Each listed partner needs at least one child; an empty or missing children list
                // gives one message per partner.
                if (partner?.Deti == null || partner.Deti.Count == 0)
                {
                    errors.Add(zamestnanec + ": roční sleva na partnera obsahuje detail partnera, ale chybí dítě partnera.");
                }

                foreach (OsobaJmhzBezPriznakuDto dite in partner?.Deti ?? Enumerable.Empty<OsobaJmhzBezPriznakuDto>())
                {
                    if (string.IsNullOrWhiteSpace(dite?.Jmeno) ||
                        string.IsNullOrWhiteSpace(dite?.Prijmeni))
                    {
                        errors.Add(zamestnanec + ": dítě partnera u roční slevy na partnera musí mít vyplněno jméno i příjmení.");
                    }

                    if (string.IsNullOrWhiteSpace(dite?.RodneCislo) &&
                        (dite == null || dite.DatumNarozeni == null))
                    {
                        errors.Add(zamestnanec + ": dítě partnera u roční slevy na partnera musí mít rodné číslo nebo datum narození.");
                    }
                }
            }

            // Returning here skips only the child-benefit checks; the partner checks above have
            // already run.
            ZvyhodneniNaDetiRocniBezPriznakuDto zvyhodneniNaDeti = vysledek.ZvyhodneniNaDeti;
            if (zvyhodneniNaDeti == null)
            {
                return;
            }

            foreach (JinaOsobaRocniBezPriznakuDto jinaOsoba in zvyhodneniNaDeti.JineOsoby ?? Enumerable.Empty<JinaOsobaRocniBezPriznakuDto>())
            {
                if (string.IsNullOrWhiteSpace(jinaOsoba?.Osoba?.Jmeno) ||
                    string.IsNullOrWhiteSpace(jinaOsoba?.Osoba?.Prijmeni))
                {
                    errors.Add(zamestnanec + ": jiná osoba u ročního zvýhodnění na děti musí mít vyplněno jméno i příjmení.");
                }

                if (string.IsNullOrWhiteSpace(jinaOsoba?.Osoba?.RodneCislo))
                {
                    errors.Add(zamestnanec + ": jiná osoba u ročního zvýhodnění na děti musí mít vyplněno rodné číslo.");
                }

                // The months field must be exactly 12 characters, each A or N.
                if (!JeRocniSadaAN(jinaOsoba?.MesiceVyzivovani))
                {
                    errors.Add(zamestnanec + ": jiná osoba u ročního zvýhodnění na děti musí mít měsíce vyživování jako 12 znaků A/N.");
                }
            }

            foreach (VyzivovaneDiteRocniBezPriznakuDto vyzivovaneDite in zvyhodneniNaDeti.VyzivovaneDeti ?? Enumerable.Empty<VyzivovaneDiteRocniBezPriznakuDto>())
            {
                string identifikaceDiteText = SestavTextRocniVyzivovanehoDite(vyzivovaneDite);
                if (string.IsNullOrWhiteSpace(identifikaceDiteText))
                {
                    identifikaceDiteText = "bez bližší identifikace";
                }

                if (string.IsNullOrWhiteSpace(vyzivovaneDite?.Dite?.Jmeno) ||
                    string.IsNullOrWhiteSpace(vyzivovaneDite?.Dite?.Prijmeni))
                {
                    errors.Add(zamestnanec + ": roční vyživované dítě " + identifikaceDiteText + " musí mít vyplněno jméno i příjmení.");
                }

                if (string.IsNullOrWhiteSpace(vyzivovaneDite?.Dite?.RodneCislo) &&
                    (vyzivovaneDite == null || vyzivovaneDite.Dite == null || vyzivovaneDite.Dite.DatumNarozeni == null))
                {
                    errors.Add(zamestnanec + ": roční vyživované dítě " + identifikaceDiteText + " nemá vyplněno rodné číslo ani datum narození.");
                }

                // The ZTP/P field is optional, but when filled in it must be a valid 12-character
                // A/N set; the order field, by contrast, is always required.
                if (!string.IsNullOrWhiteSpace(vyzivovaneDite?.PrukazZtpp) &&
                    !JeRocniSadaAN(vyzivovaneDite.PrukazZtpp))
                {
                    errors.Add(zamestnanec + ": roční vyživované dítě " + identifikaceDiteText + " má neplatný údaj ZTP/P. Musí mít 12 znaků A/N.");
                }

                if (!JeRocniSadaPoradiDite(vyzivovaneDite?.Poradi))
                {
                    errors.Add(zamestnanec + ": roční vyživované dítě " + identifikaceDiteText + " má neplatné pořadí. Musí mít 12 znaků 1/2/3/N.");
                }
            }
        }

        /// <summary>
        /// Trims and matches exactly 12 uppercase A or N characters; for example, "AAAAAANNNNNN"
        /// passes, while "aaaaaannnnnn" and any 11-character value fail because the match is
        /// case-sensitive.
        /// </summary>
        private static bool JeRocniSadaAN(string hodnota)
        {
            return !string.IsNullOrWhiteSpace(hodnota) &&
                   System.Text.RegularExpressions.Regex.IsMatch(hodnota.Trim(), "^(A|N){12}$");
        }

        /// <summary>
        /// Each of the 12 monthly positions must be 1, 2, 3 or N; for example, "111122223333"
        /// passes and "0NNNNNNNNNNN" fails.
        /// </summary>
        private static bool JeRocniSadaPoradiDite(string hodnota)
        {
            return !string.IsNullOrWhiteSpace(hodnota) &&
                   System.Text.RegularExpressions.Regex.IsMatch(hodnota.Trim(), "^([1-3]|N){12}$");
        }

        /// <summary>
        /// Valid monthly orders are 1, 2, 3 or N after normalization, so "2 " passes and "4" fails.
        /// </summary>
        private static bool JeMesicovePoradiDite(string hodnota)
        {
            string normalizovaneHodnota = NormalizujMesicovePoradiDite(hodnota);

            return normalizovaneHodnota == "1" ||
                   normalizovaneHodnota == "2" ||
                   normalizovaneHodnota == "3" ||
                   normalizovaneHodnota == "N";
        }

        /// <summary>
        /// A blank value becomes "N"; any other value is trimmed and uppercased with the invariant
        /// culture.
        /// </summary>
        private static string NormalizujMesicovePoradiDite(string hodnota)
        {
            return string.IsNullOrWhiteSpace(hodnota)
                ? "N"
                : hodnota.Trim().ToUpperInvariant();
        }
    }

}
