/*
 * Handles the editor events of PrilohaKNemocenskeForm and the period arithmetic behind them. Combo
 * changes write text flags into MujZamestnanec and switch dependent editors on or off, and the
 * payment checkboxes keep the MojePlatebniUdaje flags exclusive, calling ZmenaDat after each
 * change. UrciRozhodneObdobi and UrciMesiceOdDo share the fields rok1, mesicOd1, mesicDo1, rok2,
 * mesicOd2 and mesicDo2 and the properties RozhodneObdobiOd/Do. Together these describe the period
 * as a first-year month range and a second-year month range. JeMesicVRozhodnemObdobi reads
 * RozhodneObdobiOd/Do, so the period must be set before NormalizujPrijmyRozhodnehoObdobi filters
 * income months and UpravVylouceneDnyProNastup adjusts the first of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Linq.Expressions;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Priloha ke zadosti o davku nemocenske pro CSSZ
    /// </summary>
    public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
    {
        private void I_Insolvence_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the first combo item and maps to "je". Any other index, including -1 for
            // no selection, maps to "není".
            if (I_Insolvence.SelectedIndex == 0)
            {
                this.MujZamestnanec.I_Insolvence = "je";
                return;
            }
            this.MujZamestnanec.I_Insolvence = "není";
        }

        private void I_Exekuce_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (I_Exekuce.SelectedIndex == 0)
            {
                this.MujZamestnanec.I_Exekuce = "je";
                return;
            }
            this.MujZamestnanec.I_Exekuce = "není";
        }

        private void H_Tehotenstvi_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The H_DatumNaJinouPraci editor is checked for null before it is enabled or disabled,
            // so this handler also works when that editor is absent.
            if (H_Tehotenstvi.SelectedIndex == 0)
            {
                this.MujZamestnanec.H_Tehotenstvi = "ano";
                if (H_DatumNaJinouPraci != null)
                    H_DatumNaJinouPraci.Enabled = true;
                return;
            }
            this.MujZamestnanec.H_Tehotenstvi = "ne";
            if (H_DatumNaJinouPraci != null)
                H_DatumNaJinouPraci.Enabled = false;
        }

        private void G_PPM_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing "ano" unlocks the birth date and base editors, and any other index locks
            // them. Their values are left as they are and are not cleared.
            if (G_PPM.SelectedIndex == 0)
            {
                this.MujZamestnanec.G_PPM = "ano";
                this.G_Datum_Narozeni.Enabled = true;
                this.G_nereduk_denni_zaklad.Enabled = true;
                return;
            }
            this.MujZamestnanec.G_PPM = "ne";
            this.G_Datum_Narozeni.Enabled = false;
            this.G_nereduk_denni_zaklad.Enabled = false;
        }

        private void F_Pracovni_Volno_Bez_Nahrady_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The FOd/FDo date range can be edited only while the first item is selected.
            if (F_Pracovni_Volno_Bez_Nahrady.SelectedIndex == 0)
            {
                this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady = "ano";
                this.FOd.Enabled = true;
                this.FDo.Enabled = true;
                return;
            }
            this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady = "ne";
            this.FOd.Enabled = false;
            this.FDo.Enabled = false;
        }

        private void E_Zamestnan_Na_Dobu_Prac_Volna_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (E_Zamestnan_Na_Dobu_Prac_Volna.SelectedIndex == 0)
            {
                this.MujZamestnanec.E_Zamestnan_Jen_Na_Dobu_Volna = "ano";
                return;
            }
            this.MujZamestnanec.E_Zamestnan_Jen_Na_Dobu_Volna = "ne";
        }

        private void D_Zamestnan_O_Prazdninach_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (D_Zamestnan_O_Prazdninach.SelectedIndex == 0)
            {
                this.MujZamestnanec.D_Zamestnan_Jen_O_Prazdninach = "ano";
                return;
            }
            this.MujZamestnanec.D_Zamestnan_Jen_O_Prazdninach = "ne";
        }

        private void D_Je_Studentem_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (D_Je_Studentem.SelectedIndex == 0)
            {
                this.MujZamestnanec.D_Je_Studentem = "ano";
                return;
            }
            this.MujZamestnanec.D_Je_Studentem = "ne";
        }

        private void C_Pobira_Duchod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // C_Druh is editable only while the first item is selected. Switching away disables it
            // but does not reset MujZamestnanec.C_Druh or C_KodDuchodu.
            if (C_Pobira_Duchod.SelectedIndex == 0)
            {
                this.MujZamestnanec.C_Pobira_Duchod = "ano";
                this.C_Druh.Enabled = true;
                return;
            }
            this.MujZamestnanec.C_Pobira_Duchod = "ne";
            this.C_Druh.Enabled = false;
        }

        private void C_Druh_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of 0 or below clears C_Druh and returns early, which leaves C_KodDuchodu
            // holding its previous code.
            if (((AXComboEdit)sender).SelectedIndex <= 0)
            {
                MujZamestnanec.C_Druh = null;
                return;
            }
            // The combo's Data is cast to DruhyDuchodu, and its enum text is stored both as the
            // name and as the input for UrciKodDuchodu.
            MujZamestnanec.C_Druh =  ((DruhyDuchodu)(((AXComboEdit)sender).Data)).ToString();
            MujZamestnanec.C_KodDuchodu = UrciKodDuchodu(((DruhyDuchodu)(((AXComboEdit)sender).Data)).ToString());
        }

        private void A_VDenVznikuPracoval_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The hour and shift-hour editors are enabled only when the first item is chosen.
            if (A_VDenVznikuPracoval.SelectedIndex == 0)
            {
                this.MujZamestnanec.A_V_Den_Vzniku_Pracoval = "ano";
                this.A_Hodin.Enabled = true;
                this.A_Smena_Hodin.Enabled = true;
                return;
            }
            this.MujZamestnanec.A_V_Den_Vzniku_Pracoval = "ne";
            this.A_Hodin.Enabled = false;
            this.A_Smena_Hodin.Enabled = false;
        }

        private void Hotovost_DataChanged(object sender, EventArgs e)
        {
            // Checking Hotovost clears the three other payment flags, so none of them stays set
            // alongside it. Unchecking it changes nothing and does not call ZmenaDat.
            if ((bool)Hotovost.Data)
            {
                MojePlatebniUdaje.NaUcetCZ = false;
                MojePlatebniUdaje.NaUcetZahranici = false;
                MojePlatebniUdaje.Poukazkou = false;
                ZmenaDat();
            }
        }

        private void Poukazkou_DataChanged(object sender, EventArgs e)
        {
            // The checked case sets Poukazkou and clears both account flags, keeping at most one
            // method flagged. The unchecked case clears only its own flag. Both cases call
            // ZmenaDat.
            if ((bool)Poukazkou.Data)
            {
                MojePlatebniUdaje.NaUcetCZ = false;
                MojePlatebniUdaje.NaUcetZahranici = false;
                MojePlatebniUdaje.Poukazkou = true;
                ZmenaDat();
            }
            else
            {
                MojePlatebniUdaje.Poukazkou = false;
                ZmenaDat();
            }
        }

        private void NaUcetZahranici_DataChanged(object sender, EventArgs e)
        {
            // Same exclusive pattern as Poukazkou_DataChanged, applied to the foreign-account
            // flag.
            if ((bool)NaUcetZahranici.Data)
            {
                MojePlatebniUdaje.NaUcetCZ = false;
                MojePlatebniUdaje.NaUcetZahranici = true;
                MojePlatebniUdaje.Poukazkou = false;
                ZmenaDat();
            }
            else
            {
                MojePlatebniUdaje.NaUcetZahranici = false;
                ZmenaDat();
            }
        }

        private void NaUcetCR_DataChanged(object sender, EventArgs e)
        {
            // Same exclusive pattern, applied to the domestic-account flag.
            if ((bool)NaUcetCR.Data)
            {
                MojePlatebniUdaje.NaUcetCZ = true;
                MojePlatebniUdaje.NaUcetZahranici = false;
                MojePlatebniUdaje.Poukazkou = false;
                ZmenaDat();
            }
            else
            {
                MojePlatebniUdaje.NaUcetCZ= false;
                ZmenaDat();
            }
        }

        private void NazevSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // A cancelled dialog or a blank path leaves both the editor and the stored record
                // untouched.
                if (fbd.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                {
                    NazevSouboru.Data = fbd.SelectedPath;
                    using (Session se = SupervisorCore.GetSession())
                    {
                        // At most one CestaKSouboru per koduloziste is expected. The first match
                        // is reused, and a new record is created only when none exists, so
                        // repeated picks overwrite one row instead of adding duplicates.
                        CestaKSouboru dejMiCestu = se.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).FirstOrDefault();

                        if (dejMiCestu == null)
                            dejMiCestu = new CestaKSouboru(se) { Kod = koduloziste };

                        dejMiCestu.Cesta = fbd.SelectedPath;
                        // Save is called inside the using block, while the session is still open.
                        dejMiCestu.Save();
                    }
                }
            }

        }

        private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // The lookup is limited to employees with no DatumUkonceni, or with one on or after
            // the first day of the current month. For example, with AktualniRok 2024 and
            // AktualniMesic 3, someone who ended on 10 Mar 2024 still appears, but someone who
            // ended on 29 Feb 2024 does not.
            NullOperator zamestnanShortcut = new NullOperator("DatumUkonceni");
            BinaryOperator zamestnanShortcut2 = new BinaryOperator("DatumUkonceni", new DateTime(AktualniRok, AktualniMesic, 1), BinaryOperatorType.GreaterOrEqual);
            e.Criteria = new GroupOperator(GroupOperatorType.Or, zamestnanShortcut, zamestnanShortcut2);
        }

        private void Rozhodne_Obdobi_Do_DataChanged(object sender, EventArgs e)
        {
            // In ZmenaDavky mode the stored RozhodneObdobiDo is left unchanged and only the month
            // split is recomputed. Outside that mode the property follows the editor, provided
            // both dates are filled.
            if (ZmenaDavky)
            {
                if (Rozhodne_Obdobi_Do.Data != null)
                {
                    DateTime datumDo = (DateTime)Rozhodne_Obdobi_Do.Data;

                    if (Rozhodne_Obdobi_Od.Data != null && Rozhodne_Obdobi_Do.Data != null)
                    {
                        UrciMesiceOdDo((DateTime)Rozhodne_Obdobi_Od.Data, (DateTime)Rozhodne_Obdobi_Do.Data);
                    }
                }
            }
            else
            {
                if (Rozhodne_Obdobi_Od.Data != null && Rozhodne_Obdobi_Do.Data != null)
                {
                    RozhodneObdobiDo = (DateTime)Rozhodne_Obdobi_Do.Data;
                    UrciMesiceOdDo((DateTime)Rozhodne_Obdobi_Od.Data, (DateTime)Rozhodne_Obdobi_Do.Data);
                }
            }
        }

        private void Rozhodne_Obdobi_Od_DataChanged(object sender, EventArgs e)
        {
            // In ZmenaDavky mode the editor is forced back to the stored RozhodneObdobiOd, so the
            // start date cannot be changed from the UI. Update() refreshes the editor before the
            // split is recomputed.
            if (ZmenaDavky)
            {
                if (Rozhodne_Obdobi_Od.Data != null)
                {
                    Rozhodne_Obdobi_Od.Data = RozhodneObdobiOd;
                    Rozhodne_Obdobi_Od.Update();
                    if (Rozhodne_Obdobi_Od.Data != null && Rozhodne_Obdobi_Do.Data != null)
                    {
                        UrciMesiceOdDo((DateTime)Rozhodne_Obdobi_Od.Data, (DateTime)Rozhodne_Obdobi_Do.Data);
                    }
                }

            }
            else
            {
                if (Rozhodne_Obdobi_Od.Data != null && Rozhodne_Obdobi_Do.Data != null)
                {
                    // Copies the editor value into RozhodneObdobiOd, which JeMesicVRozhodnemObdobi
                    // later reads.
                    RozhodneObdobiOd = (DateTime)Rozhodne_Obdobi_Od.Data;
                    Rozhodne_Obdobi_Od.Data = RozhodneObdobiOd;
                    UrciMesiceOdDo((DateTime)Rozhodne_Obdobi_Od.Data, (DateTime)Rozhodne_Obdobi_Do.Data);
                }
            }
        }

        /// <summary>
        /// Splits a date range into a first-year segment (rok1, mesicOd1..mesicDo1) and a
        /// second-year segment (rok2, mesicOd2..mesicDo2). Example: 1 Mar 2023 to 29 Feb 2024 gives
        /// 2023 months 3..12 and 2024 months 1..2.
        /// </summary>
        private void UrciMesiceOdDo(DateTime datumOd, DateTime datumDo)
        {
            int roz1 = datumDo.Year;
            mesicDo2 = datumDo.Month;
            rok2 = roz1;

            rok1 = datumOd.Year;
            mesicOd1 = datumOd.Month;

            // In a single year both segments hold the same months. For example, Mar–Jul 2024 gives
            // both segments 3..7.
            if (rok1 == rok2)
            {
                mesicDo1 = mesicDo2;
                mesicOd2 = mesicOd1;
            }
            else
            {
                mesicDo1 = 12;
                mesicOd2 = 1;
            }


        }

        private void DLO_D_VyplataDo_DataChanged(object sender, EventArgs e)
        {
            ZaskrtniUkonceniPokudJeVyplneneDatumDo(DLO_D_VyplataDo.Data);
        }

        private void OSE_D_VyplataDo_DataChanged(object sender, EventArgs e)
        {
            ZaskrtniUkonceniPokudJeVyplneneDatumDo(OSE_D_VyplataDo.Data);
        }

        private void ZaskrtniUkonceniPokudJeVyplneneDatumDo(object datumDo)
        {
            // A filled end date ticks AkcePodaniUkonceni if it is not already ticked. Clearing the
            // date never unticks it.
            if(datumDo != null)
            {
                if(!(bool)AkcePodaniUkonceni.Data)
                {
                    AkcePodaniUkonceni.Data = true;
                    AkcePodaniUkonceni.Update();
                }
            }
        }

        private bool JeMesicVRozhodnemObdobi(int rok, int mesic)
        {
            // An invalid year or month returns false and does not throw from the DateTime
            // constructor.
            if (rok <= 0 || mesic < 1 || mesic > 12)
            { return false; }

            // Every date is reduced to the first of its month, so a period starting on 5 Mar 2023
            // still includes month 2023/3.
            DateTime obdobiKontroly = new DateTime(rok, mesic, 1);
            DateTime rozhodneOd = new DateTime(RozhodneObdobiOd.Year, RozhodneObdobiOd.Month, 1);
            DateTime rozhodneDo = new DateTime(RozhodneObdobiDo.Year, RozhodneObdobiDo.Month, 1);

            return obdobiKontroly >= rozhodneOd && obdobiKontroly <= rozhodneDo;
        }

        private List<ZapocitatelnyPrijem> NormalizujPrijmyRozhodnehoObdobi(IEnumerable<ZapocitatelnyPrijem> prijmy)
        {
            // Keeps only months inside the period. For each duplicate Rok/Mesic it keeps the first
            // item in input order, then sorts the result chronologically.
            List<ZapocitatelnyPrijem> normalizovaneMesice = prijmy
                .Where(x => JeMesicVRozhodnemObdobi(x.Rok, x.Mesic))
                .GroupBy(x => new { x.Rok, x.Mesic })
                .Select(x => x.First())
                .OrderBy(x => x.Rok)
                .ThenBy(x => x.Mesic)
                .ToList();

            foreach (ZapocitatelnyPrijem prijem in normalizovaneMesice)
            {
                // The items are modified in place, so the caller's objects get their negative
                // VylucneDny raised to 0.
                prijem.VylucneDny = NormalizujVylouceneDny(prijem.VylucneDny);
            }

            return normalizovaneMesice;
        }

        private static int NormalizujVylouceneDny(int vylouceneDny)
        {
            return Math.Max(0, vylouceneDny);
        }

        private static void UpravVylouceneDnyProNastup(List<ZapocitatelnyPrijem> prijmy)
        {
            // Relies on the list being sorted, as NormalizujPrijmyRozhodnehoObdobi returns it, so
            // that the first item is the earliest month. An empty list is left unchanged.
            ZapocitatelnyPrijem prijmProNastup = prijmy.FirstOrDefault();

            if (prijmProNastup == null ||
                prijmProNastup.DatumNastupu.Year != prijmProNastup.Rok ||
                prijmProNastup.DatumNastupu.Month != prijmProNastup.Mesic)
            {
                return;
            }

            // Removes the days before the start date from the excluded days, never going below 0.
            // For example, a start on the 10th with 12 excluded days gives 12 - 9 = 3, while 5
            // excluded days gives -4, which becomes 0.
            prijmProNastup.VylucneDny = NormalizujVylouceneDny(
                prijmProNastup.VylucneDny - (prijmProNastup.DatumNastupu.Day - 1));
        }

        private DuvodOSE UrciDuvodOSE()
        {
            if (OSE_D_DuvodOSE.SelectedIndex != null)
            {
                // The combo order 0..3 mirrors UrciSelectedIndexDuvoduOSE, so the two methods must
                // be kept in step.
                switch (OSE_D_DuvodOSE.SelectedIndex)
                {
                    case 0:
                        return DuvodOSE.prohlaseniOVystavenePracNeschopnosti;
                    case 1:
                        return DuvodOSE.vyuzitiDnuNaPece;
                    case 2:
                        return DuvodOSE.pecePoUzOSE;
                    case 3:
                        return DuvodOSE.vyuzitiZarucnihoDne;
                    default:
                        break;
                }
            }

            // An unmatched index returns the DuvodOSE value 0.
            return 0;
        }

        /// <summary>
        /// Urci index v comboboxu podle duvodu OSE
        /// </summary>
        /// <param name="duvodOSE"></param>
        /// <returns></returns>
        private int UrciSelectedIndexDuvoduOSE(DuvodOSE? duvodOSE)
        {
            // A null or unknown reason returns -1, which leaves the combo without a selection.
            switch (duvodOSE)
            {
                case DuvodOSE.prohlaseniOVystavenePracNeschopnosti:
                    return 0;
                case DuvodOSE.vyuzitiDnuNaPece:
                    return 1;
                case DuvodOSE.pecePoUzOSE:
                    return 2;
                case DuvodOSE.vyuzitiZarucnihoDne:
                    return 3;
                default:
                    break;
            }

            return -1;
        }

        /// <summary>
        /// Obecna funkce urcujici index pro vyplneni hodnot v comboboxu
        /// </summary>
        /// <param name="ulozenaHodnota"></param>
        /// <returns></returns>
        private int UrciSelectedIndexZUlozeneHodnoty(int ulozenaHodnota)
        {
            // Stored values are 1-based, with 0 or less meaning nothing stored. For example, 3
            // gives index 2 and 0 gives -1.
            if (ulozenaHodnota <= 0)
                return -1;

            return ulozenaHodnota-1;
        }

        private void UrciRozhodneObdobi(DateTime datum, DateTime datumNastupu)
        {
            DateTime CisloRoku = datum;
            // The period ends with the month before datum. For a January date, the month wraps to
            // 12 of the previous year.
            mesicDo2 = CisloRoku.Month - 1;
            if (mesicDo2 == 0)
            {
                mesicDo2 = 12;
                rok2 = CisloRoku.Year - 1;
            }
            else
            {
                rok2 = CisloRoku.Year;
            }
            // Example: datum 15 Mar 2024 gives mesicDo2 2 and mesicOd2 -9. The wrap branch then
            // gives a 2023 segment 3..12, a 2024 segment 1..2, Od 1 Mar 2023 and Do 29 Feb 2024.
            // For January 2024, mesicOd2 is 1, so the whole period is Jan–Dec 2023.
            mesicOd2 = mesicDo2 - 11;
            if (mesicOd2 <= 0)
            {
                mesicDo1 = 12;
                mesicOd1 = CisloRoku.Month;
                mesicOd2 = 1;
                rok1 = rok2 - 1;
            }
            else
            {
                mesicDo1 = mesicDo2;
                mesicOd1 = mesicOd2;
                rok1 = rok2;
            }

            RozhodneObdobiDo = new DateTime(rok2, mesicDo2, DateTime.DaysInMonth(rok2, mesicDo2));
            RozhodneObdobiOd = new DateTime(rok1, mesicOd1, 1);

            // The period never starts before the employee's start date. For example, a start on 5
            // Mar 2024 moves Od from 1 Mar 2023 to 5 Mar 2024.
            if (RozhodneObdobiOd < datumNastupu)
            {
                RozhodneObdobiOd = datumNastupu;
                mesicOd1 = RozhodneObdobiOd.Month;
                rok1 = RozhodneObdobiOd.Year;
            }

            // When datum falls in the start month, the period ends the day before datum. For
            // example, datum 15 Mar 2024 gives Do 14 Mar 2024.
            if (CisloRoku.Month == datumNastupu.Month && CisloRoku.Year == datumNastupu.Year)
            {
                RozhodneObdobiDo = CisloRoku.AddDays(-1);
                mesicDo2 = RozhodneObdobiDo.Month;
                rok2 = RozhodneObdobiDo.Year;
            }

            if (CisloRoku.Month == datumNastupu.Month && CisloRoku.Year == datumNastupu.Year)
            {
                // The osobni cislo stays 0 when no employee is selected, and the query then
                // searches for that number.
                int dejOsCislo = 0;
                Zamestnanec dejZam = ZamestnanecHledacek.Data as Zamestnanec;
                if (dejZam != null)
                {
                    dejOsCislo = dejZam.OsobniCislo;
                }

                var decimals = from zm in DatovyProstor.Query<ZamestnanecMesic>()
                               where zm.Zamestnanec.OsobniCislo == dejOsCislo
                               where zm.Rok == datumNastupu.Year
                               where zm.Mesic == datumNastupu.Month
                               select new
                               {
                                   mesicniMzda = zm.MesicniMzda,
                                   hodinovaMzda = zm.HodinovaMzda,
                                   denniUvazek = zm.DenniUvazek,
                                   tydenniUvazek = zm.TydenniUvazek
                               };
                var rozdelovac = decimals.FirstOrDefault();
                if (rozdelovac != null)
                {
                    // A positive monthly wage is used as it is. Otherwise the estimate is the
                    // rounded-up daily pay times the working days from BLMzdy.DejDnyVObdobi. For
                    // example, 152.3 × 7.5 = 1142.25 rounds up to 1143, and 1143 × 21 days =
                    // 24003.
                    if (rozdelovac.mesicniMzda > 0)
                    {
                        MujZamestnanec.PredpokladanyPrijem = rozdelovac.mesicniMzda;
                        // The cast to int drops any fraction for display.
                        PredpoklananyPrijem.Data = (int)MujZamestnanec.PredpokladanyPrijem;
                    }
                    else
                    {
                        // Whole months are counted, from the first of the start month to the last
                        // day of the end month, even though Od/Do may sit mid-month.
                        DateTime obdobiOd = new DateTime(RozhodneObdobiOd.Year, RozhodneObdobiOd.Month, 1);
                        DateTime obdobiDo = new DateTime(RozhodneObdobiDo.Year, RozhodneObdobiDo.Month, DateTime.DaysInMonth(RozhodneObdobiDo.Year, RozhodneObdobiDo.Month));
                        decimal pocetPracDnu = BLMzdy.DejDnyVObdobi(obdobiOd, obdobiDo, BLMzdy.KtereDnyEnum.Pracovní_dny);
                        MujZamestnanec.PredpokladanyPrijem = Math.Ceiling(rozdelovac.hodinovaMzda * rozdelovac.denniUvazek) * pocetPracDnu;
                        PredpoklananyPrijem.Data = (int)MujZamestnanec.PredpokladanyPrijem;
                    }
                }
            }

            // Realigns the segments when clamping has left the whole period inside one year, so
            // both segments match as they do in UrciMesiceOdDo.
            if (rok1 == rok2)
            {
                mesicDo1 = mesicDo2;
                mesicOd2 = mesicOd1;
            }
        }
    }
}
