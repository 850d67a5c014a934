/*
 * Computes one employee's net pay for the month of a payroll document and writes the results as
 * wage components. Input components are summed into bases for net pay, seizable pay, tax, and
 * social and health insurance. The method then adds flat items and employer pension contributions,
 * computes social and health insurance, and either hands the net pay over to a concurrent
 * employment or computes tax and credits. After that it shares the seizable part among
 * maintenance, priority and other deductions and records the payout and the sickness-average
 * record. Most new components go into the group flagged Pausal. The OdvodyzMezd object carries
 * running employer totals from one call to the next.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLMzdy
    {
        /// <summary>
        /// Mutates its inputs: items for the company car, flat allowances and the two pension
        /// splits are appended to slozky, and new groups and components are added to MD. The odvody
        /// object accumulates the social insurance base and the rounded employer amounts. It has to
        /// be the same instance for every employee whose employer total should be rounded once.
        /// When prubeznyVypocet is true, the concurrent-employment hand-over is skipped and the
        /// full tax and deduction path runs.
        /// </summary>
        public static void VypoctiCistouMzduZamestnance(Zamestnanec zam, List<MzdovaSlozka> slozky,
            MzdovyDoklad MD, Dictionary<string, DruhMzdy> druhyMezd, OdvodyzMezd odvody, bool prubeznyVypocet = false)
        {
            // Components are grouped by the document of their group, and each of those documents
            // is flagged OtevrenJenKZuctovani. Components without a group are skipped, and a null
            // document key is not touched.
            foreach (var item in slozky.Where(x => x.SkupinaDokladu != null).GroupBy(x => x.SkupinaDokladu.Doklad))
            {
                if (item.Key != null) item.Key.OtevrenJenKZuctovani = true;
            }

            MzdoveParametry MP = MD.MzdoveParametry;
            DatovyProstor DP = MD.DatovyProstor;
            SkupinaMzdovehoDokladu SMD_pausal = null;

            // Reuses the first group of the document marked Pausal, or creates a new one. All
            // computed components of this employee are collected in it, except the two written to
            // a concurrent employee's group.
            SMD_pausal = MD.Skupiny.Where(delegate (SkupinaMzdovehoDokladu x) { return x.Pausal; }).FirstOrDefault();
            if (SMD_pausal == null)
            {
                SMD_pausal = new SkupinaMzdovehoDokladu(DP);
                SMD_pausal.Pausal = true;
            }

            int rok = MD.Rok;
            int mesic = MD.Mesic;

            DateTime prvniho = new DateTime(rok, mesic, 1);
            // For February 2024, prvniho is 1.2.2024 and posledniho is 29.2.2024: the first day of
            // the next month minus one day.
            DateTime posledniho = prvniho.AddMonths(1).AddDays(-1);

            // The day difference plus one gives the calendar days of the month, so 28 + 1 = 29 for
            // February 2024. This count is used for the minimum-wage share and for the
            // sickness-average days.
            decimal dniVMesici = (decimal)(posledniho - prvniho).Days + 1;
            // Accumulates days of excused absence, plus days outside the employment, and is
            // subtracted from the month's days at the end.
            decimal dniDavkyNemoci = 0;
            // Accumulates days that shrink the minimum-wage share for the health insurance top-up,
            // plus days outside the employment.
            decimal dniPoMinimalniMzde = 0;

            ZamestnanecRok ZR = zam.RocniUdaje.Where(delegate (ZamestnanecRok x) { return x.Rok == rok; }).FirstOrDefault();
            ZamestnanecMesic ZM = zam.MesicniUdaje.Where(delegate (ZamestnanecMesic x) { return x.Rok == rok && x.Mesic == mesic; }).FirstOrDefault();

            // A missing year record is created. Its Zamestnanec and Rok are assigned between
            // SuspendValidations and ResumeValidations, so the rules are not run on each partial
            // assignment.
            if (ZR == null)
            {
                ZR = new ZamestnanecRok(zam.Session);
                ZamestnanecRokValidace validace = (ZamestnanecRokValidace)ZR.DejValidace<ZamestnanecRokValidace>();
                validace.SuspendValidations();
                ZR.Zamestnanec = zam;
                ZR.Rok = rok;
                validace.ResumeValidations();
            }

            // A missing month record is created the same way. Its flags (insurance variants,
            // discounts, flat amounts) then keep their defaults for the rest of the calculation.
            if (ZM == null)
            {
                ZM = new ZamestnanecMesic(zam.Session);
                ZamestnanecMesicPravidla pravidla = (ZamestnanecMesicPravidla)ZM.DejValidace<ZamestnanecMesicPravidla>();
                pravidla.SuspendValidations();
                ZM.Zamestnanec = zam;
                ZM.Rok = rok;
                ZM.Mesic = mesic;
                pravidla.ResumeValidations();
            }

            // May stay null here; it is created at the very end when it does not exist.
            ZamestnanecPrumeryNemoc ZPN = zam.PrumeryNemoc.Where(delegate (ZamestnanecPrumeryNemoc x) { return x.Rok == rok && x.Mesic == mesic; }).FirstOrDefault();

            MD.Skupiny.Add(SMD_pausal);
            SMD_pausal.Zamestnanec = zam;

            decimal Zaklad = 0;
            decimal ZakladSP = 0;
            decimal ZakladZP = 0;
            decimal ZakladSrazek = 0;
            decimal CistaMzda = 0;

            MzdovaSlozka MS = null;
            DruhMzdy DM;

            // The private use of a company car becomes a component only when its amount is
            // positive and MP defines DM_auto. The component is appended to slozky, so the summing
            // loop below counts it into the bases according to its wage kind.
            if (ZM.SluzebniAutoSoukrome > 0)
            {
                DM = MP.DM_auto;
                if (DM != null)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = DM;
                    MS.Castka = ZM.SluzebniAutoSoukrome;
                    MS.Stredisko = zam.Stredisko;
                    MS.Cinnost = zam.Cinnost;
                    MS.Zakazka = zam.Zakazka;
                    slozky.Add(MS);
                }
            }

            // Flat allowances are handled the same way as the car: a component is added only when
            // the amount is positive and DM_pausal is set, and it is appended to slozky for the
            // summing loop.
            if (ZM.PausalniNahrady > 0)
            {
                DM = MP.DM_pausal;
                if (DM != null)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = DM;
                    MS.Castka = ZM.PausalniNahrady;
                    MS.Stredisko = zam.Stredisko;
                    MS.Cinnost = zam.Cinnost;
                    MS.Zakazka = zam.Zakazka;
                    slozky.Add(MS);
                }
            }

            // Set when an absence component with code 930 is found. It suppresses the counting of
            // days before the start and after the end of the employment further down.
            bool navZamestanani360 = false;
            // Per-dimension bases, filled only in Rozpustit mode. Each entry holds an insurance
            // code ("S" or "Z") and a Stredisko/Cinnost/Zakazka/Stroj combination, and is later
            // used to split the employer insurance proportionally.
            List<ZakladySpZp> zakladyPojisteni = new List<ZakladySpZp>();

            // Single pass over all components, including the ones appended above. Each component
            // can feed several totals at once: net pay, seizable base, tax base, SP base, ZP base,
            // and day counts.
            foreach (MzdovaSlozka item in slozky)
            {
                // Cash components with a Skupina numeric value up to 6 add to net pay, while the
                // DaněSociálníZdravotní and SrážkyZeMzdy groups subtract. For example, a 1000 item
                // in group 2 adds 1000. Non-cash components never touch net pay, even when they
                // raise the tax or insurance bases.
                if (!item.DruhMzdy.Nepenezni)
                {
                    if (Convert.ToInt32(item.DruhMzdy.Skupina) <= 6) CistaMzda += item.Castka;
                    if (item.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.DaněSociálníZdravotní || item.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.SrážkyZeMzdy)
                    {
                        CistaMzda -= item.Castka;
                    }
                }
                // The seizable base follows the same add/subtract rule as net pay, but its
                // selection is ZakladExekuce rather than the cash flag.
                if (item.DruhMzdy.ZakladExekuce)
                {
                    if (Convert.ToInt32(item.DruhMzdy.Skupina) <= 6) ZakladSrazek += item.Castka;
                    if (item.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.DaněSociálníZdravotní || item.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.SrážkyZeMzdy)
                    {
                        ZakladSrazek -= item.Castka;
                    }
                }
                if (item.DruhMzdy.ZakladDane) Zaklad += item.Castka;

                if (item.DruhMzdy.ZakladSocPoj)
                {
                    ZakladSP += item.Castka;
                    // In Rozpustit mode the SP base is also split by dimension. Ids are compared
                    // with null-conditional access, so two missing references count as equal.
                    // Items of 10000 on centre A and 5000 on centre B give two "S" entries of
                    // 10000 and 5000.
                    if (MP.StrediskoCinnostPojisteniPodnik == PojisteniPodnikStrediskoCinnostEnum.Rozpustit)
                    {
                        ZakladySpZp polozkaSP = zakladyPojisteni.Find(x => x.KodPojisteni == "S"
                            && x.Stredisko?.Oid == item.Stredisko?.Oid
                            && x.Cinnost?.Oid == item.Cinnost?.Oid
                            && x.Zakazka?.Oid == item.Zakazka?.Oid
                            && x.Stroj?.Oid == item.Stroj?.Oid);
                        if (polozkaSP == null)
                        {
                            polozkaSP = new ZakladySpZp();
                            polozkaSP.KodPojisteni = "S";
                            polozkaSP.Stredisko = item.Stredisko;
                            polozkaSP.Cinnost = item.Cinnost;
                            polozkaSP.Zakazka = item.Zakazka;
                            polozkaSP.Stroj = item.Stroj;
                            zakladyPojisteni.Add(polozkaSP);
                        }
                        polozkaSP.Zaklad += item.Castka;
                    }
                }

                if (item.DruhMzdy.ZakladZdrPoj == ZakladZdrPojEnum.Mzda)
                {
                    ZakladZP += item.Castka;
                    if (MP.StrediskoCinnostPojisteniPodnik == PojisteniPodnikStrediskoCinnostEnum.Rozpustit)
                    {
                        // Same per-dimension grouping as for SP, under code "Z", for components
                        // that count into the health insurance base.
                        ZakladySpZp polozkaZP = zakladyPojisteni.Find(x => x.KodPojisteni == "Z"
                            && x.Stredisko?.Oid == item.Stredisko?.Oid
                            && x.Cinnost?.Oid == item.Cinnost?.Oid
                            && x.Zakazka?.Oid == item.Zakazka?.Oid
                            && x.Stroj?.Oid == item.Stroj?.Oid);
                        if (polozkaZP == null)
                        {
                            polozkaZP = new ZakladySpZp();
                            polozkaZP.KodPojisteni = "Z";
                            polozkaZP.Stredisko = item.Stredisko;
                            polozkaZP.Cinnost = item.Cinnost;
                            polozkaZP.Zakazka = item.Zakazka;
                            polozkaZP.Stroj = item.Stroj;
                            zakladyPojisteni.Add(polozkaZP);
                        }
                        polozkaZP.Zaklad += item.Castka;
                    }
                }
                else if (item.DruhMzdy.ZakladZdrPoj == ZakladZdrPojEnum.DnyKrátíMinMzdu)
                {
                    dniPoMinimalniMzde += item.Dny;
                }
                if (item.DruhMzdy.OmluvenaAbsence)
                {
                    // Excused-absence days are later deducted from the month's days in the
                    // sickness-average record.
                    dniDavkyNemoci += item.Dny;
                    if(item.DruhMzdy.Kod == "930")
                    {
                        navZamestanani360 = true;
                    }
                }
            }

            decimal PenzijniPrispevek = 0;
            // Total hours flagged as risky-profession work. At 24 or more hours, a minimum pension
            // contribution applies to flagged deductions.
            decimal HodinyRizikovePrace = slozky.Where(x => x.PraceVRizikovychProfesich).Sum(x => x.Hodiny);

            // Employer pension contributions are taken from the employee's deductions whose wage
            // kind is Důchodové_podnik. Calculation types other than the ones listed keep
            // MesicniSrazka. With a ZakladSP of 35000 and Procenta of 3, the percentage type gives
            // 350 × 3 = 1050.
            foreach (ZamestnanecSrazka item in zam.Srazky.Where(delegate (ZamestnanecSrazka x) { return x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Důchodové_podnik; }))
            {
                decimal castka = item.MesicniSrazka;
                if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Měsíční_splátka)
                {
                    castka = item.MesicniSrazka;
                }
                else if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Procenta_základu_SP)
                {
                    castka = AXMath.Round((ZakladSP / 100) * item.Procenta, 0);
                }
                else if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Procenta_základu_ZP)
                {
                    castka = AXMath.Round((Zaklad / 100) * item.Procenta, 0);
                }
                else if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Zbytek_čisté_mzdy)
                {
                    // Uses the seizable base accumulated so far. At this point the base is before
                    // insurance and tax.
                    castka = AXMath.Round((ZakladSrazek / 100) * item.Procenta, 0);
                }
                // Contributions marked PouzitNaPovinnyPrispevekNaStari are raised to at least 4
                // percent of the SP base. For example, 35000 gives a floor of 1400, so a computed
                // 1050 becomes 1400.
                if (HodinyRizikovePrace >= 24 && item.PouzitNaPovinnyPrispevekNaStari)
                {
                    decimal MinimalniCastka = AXMath.Round((ZakladSP / 100) * 4, 0);
                    if (castka < MinimalniCastka) castka = MinimalniCastka;
                }
                // Zero or negative amounts create no component. Positive ones go to the Pausal
                // group but are not appended to slozky, so they do not enter the bases directly.
                if (castka > 0)
                {
                    PenzijniPrispevek += castka;

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = item.DruhMzdy;
                    MS.Castka = castka;
                    MS.Srazka = item;
                }
            }

            // Příspěvky zaměstnavatele na penzijní produkty - osvobozeno do 50 000 za rok
            if (PenzijniPrispevek > 0)
            {
                // Sums the same employee's Důchodové_podnik components from earlier months of the
                // same year. Components of the current month are not included.
                decimal prispevkyRok = DP.Query<MzdovaSlozka>().Where(x => x.SkupinaDokladu != null
                    && x.SkupinaDokladu.Zamestnanec != null
                    && x.SkupinaDokladu.Zamestnanec.Oid == zam.Oid
                    && x.DruhMzdy != null
                    && x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Důchodové_podnik
                    && x.SkupinaDokladu.Doklad.Rok == rok
                    && x.SkupinaDokladu.Doklad.Mesic < mesic).Sum(x => x.Castka);

                decimal osvobozeno = 0;
                decimal zdaneno = 0;
                // Splits this month's contributions at the 50000 yearly threshold. With 45000
                // already paid and 8000 now, the total is 53000: 3000 is taxed and 5000 is exempt.
                // With 50000 or more already paid, everything is taxed.
                if (prispevkyRok + PenzijniPrispevek > 50000)
                {
                    if (prispevkyRok >= 50000)
                    {
                        osvobozeno = 0;
                        zdaneno = PenzijniPrispevek;
                    }
                    else
                    {
                        zdaneno = prispevkyRok + PenzijniPrispevek - 50000;
                        osvobozeno = PenzijniPrispevek - zdaneno;
                    }
                }
                else
                {
                    osvobozeno = PenzijniPrispevek;
                    zdaneno = 0;
                }

                if (osvobozeno > 0)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    // The exempt part is recorded under wage kind 220 and appended to slozky.
                    MS.DruhMzdy = druhyMezd.Find("220");
                    MS.Castka = osvobozeno;
                    MS.Stredisko = zam.Stredisko;
                    MS.Cinnost = zam.Cinnost;
                    MS.Zakazka = zam.Zakazka;
                    slozky.Add(MS);
                }
                if (zdaneno > 0)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("222");
                    MS.Castka = zdaneno;
                    MS.Stredisko = zam.Stredisko;
                    MS.Cinnost = zam.Cinnost;
                    MS.Zakazka = zam.Zakazka;
                    slozky.Add(MS);
                    // The taxed part is recorded under wage kind 222. Because the summing loop has
                    // already run, it is added to the SP, ZP and tax bases by hand here.
                    ZakladSP += zdaneno;
                    ZakladZP += zdaneno;
                    Zaklad += zdaneno;
                }
            }

            // Dny mimo pracovní poměr v daném měsíci
            decimal dniMimoPomer = 0;
            // Counts the days before the start of employment. A start on 10 March gives 10.3 − 1.3
            // = 9 days. A start after the month's last day moves the date to the first of the next
            // month, which counts the whole month (31 for March).
            if (!navZamestanani360 && zam.DatumNastupu.Date > prvniho)
            {
                DateTime od = zam.DatumNastupu.Date;
                if (zam.DatumNastupu > posledniho)
                {
                    od = posledniho.AddDays(1);
                }
                dniMimoPomer = Convert.ToDecimal((od - prvniho).TotalDays);
            }
            // Counts the days after the end of employment. An end on 20 March gives 31.3 − 20.3 =
            // 11 days. An end before the month starts uses the previous month's last day, so March
            // counts all 31 days. An end on or after the last day adds nothing.
            if (!navZamestanani360 && zam.DatumUkonceni.HasValue)
            {
                DateTime ukonceni = zam.DatumUkonceni.Value;
                if (ukonceni < posledniho)
                {
                    DateTime konec = ukonceni.Date;
                    if (ukonceni < prvniho)
                    {
                        konec = prvniho.AddDays(-1);
                    }
                    dniMimoPomer += Convert.ToDecimal((posledniho - konec).TotalDays);
                }
            }
            // Days outside the employment count both as absence for the sickness average and as
            // days that shrink the minimum-wage share.
            dniDavkyNemoci += dniMimoPomer;
            dniPoMinimalniMzde += dniMimoPomer;

            // The fractional part of net pay is rounded up and recorded under wage kind 569. For
            // example, 25400.40 gives 0.60. If kind 569 is missing, no component is written, but
            // net pay is still rounded up below.
            decimal Zaokrouhleni = Math.Ceiling(CistaMzda) - CistaMzda;
            if (Zaokrouhleni > 0)
            {
                DM = druhyMezd.Find("569");
                if (DM != null)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = DM;
                    MS.Stredisko = zam.Stredisko;
                    MS.Cinnost = zam.Cinnost;
                    MS.Zakazka = zam.Zakazka;
                    MS.Castka = Zaokrouhleni;
                }
            }
            // All bases are rounded up to whole units before insurance and tax. This also makes
            // the tax base an integer before the rounding to hundreds further down.
            CistaMzda = Math.Ceiling(CistaMzda);
            ZakladSrazek = Math.Ceiling(ZakladSrazek);
            Zaklad = Math.Ceiling(Zaklad);
            ZakladZP = Math.Ceiling(ZakladZP);
            ZakladSP = Math.Ceiling(ZakladSP);

            // Sociální pojištění (SP)
            // ---------------------------------------------------------------------------------------------------------------
            if (ZakladSP != 0 && ZM.SocialniPojisteni)
            {
                // The variant decides whether the base qualifies. The small-scale variant needs
                // the base to reach MP.LimitNemPoj. The DPP variant needs more than a fixed 10000
                // before 2025, and at least MP.LimitNemPojDPP from 2025 on.
                if (ZM.VariantaSP == VariantaSocialnihoPojisteniEnum.Nemocenské_a_důchodové
                    || (ZM.VariantaSP == VariantaSocialnihoPojisteniEnum.Při_zam_malého_rozsahu_nad_limit && ZakladSP >= MP.LimitNemPoj)
                    || (rok < 2025 && ZM.VariantaSP == VariantaSocialnihoPojisteniEnum.Při_DPP_nad_limit && ZakladSP > 10000)
                    || (rok >= 2025 && ZM.VariantaSP == VariantaSocialnihoPojisteniEnum.Při_DPP_nad_limit && ZakladSP >= MP.LimitNemPojDPP))
                {
                    decimal SPpodnikProcent = MP.SocPojPodnikProcent;
                    decimal SPzamProcent = MP.SocPojZamProcent;

                    decimal SPpodnik = 0;
                    decimal SPzam = 0;
                    decimal SPzam65procent = 0;
                    decimal SPcastkaKmenove = ZakladSP;
                    decimal NadHorniLimit = 0;
                    decimal SlevaNaPlatbu = 0;
                    decimal SlevaSP = 0;

                    // Strop na horním limitu
                    if (ZakladSP > MP.SPmaxVymZaklad)
                    {
                        SPcastkaKmenove = MP.SPmaxVymZaklad;
                        NadHorniLimit = ZakladSP - MP.SPmaxVymZaklad;
                    }

                    // The employer share is rounded on the running total of all bases so far, and
                    // this employee gets the increase. At 24.8 percent, a first base of 10001
                    // gives ceil(2480.248) = 2481. A second base of 10001 raises the total to
                    // 20002, ceil 4961, so the second employee gets 2480. The shares add up to the
                    // rounded total.
                    var naPlatbu = odvody.SPzaklad + SPcastkaKmenove;
                    decimal naZaokrouhleni = Math.Ceiling((naPlatbu * SPpodnikProcent / 100));

                    SPpodnik = naZaokrouhleni - odvody.SPpodnik;
                    // The employee share is rounded up per employee and is not cumulative.
                    SPzam = Math.Ceiling(SPcastkaKmenove * SPzamProcent / 100);

                    odvody.SPzaklad = naPlatbu;
                    odvody.SPpodnik = naZaokrouhleni;

                    // The 5 percent discount uses the same running-total rounding through
                    // SPzakladSleva and SPpodnikSleva. It is stored as a negative amount.
                    if (ZM.SlevaSP5procent)
                    {
                        SlevaNaPlatbu = odvody.SPzakladSleva + SPcastkaKmenove;
                        odvody.SPzakladSleva = SlevaNaPlatbu;
                        decimal SlevaNaZaokrouhleni = Math.Ceiling((SlevaNaPlatbu * 0.05M));
                        SlevaSP = SlevaNaZaokrouhleni - odvody.SPpodnikSleva;
                        odvody.SPpodnikSleva = SlevaNaZaokrouhleni;

                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("704");         // Sleva na pojistném 5 procent
                        MS.Castka = -SlevaSP;
                        MS.Stredisko = zam.Stredisko;
                        MS.Cinnost = zam.Cinnost;
                        MS.Zakazka = zam.Zakazka;
                    }

                    if (ZM.SlevaSPduchodce)
                    {
                        // The pensioner discount is 6.5 percent of the capped base, rounded up. It
                        // is recorded as negative and subtracted from the employee share when net
                        // pay is reduced below.
                        decimal JenProcenta = 6.5M;
                        SPzam65procent = Math.Ceiling(SPcastkaKmenove * JenProcenta / 100);

                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("516");         // Sleva na pojistném pro poživatele důchodu
                        MS.Castka = -SPzam65procent;
                    }

                    // In Rozpustit mode the employer share is spread over the "S" entries in
                    // proportion to their bases. The bases are uncapped, so only the ratio
                    // matters. A share of 3720 over bases of 10000 and 5000 gives 2480 and 1240.
                    // If the bases sum to zero, no employer component is written.
                    if (MP.StrediskoCinnostPojisteniPodnik == PojisteniPodnikStrediskoCinnostEnum.Rozpustit)
                    {
                        decimal Vymerac = zakladyPojisteni.Where(x => x.KodPojisteni == "S").Sum(x => x.Zaklad);
                        if (Vymerac != 0)
                        {
                            decimal PomerMereni = SPpodnik / Vymerac;
                            decimal ddd = 0;
                            MzdovaSlozka posledni = null;

                            foreach (var zakladPojisteni in zakladyPojisteni.Where(x => x.KodPojisteni == "S"))
                            {
                                MS = new MzdovaSlozka(DP);
                                SMD_pausal.Radky.Add(MS);
                                MS.DruhMzdy = druhyMezd.Find("702");
                                MS.Castka = AXMath.Round(zakladPojisteni.Zaklad * PomerMereni, 2);
                                // Each stored dimension reference is resolved again through DP
                                // before being assigned to the new component.
                                MS.Stredisko = zakladPojisteni.Stredisko?.GetDataObject(DP) as Stredisko;
                                MS.Cinnost = zakladPojisteni.Cinnost?.GetDataObject(DP) as Cinnost;
                                MS.Zakazka = zakladPojisteni.Zakazka?.GetDataObject(DP) as Zakazka;
                                MS.Stroj = zakladPojisteni.Stroj?.GetDataObject(DP) as Stroj;
                                ddd += MS.Castka;
                                posledni = MS;
                            }
                            // Rounding each part to two decimals can miss the total. For three
                            // equal bases sharing 100, each part is 33.33, so the last part
                            // receives the extra 0.01.
                            if (ddd != SPpodnik && posledni != null)
                            {
                                decimal zprava = SPpodnik - ddd;
                                posledni.Castka += zprava;   // Dorovnání zaokrouhlení do poslední složky
                            }
                        }
                    }
                    else
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("702");
                        MS.Castka = SPpodnik;
                        MS.Stredisko = zam.Stredisko;
                        MS.Cinnost = zam.Cinnost;
                        MS.Zakazka = zam.Zakazka;
                    }

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    // Wage kind 701 records the capped SP base.
                    MS.DruhMzdy = druhyMezd.Find("701");
                    MS.Castka = SPcastkaKmenove;

                    if (NadHorniLimit > 0)
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("705");
                        MS.Castka = SPcastkaKmenove;
                    }

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("511");
                    MS.Castka = SPzam;

                    // Only the employee share minus the pensioner discount leaves net pay and the
                    // seizable base. At 7 percent on 30000, the share is 2100 and the discount
                    // 1950, so 150 is deducted.
                    CistaMzda -= (SPzam - SPzam65procent);
                    ZakladSrazek -= (SPzam - SPzam65procent);
                }
            }

            // Zdravotní pojištění (ZP)
            // ---------------------------------------------------------------------------------------------------------------
            if (ZM.ZdravotniPojisteni)
            {
                // These eligibility tests compare ZakladSP against the limits, with the same
                // variants and year split as for social insurance.
                if (ZM.VariantaZP == VariantaZdravotnihoPojisteniEnum.Ze_všech_zdanitelných_příjmů
                    || (ZM.VariantaZP == VariantaZdravotnihoPojisteniEnum.Při_zam_malého_rozsahu_nad_limit && ZakladSP >= MP.LimitNemPoj)
                    || (rok < 2025 && ZM.VariantaZP == VariantaZdravotnihoPojisteniEnum.Při_DPP_nad_limit && ZakladSP > 10000)
                    || (rok >= 2025 && ZM.VariantaZP == VariantaZdravotnihoPojisteniEnum.Při_DPP_nad_limit && ZakladSP >= MP.LimitNemPojDPP))
                {
                    decimal ZPpodnikProcent = MP.ZdrPojPodnikProcent;
                    decimal ZPzamProcent = MP.ZdrPojZamProcent;

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("714");
                    // Wage kind 714 records the ZP base before any minimum-wage top-up.
                    MS.Castka = ZakladZP;

                    decimal ZPbezPojistneho = ZakladZP;
                    decimal DoplatekZPzamestnanec = 0;
                    decimal DoplatekZPzMinimalni = 0;                    // Doplatek ZP do minimální mzdy firma

                    // A minimum-wage top-up applies unless the state pays the insurance or the
                    // variant says no top-up. The minimum wage is scaled by the share of days not
                    // excluded. With 30 days and 6 excluded, the share is 0.8, so 20000 becomes
                    // 16000. A base of 12000 then needs a 4000 top-up. A negative base counts as
                    // zero.
                    if (!ZM.PlatceZPstat && ZM.ZPdoMinimalniMzdyKdo != VariantaDoplatkuZPdoMinimalniMzdyEnum.Nedoplácí_se)
                    {
                        decimal PodilNaPracovniDobe = (dniVMesici - dniPoMinimalniMzde) / dniVMesici;
                        decimal NynijsiMimalniMzda = Math.Ceiling(MP.MinimalniMzda * PodilNaPracovniDobe);
                        decimal DoplatekDoMMZ = 0;

                        if (Math.Max(ZakladZP, 0) < NynijsiMimalniMzda)
                        {
                            DoplatekDoMMZ = NynijsiMimalniMzda - Math.Max(ZakladZP, 0);
                            // The variant decides who bears the top-up insurance. When both
                            // contribute (715), it joins the normal base and is shared at the
                            // usual rates. When the company pays it (717) or the employee pays it
                            // (718), it is held apart so that only that party's share includes it.
                            if (ZM.ZPdoMinimalniMzdyKdo == VariantaDoplatkuZPdoMinimalniMzdyEnum.Zaměstnanec_i_firma)
                            {
                                ZPbezPojistneho += DoplatekDoMMZ;
                                MS = new MzdovaSlozka(DP);
                                SMD_pausal.Radky.Add(MS);
                                MS.DruhMzdy = druhyMezd.Find("715");
                                MS.Castka = DoplatekDoMMZ;
                            }
                            else if (ZM.ZPdoMinimalniMzdyKdo == VariantaDoplatkuZPdoMinimalniMzdyEnum.Plně_firma)
                            {
                                DoplatekZPzMinimalni += DoplatekDoMMZ;
                                MS = new MzdovaSlozka(DP);
                                SMD_pausal.Radky.Add(MS);
                                MS.DruhMzdy = druhyMezd.Find("717");
                                MS.Castka = DoplatekDoMMZ;
                            }
                            else if (ZM.ZPdoMinimalniMzdyKdo == VariantaDoplatkuZPdoMinimalniMzdyEnum.Plně_zaměstnanec)
                            {
                                DoplatekZPzamestnanec += DoplatekDoMMZ;
                                MS = new MzdovaSlozka(DP);
                                SMD_pausal.Radky.Add(MS);
                                MS.DruhMzdy = druhyMezd.Find("718");
                                MS.Castka = DoplatekDoMMZ;
                            }
                        }
                    }

                    decimal PojistneCelkem = 0;
                    decimal ZPpodnik = 0;
                    decimal ZPzam = 0;

                    // The total is rounded up once on the full base, and the employee share is
                    // rounded up separately. The employer gets the difference and so absorbs the
                    // rounding. With rates of 9 and 4.5 on 20000 plus a 4000 top-up paid by the
                    // company, the total is 3240 and the employee pays 900. If the employee pays
                    // the top-up, the employee share is ceil(900 + 540) = 1440.
                    PojistneCelkem = Math.Ceiling((ZPbezPojistneho + DoplatekZPzMinimalni + DoplatekZPzamestnanec) * (ZPpodnikProcent + ZPzamProcent) / 100);
                    ZPzam = Math.Ceiling(ZPbezPojistneho * ZPzamProcent / 100
                                        + DoplatekZPzamestnanec * (ZPpodnikProcent + ZPzamProcent) / 100);

                    ZPpodnik = PojistneCelkem - ZPzam;

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("719");
                    // Wage kind 719 records the full base including any top-up. Wage kind 512
                    // records the employee share.
                    MS.Castka = ZPbezPojistneho + DoplatekZPzMinimalni + DoplatekZPzamestnanec;

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("512");
                    MS.Castka = ZPzam;

                    // In Rozpustit mode the employer share is split over the "Z" entries, with the
                    // last part absorbing the rounding difference. This works the same way as for
                    // social insurance.
                    if (MP.StrediskoCinnostPojisteniPodnik == PojisteniPodnikStrediskoCinnostEnum.Rozpustit)
                    {
                        decimal Vymerac = zakladyPojisteni.Where(x => x.KodPojisteni == "Z").Sum(x => x.Zaklad);
                        if (Vymerac != 0)
                        {
                            decimal PomerMereni = ZPpodnik / Vymerac;
                            decimal ddd = 0;
                            MzdovaSlozka posledni = null;

                            foreach (var zakladPojisteni in zakladyPojisteni.Where(x => x.KodPojisteni == "Z"))
                            {
                                MS = new MzdovaSlozka(DP);
                                SMD_pausal.Radky.Add(MS);
                                MS.DruhMzdy = druhyMezd.Find("720");
                                MS.Castka = AXMath.Round(zakladPojisteni.Zaklad * PomerMereni, 2);
                                MS.Stredisko = zakladPojisteni.Stredisko?.GetDataObject(DP) as Stredisko;
                                MS.Cinnost = zakladPojisteni.Cinnost?.GetDataObject(DP) as Cinnost;
                                MS.Zakazka = zakladPojisteni.Zakazka?.GetDataObject(DP) as Zakazka;
                                MS.Stroj = zakladPojisteni.Stroj?.GetDataObject(DP) as Stroj;
                                ddd += MS.Castka;
                                posledni = MS;
                            }

                            if (ddd != ZPpodnik && posledni != null)
                            {
                                decimal zprava = ZPpodnik - ddd;
                                posledni.Castka += zprava;   // Dorovnání zaokrouhlení do poslední složky
                            }
                        }
                    }
                    else
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("720");
                        MS.Castka = ZPpodnik;
                        MS.Stredisko = zam.Stredisko;
                        MS.Cinnost = zam.Cinnost;
                        MS.Zakazka = zam.Zakazka;
                    }

                    // The employee health insurance, including a top-up borne by the employee,
                    // lowers net pay and the seizable base.
                    CistaMzda -= ZPzam;
                    ZakladSrazek -= ZPzam;
                }
            }

            // When the employee has a concurrent employment and this is not a running calculation,
            // the net pay is handed over. It is recorded as 582 here. A new group for the other
            // employee receives it as 261, with the rounded tax base as 262. The method then
            // returns, so tax, deductions, payout and the sickness-average record are skipped for
            // this employee.
            if (!prubeznyVypocet)
            {
                Zamestnanec soubeh = zam.SoubehZamestnani;
                if (soubeh != null)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("582");
                    MS.Castka = CistaMzda;

                    SkupinaMzdovehoDokladu SMD = new SkupinaMzdovehoDokladu(DP);
                    MD.Skupiny.Add(SMD);
                    SMD.Zamestnanec = soubeh;

                    MS = new MzdovaSlozka(DP);
                    SMD.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("261");
                    MS.Castka = CistaMzda;

                    MS = new MzdovaSlozka(DP);
                    SMD.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("262");
                    MS.Castka = Zaklad;

                    return;
                }
            }

            // Tax rates in percent. Up to the monthly limit 15 applies, above it 23. The
            // withholding tax below uses its own 15 percent factor.
            decimal castkaPreDani = 15;     // Procenta daně do limitu
            decimal castkaPoDani = 23;      // Procenta daně nad limitem
            decimal ZoP = 0;
            decimal Dan = 0;
            decimal dmv = 0;

            // True only when the employment ended before the first day of this month.
            bool ukoncen = zam.DatumUkonceni.HasValue && zam.DatumUkonceni.Value < prvniho;

            // Srážková daň
            if (!ZR.PodepsalProhlaseniKDani || ukoncen)
            {
                if ((zam.VydelecnaCinnost?.Kod != "DPP" && Zaklad < MP.LimitNemPoj)
                    || (rok < 2025 && zam.VydelecnaCinnost?.Kod == "DPP" && Zaklad <= 10000)
                    || (rok >= 2025 && zam.VydelecnaCinnost?.Kod == "DPP" && Zaklad < MP.LimitNemPojDPP))
                {
                    // The base is moved into Dan and Zaklad is cleared, so the advance calculation
                    // below is skipped. The tax is the floor of 15 percent: 3500 gives 525.
                    Dan = Math.Floor(Zaklad);

                    Zaklad = 0;

                    dmv = Math.Floor(Dan * 0.15M);

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("661");
                    MS.Castka = Dan;

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("506");
                    MS.Castka = dmv;

                    CistaMzda -= dmv;
                    ZakladSrazek -= dmv;
                }
            }

            // The advance is computed from the base rounded up to whole units below 100 and to
            // hundreds from 100 up. For example, 87 stays 87, 25430 becomes (25479/100 → 255) ×
            // 100 = 25500, and 25400 stays 25400.
            if (Zaklad > 0)
            {
                decimal Zakladan = Zaklad;
                if (Zaklad < 100)
                {
                    Zaklad = AXMath.Round(Zaklad + 0.49M, 0);
                }
                else
                {
                    Zaklad = AXMath.Round((Zaklad + 49.0M) / 100, 0) * 100;
                }
                // The yearly limit is turned into a monthly one by dividing by 12. With a limit of
                // 1200000 the monthly limit is 100000. A base of 120000 then gives 15000 + 20000 ×
                // 0.23 = 19600, rounded up.
                decimal LimitVyssiDan = (MP.LimitVyssiDan / 12);
                if (Zaklad <= LimitVyssiDan)
                {
                    ZoP = Zaklad * castkaPreDani / 100;
                }
                else
                {
                    ZoP = (LimitVyssiDan * castkaPreDani / 100) + ((Zaklad - LimitVyssiDan) * castkaPoDani / 100);
                }
                ZoP = Math.Ceiling(ZoP);
                MS = new MzdovaSlozka(DP);
                SMD_pausal.Radky.Add(MS);
                MS.DruhMzdy = druhyMezd.Find("601");
                // Wage kind 601 records the base before rounding, while the tax itself is computed
                // from the rounded base.
                MS.Castka = Zakladan;

                MS = new MzdovaSlozka(DP);
                SMD_pausal.Radky.Add(MS);
                MS.DruhMzdy = druhyMezd.Find("501");
                MS.Castka = ZoP;

                decimal Sleva = 0;
                decimal KIC = 0;

                if (ZR.PodepsalProhlaseniKDani)
                {
                    decimal SK1 = 0;
                    decimal SK3 = 0;
                    decimal SK4 = 0;
                    decimal SK5 = 0;

                    // Yearly credits are turned into monthly amounts by taking a twelfth. Kind
                    // codes are matched as exactly "1", starting with "3", starting with "4", and
                    // exactly "5". Other codes are ignored.
                    foreach (var item in zam.SlevyNaDani.Where(delegate (ZamestnanecSlevaNaDani x) { return x.Rok == rok; }))
                    {
                        if (item.DruhSlevy.Kod == "1")
                        {
                            SK1 += item.Castka / 12;
                        }
                        else if (item.DruhSlevy.Kod.Substring(0, 1) == "3")
                        {
                            SK3 += item.Castka / 12;
                        }
                        else if (item.DruhSlevy.Kod.Substring(0, 1) == "4")
                        {
                            SK4 += item.Castka / 12;
                        }
                        else if (item.DruhSlevy.Kod == "5")
                        {
                            SK5 += item.Castka / 12;
                        }
                    }

                    decimal soucet = SK1 + SK3 + SK4 + SK5;

                    // Credits up to the advance are used in full. When they exceed it, the credit
                    // is capped at the advance, and only the part of SK3 within the excess is paid
                    // as the tax advantage (504). That happens only when the excess reaches 50 and
                    // the base is at least half the minimum wage. With an advance of 3000, SK1
                    // 2570 and SK3 1267, the excess 837 gives a KIC of 837.
                    if (soucet <= ZoP)
                    {
                        Sleva = soucet;
                    }
                    else if (soucet - ZoP < 50)
                    {
                        Sleva = ZoP;
                    }
                    else if (Zaklad < MP.MinimalniMzda / 2)
                    {
                        Sleva = ZoP;
                    }
                    else
                    {
                        Sleva = ZoP;
                        KIC = Math.Min(soucet - ZoP, SK3);
                    }

                    if (SK1 > 0)
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("611");
                        MS.Castka = SK1;
                    }

                    if (SK3 > 0)
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("612");
                        MS.Castka = SK3;
                    }

                    if (SK4 > 0)
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("613");
                        MS.Castka = SK4;
                    }

                    if (SK5 > 0)
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("616");
                        MS.Castka = SK5;
                    }

                    if (Sleva != 0)
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("503");
                        MS.Castka = -Sleva;
                    }

                    if (KIC != 0)
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = druhyMezd.Find("504");      // Daňové zvýhodnění
                        MS.Castka = -KIC;
                    }

                    DruhMzdy DanPoSleve = druhyMezd.Find("505");
                    // Wage kind 505 is written only when that kind is set up in the ZákladyVýpočty
                    // group.
                    if (DanPoSleve.Skupina == SkupinaDruhuMezdEnum.ZákladyVýpočty)
                    {
                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = DanPoSleve;
                        MS.Castka = ZoP - Sleva;
                    }
                }

                // Net pay loses the advance and gains both the credit and the tax advantage. The
                // seizable base gains only the credit.
                CistaMzda -= ZoP;
                CistaMzda += Sleva + KIC;
                ZakladSrazek -= ZoP;
                ZakladSrazek += Sleva;

                // Wage kind 750 records net pay after tax, and only when an advance was computed.
                if (CistaMzda != 0)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = druhyMezd.Find("750");
                    MS.Castka = CistaMzda;
                }
            }

            // Platby na čistou mzdu
            // ---------------------------------------------------------------------------------------------------------------
            List<SrazkaZeMzdy> PlatbaLimVypocet = new List<SrazkaZeMzdy>();
            // Builds the list of amounts due for maintenance, priority and non-priority
            // deductions. Maintenance takes the monthly amount and keeps its arrears apart. The
            // others take an amount by calculation type, capped at the remaining balance when a
            // total is set, and never below zero. For example, 3000 monthly with 1200 left becomes
            // 1200.
            foreach (var srazka in zam.Srazky.Where(delegate (ZamestnanecSrazka x) { return x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Výživné || x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Přednostní || x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Nepřednostní; }))
            {
                SrazkaZeMzdy SZM = new SrazkaZeMzdy();
                SZM.srazka = srazka;
                decimal Cactka = 0;
                decimal vyzivne = 0;
                if (srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Výživné)
                {
                    Cactka = srazka.MesicniSrazka;
                    vyzivne = srazka.NedoplatekVyzivne;
                }
                else
                {
                    if (srazka.TypVypoctu == VypocetSrazkyZeMzdyEnum.Dle_druhu_mzdy)
                    {
                        if (srazka.MesicniSrazka > 0)
                        {
                            Cactka = srazka.MesicniSrazka;
                        }
                        else
                        {
                            Cactka = srazka.ZbyvaSrazit;
                        }
                    }
                    else if (srazka.TypVypoctu == VypocetSrazkyZeMzdyEnum.Měsíční_splátka)
                    {
                        Cactka = srazka.MesicniSrazka;
                    }
                    else if (srazka.TypVypoctu == VypocetSrazkyZeMzdyEnum.Zbývá_splatit)
                    {
                        Cactka = srazka.ZbyvaSrazit;
                    }
                    else
                    {
                        Cactka = srazka.MesicniSrazka;
                    }

                    if (srazka.CelkovaSrazka > 0)
                    {
                        Cactka = Math.Min(srazka.ZbyvaSrazit, Cactka);
                    }
                    Cactka = Math.Max(Cactka, 0);
                }
                SZM.Srazit = Cactka;
                SZM.DLuhVyzivne = vyzivne;
                PlatbaLimVypocet.Add(SZM);
            }

            // The seizable amount is the seizable base minus the protected amount. That amount is
            // raised by a rounded quarter for each unit of ZvyseniNesrazitelneCastky, and the
            // result is not allowed below zero.
            decimal limit = ZakladSrazek;
            decimal omezPevne = 0;
            decimal lahnoOmez = 0;
            decimal omezit = 0;

            if (ZM.ZvyseniNesrazitelneCastky <= 0)
            {
                limit -= MP.NezabavitelnaCastka;
            }
            else
            {
                limit -= MP.NezabavitelnaCastka + AXMath.Round(MP.NezabavitelnaCastka / 4, 2) * (decimal)ZM.ZvyseniNesrazitelneCastky;
            }

            limit = Math.Max(limit, 0);

            // Anything above MP.SrazkyBezOmezeniNad is fully available. Of the rest, a third is
            // available to all deductions, and the third plus the excess forms the pool for
            // maintenance and priority deductions. With 18000 seizable and a threshold of 16000,
            // the excess is 2000 and the third is 5333, giving a pool of 7333.
            if (limit > MP.SrazkyBezOmezeniNad)
            {
                omezit = limit - MP.SrazkyBezOmezeniNad;
                limit = MP.SrazkyBezOmezeniNad;
            }
            omezPevne = Math.Floor(limit / 3);
            lahnoOmez = omezPevne + omezit;

            decimal vyzivneCelkem = PlatbaLimVypocet.Where(delegate (SrazkaZeMzdy x) { return x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Výživné; }).Sum(s => s.Srazit);
            decimal dluhVyzivneCelkem = PlatbaLimVypocet.Where(delegate (SrazkaZeMzdy x) { return x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Výživné; }).Sum(s => s.DLuhVyzivne);

            decimal sd1tr = 0;

            // When maintenance exceeds the pool, the pool is shared in proportion to the monthly
            // amounts, and arrears get nothing. A pool of 7333 shared between 5000 and 4000 gives
            // a ratio of 0.8148, so 4074 and 3259. Any difference left after rounding goes to the
            // last item.
            if (vyzivneCelkem > lahnoOmez)
            {
                // Poměrné rozdělení mezi jednotlivá výživná
                decimal pomer = lahnoOmez / vyzivneCelkem;
                decimal rozdeleno = 0;
                MzdovaSlozka posledniSlozka = null;
                SrazkaZeMzdy posledniSrazka = null;

                foreach (SrazkaZeMzdy item in PlatbaLimVypocet.Where(delegate (SrazkaZeMzdy x) { return x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Výživné; }))
                {
                    decimal SrovnPlatba = 0;
                    ZamestnanecSrazka msg = item.srazka;

                    SrovnPlatba = AXMath.Round(msg.MesicniSrazka * pomer, 0);

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = msg.DruhMzdy;
                    MS.Castka = SrovnPlatba;
                    MS.Srazka = msg;

                    sd1tr += SrovnPlatba;
                    item.Srazeno2tr = SrovnPlatba;

                    rozdeleno += SrovnPlatba;
                    posledniSlozka = MS;
                    posledniSrazka = item;
                }
                // Dopočítat do koruny
                if (rozdeleno != lahnoOmez)
                {
                    decimal rozdil = lahnoOmez - rozdeleno;
                    posledniSlozka.Castka += rozdil;
                    posledniSrazka.Srazeno2tr += rozdil;
                }
            }
            else
            {
                // Otherwise every maintenance is paid in full, and the arrears share what is left
                // of the pool. A pool of 7333 with 3000 paid leaves 4333. Arrears of 6000 then get
                // 4333. Arrears of 2000 are paid in full, with the ratio capped at 1 and no
                // adjustment.
                foreach (SrazkaZeMzdy item in PlatbaLimVypocet.Where(delegate (SrazkaZeMzdy x) { return x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Výživné; }))
                {
                    decimal SrovnPlatba = 0;
                    ZamestnanecSrazka msg = item.srazka;

                    SrovnPlatba = item.Srazit;

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = msg.DruhMzdy;
                    MS.Castka = SrovnPlatba;
                    MS.Srazka = msg;

                    sd1tr += SrovnPlatba;
                    item.Srazeno2tr = SrovnPlatba;
                }

                // Nedoplatky výživného z toho, co zbývá
                if (dluhVyzivneCelkem > 0)
                {
                    decimal zbyva = lahnoOmez - sd1tr;
                    decimal srazkovyPomer = Math.Min(zbyva / dluhVyzivneCelkem, 1);

                    decimal uhrazeno = 0;
                    MzdovaSlozka posledniSlozka = null;
                    SrazkaZeMzdy posledniSrazka = null;
                    foreach (SrazkaZeMzdy item in PlatbaLimVypocet.Where(delegate (SrazkaZeMzdy x) { return x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Výživné && x.DLuhVyzivne > 0; }))
                    {
                        decimal SrovnPlatba = 0;
                        ZamestnanecSrazka msg = item.srazka;

                        SrovnPlatba = AXMath.Round(item.DLuhVyzivne * srazkovyPomer, 0);

                        MS = new MzdovaSlozka(DP);
                        SMD_pausal.Radky.Add(MS);
                        MS.DruhMzdy = msg.DruhMzdy;
                        MS.Castka = SrovnPlatba;
                        MS.Srazka = msg;

                        sd1tr += SrovnPlatba;
                        item.Srazeno2tr += SrovnPlatba;
                        uhrazeno += SrovnPlatba;
                        posledniSlozka = MS;
                        posledniSrazka = item;
                    }

                    // Dopočítat do koruny
                    if (srazkovyPomer < 1 && uhrazeno != zbyva)
                    {
                        decimal rozdil = zbyva - uhrazeno;
                        posledniSlozka.Castka += rozdil;
                        posledniSrazka.Srazeno2tr += rozdil;
                    }
                }
            }

            // Maintenance paid so far reduces net pay and the pool left for priority deductions.
            CistaMzda -= sd1tr;
            lahnoOmez -= sd1tr;

            decimal Srov_Omez_minus_1tr = 0;
            decimal sd2trOmez = 0;
            decimal sd2tr = 0;

            if (lahnoOmez > 0)
            {
                // Priority deductions are taken in Poradi order. Each takes the smaller of its
                // amount and what is left of the pool, and the loop stops once the pool is
                // exhausted.
                foreach (SrazkaZeMzdy item in PlatbaLimVypocet.Where(delegate (SrazkaZeMzdy x) { return x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Přednostní && x.Srazit > 0; }).OrderBy(s => s.srazka.Poradi))
                {
                    ZamestnanecSrazka msg = item.srazka;
                    Srov_Omez_minus_1tr = item.Srazit;
                    if (Srov_Omez_minus_1tr > lahnoOmez)
                    {
                        sd2trOmez = lahnoOmez;
                    }
                    else
                    {
                        sd2trOmez = Srov_Omez_minus_1tr;
                    }
                    lahnoOmez -= sd2trOmez;

                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = msg.DruhMzdy;
                    MS.Castka = sd2trOmez;
                    sd2tr += sd2trOmez;
                    item.Srazeno2tr = item.Srazeno2tr + sd2trOmez;

                    MS.Srazka = msg;
                    if (lahnoOmez <= 0) break;
                }
            }

            CistaMzda -= sd2tr;

            decimal SrovnCastkaId = 0;
            decimal pog = 0;
            decimal sd3tr = 0;

            // What is left of the pool moves into the general third. With four or more
            // non-priority deductions due, the whole remainder moves. Otherwise only up to the
            // excess above the threshold moves, and never a negative amount. For a remainder of
            // 3000 and an excess of 2000, that means 3000 or 2000.
            decimal ost = Math.Min(lahnoOmez, omezit);
            if (PlatbaLimVypocet.Count(delegate (SrazkaZeMzdy x) { return x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Nepřednostní && x.Srazit > 0; }) >= 4)
            {
                omezPevne += lahnoOmez;
            }
            else
            {
                omezPevne += Math.Max(ost, 0);
            }

            // In the last pass, every maintenance, priority or non-priority deduction that still
            // has an unpaid part is taken in Poradi order. Each draws from the general third until
            // it is used up. This lets earlier kinds receive more than their first-pass share.
            foreach (SrazkaZeMzdy item in PlatbaLimVypocet.Where(delegate (SrazkaZeMzdy x) { return (x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Výživné || x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Přednostní || x.srazka.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Nepřednostní) && x.Srazit > 0 && x.Srazit > x.Srazeno2tr; }).OrderBy(s => s.srazka.Poradi))
            {
                ZamestnanecSrazka msg = item.srazka;

                pog = Math.Max((item.Srazit - item.Srazeno2tr), 0);

                if (pog > omezPevne)
                {
                    SrovnCastkaId = omezPevne;
                }
                else
                {
                    SrovnCastkaId = pog;
                }
                omezPevne -= SrovnCastkaId;

                MS = new MzdovaSlozka(DP);
                SMD_pausal.Radky.Add(MS);
                MS.DruhMzdy = msg.DruhMzdy;
                MS.Castka = SrovnCastkaId;
                sd3tr += SrovnCastkaId;
                item.Srazeno1tr += SrovnCastkaId;

                MS.Srazka = msg;
                if (omezPevne <= 0) break;
            }

            CistaMzda -= sd3tr;

            // Ostatní srážky z čisté mzdy
            foreach (ZamestnanecSrazka item in zam.Srazky.Where(delegate (ZamestnanecSrazka x)
            {
                return x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Odbory || x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Všeobecne
                || x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Obchodní || x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Místní_poplatek
                || x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Spotřebitelský_úvěr || x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Odborový_manažerský_poplatek;
            }).OrderBy(s => s.Poradi))
            {
                SrovnCastkaId = 0;
                if (item.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Odbory)
                {
                    // Union fees are 1 percent of the seizable base, rounded: 24000 gives 240. The
                    // base still includes the amounts already deducted under the limit.
                    SrovnCastkaId = AXMath.Round(ZakladSrazek / 100, 0);
                }
                else
                {
                    if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Měsíční_splátka)
                    {
                        SrovnCastkaId = item.MesicniSrazka;
                    }
                    else if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Procenta_základu_SP)
                    {
                        SrovnCastkaId = AXMath.Round((ZakladSP / 100) * item.Procenta, 0);
                    }
                    else if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Procenta_základu_ZP)
                    {
                        SrovnCastkaId = AXMath.Round((Zaklad / 100) * item.Procenta, 0);
                    }
                    else if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Zbytek_čisté_mzdy)
                    {
                        SrovnCastkaId = AXMath.Round((ZakladSrazek / 100) * item.Procenta, 0);
                    }
                    else if (item.TypVypoctu == VypocetSrazkyZeMzdyEnum.Zbývá_splatit)
                    {
                        SrovnCastkaId = item.ZbyvaSrazit;
                    }
                    else
                    {
                        // Types not listed fall back to the monthly amount, or to the remaining
                        // balance when the monthly amount is zero.
                        if (item.MesicniSrazka != 0)
                        {
                            SrovnCastkaId = item.MesicniSrazka;
                        }
                        else
                        {
                            SrovnCastkaId = item.ZbyvaSrazit;
                        }
                    }

                    if (item.CelkovaSrazka > 0)
                    {
                        SrovnCastkaId = Math.Min(item.ZbyvaSrazit, SrovnCastkaId);
                    }
                    SrovnCastkaId = Math.Max(SrovnCastkaId, 0);
                }

                decimal srazit;
                // Each deduction is capped at the net pay still left, so 500 due against 300 left
                // takes 300.
                if (SrovnCastkaId > CistaMzda)
                {
                    srazit = CistaMzda;
                }
                else
                {
                    srazit = SrovnCastkaId;
                }
                CistaMzda -= srazit;

                if (srazit != 0)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = item.DruhMzdy;
                    MS.Castka = srazit;
                    MS.Srazka = item;
                }
                if (CistaMzda <= 0) break;
            }

            // Any net pay still left goes in full to the first Místní_úřad or Jiný_dlužník
            // deduction by Poradi, and net pay becomes zero. That means no payout component is
            // written.
            if (CistaMzda != 0)
            {
                ZamestnanecSrazka zM = zam.Srazky.Where(delegate (ZamestnanecSrazka x) { return x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Místní_úřad || x.DruhMzdy.TypSrazky == TypSrazkyZeMzdyEnum.Jiný_dlužník; }).OrderBy(s => s.Poradi)
                    .FirstOrDefault();

                if (zM != null)
                {
                    MS = new MzdovaSlozka(DP);
                    SMD_pausal.Radky.Add(MS);
                    MS.DruhMzdy = zM.DruhMzdy;
                    MS.Castka = CistaMzda;
                    MS.Srazka = zM;
                    CistaMzda = 0;
                }
            }

            // Dopočítat do celku
            decimal Do569 = CistaMzda - Math.Ceiling(CistaMzda);
            CistaMzda = Math.Ceiling(CistaMzda);

            if (Do569 != 0)
            {
                MS = new MzdovaSlozka(DP);
                SMD_pausal.Radky.Add(MS);
                MS.DruhMzdy = druhyMezd.Find("569");
                MS.Castka = Do569;
            }

            // Wage kind 581 is written only for a positive amount.
            if (CistaMzda > 0)
            {
                MS = new MzdovaSlozka(DP);
                SMD_pausal.Radky.Add(MS);
                MS.DruhMzdy = druhyMezd.Find("581");     // K výplatě
                MS.Castka = CistaMzda;
            }

            // The sickness-average record for the month is created if missing. Its days are the
            // month's days minus absence and days outside the employment: 31 − 5 − 9 = 17. The
            // amount is the rounded, uncapped SP base, including any taxed pension part.
            if (ZPN == null)
            {
                ZPN = new ZamestnanecPrumeryNemoc(DP);
                ZPN.Rok = rok;
                ZPN.Mesic = mesic;
                zam.PrumeryNemoc.Add(ZPN);
            }
            ZPN.Dny = dniVMesici - dniDavkyNemoci;
            ZPN.Castka = ZakladSP;
        }
    }
}
