/*
 * Fills the report header from company settings and from a stored header record. It also
 * reconfigures the registration form's controls and submission codes when the user switches
 * variant, and checks the form for missing data before XML output. Further helpers reconcile
 * health-limitation and pension data between the employee entity and the employee DTO.
 * NactiHlavickoveUdaje writes into the shared Hlavicka object, and OtestujFormular reports that
 * object's null fields. The pension-code helpers trim and upper-case the code first, so " b " and
 * "B" are read alike, and a null code matches nothing.
 */
using System;
using System.Linq;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_RegistraceForm : Forms.FormSestavaTyp2<Alvilia.Aplikace.Zamestnanec>
    {
        /// <summary>
        /// Builds the header for the period rok/mesic. Company fields come first so they are set
        /// even when no stored header exists. OSSZ, bank account, payment day and contact details
        /// are then copied from the stored header record that best fits the period.
        /// </summary>
        private void NactiHlavickoveUdaje(int rok, int mesic)
        {
            Hlavicka.NazevOrganizace1 = Company_Name;
            Hlavicka.ICO = Company_ID;
            Hlavicka.Cislo = Company_Street_Number;
            Hlavicka.Ulice = Company_Street;
            Hlavicka.Mesto = Company_City;
            Hlavicka.Stat = Company_Country;
            Hlavicka.PSC = Company_Postal_Code;

            using (DatovyProstor DP = new DatovyProstor<HlavickaHlaseniMzdy>(null, true))
            {
                HlavickaHlaseniMzdy HHM = new HlavickaHlaseniMzdy(DP.Session);

                // && binds tighter than ||, so this selects records at or before the period. For
                // mesic 3 that is months 1 to 3 of year rok plus every record of an earlier year.
                var exist = (from p in DP.Session.Query<HlavickaHlaseniMzdy>()
                             where p.Rok == rok && p.Mesic <= mesic || p.Rok < rok
                             select p).ToList();
                // When nothing precedes the period, all records are sorted newest first and
                // LastOrDefault takes the oldest one. With no records at all, HHM becomes null and
                // only the company fields stay filled.
                if (exist.Count == 0)
                {
                    HHM = (from p in (from p in DP.Session.Query<HlavickaHlaseniMzdy>()
                                      select p).ToList()
                           orderby p.Rok descending, p.Mesic descending
                           select p).ToList().LastOrDefault();
                }
                else
                {
                    // Sorted newest first, so FirstOrDefault picks the latest record at or before
                    // the period. For example, between a record from month 2 and one from month 3
                    // of year rok with mesic 3, it picks month 3.
                    HHM = (from p in exist
                           orderby p.Rok descending, p.Mesic descending
                           select p).ToList().FirstOrDefault();
                }
                if (HHM != null)
                {
                    Hlavicka.NazevOSSZ = HHM.NazevOSSZ;
                    Hlavicka.KodOSSZ = HHM.KodOSSZ;
                    Hlavicka.VyplatniDen = HHM.VyplatniDen;
                    Hlavicka.BU = HHM.BU;
                    Hlavicka.ZpracovalPrijmeni = HHM.ZpracovalPrijmeni;
                    Hlavicka.ZpracovalJmeno = HHM.ZpracovalJmeno;
                    Hlavicka.ZpracovalTelefon = HHM.KontaktniTelefon;
                    Hlavicka.ZpracovalEmail = HHM.KontaktniEmail;
                    Hlavicka.VariabilniSymbol = HHM.VariabilniSymbolSP;

                    // Company fields are assigned again after the copy, so the company settings
                    // win over anything taken from the record.
                    Hlavicka.NazevOrganizace1 = Company_Name;
                    Hlavicka.ICO = Company_ID;
                    Hlavicka.Cislo = Company_Street_Number;
                    Hlavicka.Ulice = Company_Street;
                    Hlavicka.Mesto = Company_City;
                    Hlavicka.Stat = Company_Country;
                    Hlavicka.PSC = Company_Postal_Code;
                    Hlavicka.VariabilniSymbol = Company_VS;
                }
                
                // Runs whether or not a header record was found, after Hlavicka has its final
                // values.
                ZmenaDatHlavicka();
            }
        }

        /// <summary>
        /// Returns true as soon as any HlavickaHlaseniMzdy record is stored, with no filtering by
        /// period. It opens its own data space, which is disposed before the result is returned.
        /// </summary>
        private Boolean ExistujeHlavicka()
        {
            Boolean existuje = false;

            using (DatovyProstor DP = new DatovyProstor<HlavickaHlaseniMzdy>(null, true))
            {
                existuje = DP.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).Any();
            }

            return existuje;
        }
        /// <summary>
        /// Returns the employee's own health limitation when it ranks above Žádné in the enum
        /// order. Otherwise the limitation is derived from the pension code. A null employee or a
        /// missing Osoba falls through to Žádné.
        /// </summary>
        private static ZdravotniPostizeniEnum DejZdravotniOmezeniProDto(Alvilia.Aplikace.Zamestnanec z)
        {
            if (z == null)
            {
                return ZdravotniPostizeniEnum.Žádné;
            }

            var zdravotniOmezeni = z.Osoba?.ZdravotniPostizeni ?? ZdravotniPostizeniEnum.Žádné;
            if (zdravotniOmezeni > ZdravotniPostizeniEnum.Žádné)
            {
                return zdravotniOmezeni;
            }

            // Only pension codes "2" or "B" yield a limitation here. Every other code, including
            // null, gives Žádné.
            return MapZdravotniOmezeniZDruhuDuchodu(z.DuchodDruh?.Kod);
        }

        /// <summary>
        /// Prefers the explicit limitation start date on Osoba. Otherwise it falls back to the
        /// pension start date, but only when the pension code implies a limitation ("2" or "B") or
        /// is "8" or "C". For example, code "8" with no Osoba date returns DuchodOdeDne, and code
        /// "1" returns null.
        /// </summary>
        private static DateTime? DejZdravotniOmezeniOdProDto(Alvilia.Aplikace.Zamestnanec z)
        {
            if (z == null || z.Osoba == null)
            {
                return null;
            }

            if (z.Osoba.ZdravotniOmezeniOd.HasValue)
            {
                return z.Osoba.ZdravotniOmezeniOd;
            }

            var druhDuchodu = z.DuchodDruh?.Kod;
            if (MapZdravotniOmezeniZDruhuDuchodu(druhDuchodu) == ZdravotniPostizeniEnum.Žádné &&
                !JeDruhDuchoduInvaliditaPrvniNeboDruhyStupen(druhDuchodu))
            {
                return null;
            }

            return z.DuchodOdeDne;
        }

        /// <summary>
        /// Fills gaps in the DTO in place, in four dependent steps. Step 1 sets a start date from
        /// the pension. Step 2 sets the limitation from the pension code. Step 3 sets the pension
        /// code from the limitation. Step 4 sets the pension date. Step 3 must run before step 4,
        /// so that a code derived in step 3 can trigger the date fill.
        /// </summary>
        private static void DoplnDuchodAZdravotniOmezeniDoDto(MujZamestnanec z)
        {
            if (z == null)
            {
                return;
            }

            // Pension code "8" or "C" with no limitation date takes the pension start date. This
            // uses the code as it came in, before step 3 may derive one.
            if (JeDruhDuchoduInvaliditaPrvniNeboDruhyStupen(z.DruhDuchodu) &&
                !z.ZdravOmezeniOd.HasValue)
            {
                z.ZdravOmezeniOd = z.DuchodOdeDne;
            }

            // Only an unset limitation (Žádné or below) is overwritten. An explicit limitation
            // always stays, even if the pension code disagrees.
            if (z.DruhZdravotnihoOmezeni <= ZdravotniPostizeniEnum.Žádné)
            {
                var zdravotniOmezeni = MapZdravotniOmezeniZDruhuDuchodu(z.DruhDuchodu);
                if (zdravotniOmezeni != ZdravotniPostizeniEnum.Žádné)
                {
                    z.DruhZdravotnihoOmezeni = zdravotniOmezeni;
                    if (!z.ZdravOmezeniOd.HasValue)
                    {
                        z.ZdravOmezeniOd = z.DuchodOdeDne;
                    }
                }
            }

            // A blank code is derived from the limitation. For example, Invalidita_třetího_stupně
            // gives "8" and VDPZTlakemNaPodporu gives "2". Other limitations give null, so the
            // code stays blank.
            if (string.IsNullOrWhiteSpace(z.DruhDuchodu))
            {
                z.DruhDuchodu = MapDruhDuchoduZeZdravotnihoOmezeni(z.DruhZdravotnihoOmezeni);
            }

            // Example: a DTO with Invalidita_třetího_stupně, no pension code, a ZdravOmezeniOd set
            // and no DuchodOdeDne. It receives code "8" in step 3, and here DuchodOdeDne becomes
            // ZdravOmezeniOd.
            if (!z.DuchodOdeDne.HasValue && !string.IsNullOrWhiteSpace(z.DruhDuchodu))
            {
                z.DuchodOdeDne = GetDuchodOdeDneZeZdravotnihoOmezeni(z);
            }
        }

        /// <summary>
        /// Second- and third-degree invalidity map to "8", and both VDPZ variants map to "2".
        /// First-degree invalidity and Žádné return null, which callers treat as no derivable code.
        /// </summary>
        private static string MapDruhDuchoduZeZdravotnihoOmezeni(ZdravotniPostizeniEnum zdravotniOmezeni)
        {
            switch (zdravotniOmezeni)
            {
                case ZdravotniPostizeniEnum.Invalidita_druhého_stupně:
                    return "8";
                case ZdravotniPostizeniEnum.Invalidita_třetího_stupně:
                    return "8";
                case ZdravotniPostizeniEnum.VDPZBezTlakuNaPodporu:
                    return "2";
                case ZdravotniPostizeniEnum.VDPZTlakemNaPodporu:
                    return "2";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Uses the limitation start date as the pension date only when the limitation maps to a
        /// pension code. Otherwise it returns null, even if ZdravOmezeniOd has a value.
        /// </summary>
        private static DateTime? GetDuchodOdeDneZeZdravotnihoOmezeni(MujZamestnanec z)
        {
            if (MapDruhDuchoduZeZdravotnihoOmezeni(z.DruhZdravotnihoOmezeni) == null)
            {
                return null;
            }

            return z.ZdravOmezeniOd;
        }

        /// <summary>
        /// The reverse of the code mapping covers only "2"/"B". Codes "8"/"C" do not map back to
        /// any invalidity degree here, so a round trip through MapDruhDuchoduZeZdravotnihoOmezeni
        /// is not symmetric.
        /// </summary>
        private static ZdravotniPostizeniEnum MapZdravotniOmezeniZDruhuDuchodu(string druhDuchodu)
        {
            var kod = druhDuchodu?.Trim().ToUpperInvariant();
            if (kod == "2" || kod == "B")
            {
                return ZdravotniPostizeniEnum.VDPZBezTlakuNaPodporu;
            }

            return ZdravotniPostizeniEnum.Žádné;
        }

        /// <summary>
        /// Converts a limitation to the type code: VDPZ without pressure gives "1", with pressure
        /// "2", and third, second and first-degree invalidity give "3", "4" and "5". Žádné and any
        /// other value give null.
        /// </summary>
        private static string MapTypZdravotnihoOmezeniProRegzec(ZdravotniPostizeniEnum zdravotniOmezeni)
        {
            switch (zdravotniOmezeni)
            {
                case ZdravotniPostizeniEnum.VDPZBezTlakuNaPodporu:
                    return "1";
                case ZdravotniPostizeniEnum.VDPZTlakemNaPodporu:
                    return "2";
                case ZdravotniPostizeniEnum.Invalidita_třetího_stupně:
                    return "3";
                case ZdravotniPostizeniEnum.Invalidita_druhého_stupně:
                    return "4";
                case ZdravotniPostizeniEnum.Invalidita_prvního_stupně:
                    return "5";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Matches only "8" or "C" after trimming and upper-casing. Null or blank input returns
        /// false.
        /// </summary>
        private static Boolean JeDruhDuchoduInvaliditaPrvniNeboDruhyStupen(string druhDuchodu)
        {
            var kod = druhDuchodu?.Trim().ToUpperInvariant();
            return kod == "8" || kod == "C";
        }

        /// <summary>
        /// Matches only "1" or "A" after the same normalisation.
        /// </summary>
        private static Boolean JeDruhDuchoduStarobni(string druhDuchodu)
        {
            var kod = druhDuchodu?.Trim().ToUpperInvariant();
            return kod == "1" || kod == "A";
        }

        /// <summary>
        /// Returns true for second- and third-degree invalidity only. First degree returns false.
        /// </summary>
        private static Boolean JeZdravotniOmezeniInvaliditaPrvniNeboDruhyStupen(ZdravotniPostizeniEnum zdravotniOmezeni)
        {
            return zdravotniOmezeni == ZdravotniPostizeniEnum.Invalidita_druhého_stupně ||
                   zdravotniOmezeni == ZdravotniPostizeniEnum.Invalidita_třetího_stupně;
        }

        /// <summary>
        /// Each time the variant changes, this sets the date label and the codes TypZameru,
        /// AkcePodani and TypOznameni, and enables or disables the employee picker and date fields.
        /// Variants are matched by their exact display text. Any text not listed here leaves
        /// everything except the criteria handler as it was.
        /// </summary>
        protected override void PriZmeneVarianty()
        {
            base.PriZmeneVarianty();
            // The handler is removed before a branch may add it again. This keeps repeated variant
            // switches from stacking subscriptions. Variants that do not add it back (2, 3, 4, 8
            // and Dohlášení) search employees without the custom criteria.
            ZamestnanecHledacek.CustomCriteria -= ZamestnanecHledacek_CustomCriteria;
            if (ZvolenaVarianta == "Akce 6 - Vznik příslušnosti k českým právním předpisům")
            {
                ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
                radioDruhVyberu.Enabled = true;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Změna od";
                TypZameru = 1;
                AkcePodani = 6;
                ZamestnanecCislo.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemDo.Enabled = false;
                SNastupemDo.Visible = false;
                // The radio is locked to index 0 just after being enabled. The index check below
                // therefore always takes the picker-plus-start-date path.
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.SelectedIndex = 0;

                // Index 0 means selecting by employee. The start date defaults to now and the end
                // date is cleared.
                if (radioDruhVyberu.SelectedIndex == 0)
                {
                    ZamestnanecHledacek.Enabled = true;
                    SNastupemOd.Enabled = true;
                    SNastupemOd.Data = DateTime.Now;
                    SNastupemDo.Enabled = false;
                    SNastupemDo.Data = null;
                    SNastupemDo.Update();
                }
            }
            else if (ZvolenaVarianta == "Akce 7 - Skončení příslušnosti k českým právním předpisům")
            {
                ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
                radioDruhVyberu.Enabled = true;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Změna od";
                // Same setup as Akce 6, differing only in TypZameru 2 and AkcePodani 7.
                // TypOznameni is not set in variants 5, 6 and 7, so it keeps the value from the
                // previous variant.
                TypZameru = 2;
                AkcePodani = 7;
                ZamestnanecCislo.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemDo.Enabled = false;
                SNastupemDo.Visible = false;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.SelectedIndex = 0;

                if (radioDruhVyberu.SelectedIndex == 0)
                {
                    ZamestnanecHledacek.Enabled = true;
                    SNastupemOd.Enabled = true;
                    SNastupemOd.Data = DateTime.Now;
                    SNastupemDo.Enabled = false;
                    SNastupemDo.Data = null;
                    SNastupemDo.Update();
                }
            }
            else if (ZvolenaVarianta == "Akce 5 - Převod zaměstnance k jinému VS")
            {
                ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Převod od";
                // TypZameru 3 and AkcePodani 5. The end date is cleared and hidden, since only a
                // single transfer date is used.
                TypZameru = 3;
                AkcePodani = 5;
                ZamestnanecCislo.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemOd.Data = DateTime.Now;
                SNastupemDo.Enabled = false;
                SNastupemDo.Data = null;
                SNastupemDo.Update();
                SNastupemDo.Visible = false;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.SelectedIndex = 0;

                if (radioDruhVyberu.SelectedIndex == 0)
                {
                    ZamestnanecHledacek.Enabled = true;
                    SNastupemOd.Enabled = true;
                    SNastupemOd.Data = DateTime.Now;
                    SNastupemDo.Enabled = false;
                }
            }
            else if (ZvolenaVarianta == "Akce 1 - Nástup do zaměstnání")
            {
                ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
                radioDruhVyberu.Enabled = true;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Nástup od - do";
                VyberVarianty.Update();
                // TypZameru -1 marks the variants without a záměr type. Here the radio stays
                // enabled, so the user can choose between picking employees and a start-date
                // range.
                TypZameru = -1;
                AkcePodani = 1;
                ZamestnanecCislo.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemOd.Data = null;
                SNastupemOd.Update();
                SNastupemDo.Enabled = true;
                SNastupemDo.Data = null;
                SNastupemDo.Update();
                SNastupemDo.Visible = true;
                radioDruhVyberu.Enabled = true;
                TypOznameni = 1;
                // Index 0 selects by employee and disables both dates. Index 1 selects by
                // start-date range and disables the picker. Any other index leaves the previous
                // enabled states.
                if (radioDruhVyberu.SelectedIndex == 0)
                {
                    ZamestnanecHledacek.Enabled = true;
                    SNastupemOd.Enabled = false;
                    SNastupemDo.Enabled = false;
                }
                else if (radioDruhVyberu.SelectedIndex == 1)
                {
                    ZamestnanecHledacek.Enabled = false;
                    SNastupemOd.Enabled = true;
                    SNastupemDo.Enabled = true;
                }
            }
            else if (ZvolenaVarianta == "Akce 2 - Skončení zaměstnání")
            {
                // Unlike Akce 1, no custom criteria are attached. SNastupemDo.Enabled is only set
                // inside the index branches below.
                radioDruhVyberu.Enabled = true;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Výstup od - do";
                TypZameru = -1;
                AkcePodani = 2;
                ZamestnanecCislo.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemOd.Data = null;
                SNastupemOd.Update();
                SNastupemDo.Data = null;
                SNastupemDo.Update();
                SNastupemDo.Visible = true;
                radioDruhVyberu.Enabled = true;
                TypOznameni = 2;
                if (radioDruhVyberu.SelectedIndex == 0)
                {
                    ZamestnanecHledacek.Enabled = true;
                    SNastupemOd.Enabled = false;
                    SNastupemDo.Enabled = false;
                }
                else if (radioDruhVyberu.SelectedIndex == 1)
                {
                    ZamestnanecHledacek.Enabled = false;
                    SNastupemOd.Enabled = true;
                    SNastupemDo.Enabled = true;
                }
            }
            else if (ZvolenaVarianta == "Akce 4 - Oprava chybných údajů")
            {
                // Corrections work on picked employees only, so the radio is forced to index 0 and
                // locked.
                radioDruhVyberu.SelectedIndex = 0;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Oprava ze dne";
                TypZameru = -1;
                AkcePodani = 4;
                ZamestnanecCislo.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemOd.Data = DateTime.Now;
                SNastupemOd.Update();
                SNastupemDo.Enabled = false;
                SNastupemDo.Data = null;
                SNastupemDo.Update();
                SNastupemDo.Visible = false;
                TypOznameni = 5;
                ZamestnanecHledacek.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemDo.Enabled = false;
            }
            else if (ZvolenaVarianta == "Akce 3 - Změna údajů")
            {
                // Akce 3 and Akce 8 both set TypOznameni 3 and differ only in AkcePodani and the
                // label.
                radioDruhVyberu.SelectedIndex = 0;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Změna ke dni";
                TypZameru = -1;
                AkcePodani = 3;
                ZamestnanecCislo.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemDo.Enabled = false;
                SNastupemDo.Visible = false;
                SNastupemDo.Data = null;
                SNastupemDo.Update();
                ZamestnanecHledacek.Enabled = true;
                SNastupemOd.Data = DateTime.Now;
                SNastupemOd.Update();
                TypOznameni = 3;
            }
            else if (ZvolenaVarianta == "Akce 8 - Storno (výmaz) zaměstnání")
            {
                radioDruhVyberu.SelectedIndex = 0;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Výmaz ke dni";
                TypZameru = -1;
                AkcePodani = 8;
                ZamestnanecCislo.Enabled = true;
                SNastupemOd.Enabled = true;
                SNastupemDo.Enabled = false;
                SNastupemDo.Visible = false;
                SNastupemDo.Data = null;
                SNastupemDo.Update();
                ZamestnanecHledacek.Enabled = true;
                SNastupemOd.Data = DateTime.Now;
                SNastupemOd.Update();
                TypOznameni = 3;
            }
            else if (ZvolenaVarianta == "Dohlášení zaměstnanců")
            {
                // Shares AkcePodani 3 with Akce 3. Here the employee number and picker are
                // disabled, so no individual employee can be chosen. TypOznameni keeps its
                // previous value.
                radioDruhVyberu.SelectedIndex = 0;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.Enabled = false;
                radioDruhVyberu.Update();
                VyberVarianty.Label = "Změna ke dni";
                TypZameru = -1;
                AkcePodani = 3;
                ZamestnanecCislo.Enabled = false;
                SNastupemOd.Enabled = true;
                SNastupemDo.Enabled = false;
                SNastupemDo.Visible = false;
                SNastupemDo.Data = null;
                SNastupemDo.Update();
                ZamestnanecHledacek.Enabled = false;
                SNastupemOd.Data = DateTime.Now;
                SNastupemOd.Update();
            }
        }
        /// <summary>
        /// Formats as year-month-day with two-digit month and day. For example, month 3 and day 12
        /// become "-03-12". The year is not padded.
        /// </summary>
        private string UpravDatumProXML(DateTime datum)
        {
            return datum.Year.ToString() + ((datum.Month < 10) ? "-0" : "-") + datum.Month.ToString() + ((datum.Day < 10) ? "-0" : "-") + datum.Day.ToString();
        }
        /// <summary>
        /// Collects one line per missing item. An empty result means the form passed. Header fields
        /// are checked for null only, so empty strings pass.
        /// </summary>
        private string OtestujFormular()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (Hlavicka == null)
            {
                sb.AppendLine("Hlavičkové údaje");
            }
            else
            {
                if (Hlavicka.NazevOSSZ == null)
                {
                    sb.AppendLine("Název OSSZ");
                }

                if (Hlavicka.VariabilniSymbol == null)
                {
                    sb.AppendLine("Variabilní symbol");
                }

                if (Hlavicka.KodOSSZ == null)
                {
                    sb.AppendLine("Kód OSSZ");
                }

                if (Hlavicka.NazevOrganizace1 == null)
                {
                    sb.AppendLine("Název organizace");
                }

                if (Hlavicka.Ulice == null)
                {
                    sb.AppendLine("Název ulice");
                }

                if (Hlavicka.Cislo == null)
                {
                    sb.AppendLine("Číslo ulice");
                }

                if (Hlavicka.PSC == null)
                {
                    sb.AppendLine("PSČ");
                }

                if (Hlavicka.Mesto == null)
                {
                    sb.AppendLine("Název města");
                }

                if (Hlavicka.ICO == null)
                {
                    sb.AppendLine("IČO organizace");
                }

                if (Hlavicka.BU == null)
                {
                    sb.AppendLine("Číslo bankovního účtu");
                }
            }

            // The file name must be non-null with non-empty text. The null-conditional on the
            // second test is reached only when Data is non-null.
            if (NazevSouboru.Data == null || NazevSouboru.Data?.ToString().Length == 0)
            {
                sb.AppendLine("Není vybrán soubor pro uložení XML souborů");
            }

            // For this variant, an unset reason or one whose enum value is 0 or less counts as
            // missing. The value is unboxed as DuvodUkonceniZamestnani and then converted to int.
            if (ZvolenaVarianta == "Oznámení o ukončení zaměstnání")
            {
                int Duvod = 0;

                if (DuvodUkonceni.Data != null)
                {
                    Duvod = (int)(DuvodUkonceniZamestnani)DuvodUkonceni.Data;
                }

                if (Duvod <= 0)
                {
                    sb.AppendLine("Není zadán důvod ukončení pracovního poměru");
                }
            }

            return sb.ToString();
        }
    }
}
