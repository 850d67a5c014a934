/*
 * Loads an employee's sickness-benefit records into the Davka list, copies the chosen record into
 * the form's fields, and reopens a saved attachment in the form. NactiDavky fills the shared
 * Nemocenske list, newest first, and adds one Davka item per record in the same order, so a Davka
 * index is also an index into Nemocenske. Davka_SelectedIndexChanged uses that index to set the
 * decisive period, the first-day and daily-workload fields and the shared selection state, then
 * calls PropisDavkuDoFormu. OtevriUlozenouPrilohu reloads the same list for the attachment's
 * employee, selects the matching record and sets the selection state itself. It then restores the
 * submission action and the filled-in date from the attachment or its report.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using DevExpress.XtraReports.UI;
using DevExpress.XtraSpreadsheet;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
    {
        /// <summary>
        /// Reads the record at Davka's selected index straight from Nemocenske, which relies on
        /// NactiDavky keeping both lists in the same order.
        /// </summary>
        private void Davka_SelectedIndexChanged(object sender, EventArgs e)
        {            
            int? index = Davka.SelectedIndex;

            if (index >= 0 && Nemocenske.Count > 0)
            {
                if (Davka.SelectedIndex == -1) return;

                // Computes the decisive period from the record's start date and the employee's
                // start date; the results are read back from RozhodneObdobiOd and RozhodneObdobiDo
                // further down.
                UrciRozhodneObdobi(Nemocenske[index.Value].DatumOd, Nemocenske[index.Value].DatumNastupu);

                // Positive first-day hours select option 0 and copy the hours; zero or negative
                // hours select option 1 and reset the hours to 0.
                if (Nemocenske[index.Value].PrvniDenPracovalHodin > 0)
                {
                    A_VDenVznikuPracoval.SelectedIndex = 0;
                    A_Hodin.Data = Nemocenske[index.Value].PrvniDenPracovalHodin;
                }
                else
                {
                    A_VDenVznikuPracoval.SelectedIndex = 1;
                    A_Hodin.Data = 0;
                }

                int mesicNemocenske = Nemocenske[index.Value].DatumOd.Month;
                int rokNemocenske = Nemocenske[index.Value].DatumOd.Year;

                // Takes the daily workload from the employee's month record for the month and year
                // the benefit starts, e.g. a start in month 3 of year Y looks up Rok Y and Mesic
                // 3; with no such record FirstOrDefault gives 0.
                decimal denniUvazek = (from zm in DatovyProstor.Query<ZamestnanecMesic>() where zm.Zamestnanec.OsobniCislo == Nemocenske[index.Value].CisloZamestnance && zm.Rok == rokNemocenske && zm.Mesic == mesicNemocenske select zm.DenniUvazek).ToList().FirstOrDefault();

                A_Smena_Hodin.Data = denniUvazek;

                // ZmenaDavky is true only across the period and income-table updates below and is
                // reset to false right after them.
                ZmenaDavky = true;

                Rozhodne_Obdobi_Od.Data = RozhodneObdobiOd;
                Rozhodne_Obdobi_Do.Data = RozhodneObdobiDo;

                Davka.Update();
                Rozhodne_Obdobi_Od.Update();
                Rozhodne_Obdobi_Do.Update();

                // The income table is emptied whenever a different record is chosen.
                TabulkaPrijem.Data = null;
                TabulkaPrijem.Update();

                ZmenaDavky = false;

                // The selection state is stored before PropisDavkuDoFormu, which is given the
                // stored Oid.
                VybranaDavkaOid = Nemocenske[index.Value].Oid;
                ListekVybraneDavky = Nemocenske[index.Value].Listek;
                RokVybraneDavky = Nemocenske[index.Value].DatumOd.Year;

                // Same mapping as DejTypPrilohy, except that an unlisted kind leaves the previous
                // TypPrilohy in place instead of setting it empty.
                switch (Nemocenske[index.Value].DruhDavky)
                {
                    case DruhNemocenskeDavkyEnum.Dočasná_pracovní_neschopnost:
                        TypPrilohy = "NEM";
                        break;
                    case DruhNemocenskeDavkyEnum.Peněžitá_pomoc_v_mateřství:
                        TypPrilohy = "PPM";
                        break;
                    case DruhNemocenskeDavkyEnum.Otcovská_poporodní_péče:
                        TypPrilohy = "OPP";
                        break;
                    case DruhNemocenskeDavkyEnum.Dlouhodobé_ošetřovné:
                        TypPrilohy = "DLO";
                        break;
                    case DruhNemocenskeDavkyEnum.Podpora_při_ošetřování_člena_rodiny:
                        TypPrilohy = "OSE";
                        break;
                    case DruhNemocenskeDavkyEnum.Vyrovnávací_příspěvek_v_těhotenství:
                        TypPrilohy = "VPM";
                        break;
                    default:
                        break;
                }

                PropisDavkuDoFormu(VybranaDavkaOid.Value);

            }
        }

        /// <summary>
        /// Each field group follows its own payment flag: domestic account fields follow NaUcetCZ,
        /// foreign-bank fields follow NaUcetZahranici, postal-order address fields follow
        /// Poukazkou. The groups are set independently, so every group whose flag is true is
        /// enabled.
        /// </summary>
        private void ZmenaDat()
        {
            Predcisli.Enabled = MojePlatebniUdaje.NaUcetCZ;
            CisloUctu.Enabled = MojePlatebniUdaje.NaUcetCZ;
            KodBanky.Enabled = MojePlatebniUdaje.NaUcetCZ;
            SpecifickySymbol.Enabled = MojePlatebniUdaje.NaUcetCZ;

            IBAN.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            CisloUctuZahranicniBanky.Enabled = MojePlatebniUdaje.NaUcetZahranici;

            NazevPeneznihoUstavu.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            NazevUctuPrijemce.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            TypID.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            KodID.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            UliceBanky.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            CisloDomuBanky.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            CisloOrientacniBanky.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            ObecBanky.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            PSCBanky.Enabled = MojePlatebniUdaje.NaUcetZahranici;
            StatBanky.Enabled = MojePlatebniUdaje.NaUcetZahranici;

            UlicePoukazky.Enabled = MojePlatebniUdaje.Poukazkou;
            CisloOrientacniPoukazky.Enabled = MojePlatebniUdaje.Poukazkou;
            CisloDomuPoukazky.Enabled = MojePlatebniUdaje.Poukazkou;
            ObecPoukazky.Enabled = MojePlatebniUdaje.Poukazkou;
            PSCPoukazky.Enabled = MojePlatebniUdaje.Poukazkou;

        }

        private void NactiDavky(int cisloZamestnance)
        {
            // The selection is reset before reloading, so no Oid from an earlier employee
            // survives.
            VybranaDavkaOid = null;
            ListekVybraneDavky = string.Empty;

            // Listek has every whitespace character removed, e.g. "AB 12 34" becomes "AB1234", and
            // null stays null. Sorting by start date descending puts the newest record at index 0.
            Nemocenske = DatovyProstor.Session.Query<ZamestnanecNemocenska>().Where(x => x.Zamestnanec.OsobniCislo == cisloZamestnance)
                .Select(p => new Nemocenska
                {
                    Oid = p.Oid,
                    CisloZamestnance = p.Zamestnanec.OsobniCislo,
                    DatumOd = p.Datum,
                    DatumDo = p.DatumDo,
                    Listek = p.Listek == null ? null : Regex.Replace(p.Listek, @"\s", ""),
                    DruhDavky = p.DruhDavky,
                    DatumNastupu = p.Zamestnanec.DatumNastupu,
                    PrvniDenPracovalHodin = p.PrvniDenPracovalHodin
                }).OrderByDescending(x => x.DatumOd).ToList();

            Rozhodne_Obdobi_Do.Data = null;
            Rozhodne_Obdobi_Od.Data = null;

            // Items are cleared and the selection set to -1 so the rebuilt list starts with
            // nothing selected.
            Davka.Items.Clear();
            Davka.SelectedIndex = -1;
            Davka.Update();

            foreach (Nemocenska nemocenska in Nemocenske)
            {
                Davka.Items.Add(nemocenska.DatumOd.ToShortDateString() + " " + nemocenska.Listek);
            }

            // Davka.Data and CisloRozhodnuti take the newest record; both become null when the
            // employee has no records.
            Davka.Data = Davka.Items.FirstOrDefault();
            CisloRozhodnuti.Data = Nemocenske.FirstOrDefault()?.Listek;
            CisloRozhodnuti.Update();

            // Selecting index 0 picks the newest record, or -1 when the list is empty.
            Davka.SelectedIndex = Nemocenske.Count > 0 ? 0 : -1;
            Davka.Update();
        }

        /// <summary>
        /// Returns false without touching the form when the attachment, its benefit or that
        /// benefit's employee is missing; otherwise fills the form and returns true.
        /// </summary>
        internal bool OtevriUlozenouPrilohu(int prilohaOid, int? nemocenskeHlaseniOid = null)
        {
            PrilohaKeDavce priloha = DataSpace.Session.GetObjectByKey<PrilohaKeDavce>(prilohaOid);
            ZamestnanecNemocenska nemocenska = priloha?.Nemocenska;
            Zamestnanec zamestnanec = nemocenska?.Zamestnanec;

            if (priloha == null || nemocenska == null || zamestnanec == null) return false;

            NemocenskeHlaseni hlaseni = NajdiNemocenskeHlaseni(priloha, nemocenskeHlaseniOid);

            // The report's action, author and creation time are shown even when no report is
            // found; the fields are then empty strings.
            NactiInformaceOUlozenemHlaseni(hlaseni);

            ZamestnanecHledacek.Data = zamestnanec;
            ZamestnanecCislo.Data = zamestnanec.OsobniCislo;
            ZamestnanecCislo.Update();

            Nemocenske.Clear();
            NactiDavky(zamestnanec.OsobniCislo);

            // Finds the attachment's own benefit in the reloaded list; if it is not found, the
            // newest record selected by NactiDavky stays selected.
            int index = Nemocenske.FindIndex(x => x.Oid == nemocenska.Oid);

            if (index >= 0 && index < Davka.Items.Count)
            {
                Davka.SelectedIndex = index;
                Davka.Data = Davka.Items[index];
                Davka.Update();
            }

            // These values come from the stored benefit, not the list item; NormalizujListek turns
            // a null or blank Listek into an empty string.
            VybranaDavkaOid = nemocenska.Oid;
            ListekVybraneDavky = NormalizujListek(nemocenska.Listek);
            RokVybraneDavky = nemocenska.Datum.Year;
            TypPrilohy = DejTypPrilohy(nemocenska.DruhDavky);

            // First pass sets the action before PropisDavkuDoFormu writes the record into the
            // form.
            NastavAkciPodaniZUlozenePrilohy(priloha, hlaseni);
            PropisDavkuDoFormu(VybranaDavkaOid.Value, priloha.Oid);

            // Druhý průchod musí znovu dosadit stav z uložené přílohy.
            // Předchozí NastavAkciPodaniZUlozenePrilohy mohl nastavit fallback z NemocenskeHlaseni.
            NastavAkciPodaniZUlozenePrilohy(priloha, hlaseni);
            // Called after PropisDavkuDoFormu so the saved date is what the field ends up showing.
            NastavVyplnenoDneZUlozenehoHlaseni(priloha, hlaseni);

            return true;
        }

        /// <summary>
        /// The action comes from the attachment's flags; if all three are false it comes from the
        /// report's flags; if those are also all false, Vznik is set. E.g. attachment all false and
        /// report with only Trvani true gives trvani, and AkcePodani index 1. When more than one
        /// flag is true, the radio index prefers ukonceni, then trvani.
        /// </summary>
        private void NastavAkciPodaniZUlozenePrilohy(PrilohaKeDavce priloha, NemocenskeHlaseni hlaseni)
        {
            bool vznik = priloha?.AkcePodaniVznik ?? false;
            bool trvani = priloha?.AkcePodaniTrvani ?? false;
            bool ukonceni = priloha?.AkcePodaniUkonceni ?? false;

            if (!vznik && !trvani && !ukonceni && hlaseni != null)
            {
                vznik = hlaseni.AkcePodaniVznik;
                trvani = hlaseni.AkcePodaniTrvani;
                ukonceni = hlaseni.AkcePodaniUkonceni;
            }

            if (!vznik && !trvani && !ukonceni)
            {
                vznik = true;
            }

            AkcePodaniVznik.Data = vznik;
            AkcePodaniTrvani.Data = trvani;
            AkcePodaniUkonceni.Data = ukonceni;

            // Viditelný RadioEdit v dialogu musí také respektovat načtený stav z přílohy.
            AkcePodani.SelectedIndex = ukonceni ? 2 : trvani ? 1 : 0;

            AkcePodaniVznik.Update();
            AkcePodaniTrvani.Update();
            AkcePodaniUkonceni.Update();
            AkcePodani.Update();
        }

        /// <summary>
        /// Fallback order: the attachment's filled-in date, then the report's generation date, then
        /// the creation date of the report's GUID record. If none is valid the field keeps its
        /// current value.
        /// </summary>
        private void NastavVyplnenoDneZUlozenehoHlaseni(PrilohaKeDavce priloha, NemocenskeHlaseni hlaseni)
        {
            DateTime? datumVyplneni = DejPlatneDatum(priloha?.VyplnenoDne);

            if (!datumVyplneni.HasValue)
            {
                datumVyplneni = DejPlatneDatum(hlaseni?.DatumVygenerovani);
            }

            if (!datumVyplneni.HasValue && hlaseni?.GUID != null)
            {
                datumVyplneni = DejPlatneDatum(hlaseni.GUID.DatumZalozeni);
            }

            if (!datumVyplneni.HasValue)
            {
                return;
            }

            VyplnenoDne.Data = datumVyplneni.Value;
            VyplnenoDne.Update();
        }

        /// <summary>
        /// Dates before 1 January 1753, DateTime.MinValue among them, are treated as missing.
        /// </summary>
        private static DateTime? DejPlatneDatum(DateTime? datum)
        {
            if (datum == null || datum.Value < new DateTime(1753, 1, 1))
            {
                return null;
            }

            return datum.Value;
        }

        /// <summary>
        /// An explicit report Oid wins if it exists. Otherwise the attachment's reports are ranked
        /// by send date, or by generation date when unsent, or DateTime.MinValue when neither is
        /// set. The first one is returned, or null when there are none.
        /// </summary>
        private NemocenskeHlaseni NajdiNemocenskeHlaseni(PrilohaKeDavce priloha, int? nemocenskeHlaseniOid)
        {
            if (nemocenskeHlaseniOid.HasValue)
            {
                NemocenskeHlaseni hlaseni = DataSpace.Session.GetObjectByKey<NemocenskeHlaseni>(nemocenskeHlaseniOid.Value);

                if (hlaseni != null)
                {
                    return hlaseni;
                }
            }

            if (priloha == null)
            {
                return null;
            }

            return priloha.Hlaseni
                .OrderByDescending(x => x.DatumOdeslani ?? x.DatumVygenerovani ?? DateTime.MinValue)
                .FirstOrDefault();
        }

        private void NactiInformaceOUlozenemHlaseni(NemocenskeHlaseni hlaseni)
        {
            HlaseniAkcePodani.Data = hlaseni?.DejAkciPodaniText() ?? string.Empty;
            HlaseniVytvoril.Data = hlaseni?.GUID?.Zalozil?.Name ?? string.Empty;

            DateTime? vytvoreno = hlaseni?.DatumVygenerovani;

            // Only exactly DateTime.MinValue is rejected here, unlike DejPlatneDatum, which
            // rejects everything before 1753.
            if (vytvoreno == null && hlaseni?.GUID != null && hlaseni.GUID.DatumZalozeni != DateTime.MinValue)
            {
                vytvoreno = hlaseni.GUID.DatumZalozeni;
            }

            // Shown with day and month padded and the hour unpadded, e.g. "05.03.Y 9:07:02".
            HlaseniVytvoreno.Data = vytvoreno == null ? string.Empty : vytvoreno.Value.ToString("dd.MM.yyyy H:mm:ss");

            HlaseniAkcePodani.Update();
            HlaseniVytvoril.Update();
            HlaseniVytvoreno.Update();
        }

        /// <summary>
        /// Unlisted benefit kinds give an empty string.
        /// </summary>
        private string DejTypPrilohy(DruhNemocenskeDavkyEnum druhDavky)
        {
            switch (druhDavky)
            {
                case DruhNemocenskeDavkyEnum.Dočasná_pracovní_neschopnost:
                    return "NEM";
                case DruhNemocenskeDavkyEnum.Peněžitá_pomoc_v_mateřství:
                    return "PPM";
                case DruhNemocenskeDavkyEnum.Otcovská_poporodní_péče:
                    return "OPP";
                case DruhNemocenskeDavkyEnum.Dlouhodobé_ošetřovné:
                    return "DLO";
                case DruhNemocenskeDavkyEnum.Podpora_při_ošetřování_člena_rodiny:
                    return "OSE";
                case DruhNemocenskeDavkyEnum.Vyrovnávací_příspěvek_v_těhotenství:
                    return "VPM";
                default:
                    return string.Empty;
            }
        }

        private static string NormalizujListek(string listek)
        {
            // Null, empty or whitespace-only input gives an empty string; anything else loses
            // every whitespace character.
            return string.IsNullOrWhiteSpace(listek) ? string.Empty : Regex.Replace(listek, @"\s", "");
        }
    }
}
