/*
 * Computes payroll figures for an employee. It derives a quarter's daily and hourly average
 * earnings from the wage components, builds new month and year records by cloning a template
 * record, and splits a date range into periods of constant weekly workload. The quarterly average
 * reads the half-yearly and annual bonus totals stored on up to three earlier quarter records, so
 * earlier quarters feed into later averages. Copying a year can also rebuild the employee's tax
 * reliefs against the target year's relief types.
 */
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;




namespace Alvilia.Aplikace
{
    public partial class BLMzdy
    {
        /// <summary>
        /// Sums the quarter's wage components, stores the raw totals, and sets the averages as the
        /// spread earnings divided by days and by hours.
        /// </summary>
        public static void VypoctiPrumerProPracovnePravniVztahy(ZamestnanecKvartal zamestnaneckvartal)
        {
            // Everything is reset first, so a quarter with no wage components ends with all
            // figures at zero.
            zamestnaneckvartal.Dny = 0;
            zamestnaneckvartal.Hodiny = 0;
            zamestnaneckvartal.Castka = 0;
            zamestnaneckvartal.PremiePololetni = 0;
            zamestnaneckvartal.PremieRocni = 0;
            zamestnaneckvartal.PrumerDen = 0;
            zamestnaneckvartal.PrumerHod = 0;

            int narok = zamestnaneckvartal.Rok;
            int kvartal = zamestnaneckvartal.Kvartal;
            DatovyProstor dps = zamestnaneckvartal.DatovyProstor;

            // These are the first and last month of the quarter, e.g. quarter 2 gives months 4 to
            // 6.
            int mesic = kvartal * 3 - 2;
            int odmesic = kvartal * 3;
            IQueryable<MzdovaSlozka> mzdoveSlozky = dps.Query<MzdovaSlozka>()
                .Where(
                    x => x.SkupinaDokladu != null
                         && x.SkupinaDokladu.Zamestnanec != null
                         && x.SkupinaDokladu.Zamestnanec.Oid == zamestnaneckvartal.Zamestnanec.Oid
                         && x.SkupinaDokladu.Doklad.Rok == narok
                         && x.SkupinaDokladu.Doklad.Mesic >= mesic
                         && x.SkupinaDokladu.Doklad.Mesic <= odmesic
                         );
            if (mzdoveSlozky.Any())
            {
                // Grouping on a constant folds every component into one row. Days and hours count
                // only where the wage type flags them, and amounts are split by the wage type's
                // PrumerCastka code 1, 2 or 4.
                var totals = mzdoveSlozky
                    .GroupBy(x => 1)
                    .Select(s => new 
                    {
                        dny = s.Sum(x => x.DruhMzdy.PrumerDny == true ? x.Dny : 0),
                        hodiny = s.Sum(x => x.DruhMzdy.PrumerHodiny == true ? x.Hodiny : 0),
                        kc1 = s.Sum(x => x.DruhMzdy.PrumerCastka == 1 ? x.Castka : 0),
                        kc2 = s.Sum(x => x.DruhMzdy.PrumerCastka == 2 ? x.Castka : 0),
                        kc4 = s.Sum(x => x.DruhMzdy.PrumerCastka == 4 ? x.Castka : 0)
                    })
                    .FirstOrDefault();

                zamestnaneckvartal.Dny = totals.dny;
                zamestnaneckvartal.Hodiny = totals.hodiny;
                zamestnaneckvartal.Castka = totals.kc1;
                zamestnaneckvartal.PremiePololetni = totals.kc2;
                zamestnaneckvartal.PremieRocni = totals.kc4;

                decimal dny = totals.dny;
                decimal hodiny = totals.hodiny;
                // A half-yearly bonus is spread over two quarters and an annual one over four,
                // e.g. 30000 + 6000/2 + 12000/4 = 36000.
                decimal castka = totals.kc1 + totals.kc2 / 2 + totals.kc4 / 4;

                // Steps back one quarter and wraps quarter 1 to quarter 4 of the previous year, so
                // quarter 1 looks at quarters 4, 3 and 2 of the prior year.
                int vkvartalu = kvartal-1;
                int vroku = narok;
                if (vkvartalu == 0)
                {
                    vkvartalu = 4;
                    vroku--;
                }
                ZamestnanecKvartal vk = dps.Query<ZamestnanecKvartal>().Where
                    (x =>
                     x.Zamestnanec.Oid == zamestnaneckvartal.Zamestnanec.Oid
                     && x.Rok == vroku
                     && x.Kvartal == vkvartalu) .FirstOrDefault();
                if (vk != null)
                    castka += vk.PremiePololetni / 2 + vk.PremieRocni / 4;
                vkvartalu--;
                if (vkvartalu == 0)
                {
                    vkvartalu = 4;
                    vroku--;
                }
                vk = dps.Query<ZamestnanecKvartal>().Where
                    (x =>
                     x.Zamestnanec.Oid == zamestnaneckvartal.Zamestnanec.Oid
                     && x.Rok == vroku
                     && x.Kvartal == vkvartalu).FirstOrDefault();
                // Two quarters back, only the annual bonus still counts toward this quarter.
                if (vk != null)
                    castka +=  vk.PremieRocni / 4;
                vkvartalu--;
                if (vkvartalu == 0)
                {
                    vkvartalu = 4;
                    vroku--;


                }

                vk = dps.Query<ZamestnanecKvartal>().Where
                   (x =>
                    x.Zamestnanec.Oid == zamestnaneckvartal.Zamestnanec.Oid
                    && x.Rok == vroku
                    && x.Kvartal == vkvartalu).FirstOrDefault();
                // Three quarters back is the last quarter whose annual bonus is spread into this
                // one.
                if (vk != null)
                    castka +=  vk.PremieRocni / 4;
                // Each average is set only when its divisor is positive, e.g. 39000 over 60 days
                // gives 650.00.
                if (dny > 0)
                    zamestnaneckvartal.PrumerDen = Torravio.Framework.AXMath.Round(castka / dny, 2);
                if (hodiny > 0)
                    zamestnaneckvartal.PrumerHod = Torravio.Framework.AXMath.Round(castka / hodiny, 2);



            }
        }

