/*
 * Restores the shared, non-period part of a saved sick-leave attachment into this form's controls,
 * rebuilds the decisive-period income rows from it, and resets the form when the employee number
 * changes. The saved payment values go first into MojePlatebniUdaje and only then from that object
 * into the payment controls, so the object and the controls end up holding the same values. Once
 * every value is assigned, ZmenaDat runs and AktualizujSpolecneUdaje calls Update on each shared
 * control. The income rows are filtered, reduced to one row per year and month, and turned into
 * ZapocitatelnyPrijem items with day counts. That one list is then shared by Prijmy,
 * MujZamestnanec.Prijmy and TabulkaPrijem.
 */
using Torravio.Framework.Application;
using DevExpress.Pdf;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Microsoft.Win32;
using MimeKit;
using Svg.Skia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using UglyToad.PdfPig;
using SKSvg = Svg.Skia.SKSvg;

namespace Alvilia.Aplikace
{
    public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
    {
        /// <summary>
        /// Copies each stored field of the attachment onto its control. Every stored string passes
        /// through "?? string.Empty", so a null from the attachment reaches a control as an empty
        /// string.
        /// </summary>
        private void NactiSpolecneUdajeZUlozenePrilohy(PrilohaKeDavce priloha)
        {
            CisloRozhodnuti.Data = priloha.CisloRozhodnuti ?? string.Empty;
            // Yes/no answers are set through NastavAnoNe rather than by assigning Data, unlike the
            // numeric and date fields around them.
            NastavAnoNe(A_VDenVznikuPracoval, priloha.A_VDenVznikuPracoval);
            A_Hodin.Data = priloha.A_Hodin;
            A_Smena_Hodin.Data = priloha.A_Smena_Hodin;
            B_Prijem.Data = priloha.B_Prijem;
            NastavAnoNe(C_Pobira_Duchod, priloha.C_PobiraDuchod);
            // The stored index is applied as-is, so it has to match the order of the items in
            // C_Druh.
            C_Druh.SelectedIndex = priloha.C_DruhDuchoduIndex;
            NastavAnoNe(D_Je_Studentem, priloha.D_Je_Studentem);
            NastavAnoNe(D_Zamestnan_O_Prazdninach, priloha.D_ZamestnanO_Prazdninach);
            NastavAnoNe(E_Zamestnan_Na_Dobu_Prac_Volna, priloha.E_Zamestnan_Na_Dobu_Prac_Volna);
            NastavAnoNe(F_Pracovni_Volno_Bez_Nahrady, priloha.F_Pracovni_Volno_Bez_Nahrady);
            FOd.Data = priloha.FOd;
            FDo.Data = priloha.FDo;
            NastavAnoNe(G_PPM, priloha.G_NastupujePPM);
            G_Datum_Narozeni.Data = priloha.G_Datum_Narozeni;
            G_nereduk_denni_zaklad.Data = priloha.G_Nereduk_Denni_Zaklad;
            NastavAnoNe(H_Tehotenstvi, priloha.H_Tehotenstvi);
            H_DatumNaJinouPraci.Data = priloha.H_Datum_Na_Jinou_Praci;
            NastavAnoNe(I_Exekuce, priloha.I_Exekuce);
            NastavAnoNe(I_Insolvence, priloha.I_Insolvence);
            JmenoPracovnika.Data = priloha.KontaktniPracovnik ?? string.Empty;
            Telefon.Data = priloha.KontaktniTelefon ?? string.Empty;
            Email.Data = priloha.KontaktniEmail ?? string.Empty;
            VyplnenoKde.Data = priloha.VyplnenoKde ?? string.Empty;
            // This is the only stored date routed through DejPlatneDatum; the other dates are
            // assigned to their controls unchanged.
            VyplnenoDne.Data = DejPlatneDatum(priloha.VyplnenoDne);
            // Payment data is first written to MojePlatebniUdaje, which also backs the payment
            // controls below.
            MojePlatebniUdaje.NaUcetCZ = priloha.PlatebniNaUcetCR;
            MojePlatebniUdaje.NaUcetZahranici = priloha.PlatebniNaUcetZahranici;
            MojePlatebniUdaje.Poukazkou = priloha.PlatebniPoukazkou;
            MojePlatebniUdaje.Hotovost = priloha.PlatebniHotovost;
            MojePlatebniUdaje.PredcisliCZ = priloha.PlatebniPredcisli ?? string.Empty;
            MojePlatebniUdaje.CisloUctuCZ = priloha.PlatebniCisloUctu ?? string.Empty;
            MojePlatebniUdaje.KodBankyCZ = priloha.PlatebniKodBanky ?? string.Empty;
            MojePlatebniUdaje.SpecifickySymbol = priloha.PlatebniSpecifickySymbol ?? string.Empty;
            MojePlatebniUdaje.IBAN = priloha.PlatebniIBAN ?? string.Empty;
            MojePlatebniUdaje.CisloUctuZahranici = priloha.PlatebniCisloUctuZahranicniBanky ?? string.Empty;
            MojePlatebniUdaje.NazevUctuPrijemceZahranici = priloha.PlatebniNazevUctuPrijemce ?? string.Empty;
            MojePlatebniUdaje.NazevPeneznihoUstavuZahranici = priloha.PlatebniNazevPeneznihoUstavu ?? string.Empty;
            MojePlatebniUdaje.TypIdBanky = priloha.PlatebniTypIDBanky ?? string.Empty;
            MojePlatebniUdaje.IDKodBanky = priloha.PlatebniKodIDBanky ?? string.Empty;
            MojePlatebniUdaje.UliceZahranicni = priloha.PlatebniUliceBanky ?? string.Empty;
            MojePlatebniUdaje.CisloDomuZahranicni = priloha.PlatebniCisloDomuBanky ?? string.Empty;
            MojePlatebniUdaje.CisloOrientacniZahranicni = priloha.PlatebniCisloOrientacniBanky ?? string.Empty;
            MojePlatebniUdaje.ObecZahranicni = priloha.PlatebniObecBanky ?? string.Empty;
            MojePlatebniUdaje.PSCZahranicni = priloha.PlatebniPSCBanky ?? string.Empty;
            MojePlatebniUdaje.StatZahranicni = priloha.PlatebniStatBanky ?? string.Empty;
            MojePlatebniUdaje.UlicePoukazka = priloha.PlatebniUlicePoukazky ?? string.Empty;
            MojePlatebniUdaje.CisloDomuPoukazka = priloha.PlatebniCisloDomuPoukazky ?? string.Empty;
            MojePlatebniUdaje.CisloOrientacniPoukazka = priloha.PlatebniCisloOrientacniPoukazky ?? string.Empty;
            MojePlatebniUdaje.ObecPoukazka = priloha.PlatebniObecPoukazky ?? string.Empty;
            MojePlatebniUdaje.PSCPoukazka = priloha.PlatebniPSCPoukazky ?? string.Empty;

            // The controls read from MojePlatebniUdaje, not from priloha, so null strings have
            // already been turned into empty strings here.
            NaUcetCR.Data = MojePlatebniUdaje.NaUcetCZ;
            NaUcetZahranici.Data = MojePlatebniUdaje.NaUcetZahranici;
            Poukazkou.Data = MojePlatebniUdaje.Poukazkou;
            Hotovost.Data = MojePlatebniUdaje.Hotovost;
            Predcisli.Data = MojePlatebniUdaje.PredcisliCZ;
            CisloUctu.Data = MojePlatebniUdaje.CisloUctuCZ;
            KodBanky.Data = MojePlatebniUdaje.KodBankyCZ;
            SpecifickySymbol.Data = MojePlatebniUdaje.SpecifickySymbol;
            IBAN.Data = MojePlatebniUdaje.IBAN;
            CisloUctuZahranicniBanky.Data = MojePlatebniUdaje.CisloUctuZahranici;
            NazevUctuPrijemce.Data = MojePlatebniUdaje.NazevUctuPrijemceZahranici;
            NazevPeneznihoUstavu.Data = MojePlatebniUdaje.NazevPeneznihoUstavuZahranici;
            TypID.Data = MojePlatebniUdaje.TypIdBanky;
            KodID.Data = MojePlatebniUdaje.IDKodBanky;
            UliceBanky.Data = MojePlatebniUdaje.UliceZahranicni;
            CisloDomuBanky.Data = MojePlatebniUdaje.CisloDomuZahranicni;
            CisloOrientacniBanky.Data = MojePlatebniUdaje.CisloOrientacniZahranicni;
            ObecBanky.Data = MojePlatebniUdaje.ObecZahranicni;
            PSCBanky.Data = MojePlatebniUdaje.PSCZahranicni;
            StatBanky.Data = MojePlatebniUdaje.StatZahranicni;
            UlicePoukazky.Data = MojePlatebniUdaje.UlicePoukazka;
            CisloDomuPoukazky.Data = MojePlatebniUdaje.CisloDomuPoukazka;
            CisloOrientacniPoukazky.Data = MojePlatebniUdaje.CisloOrientacniPoukazka;
            ObecPoukazky.Data = MojePlatebniUdaje.ObecPoukazka;
            PSCPoukazky.Data = MojePlatebniUdaje.PSCPoukazka;

            // ZmenaDat runs only after every field is assigned, and the Update pass comes last so
            // the controls show the final values.
            ZmenaDat();
            AktualizujSpolecneUdaje();
        }

        /// <summary>
        /// Calls Update on every control that NactiSpolecneUdajeZUlozenePrilohy fills. A control
        /// added to that loader should be added here too, so it gets the same refresh.
        /// </summary>
        private void AktualizujSpolecneUdaje()
        {
            CisloRozhodnuti.Update();
            A_VDenVznikuPracoval.Update();
            A_Hodin.Update();
            A_Smena_Hodin.Update();
            B_Prijem.Update();
            C_Pobira_Duchod.Update();
            C_Druh.Update();
            D_Je_Studentem.Update();
            D_Zamestnan_O_Prazdninach.Update();
            E_Zamestnan_Na_Dobu_Prac_Volna.Update();
            F_Pracovni_Volno_Bez_Nahrady.Update();
            FOd.Update();
            FDo.Update();
            G_PPM.Update();
            G_Datum_Narozeni.Update();
            G_nereduk_denni_zaklad.Update();
            H_Tehotenstvi.Update();
            H_DatumNaJinouPraci.Update();
            I_Exekuce.Update();
            I_Insolvence.Update();
            JmenoPracovnika.Update();
            Telefon.Update();
            Email.Update();
            VyplnenoKde.Update();
            VyplnenoDne.Update();
            NaUcetCR.Update();
            NaUcetZahranici.Update();
            Poukazkou.Update();
            Hotovost.Update();
            Predcisli.Update();
            CisloUctu.Update();
            KodBanky.Update();
            SpecifickySymbol.Update();
            IBAN.Update();

            // Zahranici banka
            TypID.Update();
            KodID.Update();
            NazevUctuPrijemce.Update();
            NazevPeneznihoUstavu.Update();
            CisloUctuZahranicniBanky.Update();
            UliceBanky.Update();
            CisloDomuBanky.Update();
            CisloOrientacniBanky.Update();
            ObecBanky.Update();
            PSCBanky.Update();
            StatBanky.Update();
            // The remaining controls hold the postal-order (poukazka) address.
            UlicePoukazky.Update();
            CisloDomuPoukazky.Update();
            CisloOrientacniPoukazky.Update();
            ObecPoukazky.Update();
            PSCPoukazky.Update();
        }

        /// <summary>
        /// Replaces Prijmy with the income rows stored in the attachment. Each row is stamped with
        /// the employee's personal number and start date.
        /// </summary>
        private void NactiRozhodneObdobiZUlozenePrilohy(PrilohaKeDavce priloha, ZamestnanecNemocenska nemocenska)
        {
            // If there is no nemocenska or no employee, the number falls back to 0 and the start
            // date to DateTime.MinValue.
            int cisloZamestnance = nemocenska?.Zamestnanec?.OsobniCislo ?? 0;
            DateTime datumNastupu = nemocenska?.Zamestnanec?.DatumNastupu ?? DateTime.MinValue;

            // The filter keeps only rows with a positive year and a month from 1 to 12, which
            // DateTime.DaysInMonth needs so it does not throw. When several rows share a year and
            // month, only the first is kept. The result is sorted chronologically.
            Prijmy = priloha.RozhodneObdobi
                .Where(x => x.Rok > 0 && x.Mesic >= 1 && x.Mesic <= 12)
                .GroupBy(x => new { x.Rok, x.Mesic })
                .Select(x =>
                {
                    RozhodneObdobiPolozka zaklad = x.First();
                    // Dny is the month length minus the excluded days. Example: February 2024 has
                    // 29 days, so 5 excluded days give Dny = 24.
                    int pocetDnuVMesici = DateTime.DaysInMonth(zaklad.Rok, zaklad.Mesic);
                    // The same normalized value is stored in VylucneDny and subtracted for Dny, so
                    // the two fields stay consistent.
                    int vylouceneDny = NormalizujVylouceneDny(zaklad.VylouceneDny);

                    return new ZapocitatelnyPrijem
                    {
                        CisloZamestnance = cisloZamestnance,
                        Rok = zaklad.Rok,
                        Mesic = zaklad.Mesic,
                        Prijem = zaklad.Prijem,
                        VylucneDny = vylouceneDny,
                        Dny = pocetDnuVMesici - vylouceneDny,
                        DatumNastupu = datumNastupu
                    };
                })
                .OrderBy(x => x.Rok)
                .ThenBy(x => x.Mesic)
                .ToList();

            // The employee and the table get the same list instance that Prijmy holds, not copies.
            MujZamestnanec.Prijmy = Prijmy;
            TabulkaPrijem.Data = Prijmy;
            TabulkaPrijem.Update();
        }

        /// <summary>
        /// When the employee number changes, the matching employee is looked up, then the current
        /// employee, the income table and the benefit list are cleared, and benefits are reloaded
        /// for that number.
        /// </summary>
        private void ZamestnanecCislo_DataChanged(object sender, EventArgs e)
        {
            // If the text does not parse, cislo stays 0 and the lookup is skipped, but the reset
            // below still runs.
            if (int.TryParse(ZamestnanecCislo.Data?.ToString(), out int cislo))
            {
                // FirstOrDefault sets the finder to null when no employee has this personal
                // number.
                if (ZamestnanecHledacek != null)
                    ZamestnanecHledacek.Data = DataSpace.Session.Query<Zamestnanec>().Where(x => x.OsobniCislo == cislo).FirstOrDefault();
            }

            // A fresh Pracovnik replaces the previous one and becomes the data source, so no
            // values carry over from the previous employee.
            MujZamestnanec = new Pracovnik();
            datasource.Data = MujZamestnanec;
            listData = null;
            TabulkaPrijem.Data = null;
            Nemocenske.Clear();
            // NactiDavky receives the parsed number, or 0 when parsing failed.
            NactiDavky(cislo);
        }
    }
}
