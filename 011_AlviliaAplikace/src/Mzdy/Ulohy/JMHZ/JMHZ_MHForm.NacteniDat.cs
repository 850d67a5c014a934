/*
 * DejData builds the data set for the JMHZ report form for one month and year. It first fixes the
 * period in the shared fields rok and mesic, and every later query and message reads them. It
 * stops early, returning null, for a storno filing or when another regular report already exists
 * for the period. Otherwise it loads header and summary data. For the contribution-overview
 * variant it also loads eligible employees, sums their social-insurance wage components, stores
 * them in MojiZamestnanci with derived discount lists and totals in Soucty, and fills
 * TabulkaPojistne. A wait window stays open during loading and is always closed in the finally
 * block.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        // Vrátí data pro findSet na skupinu prvků DAL
        public override IList DejData()
        {
            // Null tells the caller there is nothing to show; every early exit and every variant
            // other than the overview returns it unchanged.
            IList vysledek = null;

            #region Potvrdí vytvoření hlášení
            // While a follow-up report is waiting to be selected, the method passes false to
            // NastavAkcniTlacitkaJmhz instead of enabling the send and query buttons directly.
            if (nacteneNavazujiciHlaseniCekaNaVyber)
            {
                NastavAkcniTlacitkaJmhz(false);
            }
            else
            {
                odeslatPresVREP.Enabled = true;
                odeslatPresDS.Enabled = true;
                dotazNaVysledekPresVREP.Enabled = true;
            }
            #endregion

            #region Podle toho, jestli je vybrané období (aktuální) dá do proměnných rok a mesíc data z dataviewu, nebo data z vytištěných JMHZ
            // A printed report's period (RokTisku, MesicTisku) takes priority over the form
            // controls, and year and month are resolved independently. For example, RokTisku 2024
            // with MesicTisku 0 gives rok 2024 but takes mesic from the Mesic control.
            if (RokTisku > 0)
            {
                rok = RokTisku;
            }
            else
            {
                // If the control value does not parse, int.TryParse leaves rok at 0.
                int.TryParse(Rok.Data.ToString(), out rok);
            }
            if (MesicTisku > 0)
            {
                mesic = MesicTisku;
            }
            else
            {
                int.TryParse(Mesic.Data.ToString(), out mesic);
            }
            #endregion

            #region Podle druhu podání vykreslí controls
            // A storno filing loads nothing. It disables the Vybrat button if it exists, passes
            // true to NastavAkcniTlacitkaJmhz and returns null before the wait window opens.
            if (Hlavicka?.TypPodani == JMHZTypPodaniEnum.S_Storno)
            {
                if (TlacitkoVybrat != null)
                {
                    TlacitkoVybrat.Enabled = false;
                }
                NastavAkcniTlacitkaJmhz(true);
                return vysledek;
            }
            #endregion

            #region Upozorní, že pro vybrané období již je řádná hlášení vytvořené
            // Only one regular report per period is allowed here. Corrections and storno are
            // started elsewhere, so loading stops with an information message.
            if (ExistujeJineRadneJmhzHlaseniProAktualniObdobi())
            {
                SupervisorCore.ShowDialogMessage($"Řádné hlášení za období {mesic}/{rok} už je vytvořené. Opravné hlášení nebo storno vytvořte z knihy JMHZ hlášení.", "", icon: SupervisorCore.AXDialogIcons.Information);
                return vysledek;
            }
            #endregion

            // All loading runs inside try so that the finally block closes the wait window even
            // when the missing-birth-date exception below is thrown.
            try
            {
                // Otevřít wait window
                SupervisorCore.ShowWaitWindow($"Načítání JMHZ za období {mesic}/{rok}", "");
                SupervisorCore.ShowWaitWindow($"Načítám hlavičkové údaje...", "");
                NactiHlavickoveUdaje();
                SupervisorCore.ShowWaitWindow($"Načítám souhrnné údaje...", "");
                NactiSouhrnUdaje();

                // The match is an exact string comparison. Any other variant loads only header and
                // summary data and leaves vysledek null.
                if (ZvolenaVarianta == "Přehled o výši pojistného a vyplacených dávkách")
                {
                    #region Načítá záhlaví a zápatí
                    // Získat ICO
                    Company_ICO = Company_ID;
                    // doplnit ICO na 10 číslic nulami
                    for (int i = 1; i <= 10 - Company_ID.Length; i++)
                    {
                        // Zeros are appended to the end of the identifier until it has 10
                        // characters. For example, an 8-character Company_ID gets two zeros, and
                        // one with 10 or more characters is copied unchanged.
                        Company_ICO += "0";
                    }
                    #endregion

                    #region Načítá vsechny zamestnance ktere existuji v danem obdobi
                    // This query is not executed on its own. It is used only inside the Any
                    // subquery below, which finds employees with a wage document in the period.
                    var mzdoveSlozky = DatovyProstor.Session.Query<MzdovaSlozka>();
                    // Keeps month records of the period whose employee has started by the end of
                    // that month. For example, with 3/2024 a start in 2/2024 or in 11/2023 passes,
                    // but a start in 5/2024 does not. The employee also needs an IDPPV, an Oic or
                    // an earning activity, must not have the activity code UCN, and must be either
                    // not ended, ended on or after the first of the month, or holding a wage
                    // component in the period.
                    var qrZamestnanci1 = DejQuery()
                        .Where(z => z.Mesic == mesic && z.Rok == rok && // vytahne relevantní období
                                    (
                                    // ZamestnanecMesic a Zamestnanec jsou dvě ruzné tabulky, tam se datum nastupu nebo ukonceni jmenuje stejne !!!
                                    (z.Zamestnanec.DatumNastupu.Month <= mesic && z.Zamestnanec.DatumNastupu.Year == rok) || // nastoupil v daném období 
                                    (z.Zamestnanec.DatumNastupu.Year < rok) //nastoupil před daným obdobím 
                                    ) &&

                                    ((z.Zamestnanec.IDPPV != null && z.Zamestnanec.IDPPV != "") || // má vyplněné IDPPV
                                    (z.Zamestnanec.Oic != null && z.Zamestnanec.Oic != "") || z.Zamestnanec.VydelecnaCinnost != null) // má vyplněný osobní identifikační údaj nebo výdělečnou činnost

                                    && (z.Zamestnanec.VydelecnaCinnost == null || z.Zamestnanec.VydelecnaCinnost.Kod != "UCN") // bez výdělečné činnosti nebo ne učeň

                                    && (z.Zamestnanec.DatumUkonceni == null || z.Zamestnanec.DatumUkonceni >= new DateTime(rok, mesic, 1) || // aktivní, neukončený zaměstnanec, nebo ukončený v daném kalendářním měsíci
                                    mzdoveSlozky.Any(ms => ms.SkupinaDokladu.Doklad.Zamestnanec == z.Zamestnanec && ms.SkupinaDokladu.Doklad.Mesic == mesic && ms.SkupinaDokladu.Doklad.Rok == rok)) // nebo má mzdový doklad v daném období
                                    ).Select(x => new
                                    {
                                        ZamestnanecOid = x.Zamestnanec.Oid,
                                        Cislo = x.Zamestnanec.OsobniCislo,
                                        x.Zamestnanec.Osoba.Jmeno,
                                        x.Zamestnanec.Osoba.Prijmeni,
                                        RC = x.Zamestnanec.Osoba.RodneCislo,
                                        x.Zamestnanec.Osoba.DatumNarozeni,
                                        x.Zamestnanec.Osoba.Titul,
                                        x.SocialniPojisteni,
                                        JeZachranar = x.NavyseniSPzachranar
                                    });

                    SupervisorCore.ShowWaitWindow($"Načítám údaje o zaměstnancích...", "");
                    // The database query runs here. The anonymous projection keeps only the
                    // columns used below.
                    var zamestnanci = qrZamestnanci1.ToList();

                    // Employees flagged as rescuers are left out of the insurance query, so they
                    // get zero amounts and count as insured only through their SocialniPojisteni
                    // flag.
                    var oidyVsechZamestnancuNeZachranar = zamestnanci.Where(x => x.JeZachranar == false).Select(x => x.ZamestnanecOid).ToList();
                    #endregion

                    #region Načítá sociální pojištění
                    SupervisorCore.ShowWaitWindow($"Načítám sociální pojištění...", "");
                    // Sums the period's wage components per employee by DruhMzdy code: 701 goes to
                    // the base, 511 to the employee share, 516 to the pensioner discount, 702 and
                    // 703 together to the employer share, and 704 to the 5% discount. For example,
                    // 702 = 1000 and 703 = 200 give PodnikSP 1200.
                    var qrZamestnanci2 = DatovyProstor.Session.Query<MzdovaSlozka>()
                        .Where(x => x.SkupinaDokladu.Doklad.Mesic == mesic &&
                                    x.SkupinaDokladu.Doklad.Rok == rok &&
                                    (x.DruhMzdy.Kod == "701" ||
                                    x.DruhMzdy.Kod == "511" ||
                                    x.DruhMzdy.Kod == "516" ||
                                    x.DruhMzdy.Kod == "702" ||
                                    x.DruhMzdy.Kod == "703" ||
                                    x.DruhMzdy.Kod == "704") &&
                                    oidyVsechZamestnancuNeZachranar.Contains(x.SkupinaDokladu.Zamestnanec.Oid))
                         .GroupBy(p => new
                         {
                             ZamOid = p.SkupinaDokladu.Zamestnanec.Oid
                         })
                         .Select(zs => new
                         {
                             zs.Key.ZamOid,
                             ZakladSP = zs.Sum(x => x.DruhMzdy.Kod == "701" ? x.Castka : 0),
                             ZamestnanecSP = zs.Sum(x => x.DruhMzdy.Kod == "511" ? x.Castka : 0),
                             SlevaDuchodce = zs.Sum(x => x.DruhMzdy.Kod == "516" ? x.Castka : 0),
                             PodnikSP = zs.Sum(x => x.DruhMzdy.Kod == "702" ||
                                                   x.DruhMzdy.Kod == "703" ? x.Castka : 0),
                             Sleva5P = zs.Sum(x => x.DruhMzdy.Kod == "704" ? x.Castka : 0)
                         })
                         ;

                    var pojisteniZamestnancu = qrZamestnanci2.ToList();
                    // This list is built from the same results as pojisteniZamestnancu, so an
                    // index found in it addresses the matching aggregate row.
                    var oidyZamestnancuSPojistenim = pojisteniZamestnancu.Select(x => x.ZamOid).ToList();

                    // Clearing first keeps repeated calls from adding the same employees again.
                    MojiZamestnanci.Clear();
                    foreach (var zamestnanec1 in zamestnanci)
                    {
                        // A missing birth date aborts the whole load. The user sees a dialog, and
                        // the exception then leaves DejData.
                        if (zamestnanec1.DatumNarozeni == null)
                        {
                            SupervisorCore.ShowDialogMessage($"Není vyplněné datum narození u uživatele '{zamestnanec1.Jmeno} {zamestnanec1.Prijmeni}'", "Upozornění");
                            throw new Exception($"Není vyplněné datum narození u uživatele '{zamestnanec1.Jmeno} {zamestnanec1.Prijmeni}'");

                        }
                        var zamestnanecTry = new MujZamestnanec
                        {
                            ZamestnanecOid = zamestnanec1.ZamestnanecOid,
                            Cislo = zamestnanec1.Cislo,
                            Jmeno = zamestnanec1.Jmeno,
                            Prijmeni = zamestnanec1.Prijmeni,
                            RC = zamestnanec1.RC,
                            DatumNarozeni = (DateTime)zamestnanec1.DatumNarozeni,
                            Titul = zamestnanec1.Titul,
                            SocialniPojisteni = zamestnanec1.SocialniPojisteni,
                            VS = Company_ICO, // posílám všem
                        };
                        // An index of -1 means the employee had none of the six codes in the
                        // period, so every amount is set to zero.
                        var indexZamestnance = oidyZamestnancuSPojistenim.IndexOf(zamestnanec1.ZamestnanecOid);
                        if (indexZamestnance != -1)
                        {
                            zamestnanecTry.ZakladSP = pojisteniZamestnancu[indexZamestnance].ZakladSP;
                            zamestnanecTry.PodnikSP = pojisteniZamestnancu[indexZamestnance].PodnikSP;
                            zamestnanecTry.Sleva5P = pojisteniZamestnancu[indexZamestnance].Sleva5P;
                            zamestnanecTry.ZamestnanecSP = pojisteniZamestnancu[indexZamestnance].ZamestnanecSP;
                            zamestnanecTry.SlevaDuchodce = pojisteniZamestnancu[indexZamestnance].SlevaDuchodce;


                        }
                        else
                        {
                            zamestnanecTry.PodnikSP = 0;
                            zamestnanecTry.ZakladSP = 0;
                            zamestnanecTry.ZamestnanecSP = 0;
                            zamestnanecTry.Sleva5P = 0;
                            zamestnanecTry.SlevaDuchodce = 0;
                        }

                        MojiZamestnanci.Add(zamestnanecTry);
                    }
                    // These lists hold the same objects as MojiZamestnanci, so the discount
                    // reasons assigned below also appear on the items in MojiZamestnanci.
                    ZamestnanciSeSlevou = MojiZamestnanci.Where(x => x.Sleva5P != 0).ToList(); // excelovské souhrn 200
                    ZamestnanciSlevaDuchodce = MojiZamestnanci.Where(x => x.SlevaDuchodce != 0).ToList(); // eecelovské souhrn 202

                    #endregion

                    #region Načítá soucty
                    // An employee counts as insured when flagged for social insurance or when any
                    // of the five amounts is nonzero.
                    var ZamestaniSpojisteni = MojiZamestnanci.Where(x => x.SocialniPojisteni == true || x.ZakladSP != 0 || x.ZamestnanecSP != 0 ||
                    x.PodnikSP != 0 || x.Sleva5P != 0 || x.SlevaDuchodce != 0).ToList();

                    Soucty.PocetPojistencu = ZamestaniSpojisteni.Count();
                    Soucty.UhrnZakladu = ZamestaniSpojisteni.Sum(x => x.ZakladSP);
                    Soucty.VysePojistnehoZaZamestnance = ZamestaniSpojisteni.Sum(x => x.ZamestnanecSP);
                    Soucty.VysePojistnehoZaZamestnavatele = ZamestaniSpojisteni.Sum(x => x.PodnikSP);

                    Soucty.PocetPojistencuSeSlevou = ZamestnanciSeSlevou.Count();
                    Soucty.UhrnZakladuSeSlevou = ZamestnanciSeSlevou.Sum(x => x.ZakladSP);
                    // Summing over the insured rather than over ZamestnanciSeSlevou gives the same
                    // total, because everyone with a nonzero Sleva5P also passes the insured
                    // filter.
                    Soucty.CelkemSleva = ZamestaniSpojisteni.Sum(x => x.Sleva5P); // excelovské souhrn 200
                    Soucty.PocetPojistencuSlevaDuchodce = ZamestnanciSlevaDuchodce.Count();
                    Soucty.UhrnZakladuSeSlevouDuchodce = ZamestnanciSlevaDuchodce.Sum(x => x.ZakladSP);
                    Soucty.UhrnPojistnehSlevaDUchodce = ZamestaniSpojisteni.Sum(x => x.SlevaDuchodce);
                    #endregion

                    #region Načítá důvody slev na pojistnem
                    SupervisorCore.ShowWaitWindow($"Načítám důvody slev na pojistném...", "");
                    var oidyZamestnancuSeSlevou = ZamestnanciSeSlevou.Select(x => x.ZamestnanecOid).ToList();
                    var qrZamestnanci3 = DatovyProstor.Session.Query<ZamestnanecMesic>()
                        .Where(x => x.Mesic == mesic &&
                                    x.Rok == rok &&
                                    oidyZamestnancuSeSlevou.Contains(x.Zamestnanec.Oid))
                        .Select(p => new
                        {
                            DuvodSlevy = p.DuvodSlevySP5procent,
                            ZamestnanecOid = p.Zamestnanec.Oid,
                            KratsiPracovniDoba = p.TydenniUvazek
                        }).ToList();

                    // Takes the first month record per employee for the period. Only employees
                    // with the 5% discount get a reason and the reduced-hours value.
                    foreach (var item in ZamestnanciSeSlevou)
                    {
                        item.DuvodSlevy5P = qrZamestnanci3.Where(x => x.ZamestnanecOid == item.ZamestnanecOid).Select(x => x.DuvodSlevy).FirstOrDefault().ToString();
                        item.KratsiRozsahPracovniDoby = qrZamestnanci3.Where(x => x.ZamestnanecOid == item.ZamestnanecOid).Select(x => x.KratsiPracovniDoba).FirstOrDefault();
                    }
                    #endregion

                    // Plní první tabulku s Nemocenským pojištěním.
                    var tabulkaPojistneData = MojiZamestnanci.Select(p => new { p.Jmeno, p.Prijmeni, p.RC, p.DatumNarozeni, p.ZakladSP, p.PodnikSP, p.ZamestnanecSP })
                        .ToList() // viz https://msdn.microsoft.com/en-us/library/vstudio/bb345910.aspx
                        .OrderBy(x => x.Prijmeni)
                        .ToList();
                    // Only name, birth-number, birth-date and the three main insurance amounts
                    // reach this table. Discounts are shown only through Soucty and the discount
                    // lists.
                    TabulkaPojistne.Data = tabulkaPojistneData;
                    TabulkaPojistne.Update();

                    NactiFormulareBezPriznaku();

                    vysledek = MojiZamestnanci;

                    // Inside this branch vysledek is the just-filled list and is never null. What
                    // decides whether the buttons are enabled is whether a follow-up report is
                    // waiting for selection.
                    if (vysledek != null && !nacteneNavazujiciHlaseniCekaNaVyber)
                    {
                        odeslatPresVREP.Enabled = true;
                    }

                    if (vysledek != null && !nacteneNavazujiciHlaseniCekaNaVyber)
                    {
                        dotazNaVysledekPresVREP.Enabled = true;
                    }

                }

                // Kontrola, zda jsou zadané všechny povinné údaje 
                if (!ExistujeHlavicka())
                {
                    // The header check and the controls update run for every variant, including
                    // those that loaded no employees. An incomplete header only produces a warning
                    // and does not stop the load.
                    SupervisorCore.ShowDialogMessage("Hlavičkové údaje nejsou úplné. Doplňte je a uložte.", "", icon: SupervisorCore.AXDialogIcons.Warning);
                }
                aktualizujControlsPojistne();

                // Nastaví vždy první tiskovou derivát!!!
                NastavAktualniFormularOsoby(0);

                // Only the overview variant yields a non-null result, so only that variant clears
                // the waiting-for-selection state.
                if (vysledek != null)
                {
                    NastavCekaniNaVyberNavazujicihoHlaseni(false);
                }

                return vysledek;
            }
            finally
            {
                // Zavřít wait window
                SupervisorCore.HideWaitForm();
            }

        } // dejData
    }
}