        /// <summary>
        /// Builds a month record in the template's data space and copies the template into it,
        /// keeping the requested month and year.
        /// </summary>
        public static ZamestnanecMesic NovyMesicZamestnance(ZamestnanecMesic podleMesice, int mesic, int rok)
        {
            ZamestnanecMesic novyZU = new ZamestnanecMesic(podleMesice.DatovyProstor);
            if (podleMesice != null)
            {
                novyZU.Mesic = mesic;
                novyZU.Rok = rok;
                podleMesice.CloneMe(novyZU);
                // Month and year are set again after cloning because the clone may overwrite them
                // with the template's values.
                novyZU.Mesic = mesic;
                novyZU.Rok = rok;

                // The hour carry-over starts from zero rather than from the template's value.
                novyZU.PrevodHodin = new TimeSpan();

            }
            return novyZU;
        }
        /// <summary>
        /// Clones a year record into the requested year, carries the unused leave forward and,
        /// unless disabled, rebuilds the tax reliefs.
        /// </summary>
        public static ZamestnanecRok NovyRokZamestnance(ZamestnanecRok podleRoku, int rok, bool slevyNaDani = true)
        {
            ZamestnanecRok novyZR = new ZamestnanecRok(podleRoku.Session);
            if (podleRoku != null)
            {
                
                podleRoku.CloneMe(novyZR);
                novyZR.Rok = rok;
                // Carried leave is entitlement plus previous carry-over minus leave taken, e.g.
                // 160 + 16 - 120 = 56 hours.
                novyZR.DovolenaPrevodHodin = podleRoku.DovolenaNarokHodin + podleRoku.DovolenaPrevodHodin- podleRoku.DovolenaCerpaniHodin;
                if (slevyNaDani )
                {
                    // Reliefs already in the target year are deleted from the
                    // employee.
                    var slevyBefore = podleRoku.Zamestnanec.SlevyNaDani.Where(x => x.Rok == rok).ToList();
                    foreach (ZamestnanecSlevaNaDani sleva in slevyBefore)
                    {
                        sleva.Delete();
                    }

                    var slevyActual =  podleRoku.Zamestnanec.SlevyNaDani.Where(x => x.Rok == podleRoku.Rok).ToList();
               
                    foreach (ZamestnanecSlevaNaDani slevaakt in slevyActual)
                    {
                        // Each relief of the source year is matched to the relief type
                        // with the same code in the target year; reliefs with no match are not copied.
                        SlevaNaDani ssa = podleRoku.DatovyProstor.Query<SlevaNaDani>().FirstOrDefault(x => x.Kod == slevaakt.DruhSlevy.Kod && 
                                                                                                           x.Rok == rok);

                        if (ssa != null)
                        {
                            ZamestnanecSlevaNaDani novaSleva = new ZamestnanecSlevaNaDani(podleRoku.DatovyProstor);
                            slevaakt.CloneMe(novaSleva);
                            novaSleva.Rok = rok;
                            novaSleva.DruhSlevy = ssa;
                            // The amount comes from the target year's relief type, not from the
                            // copied relief.
                            novaSleva.Castka = ssa.Castka;
                        }
                    }
                }
            }
            return novyZR;
        }

