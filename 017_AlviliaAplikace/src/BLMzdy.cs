/*
 * Supports the monthly payroll closing (UzaverkaMezd). It counts days in a period by category
 * using a lazily cached holiday list. It also creates or clears a document of fixed advances and
 * computes net wages into a separate document. All documents sit on the "UZ" series of the
 * accounting year that contains the month's last day. VytvorStaleZalohy and StornujStaleZalohy
 * work in the closing's own DatovyProstor and leave saving to the caller, while VypoctiCisteMzdy
 * opens its own DatovyProstor and saves it only when every step succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
namespace Alvilia.Aplikace
{
    public partial class BLMzdy
    {
        /// <summary>
        /// Holiday dates shared by all callers, loaded from StatniSvatek on the first call of
        /// DejDnyVObdobi and never reloaded while the process runs.
        /// </summary>
        static DateTime[] poleSvatky;

        /// <summary>
        /// Walks every day from odeDne to poDen inclusive and returns the count for the chosen
        /// category. Example: Monday to the following Sunday with a holiday on Wednesday gives
        /// weekend 2, holidays 1, work days 4, so PD_Svátky returns 5 and Kalendářní_dny returns 7.
        /// It returns 0 when odeDne is after poDen, when the span is 1000 days or more, or when
        /// ktere matches no branch.
        /// </summary>
        public static decimal DejDnyVObdobi(DateTime odeDne, DateTime poDen, KtereDnyEnum ktere)
        {
            // Dropping the time part lets the loop stop exactly after poDen and compare each day
            // with the holiday dates as whole days.
            odeDne = odeDne.Date;
            poDen = poDen.Date;
            decimal vysledek;
            vysledek = 0;
            if (poleSvatky == null)
            {
                // The session only serves this one load and is disposed right after the dates are
                // copied into the array.
                using (DevExpress.Xpo.Session session = Torravio.Framework.SupervisorCore.GetSession())
                {
                    poleSvatky = session.Query<StatniSvatek>().Select(x => x.Datum).ToArray();
                }
            }
            if ((poleSvatky != null) && (odeDne <= poDen))
            {
                // Guards the day-by-day loop: a span of 1000 days or more is not counted at all
                // and yields 0.
                if (((poDen - odeDne).TotalDays) < 1000)
                {
                    DateTime ted = odeDne.Date;
                    int pocetv = 0;
                    int pocets = 0;
                    int pocetp = 0;
                    // A do-while is enough because odeDne <= poDen is already checked, so equal
                    // dates count as one day.
                    do
                    {
                        // Weekend is tested first, so a holiday falling on Saturday or Sunday is
                        // counted as a weekend day, not as a holiday.
                        if ((ted.DayOfWeek == DayOfWeek.Saturday) || (ted.DayOfWeek == DayOfWeek.Sunday))
                        {
                            pocetv++;
                        }
                        else if (poleSvatky.Any(x => x == ted))
                        {
                            pocets++;
                        }
                        else
                        {
                            pocetp++;
                        }

                        ted = ted.AddDays(1);
                    }
                    while (ted <= poDen);
                    // Categories are disjoint, so PD_Svátky and Kalendářní_dny are plain sums of
                    // the three counters.
                    if (ktere == KtereDnyEnum.Pracovní_dny)
                        vysledek = pocetp;
                    else if (ktere == KtereDnyEnum.Svátky)
                        vysledek = pocets;
                    else if (ktere == KtereDnyEnum.PD_Svátky)
                        vysledek = pocets + pocetp;
                    else if (ktere == KtereDnyEnum.So_a_Ne)
                        vysledek = pocetv;
                    else if (ktere == KtereDnyEnum.Kalendářní_dny)
                        vysledek = pocets + pocetp + pocetv;
                }
            }

            return vysledek;
        }

        /// <summary>
        /// vytvori doklad stalych zaloh v mesici
        /// </summary>
        public static bool VytvorStaleZalohy(UzaverkaMezd uzaverka, ref string protokol)
        {
            // ds is null only when uzaverka is null, and then it is never used because of the
            // guard below.
            DatovyProstor ds = uzaverka?.DatovyProstor;
            bool ok = true;
            if ((uzaverka != null) && (uzaverka.MzdoveParametry != null))
            {
                int diMzdovyDoklad = SupervisorKlasikCore.DejKlicDataInfa(typeof(MzdovyDoklad));
                // Last day of the closing month: the first of the month plus one month minus one
                // day, so month 2 of a leap year gives day 29.
                var datumPosledniho = new DateTime(uzaverka.Rok, uzaverka.Mesic, 1).AddMonths(1).AddDays(-1);

                // Picks the "UZ" series of payroll documents whose accounting year covers the
                // month's last day.
                var radaDokladu = ds.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.DatumOd.Date <= datumPosledniho && x.UcetniRok.DatumDo.Date >= datumPosledniho && x.TypDokladu.Oid == diMzdovyDoklad && x.Rada == "UZ");

                if (radaDokladu == null)
                {
                    protokol = "Nenalezena uzávěrková řada mzdových dokladů";
                    return false;
                }

                // Every advance line gets the wage kind with code "568"; if none exists the lines
                // are created with no wage kind.
                DruhMzdy drMzdaZaloha = ds.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "568");


                // The document number is fixed per month: with CisloOd 5000 and month 3 it is
                // 5103. Net wages use +900 (5903), so the two documents stay apart for months 1 to
                // 12.
                long cisloDokladu = radaDokladu.CisloOd + 100 + uzaverka.Mesic;
                var md = ds.Query<MzdovyDoklad>().Where(x => (x.Cislo == cisloDokladu) && (x.Rada.Oid == radaDokladu.Oid)).FirstOrDefault();
                if (md != null)
                {
                    // Rerunning replaces the content of the existing document: all groups and
                    // lines are deleted. ToList copies each collection first, because deleting
                    // while enumerating the live collection would change it.
                    foreach (SkupinaMzdovehoDokladu skupina in md.Skupiny.ToList())
                    {
                        foreach (MzdovaSlozka slozka in skupina.Radky.ToList())
                        {
                            slozka.Delete();
                        }

                        skupina.Delete();
                    }
                }
                else
                {
                    // A new document is created on the series with the computed number; if Poridit
                    // returns anything but a MzdovyDoklad, md stays null and the failure branch
                    // below reports it.
                    Doklad doklad = Doklad.Poridit(radaDokladu, cisloDokladu, null);
                    if (doklad is MzdovyDoklad)
                    {
                        md = (MzdovyDoklad)doklad;
                        md.Rok = uzaverka.Rok;
                        md.Mesic = uzaverka.Mesic;
                        // Takes the payroll parameters of the latest month not after the closing
                        // month within the same year, e.g. parameters for months 1 and 4 give
                        // month 4 for a closing in month 6.
                        md.MzdoveParametry = ds.Query<MzdoveParametry>().Where(x => (x.Rok == md.Rok) && (x.Mesic <= md.Mesic)).OrderByDescending(x => x.Mesic).FirstOrDefault();
                    }
                }

                if (md != null)
                {
                    // Includes only employees with a positive fixed advance this month whose
                    // employment has no end date or ends after the month's last day.
                    var stale_zalohy = ds.Query<ZamestnanecMesic>().Where(x => x.Rok == uzaverka.Rok && x.Mesic == uzaverka.Mesic && x.StalaZaloha > 0 && (x.Zamestnanec.DatumUkonceni == null || x.Zamestnanec.DatumUkonceni > datumPosledniho)).ToList();
                    int vse = stale_zalohy.Count();
                    int iii = 0;

                    foreach (var stala_z in stale_zalohy)
                    {
                        iii++;
                        // The wait window shows the total followed by the running count.
                        SupervisorCore.ShowWaitWindow($"Vytvářejí se zálohy {vse}/{iii}", null);

                        // Each employee gets one group holding a single line with the advance
                        // amount.
                        SkupinaMzdovehoDokladu skupina = new SkupinaMzdovehoDokladu(ds);
                        md.Skupiny.Add(skupina);
                        skupina.Zamestnanec = stala_z.Zamestnanec;
                        MzdovaSlozka slozka = new MzdovaSlozka(ds);
                        skupina.Radky.Add(slozka);
                        slozka.DruhMzdy = drMzdaZaloha;
                        slozka.Castka = stala_z.StalaZaloha;

                    }
                    // protokol is overwritten, not appended to.
                    protokol = $"Vytvořena záloha pro {iii} zaměstnanců{Environment.NewLine}";
                    ok = true;
                }
                else
                {
                    ok = false;
                    protokol = $"Nelze pořídit mzdový doklad - řada {radaDokladu} číslo {cisloDokladu}";

                }
            }

            // When uzaverka or its parameters are missing, nothing is done, true is returned and
            // protokol keeps its value.
            return ok;

        }
        /// <summary>
        /// storno dok stalych zaloh mesice
        /// </summary>
        public static bool StornujStaleZalohy(UzaverkaMezd uzaverka, ref string protokol)
        {
            // Cancels by locating the document through the same series and number rule as
            // VytvorStaleZalohy. Only its groups and lines are deleted; the document itself
            // remains.
            DatovyProstor ds = uzaverka?.DatovyProstor;
            bool ok = true;
            if ((uzaverka != null) && (uzaverka.MzdoveParametry != null))
            {
                int diMzdovyDoklad = SupervisorKlasikCore.DejKlicDataInfa(typeof(MzdovyDoklad));
                var datumPosledniho = new DateTime(uzaverka.Rok, uzaverka.Mesic, 1).AddMonths(1).AddDays(-1);
                MzdovyDoklad md;
                RadaDokladu radaDokladu = ds.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.DatumOd.Date <= datumPosledniho && x.UcetniRok.DatumDo.Date >= datumPosledniho && x.TypDokladu.Oid == diMzdovyDoklad && x.Rada == "UZ");

                if (radaDokladu == null)
                {
                    protokol = "Nenalezena uzávěrková řada mzdových dokladů";
                    return false;
                }
                DruhMzdy drMzdaZaloha = ds.Query<DruhMzdy>().FirstOrDefault(x => x.Kod == "568");

                long cisloDokladu = radaDokladu.CisloOd + 100 + uzaverka.Mesic;
                md = ds.Query<MzdovyDoklad>().Where(x => (x.Cislo == cisloDokladu) && (x.Rada.Oid == radaDokladu.Oid)).FirstOrDefault();
                // A missing document is reported as a failure; as in creation, nothing is saved
                // here.
                if (md != null)
                {
                    foreach (SkupinaMzdovehoDokladu skupina in md.Skupiny.ToList())
                    {
                        foreach (MzdovaSlozka slozka in skupina.Radky.ToList())
                        {
                            slozka.Delete();
                        }

                        skupina.Delete();
                    }

                    protokol = $"Stornovány zálohy";
                }
                else
                {
                    protokol = $"Nenalezen mzdový doklad záloh - řada {radaDokladu} číslo {cisloDokladu}";
                    ok = false;
                }

            }

            // As in creation, a closing without parameters returns true without touching protokol.
            return ok;

        }
        /// <summary>
        /// vypocet cistych mezd
        /// </summary>
        public static bool VypoctiCisteMzdy(UzaverkaMezd uzaverka, ref string protokol)
        {
            bool ok = true;
            // A separate data space keeps all changes of this computation together; they reach the
            // database only through the Save at the end.
            using (DatovyProstor dataspace = new DatovyProstor(nameof(MzdovyDoklad), false))
            {
                try
                {
                    if ((uzaverka != null) && (uzaverka.MzdoveParametry != null))
                    {
                        int diMzdovyDoklad = SupervisorKlasikCore.DejKlicDataInfa(typeof(MzdovyDoklad));
                        var datumPosledniho = new DateTime(uzaverka.Rok, uzaverka.Mesic, 1).AddMonths(1).AddDays(-1);
                        MzdovyDoklad md;
                        RadaDokladu radaDokladu = dataspace.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.DatumOd.Date <= datumPosledniho && x.UcetniRok.DatumDo.Date >= datumPosledniho && x.TypDokladu.Oid == diMzdovyDoklad && x.Rada == "UZ");

                        if (radaDokladu == null)
                        {
                            protokol = "Nenalezena uzávěrková řada mzdových dokladů";
                            // Returning here leaves the using block, so the data space is disposed
                            // without saving.
                            return false;
                        }

                        // ToDictionary throws on a duplicate Kod; the exception is caught below
                        // and the whole computation fails with its message.
                        Dictionary<string, DruhMzdy> Kody = dataspace.Query<DruhMzdy>().ToDictionary(x => x.Kod);
                        long cisloDokladu = radaDokladu.CisloOd + 900 + uzaverka.Mesic;
                        md = dataspace.Query<MzdovyDoklad>().Where(x => (x.Cislo == cisloDokladu) && (x.Rada.Oid == radaDokladu.Oid)).FirstOrDefault();
                        // An existing net-wage document is emptied and gets its period and the
                        // parameters of the latest month not after the closing month refreshed.
                        if (md != null)
                        {
                            foreach (SkupinaMzdovehoDokladu skupina in md.Skupiny.ToList())
                            {
                                foreach (MzdovaSlozka slozka in skupina.Radky.ToList())
                                {
                                    slozka.Delete();
                                }

                                skupina.Delete();
                            }
                            md.Rok = uzaverka.Rok;
                            md.Mesic = uzaverka.Mesic;
                            md.MzdoveParametry = dataspace.Query<MzdoveParametry>().Where(x => (x.Rok == md.Rok) && (x.Mesic <= md.Mesic)).OrderByDescending(x => x.Mesic).FirstOrDefault();
                        }
                        else
                        {
                            Doklad doklad = Doklad.Poridit(radaDokladu, cisloDokladu, null);
                            if (doklad is MzdovyDoklad)
                            {
                                md = (MzdovyDoklad)doklad;
                                md.Rok = uzaverka.Rok;
                                md.Mesic = uzaverka.Mesic;
                            }
                        }

                        if (md != null)
                        {
                            // A single OdvodyzMezd instance is passed to every employee's
                            // computation, so it is shared by all of them within this run.
                            OdvodyzMezd odvodyzMezd = new OdvodyzMezd();
                            List<MzdaSoubehZamestnani> soubehy = new List<MzdaSoubehZamestnani>();

                            // Collects all wage lines of the closing month from any document that
                            // has an employee, grouped per employee.
                            var mzdy = dataspace.Query<MzdovaSlozka>().Where(slozka => slozka.SkupinaDokladu.Doklad.Rok == uzaverka.Rok && slozka.SkupinaDokladu.Doklad.Mesic == uzaverka.Mesic && slozka.SkupinaDokladu.Zamestnanec != null).GroupBy(slozka => slozka.SkupinaDokladu.Zamestnanec);
                            int ii = 0;
                            // LINQ OrderBy is stable, so the second sort keeps the first one's
                            // order among ties. Employees who are the preferred employee of their
                            // concurrent employment come first, then other employees with
                            // concurrent employment, then everyone else.
                            foreach (var zam in mzdy.ToList().OrderBy(x => (x.Key.SoubehZamestnani != null) ? 0 : 1).OrderBy(x => x.Key.SoubehZamestnani?.PrednostnyZamestnanec != x.Key))
                            {
                                // Base lines for the computation are codes 101, 111, 131 and 132
                                // plus settlement lines marked Predlozit.AAno.
                                var vypoctoveSlozkyZam = zam.Where(slozka => slozka.DruhMzdy.Kod == "101" || slozka.DruhMzdy.Kod == "111" || slozka.DruhMzdy.Kod == "131" || slozka.DruhMzdy.Kod == "132" || (slozka.DruhMzdy.TypPlatby == TypPlatby.LiceniNa && slozka.DruhMzdy.Predlozit == Predlozit.AAno)).ToList();
                                SupervisorCore.ShowWaitWindow($"Výpočet čistých mezd - {zam.Key}", null);

                                // For an employee without concurrent employment, settlement lines
                                // marked Predlozit.ANe already present in this document's groups
                                // for that employee are added too.
                                if (zam.Key.SoubehZamestnani == null && soubehy != null)
                                {
                                    foreach (SkupinaMzdovehoDokladu skupina in md.Skupiny.Where(sk => sk.Zamestnanec == zam.Key))
                                    {
                                        foreach (MzdovaSlozka slozka in skupina.Radky.Where(radek => radek.DruhMzdy.TypPlatby == TypPlatby.LiceniNa && radek.DruhMzdy.Predlozit == Predlozit.ANe))
                                        {
                                            vypoctoveSlozkyZam.Add(slozka);
                                        }
                                    }

                                }
                                // Employees with no relevant lines are skipped and not counted in
                                // the protocol.
                                if (vypoctoveSlozkyZam.Count > 0)
                                {
                                    VypoctiCistouMzduZamestnance(zam.Key, vypoctoveSlozkyZam, md, Kody, odvodyzMezd, false);
                                    ii++;
                                }
                            }

                            protokol = $"Vypočtena čistá mzda {ii} zaměstnanců{Environment.NewLine}";
                            ok = true;
                            SupervisorCore.HideWaitForm();
                        }
                        else
                        {
                            ok = false;
                            protokol = $"Nelze pořídit mzdový doklad - řada {radaDokladu} číslo {cisloDokladu}";
                        }
                    }
                    else
                    {
                        ok = false;
                        protokol = $"Neočekávaná chyba - nenalezeny mzdové parametry";
                    }
                }
                catch (Exception ch)
                {
                    // Any exception marks the run as failed, so the save below is skipped and
                    // nothing is written.
                    ok = false;
                    protokol = $"Neočekávaná chyba - {ch.Message}";
                }
                if (ok)
                {
                    // Saving can still fail; then ok becomes false and the data space's exception
                    // message goes into protokol.
                    ok = dataspace.Save(true);
                    if (!ok)
                        protokol = $"Neočekávaná chyba při uložení změn - {dataspace.Exception?.Message}";
                }
            }

            return ok;

        }
    }
}