        /// <summary>
        /// Returns consecutive periods with a constant weekly workload between Od and Do. Each
        /// period carries its calendar-day count.
        /// </summary>
        public static List<ObdobiPracovniDoby> DejObdobiTydennichUvazku(MujZamestnanec Zamc, DateTime Od, DateTime Do)
        {
            List<ObdobiPracovniDoby> vysledek = new List<ObdobiPracovniDoby>();
            DateTime od;
            DateTime ddo;
            decimal tu = 0;

            od = Od;
           

            foreach (MesicniUdaj y in Zamc.MesicniUdaje)
            {
                // Entries with month 0, slots before the month of Od and months after Do are
                // skipped.
                if (y.mesic == 0) continue;
                // The list position is compared with Od's month, so the entry for month m is
                // expected at index m - 1.
                if (Zamc.MesicniUdaje.IndexOf(y) < Od.Month - 1 || new DateTime(Od.Year, y.mesic, 1) > Do) continue;
                if (y.tydenniUvazek != tu)
                {
                    // The first nonzero workload opens the first period at Od.
                    if (tu == 0)
                    {
                        od = Od;
                        tu = y.tydenniUvazek;
                    }
                    else
                    {
                        // A change closes the running period on the last day of the previous
                        // month. E.g. workload 40 in months 1 to 5 and 30 from month 6 gives one
                        // period ending in month 5 at 40.
                        ddo = new DateTime(Od.Year, y.mesic - 1, DateTime.DaysInMonth(Od.Year, y.mesic - 1));

                        ObdobiPracovniDoby o = new ObdobiPracovniDoby();
                        o.PocetDniObdobi = DejDnyVObdobi(od, ddo, KtereDnyEnum.Kalendářní_dny);
                        // Index mesic - 2 is the previous month's entry, whose workload the closed
                        // period had.
                        o.TydenniUvazekObdobi = Zamc.MesicniUdaje[y.mesic - 2].tydenniUvazek;

                        vysledek.Add(o);

                        od = new DateTime(Od.Year, y.mesic, 1);

                        tu = y.tydenniUvazek;
                    }
                }
            }

            // The last open period always runs to Do and takes the workload of Do's month.
            ddo = Do;

            ObdobiPracovniDoby o1 = new ObdobiPracovniDoby();
            o1.PocetDniObdobi = DejDnyVObdobi(od, ddo, KtereDnyEnum.Kalendářní_dny);
            o1.TydenniUvazekObdobi = Zamc.MesicniUdaje[Do.Month - 1].tydenniUvazek;
            vysledek.Add(o1);


            return vysledek;
        }
    }
}
