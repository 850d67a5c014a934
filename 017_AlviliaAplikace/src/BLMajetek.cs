/*
 * Computes depreciation amounts for a Majetek card and turns them into multi-year plans and
 * monthly closing documents. The overloads that take a card and a period total the card's Pohyby
 * movements before and within that period, then pass the sums to the value-based overloads, which
 * apply the card's chosen method. Those return the amount together with an error text, which is
 * null or empty when the calculation succeeded. The two NaplnCursorPlan methods replay past
 * movements into per-year actual rows, then call the value-based overloads year after year,
 * carrying the accumulated amount forward until a call yields zero or an error.
 * VytvorDokladUcetniOdpisy writes one row per card into the month's closing document and
 * StornujDokladUcetniOdpisy removes those rows. The last two methods post or unpost the month's
 * change documents one at a time, and every document method reports through the protokol string.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Static helpers only, with no fields of their own; all state lives on the Majetek card, its
    /// Pohyby collection and the data space opened inside each document method.
    /// </summary>
    public class BLMajetek
    {
        /// <summary>
        /// Takes prices, accumulated amount and year count from stored card fields instead of
        /// recomputing them from Pohyby, then delegates to the value-based overload using the
        /// accounting year's start and end dates.
        /// </summary>
        public static Tuple<decimal, string> DejDanovyOdpisOld(Majetek karta, UcetniRok ucetniRok, bool privyrazeni = false, bool predvyrazenim = false, XPCollection<OdpisoveSazbyMajetku> colSazby = null)
        {
            Tuple<decimal, string> res = new Tuple<decimal, string>(0, null);
            int letOdpisovani = karta.LetOdpisovani;
            // For the accelerated group method, once the card has a DatumZhodnoceni the year count
            // comes from LetOdpisovaniZeZvysene instead of LetOdpisovani, which selects the
            // improved-price branch downstream.
            if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Zrychleně_dle_skupiny)
            {
                if (karta.DatumZhodnoceni.HasValue)
                {
                    letOdpisovani = karta.LetOdpisovaniZeZvysene;
                }
            }
            return DejDanovyOdpis(karta, karta.CenaPorizeniDanova, karta.CenaZhodnoceni, letOdpisovani, karta.OdpisyDanove, ucetniRok.DatumOd, ucetniRok.DatumDo, privyrazeni, predvyrazenim, colSazby);
        }

        /// <summary>
        /// Rebuilds the inputs from movements, classified by DruhZmenyDanovy. A movement with a
        /// null DruhZmeny or a null DatumZmeny makes its comparison false or null, so it is left
        /// out of every sum below.
        /// </summary>
        public static Tuple<decimal, string> DejDanovyOdpis(Majetek karta, UcetniRok ucetniRok, bool privyrazeni = false, bool predvyrazenim = false, XPCollection<OdpisoveSazbyMajetku> colSazby = null)
        {
            Tuple<decimal, string> res = new Tuple<decimal, string>(0, null);
            // Years already counted are the LetOdpisovani values of write-off movements dated
            // strictly before the year start. With no such movements the sum is 0, which the
            // value-based overload treats as the first year.
            int letOdpisovani = (
                  from p in karta.Pohyby
                  where (((p.DruhZmeny == null) ? null : p.DruhZmeny.DruhZmenyDanovy) == CastkaZmenyMajetkuEnum.Odpis & p.DatumZmeny?.Date < ucetniRok.DatumOd.Date)
                  select p.LetOdpisovani
              ).DefaultIfEmpty(0).Sum();
            // Amount already written off before this year; DefaultIfEmpty() supplies 0m, so a card
            // with no earlier write-off movements yields 0.
            decimal odpisyDriveDanove = (
                  from p in karta.Pohyby
                  where (((p.DruhZmeny == null) ? null : p.DruhZmeny.DruhZmenyDanovy) == CastkaZmenyMajetkuEnum.Odpis & p.DatumZmeny?.Date < ucetniRok.DatumOd.Date)
                  select p.Castka
              ).DefaultIfEmpty().Sum();
            // Latest improvement date up to the year end. Max over DateTime? returns null when no
            // improvement exists, and that null skips the recount below.
            DateTime? datZhodnoceni = (
                 from p in karta.Pohyby
                 where (((p.DruhZmeny == null) ? null : p.DruhZmeny.DruhZmenyDanovy) == CastkaZmenyMajetkuEnum.Technické_zhodnocení & p.DatumZmeny?.Date <= ucetniRok.DatumDo.Date)
                 select p.DatumZmeny
             ).Max();
            // For the accelerated method after an improvement, years are recounted only from
            // write-off movements dated from the improvement day up to the year start. Example:
            // improvement 2021-06-15, write-offs on 2020-12-31, 2021-12-31 and 2022-12-31
            // (LetOdpisovani 1 each), computing 2023: the 2021 and 2022 rows give 2. An
            // improvement inside the computed year gives 0.
            if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Zrychleně_dle_skupiny && datZhodnoceni != null)
            {
                DateTime datzhod = (DateTime)datZhodnoceni;
                letOdpisovani = (
                    from p in karta.Pohyby
                    where (p.DatumZmeny?.Date < ucetniRok.DatumOd.Date && p.DatumZmeny?.Date >= datzhod.Date && ((p.DruhZmeny == null) ? null : p.DruhZmeny.DruhZmenyDanovy) == CastkaZmenyMajetkuEnum.Odpis)
                    select p.LetOdpisovani
                    ).Sum();
            }
            // Acquisition and improvement prices include only movements dated on or before the
            // year-end date, compared by date alone.
            decimal cenaPorizeni = (
                from p in karta.Pohyby
                where (((p.DruhZmeny == null) ? null : p.DruhZmeny.DruhZmenyDanovy) == CastkaZmenyMajetkuEnum.Pořízení & p.DatumZmeny?.Date <= ucetniRok.DatumDo.Date)
                select p.Castka
            ).DefaultIfEmpty().Sum();

            // Any nonzero improvement total up to the year end switches the value-based overload
            // to the improved-price rates, even in what would otherwise be the first year.
            decimal cenaZhodnoceni = (
               from p in karta.Pohyby
               where (((p.DruhZmeny == null) ? null : p.DruhZmeny.DruhZmenyDanovy) == CastkaZmenyMajetkuEnum.Technické_zhodnocení & p.DatumZmeny?.Date <= ucetniRok.DatumDo.Date)
               select p.Castka
           ).DefaultIfEmpty().Sum();

            // The earlier write-off total becomes jizOdepsano, which caps the result so that
            // cumulative write-offs cannot exceed purchase plus improvement price.
            return DejDanovyOdpis(karta, cenaPorizeni, cenaZhodnoceni, letOdpisovani, odpisyDriveDanove, ucetniRok.DatumOd, ucetniRok.DatumDo, privyrazeni, predvyrazenim, colSazby);
        }

        /// <summary>
        /// Core yearly calculation. It picks a formula by ZpusobDanovychOdpisu, adjusts for
        /// disposal, rounds up to a whole unit and caps the result at cena - jizOdepsano. Methods
        /// not handled below, such as Neodepisovat, return 0 with a null error. Any exception is
        /// caught, and its message is returned beside whatever amount had accumulated.
        /// </summary>
        public static Tuple<decimal, string> DejDanovyOdpis(Majetek karta, decimal cenaPorizeni, decimal cenaZhodnoceni, int letOdpisovani, decimal jizOdepsano, DateTime rokDatumOd, DateTime rokDatumDo, bool priVyrazeni, bool predvyrazenim = false, XPCollection<OdpisoveSazbyMajetku> colSazby = null)
        {
            Tuple<decimal, string> res = new Tuple<decimal, string>(0, null);
            decimal roOdpis = 0;
            string chyba = null;
            // The calendar year of the period start selects the rate row; a fiscal year starting
            // mid-year is therefore rated by the year in which it begins.
            int rok = rokDatumOd.Year;
            decimal cena = cenaPorizeni + cenaZhodnoceni;
            // A year count of zero marks the first year, which uses the first-year rates in the
            // branches below.
            bool prvniRok = (letOdpisovani == 0);
            try
            {
                if (karta.DatumZarazeni.HasValue)
                {
                    DateTime datZar = karta.DatumZarazeni.Value;
                    // Returns 0 with no error when the card is entered and disposed in the same
                    // calendar year, or when a disposal calculation is requested for the year the
                    // card was entered.
                    if ((priVyrazeni && datZar.Year == rokDatumOd.Year) || (karta.DatumVyrazeni.HasValue && datZar.Year == karta.DatumVyrazeni.Value.Year))
                    {
                        roOdpis = 0;
                        return res;
                    }
                }
                if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Zadanou_částkou)
                {
                    // A fixed yearly amount, rounded up and capped at the remaining value.
                    // Example: RocniOdpisCastkou 1000.40, cena 5000, jizOdepsano 4500 gives
                    // Ceiling 1001 and then Min(500, 1001) = 500. No disposal halving applies to
                    // this method.
                    roOdpis = System.Math.Ceiling(karta.RocniOdpisCastkou);
                    roOdpis = System.Math.Min(cena - jizOdepsano, roOdpis);
                }
                else if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Rovnoměrně_dle_skupiny || karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Zrychleně_dle_skupiny)
                {
                    // Without a supplied collection every call loads the rate rows through the
                    // card's session. Callers that loop over many cards or years pass one shared
                    // collection instead.
                    if (colSazby == null)
                    {
                        colSazby = new XPCollection<OdpisoveSazbyMajetku>(karta.Session);
                    }
                    // A card without OdpisovaSkupina falls through with 0 and no error text.
                    if (karta.OdpisovaSkupina != null)
                    {
                        // Chooses the group's rate row with the latest KalendarniRok not after
                        // rok. Example: rows for 2015 and 2021 give the 2021 row for rok 2023 and
                        // the 2015 row for rok 2018.
                        var up = colSazby.Where(x => x.KalendarniRok <= rok && x.Skupina.Oid == karta.OdpisovaSkupina.Oid).OrderByDescending(x => x.KalendarniRok).FirstOrDefault();
                        if (up == null)
                        {
                            // No applicable rate row: the amount stays 0 and the message is
                            // returned as the error, which makes the plan loops stop.
                            chyba = string.Format("Nenalezeny sazby pro odpisovou skupinu {0} na rok {1}", karta.OdpisovaSkupina, rok);
                        }
                        else
                        {
                            // Base rates apply only while no improvement price exists; once
                            // cenaZhodnoceni is nonzero, the Zhodnoceny rates are used in every
                            // year.
                            if (cenaZhodnoceni == 0)
                            {
                                if (prvniRok)
                                {
                                    if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Rovnoměrně_dle_skupiny)
                                    {
                                        // Straight-line first year as a percentage of the full
                                        // price. Example: cena 100000 and PrvniRokRovnomerne 20
                                        // give 20000.
                                        roOdpis = cena * up.PrvniRokRovnomerne / 100;
                                    }
                                    else
                                    {
                                        // A zero coefficient yields 0 rather than dividing by
                                        // zero.
                                        if (up.PrvniRokZrychlene == 0)
                                        {
                                            roOdpis = 0;
                                        }
                                        else
                                        {
                                            // Accelerated first year is the price divided by the
                                            // coefficient, plus ZvyseniPrvniRok percent of the
                                            // price. Example: cena 90000, coefficient 3 and
                                            // increase 0 give 30000.
                                            roOdpis = cena / up.PrvniRokZrychlene + cena * up.ZvyseniPrvniRok / 100;
                                        }
                                    }
                                }
                                else
                                {
                                    if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Rovnoměrně_dle_skupiny)
                                    {
                                        roOdpis = cena * up.DalsiRokyRovnomerne / 100;
                                    }
                                    else
                                    {
                                        // Accelerated later years take twice the remaining value
                                        // over the coefficient minus years already counted, with a
                                        // divisor of at least 2. Example: cena 90000, jizOdepsano
                                        // 30000, coefficient 4 and one year counted give 60000*2/3
                                        // = 40000. The next year gives 20000*2/2 = 20000 and
                                        // clears the rest; a divisor that would drop below 2
                                        // likewise writes off the full remainder.
                                        roOdpis = (cena - jizOdepsano) * 2 / System.Math.Max(2, up.DalsiRokyZrychlene - letOdpisovani);
                                    }
                                }
                            }
                            else
                            {
                                if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Rovnoměrně_dle_skupiny)
                                {
                                    // The improved straight-line rate applies to the whole price
                                    // including the improvement, not to the remaining value.
                                    roOdpis = cena * up.Zhodnocenyrovnomerne / 100;
                                }
                                else
                                {
                                    // Same formula as the accelerated later years but with
                                    // ZhodnocenyZrychlene. Here letOdpisovani is the count since
                                    // the improvement when it comes from the card-and-year
                                    // overload.
                                    roOdpis = (cena - jizOdepsano) * 2 / System.Math.Max(2, up.ZhodnocenyZrychlene - letOdpisovani);
                                }
                            }
                            // A disposal calculation halves the amount. Otherwise a card disposed
                            // before the year start gets 0, and one disposed inside the year gets
                            // half unless predvyrazenim is set.
                            if (priVyrazeni)
                            {
                                roOdpis = roOdpis / 2;
                            }
                            else
                            {
                                if (karta.DatumVyrazeni.HasValue && karta.DatumVyrazeni < rokDatumOd)
                                {
                                    roOdpis = 0;
                                }
                                else
                                {
                                    if (karta.DatumVyrazeni.HasValue && karta.DatumVyrazeni <= rokDatumDo && karta.DatumVyrazeni >= rokDatumOd && !predvyrazenim)
                                    {
                                        roOdpis = roOdpis / 2;
                                    }
                                }
                            }
                            // Rounds up before capping. Example: 40000.30 becomes 40001, then
                            // Min(cena - jizOdepsano, 40001) keeps the running total within the
                            // price.
                            roOdpis = System.Math.Ceiling(roOdpis);
                            roOdpis = System.Math.Min(cena - jizOdepsano, roOdpis);
                        }
                    }
                }
                else if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Mimořádné_odpisy_par30a)
                {
                    // Without DatumZarazeni nothing is computed here. Months are counted from the
                    // month after entry, and each counted month whose first day falls within the
                    // year adds a share of cenaPorizeni only; the improvement price enters only
                    // through the cap. Groups with a Kod other than "1" or "2" get 0.
                    if (karta.DatumZarazeni.HasValue)
                    {
                        DateTime datOdp = (DateTime)karta.DatumZarazeni;
                        int mesic = datOdp.Month;
                        int roks = datOdp.Year;
                        if (karta.OdpisovaSkupina?.Kod == "1")
                        {
                            // Twelve monthly shares of cenaPorizeni/12. Example: entry 2022-10-15
                            // counts Nov 2022 to Oct 2023, so the year 2023-01-01..2023-12-31
                            // receives the ten months from January to October, which is 10/12 of
                            // the price.
                            for (int i = 1; i <= 12; i++)
                            {
                                // The month is advanced before the test date is built, so the
                                // entry month itself is never counted; month 13 wraps to January
                                // of the next year.
                                mesic += 1;
                                if (mesic >= 13)
                                {
                                    mesic = 1;
                                    roks += 1;
                                }
                                DateTime testdate = new DateTime(roks, mesic, 1);
                                if (testdate >= rokDatumOd && testdate <= rokDatumDo)
                                {
                                    roOdpis += cenaPorizeni / 12;
                                }
                            }
                        }
                        else if (karta.OdpisovaSkupina?.Kod == "2")
                        {
                            // Twenty-four months: the first twelve counted months each add 60%/12
                            // of the price and the next twelve add 40%/12, so the full price is
                            // spread over two years from the month after entry.
                            for (int i = 1; i <= 24; i++)
                            {
                                mesic += 1;
                                if (mesic >= 13)
                                {
                                    mesic = 1;
                                    roks += 1;
                                }
                                DateTime testdate = new DateTime(roks, mesic, 1);
                                if (testdate >= rokDatumOd && testdate <= rokDatumDo)
                                {
                                    if (i <= 12)
                                    {
                                        roOdpis += (cenaPorizeni * 0.6m / 12);
                                    }
                                    else
                                    {
                                        roOdpis += (cenaPorizeni * 0.4m / 12);
                                    }
                                }
                            }
                        }
                        // Same disposal handling as the group methods, except that predvyrazenim
                        // has no effect here.
                        if (priVyrazeni)
                        {
                            roOdpis = roOdpis / 2;
                        }
                        else
                        {
                            if (karta.DatumVyrazeni.HasValue && karta.DatumVyrazeni < rokDatumOd)
                            {
                                roOdpis = 0;
                            }
                            else
                            {
                                if (karta.DatumVyrazeni.HasValue && karta.DatumVyrazeni <= rokDatumDo && karta.DatumVyrazeni >= rokDatumOd)
                                {
                                    roOdpis = roOdpis / 2;
                                }
                            }
                        }
                        roOdpis = System.Math.Ceiling(roOdpis);
                        roOdpis = System.Math.Min(cena - jizOdepsano, roOdpis);
                    }
                }
            }
            catch (Exception e)
            {
                chyba = e.Message;
            }
            return new Tuple<decimal, string>(roOdpis, chyba);
        }
        /// <summary>
        /// Month-level entry point. It totals the card's movements dated before the accounting
        /// year's start, grouped by DruhZmeny and classified by DruhZmenyUcetni. Purchase and
        /// improvement sums become the input price, and write-off sums become the amount already
        /// written off. Movements without a DruhZmeny or a date are not counted.
        /// </summary>
        public static Tuple<decimal, string> DejUcetniOdpis(Majetek karta, UcetniMesic ucetniMesic, bool PriVyrazeni = false, bool predvyrazenim = false, bool odecistLetosni = true, XPCollection<OdpisoveSazbyMajetku> colSazby = null)
        {
            Tuple<decimal, string> res = new Tuple<decimal, string>(0, null);
            decimal vstupniCena = 0;
            decimal opravkyJiz = 0;
            var jizOdepsano = (
               from p in karta.Pohyby
               where (p.DruhZmeny != null && p.DatumZmeny < ucetniMesic.UcetniRok.DatumOd)
               group p by new { dz = p.DruhZmeny } into g
               select new { DruhZmeny = g.Key.dz, Castka = g.Sum(p => p.Castka) }
           );
            foreach (var sum in jizOdepsano)
            {
                if (sum.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || sum.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                {
                    vstupniCena += sum.Castka;
                }
                else if (sum.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis)
                {
                    opravkyJiz += sum.Castka;
                }
            }
            Tuple<decimal, string> resUcDanove = new Tuple<decimal, string>(0, null);
            decimal danovyOdpis = 0;

            // pokud se odpisuje účetní jako danové, musím použít stejnou výši odpisu k porovnání u kareti vyřazené v předchozím roce
            if (karta.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Účetní_jako_daňové)
            {
                // Only this method needs a full-year figure from DejDanovyOdpis; its error text is
                // dropped and only the amount is passed on. PriVyrazeni, predvyrazenim and
                // colSazby influence the result only through this call.
                danovyOdpis = DejDanovyOdpis(karta, ucetniMesic.UcetniRok, PriVyrazeni, predvyrazenim, colSazby).Item1;
            }

            // The month's Cislo is its 1-based position in the accounting year, and the
            // value-based overload computes the cumulative amount from the year start through that
            // month.
            return DejUcetniOdpis(karta, vstupniCena, opravkyJiz, ucetniMesic.UcetniRok.DatumOd, ucetniMesic.UcetniRok.DatumDo, ucetniMesic.Cislo, odecistLetosni, danovyOdpis);
        }
        /// <summary>
        /// Computes the cumulative amount from the year start through month mesic. It rounds that
        /// amount up and caps it at vstupniCena - odepsano. When odecistLetosni is set it then
        /// subtracts this year's write-off movements, leaving just the increment still to book.
        /// Returns 0 with a null error when the card has no entry date, is disposed by the month
        /// end, or is entered after it.
        /// </summary>
        public static Tuple<decimal, string> DejUcetniOdpis(Majetek karta, decimal vstupniCena, decimal jizOdepsano, DateTime rokDatumOd, DateTime rokDatumDo, int mesic, bool odecistLetosni, decimal danovyOdpis = 0, bool jenPlan = false)
        {
            Tuple<decimal, string> res = new Tuple<decimal, string>(0, null);
            decimal roOdpis = 0;
            decimal cenaPorizeni = vstupniCena;
            decimal odepsano = jizOdepsano;
            decimal odpisyLetos = 0;
            string chyba = null;
            // Months in the period, counted inclusively. Example: 2023-01-01..2023-12-31 gives
            // 0*12 + 11 + 1 = 12, and 2023-07-01..2024-06-30 gives 12 - 1 + 1 = 12.
            int mesicuVRoce = (rokDatumDo.Year - rokDatumOd.Year) * 12 + (rokDatumDo.Month - rokDatumOd.Month) + 1;
            // First and last day of the requested month. Example: rokDatumOd 2023-01-01 and mesic
            // 3 give 2023-03-01 and 2023-03-31.
            DateTime datumZaMesic = rokDatumOd.AddMonths(mesic - 1);
            DateTime mesicDatumDo = datumZaMesic.AddMonths(1).AddDays(-1);
            chyba = null;
            // The disposal test uses <=, so a card disposed on any day up to the month end gets
            // nothing for that month.
            if (karta.DatumZarazeni == null || (karta.DatumVyrazeni != null && karta.DatumVyrazeni <= mesicDatumDo) || karta.DatumZarazeni > mesicDatumDo)
            {
                return res;
            }
            DateTime kcDatum = (DateTime)karta.DatumZarazeni;
            DateTime kcProvoz = kcDatum;
            // kcProvoz is the first month that accrues an amount: the entry month when
            // OpravkyvMesiciZarazeni is set, otherwise the month after it. Only its year and month
            // are compared later.
            if (!karta.OpravkyvMesiciZarazeni) kcProvoz = kcProvoz.AddMonths(1);

            // This year's movements up to the month end, summed per calendar month and change
            // kind. jenPlan makes the filter false, so plan calls rely only on the passed-in
            // values. The query is deferred, so every sumyzmen.Where in the month loops below runs
            // it again over Pohyby.
            var sumyzmen = (
                from p in karta.Pohyby
                where p.DruhZmeny != null && p.DatumZmeny >= rokDatumOd && p.DatumZmeny <= mesicDatumDo && !jenPlan
                group p by new { kalrok = p.DatumZmeny.Value.Year, kalmesic = p.DatumZmeny.Value.Month, dz = p.DruhZmeny }
                into g
                orderby g.Key.kalrok, g.Key.kalmesic
                select new { KalRok = g.Key.kalrok, KalMesic = g.Key.kalmesic, DruhZmeny = g.Key.dz, Castka = g.Sum(p => p.Castka) }
                );

            // Monthly rate: month by month, that month's purchases and improvements are added to
            // vstupniCena first, and then each accruing month adds OpravkyMesicneProcent of the
            // current price, rounded to two decimals. Example: price 12000 at 1.5% gives 180 per
            // month, or 540 through March.
            if (karta.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Dle_měsíční_sazby)
            {
                decimal zustatek = vstupniCena - jizOdepsano;

                // The bound is the last day of month mesic, so the loop runs exactly mesic times
                // from the period start.
                for (DateTime zaDatum = rokDatumOd; zaDatum <= rokDatumOd.AddMonths(mesic).AddDays(-1); zaDatum = zaDatum.AddMonths(1))
                {
                    foreach (var zm in sumyzmen.Where(x => x.KalRok == zaDatum.Year && x.KalMesic == zaDatum.Month))
                    {
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                        {
                            vstupniCena += zm.Castka;
                            zustatek += zm.Castka;
                        }
                        // Residual-value disposal amounts raise odepsano, which lowers the final
                        // cap.
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku)
                        {
                            odepsano += zm.Castka;
                        }
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis)
                        {
                            odpisyLetos += zm.Castka;
                        }
                    }
                    // A month accrues when kcProvoz lies in an earlier year, or in the same year
                    // at or before this month.
                    if (kcProvoz.Year <= zaDatum.Year)
                    {
                        if (kcProvoz.Year != zaDatum.Year || kcProvoz.Month <= zaDatum.Month)
                        {
                            roOdpis += Torravio.Framework.AXMath.Round(vstupniCena * karta.OpravkyMesicneProcent / 100, 2);
                        }
                    }
                }
            }
            // Yearly rate: all movements to the month end are added first. The first-year
            // percentage applies when the card was entered within this period, otherwise the
            // regular one. The yearly amount is then spread over the months left after entry.
            // Example: Jan–Dec year, entry 2023-04-10, mesic 6, price 120000 at 10% gives 12000,
            // with mesicuUzPrvni 3, mesicuZbyva 9 and castRoku 3, so 12000/9*3 = 4000.
            if (karta.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Dle_roční_sazby)
            {
                foreach (var zm in sumyzmen)
                {
                    if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                    {
                        vstupniCena += zm.Castka;
                    }

                    if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku)
                    {
                        odepsano += zm.Castka;
                    }
                    if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis)
                    {
                        odpisyLetos += zm.Castka;
                    }
                }
                if (karta.DatumZarazeni >= rokDatumOd)
                {
                    roOdpis = (vstupniCena * karta.OpravkyRocneProcent1rok) / 100;
                }
                else
                {
                    roOdpis = (vstupniCena * karta.OpravkyRocneProcent) / 100;
                }

                int mesicuUzPrvni = 0;
                // Months of the period before the entry month; the entry month itself is counted,
                // since this uses kcDatum rather than kcProvoz.
                if (kcDatum >= rokDatumOd)
                {
                    mesicuUzPrvni = (kcDatum.Year - rokDatumOd.Year) * 12 + (kcDatum.Month - rokDatumOd.Month);
                }
                mesicuUzPrvni = System.Math.Min(mesicuUzPrvni, mesicuVRoce);
                int mesicuZbyva = mesicuVRoce - mesicuUzPrvni;
                int castRoku = mesic - mesicuUzPrvni;
                if (mesicuZbyva > 0)
                {
                    roOdpis = Torravio.Framework.AXMath.Round(roOdpis / mesicuZbyva * castRoku, 2);
                }
            }

            // Spreads the remaining value over the months of OpravkyPocetMesicu not yet used
            // before this period, with at least one month. With prvniCast staying true, each
            // accruing month adds mesicniOdpis, which is recalculated only when a purchase or
            // improvement arrives. Example: price 36000, 12000 already written off, 36 months with
            // 12 used gives Ceiling(24000/24) = 1000 per month, or 3000 through March.
            if (karta.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Zadaný_počet_měsíců)
            {
                bool prvniCast = true;
                int mesicuUzPrvni = 0;
                if (kcProvoz < rokDatumOd)
                {
                    // Months from kcProvoz to the period start. Example: kcProvoz in April 2022
                    // and a period starting January 2023 give 12 - 3 = 9.
                    mesicuUzPrvni = (rokDatumOd.Year - kcProvoz.Year) * 12 + (rokDatumOd.Month - kcProvoz.Month);
                }
                decimal hodnota = vstupniCena - jizOdepsano;

                // Max(..., 1) keeps the divisor positive; once the planned months are used up, the
                // whole remaining value falls into a single month before the final cap.
                decimal mesicniOdpis = System.Math.Ceiling(Torravio.Framework.AXMath.Round(hodnota / System.Math.Max(karta.OpravkyPocetMesicu - mesicuUzPrvni, 1), 2));

                for (DateTime zaDatum = rokDatumOd; zaDatum <= rokDatumOd.AddMonths(mesic).AddDays(-1); zaDatum = zaDatum.AddMonths(1))
                {
                    foreach (var zm in sumyzmen.Where(x => x.KalRok == zaDatum.Year && x.KalMesic == zaDatum.Month))
                    {
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                        {
                            vstupniCena += zm.Castka;
                            hodnota += zm.Castka;
                            // Recalculated after each addition with the current mesicuUzPrvni,
                            // which has grown by one for every month already accrued in this call.
                            mesicniOdpis = System.Math.Ceiling(Torravio.Framework.AXMath.Round(hodnota / System.Math.Max(karta.OpravkyPocetMesicu - mesicuUzPrvni, 1), 2));
                        }
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku)
                        {
                            odepsano += zm.Castka;
                        }
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis)
                        {
                            odpisyLetos += zm.Castka;
                        }
                    }
                    if (kcProvoz.Year <= zaDatum.Year)
                    {
                        if (kcProvoz.Year != zaDatum.Year || kcProvoz.Month <= zaDatum.Month)
                        {
                            int mesicuZbyva = karta.OpravkyPocetMesicu - mesicuUzPrvni;
                            mesicuZbyva = System.Math.Max(mesicuZbyva, 1);
                            decimal castka = 0;
                            if (prvniCast)
                            {
                                castka = mesicniOdpis;
                            }
                            else
                            {
                                castka = Torravio.Framework.AXMath.Round(hodnota / mesicuZbyva, 2);
                            }
                            roOdpis += castka;
                            hodnota -= castka;
                            mesicuUzPrvni += 1;
                        }
                    }
                }
            }
            // Fixed monthly amount: every accruing month adds MesicniOpravkyCastka, and only the
            // final cap stops the total from passing the remaining value.
            if (karta.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Zadanou_částkou)
            {
                int mesicuUzPrvni = 0;
                if (kcProvoz < rokDatumOd)
                {
                    mesicuUzPrvni = (rokDatumOd.Year - kcProvoz.Year) * 12 + (rokDatumOd.Month - kcProvoz.Month);
                }
                decimal hodnota = vstupniCena - jizOdepsano;

                for (DateTime zaDatum = rokDatumOd; zaDatum <= rokDatumOd.AddMonths(mesic).AddDays(-1); zaDatum = zaDatum.AddMonths(1))
                {
                    foreach (var zm in sumyzmen.Where(x => x.KalRok == zaDatum.Year && x.KalMesic == zaDatum.Month))
                    {
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                        {
                            vstupniCena += zm.Castka;
                            hodnota += zm.Castka;
                        }
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku)
                        {
                            odepsano += zm.Castka;
                        }
                        if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis)
                        {
                            odpisyLetos += zm.Castka;
                        }
                    }
                    if (kcProvoz.Year <= zaDatum.Year)
                    {
                        if (kcProvoz.Year != zaDatum.Year || kcProvoz.Month <= zaDatum.Month)
                        {
                            decimal castka = 0;
                            castka = karta.MesicniOpravkyCastka;
                            roOdpis += castka;
                            hodnota -= castka;
                            mesicuUzPrvni += 1;
                        }
                    }
                }
            }
            // Uses danovyOdpis as the full-year amount. This year's purchases, improvements and
            // write-offs are added, but residual-value disposals are not, so odepsano stays at the
            // passed-in value. The figure is prorated over the months from the entry month.
            // Example: Jan–Dec year, entry in May, danovyOdpis 24000, mesic 7 gives 4 skipped
            // months and 24000/8*3 = 9000; a card entered before the period gives 24000/12*mesic.
            if (karta.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Účetní_jako_daňové)
            {
                foreach (var zm in sumyzmen)
                {
                    if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis)
                    {
                        odpisyLetos += zm.Castka;
                    }
                    if (zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || zm.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                    {
                        vstupniCena += zm.Castka;
                    }
                }

                roOdpis = danovyOdpis;
                // An empty string, not null, is returned as the error text on this path; callers
                // testing with IsNullOrWhiteSpace read it as success.
                chyba = "";
                int mesicuUzPrvni = 0;
                if (karta.DatumZarazeni != null && karta.DatumZarazeni >= rokDatumOd)
                {
                    if (rokDatumOd.Year == karta.DatumZarazeni.Value.Year)
                    {
                        mesicuUzPrvni = karta.DatumZarazeni.Value.Month - rokDatumOd.Month;
                    }
                    else if (rokDatumOd.Year < karta.DatumZarazeni.Value.Year)
                    {
                        // Covers a period that starts mid-year when entry falls in the next
                        // calendar year. Example: period 2023-07-01..2024-06-30 and entry in
                        // February 2024 give 2 - 7 + 12 = 7 skipped months.
                        mesicuUzPrvni = karta.DatumZarazeni.Value.Month - rokDatumOd.Month + 12;
                    }
                }
                mesicuUzPrvni = System.Math.Min(mesicuUzPrvni, mesicuVRoce);
                int mesicuZbyva = mesicuVRoce - mesicuUzPrvni;
                int castRoku = mesic - mesicuUzPrvni;
                if (mesicuZbyva > 0)
                {
                    roOdpis = Torravio.Framework.AXMath.Round(roOdpis / mesicuZbyva * castRoku, 2);
                }
            }


            // Rounding up and capping apply to the cumulative amount for every method, before this
            // year's booked write-offs are subtracted.
            roOdpis = System.Math.Ceiling(roOdpis);
            roOdpis = System.Math.Min(vstupniCena - odepsano, roOdpis);
            // ber automaticky odpis v tomto roce v potaz když počítám měsíční odpis
            if (odecistLetosni)
            {
                // Turns the cumulative figure into the increment for the month. Example: 540
                // accrued through March with 360 booked in January and February leaves 180.
                roOdpis -= odpisyLetos;
            }
            res = new Tuple<decimal, string>(roOdpis, chyba);
            return res;
        }

        /// <summary>
        /// plny vypocet daně s rozborem na mesice, hledani v pohybech pro vstupni cenu a cenu uchovanou
        /// </summary>
        /// <param name="odRoku">rok ve windows nastaveni pro zobrazení kalendáre</param>
        public static Collection<CursorPlanovaneOdpisyDanove> NaplnCursorPlanOdpisDanovy(Majetek karta, UcetniRok odRoku)
        {
            // Builds one row per year in two passes: actual rows from earlier movements, then plan
            // rows from odRoku on. A card with Neodepisovat gets an empty collection. Plan rows
            // come from DejUcetniOdpis for Účetní_odpisy_uznané_daňově and from DejDanovyOdpis
            // otherwise.
            Collection<CursorPlanovaneOdpisyDanove> colOdpisy = new Collection<CursorPlanovaneOdpisyDanove>();
            decimal cenaPorizeni = 0;
            decimal zhodnoceni = 0;
            decimal odpisyDrive = 0; ;
            int letOdpisovaniUzBylo = 0;
            int letOdpisovaniUzBylo2 = 0;
            DateTime datumOd = odRoku.DatumOd;
            if (karta.ZpusobDanovychOdpisu != ZpusobDanovehoOdpisuMajetkuEnum.Neodepisovat)
            {
                // Ordering by date matters: rows are created in year order, and each new row's
                // OdpisDrive snapshots the write-offs accumulated before that year.
                foreach (var pohyb in karta.Pohyby.Where(x => (x.DruhZmeny?.JeDanovaZmena ?? false) && x.DatumZmeny < datumOd).OrderBy(x => x.DatumZmeny))
                {
                    // Assigns the movement to the year that starts in odRoku's start month.
                    // Example: with a July start, a movement on 2022-03-15 belongs to 2021. Only
                    // the month is compared, and a January start never shifts the year.
                    int rokPohybu = pohyb.DatumZmeny.Value.Year;
                    if (pohyb.DatumZmeny.Value.Month < datumOd.Month)
                    {
                        rokPohybu -= 1;
                    }
                    var radek = colOdpisy.FirstOrDefault(x => x.KalendarniRok == rokPohybu);

                    if (radek == null)
                    {
                        radek = new CursorPlanovaneOdpisyDanove();
                        radek.KalendarniRok = rokPohybu;
                        radek.DatumOd = new DateTime(rokPohybu, datumOd.Month, 1);
                        radek.DatumDo = radek.DatumOd.AddYears(1).AddDays(-1);
                        radek.Druh = OdpisPlanSkutecnostEnum.Skutečnost;
                        radek.OdpisDrive = odpisyDrive;
                        colOdpisy.Add(radek);
                    }
                    if (pohyb.DruhZmeny.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Pořízení)
                    {
                        radek.CenaPorizeni += pohyb.Castka;
                        cenaPorizeni += pohyb.Castka;
                    }
                    else if (pohyb.DruhZmeny.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                    {
                        radek.Zhodnoceni += pohyb.Castka;
                        zhodnoceni += pohyb.Castka;
                        // An improvement resets the second counter, so letOdpisovaniUzBylo2 holds
                        // only the years counted since the latest improvement.
                        letOdpisovaniUzBylo2 = 0;
                    }
                    else if (pohyb.DruhZmeny.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Odpis)
                    {
                        radek.Odpis += pohyb.Castka;
                        odpisyDrive += pohyb.Castka;
                        letOdpisovaniUzBylo += pohyb.LetOdpisovani;
                        letOdpisovaniUzBylo2 += pohyb.LetOdpisovani;
                    }
                    // Row prices are overwritten with running totals, so each row shows cumulative
                    // prices as of its last movement. Zustatek is then those prices minus the
                    // earlier and this year's write-offs.
                    radek.CenaPorizeni = cenaPorizeni;
                    radek.Zhodnoceni = zhodnoceni;
                    radek.Zustatek = radek.CenaPorizeni + radek.Zhodnoceni - radek.OdpisDrive - radek.Odpis;
                }
                bool pokracovatOdpis = true;
                // secist aktuální pohyby
                foreach (var pohyb in karta.Pohyby.Where(x => (x.DruhZmeny?.JeDanovaZmena ?? false) && x.DatumZmeny >= odRoku.DatumOd && x.DatumZmeny <= odRoku.DatumDo).OrderBy(x => x.DatumZmeny))
                {
                    if (pohyb.DruhZmeny.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Pořízení)
                    {
                        cenaPorizeni += pohyb.Castka;
                    }
                    else if (pohyb.DruhZmeny.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                    {
                        zhodnoceni += pohyb.Castka;
                    }
                }
                // For the accelerated method after an improvement, the plan continues the count
                // since the improvement, which selects the later-year formula with
                // ZhodnocenyZrychlene.
                if (karta.DatumZhodnoceni != null && karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Zrychleně_dle_skupiny)
                {
                    letOdpisovaniUzBylo = letOdpisovaniUzBylo2;
                }
                while (pokracovatOdpis)
                {
                    // Stops once a card entered before the current plan year has nothing left. A
                    // null DatumZarazeni makes the comparison false, so such cards rely on the
                    // zero-amount stop below.
                    if (karta.DatumZarazeni < datumOd && cenaPorizeni + zhodnoceni - odpisyDrive <= 0)
                    {
                        pokracovatOdpis = false;
                        continue;
                    }
                    int rokPohybu = datumOd.Year;
                    Tuple<decimal, string> odpis;
                    if (karta.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Účetní_odpisy_uznané_daňově)
                    {
                        // Full-year value-based call: month 12 covers a twelve-month period,
                        // odecistLetosni false keeps the cumulative figure, and jenPlan true
                        // ignores real movements so only the carried totals count.
                        odpis = DejUcetniOdpis(karta, cenaPorizeni + zhodnoceni, odpisyDrive, datumOd, datumOd.AddYears(1).AddDays(-1), 12, false, 0, true);
                    }
                    else
                    {
                        odpis = DejDanovyOdpis(karta, cenaPorizeni, zhodnoceni, letOdpisovaniUzBylo, odpisyDrive, datumOd, datumOd.AddYears(1).AddDays(-1), false);
                    }
                    // The loop ends on the first error or zero amount. The cap at the remaining
                    // value drives the amount to zero, so this is what ends the plan for the group
                    // and fixed-amount methods.
                    if (!string.IsNullOrWhiteSpace(odpis.Item2) || odpis.Item1 == 0)
                    {
                        pokracovatOdpis = false;
                        continue;
                    }
                    // A row already holding this KalendarniRok is reused and turned into a plan
                    // row; otherwise a new row covering the year from datumOd is added.
                    CursorPlanovaneOdpisyDanove radekOdpis = colOdpisy.FirstOrDefault(x => x.KalendarniRok == rokPohybu);
                    if (radekOdpis == null)
                    {
                        radekOdpis = new CursorPlanovaneOdpisyDanove();
                        radekOdpis.KalendarniRok = rokPohybu;
                        radekOdpis.DatumOd = datumOd;
                        radekOdpis.DatumDo = datumOd.AddYears(1).AddDays(-1);
                        colOdpisy.Add(radekOdpis);
                    }
                    radekOdpis.Druh = OdpisPlanSkutecnostEnum.Plán;
                    radekOdpis.CenaPorizeni = cenaPorizeni;
                    radekOdpis.Zhodnoceni = zhodnoceni;
                    radekOdpis.Odpis = odpis.Item1;
                    radekOdpis.OdpisDrive = odpisyDrive;
                    radekOdpis.Zustatek = radekOdpis.CenaPorizeni + radekOdpis.Zhodnoceni - radekOdpis.OdpisDrive - radekOdpis.Odpis;

                    // Carries the state into the next year: the accumulated amount grows, the
                    // period moves one year, and the year count rises so the next call is not
                    // treated as a first year.
                    odpisyDrive += odpis.Item1;
                    datumOd = datumOd.AddYears(1);
                    letOdpisovaniUzBylo += 1;
                }
            }
            return colOdpisy;
        }

        /// <summary>
        /// plny vypocet daně s rozborem na mesice, hledani v pohybech pro vstupni cenu a cenu uchovanou
        /// </summary>
        /// <param name="odRoku">rok ve windows nastaveni pro zobrazení kalendáre</param>
        public static Collection<CursorPlanovaneOdpisyUcetni> NaplnCursorPlanOdpisUcetni(Majetek karta, UcetniRok odRoku)
        {
            // Same two-pass layout as the plan above, driven by JeUcetniZmena and DruhZmenyUcetni,
            // with every plan row computed by DejUcetniOdpis. The starting year's purchases and
            // improvements are held apart and folded into the prices only after the first plan
            // year's amount is computed.
            Collection<CursorPlanovaneOdpisyUcetni> colOdpisy = new Collection<CursorPlanovaneOdpisyUcetni>();
            decimal cenaPorizeni = 0;
            decimal cenaPorizeniNovaja = 0;
            decimal zhodnoceni = 0;
            decimal zhodnoceniNovaja = 0;
            decimal odpisyDrive = 0;
            int letOdpisovaniUzBylo = 0;
            DateTime datumOd = odRoku.DatumOd;
            if (karta.ZpusobUcetnichOdpisu != ZpusobUcetnihoOdpisuMajetkuEnum.Neodepisovat)
            {
                foreach (var pohyb in karta.Pohyby.Where(x => (x.DruhZmeny?.JeUcetniZmena ?? false) && x.DatumZmeny < datumOd).OrderBy(x => x.DatumZmeny))
                {
                    int rokPohybu = pohyb.DatumZmeny.Value.Year;
                    if (pohyb.DatumZmeny.Value.Month < datumOd.Month)
                    {
                        rokPohybu -= 1;
                    }
                    var radek = colOdpisy.FirstOrDefault(x => x.KalendarniRok == rokPohybu);

                    if (radek == null)
                    {
                        radek = new CursorPlanovaneOdpisyUcetni();
                        radek.KalendarniRok = rokPohybu;
                        radek.DatumOd = new DateTime(rokPohybu, datumOd.Month, 1);
                        radek.DatumDo = radek.DatumOd.AddYears(1).AddDays(-1);
                        radek.Druh = OdpisPlanSkutecnostEnum.Skutečnost;
                        radek.OdpisDrive = odpisyDrive;
                        colOdpisy.Add(radek);
                    }
                    if (pohyb.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení)
                    {
                        radek.CenaPorizeni += pohyb.Castka;
                        cenaPorizeni += pohyb.Castka;
                    }
                    else if (pohyb.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                    {
                        radek.Zhodnoceni += pohyb.Castka;
                        zhodnoceni += pohyb.Castka;
                    }
                    else if (pohyb.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis)
                    {
                        radek.Odpis += pohyb.Castka;
                        odpisyDrive += pohyb.Castka;
                        letOdpisovaniUzBylo += pohyb.LetOdpisovani;
                    }
                    radek.CenaPorizeni = cenaPorizeni;
                    radek.Zhodnoceni = zhodnoceni;
                    radek.Zustatek = radek.CenaPorizeni + radek.Zhodnoceni - radek.OdpisDrive - radek.Odpis;
                }
                bool pokracovatOdpis = true;
                // secist aktuální pohyby
                foreach (var pohyb in karta.Pohyby.Where(x => (x.DruhZmeny?.JeUcetniZmena ?? false) && x.DatumZmeny >= odRoku.DatumOd && x.DatumZmeny <= odRoku.DatumDo).OrderBy(x => x.DatumZmeny))
                {
                    if (pohyb.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení)
                    {
                        cenaPorizeniNovaja += pohyb.Castka;
                    }
                    else if (pohyb.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                    {
                        // Improvements of the starting year also go into cenaPorizeniNovaja, so
                        // after folding they appear in CenaPorizeni rather than in Zhodnoceni.
                        cenaPorizeniNovaja += pohyb.Castka;
                    }
                }

                while (pokracovatOdpis)
                {
                    if (karta.DatumZarazeni < datumOd && cenaPorizeni + zhodnoceni - odpisyDrive <= 0)
                    {
                        pokracovatOdpis = false;
                        continue;
                    }
                    int rokPohybu = datumOd.Year;
                    decimal danovyOdpis = 0;
                    if (karta.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Účetní_jako_daňové)
                    {
                        // For Účetní_jako_daňové the yearly figure is the card's PlanOdpisyDanove
                        // row with the same KalendarniRok, or 0 without one. A zero figure rounds
                        // to 0 and ends the loop, so this plan stops where that plan has no row.
                        danovyOdpis = karta.PlanOdpisyDanove.FirstOrDefault(x => x.KalendarniRok == rokPohybu)?.Odpis ?? 0;
                    }
                    // Unlike the other plan, jenPlan is false here, so DejUcetniOdpis also adds
                    // each year's own Pohyby movements up to that year's end. odecistLetosni false
                    // keeps the full-year cumulative amount.
                    var odpis = DejUcetniOdpis(karta, cenaPorizeni + zhodnoceni, odpisyDrive, datumOd, datumOd.AddYears(1).AddDays(-1), 12, false, danovyOdpis, false);

                    if (!string.IsNullOrWhiteSpace(odpis.Item2) || odpis.Item1 == 0)
                    {
                        pokracovatOdpis = false;
                        continue;
                    }
                    CursorPlanovaneOdpisyUcetni radekOdpis = colOdpisy.FirstOrDefault(x => x.KalendarniRok == rokPohybu);
                    if (radekOdpis == null)
                    {
                        radekOdpis = new CursorPlanovaneOdpisyUcetni();
                        radekOdpis.KalendarniRok = rokPohybu;
                        radekOdpis.DatumOd = datumOd;
                        radekOdpis.DatumDo = datumOd.AddYears(1).AddDays(-1);
                        colOdpisy.Add(radekOdpis);
                    }
                    // Folding happens after the amount, so only the second and later plan rows
                    // carry the starting year's additions in their prices.
                    cenaPorizeni += cenaPorizeniNovaja;
                    cenaPorizeniNovaja = 0;
                    zhodnoceni += zhodnoceniNovaja;
                    zhodnoceniNovaja = 0;
                    radekOdpis.Druh = OdpisPlanSkutecnostEnum.Plán;
                    radekOdpis.CenaPorizeni = cenaPorizeni;
                    radekOdpis.Zhodnoceni = zhodnoceni;
                    radekOdpis.Odpis = odpis.Item1;
                    radekOdpis.OdpisDrive = odpisyDrive;
                    radekOdpis.Zustatek = radekOdpis.CenaPorizeni + radekOdpis.Zhodnoceni - radekOdpis.OdpisDrive - radekOdpis.Odpis;

                    odpisyDrive += odpis.Item1;
                    datumOd = datumOd.AddYears(1);
                    letOdpisovaniUzBylo += 1;
                }
            }
            return colOdpisy;
        }

        #region ODPISY

        /// <summary>
        /// Generates the closing month's write-off rows. It finds the document series and the
        /// write-off change kind, and reuses or creates the month's document. It then adds one row
        /// per eligible card with a nonzero month amount and saves only if no exception occurred.
        /// Missing lookups return false with a message appended to protokol; a null uzaverka
        /// returns true without doing anything.
        /// </summary>
        public static bool VytvorDokladUcetniOdpisy(UzaverkaMajetku uzaverka, ref string protokol)
        {
            bool result = true;
            if (uzaverka != null)
            {
                using (DatovyProstor space = new DatovyProstor(typeof(ZmenaMajetku).Name, false))
                {
                    try
                    {
                        int diZmenaMajetku = SupervisorKlasikCore.DejKlicDataInfa(typeof(ZmenaMajetku));
                        // The series is looked up for the closing month's accounting year, for the
                        // ZmenaMajetku document type key and with Rada "ZO"; the same lookup is
                        // repeated in the storno method.
                        RadaDokladu radaDokladu = space
                            .Query<RadaDokladu>()
                            .FirstOrDefault(x => x.UcetniRok.Oid == uzaverka.Mesic.UcetniRok.Oid && x.TypDokladu.Oid == diZmenaMajetku && x.Rada == "ZO");
                        if (radaDokladu == null)
                        {
                            SupervisorCore.ShowDialogMessage("Nenalezena řada dokladů pro odpis", "");
                            protokol += "Nenalezena řada dokladů pro odpis" + Environment.NewLine;
                            return false;
                        }

                        DruhZmenyMajetku dzOdpis = space
                           .Query<DruhZmenyMajetku>()
                           .FirstOrDefault(x => x.Kod == "99");
                        if (dzOdpis == null)
                        {
                            SupervisorCore.ShowDialogMessage("Nenalezen druh změny pro odpis - kód 99", "");
                            protokol += "Nenalezen druh změny pro odpis - kód 99" + Environment.NewLine;
                            return false;
                        }

                        // One document per month: its number is the series start plus the month
                        // number. Example: CisloOd 1000 and month 3 give 1003, so a rerun finds
                        // the same document.
                        long cisloDokladu = radaDokladu.CisloOd + uzaverka.Mesic.Cislo;
                        ZmenaMajetku dokladZmenyMajetku = space.Query<ZmenaMajetku>().Where(x => x.Cislo == cisloDokladu && x.Rada.Oid == radaDokladu.Oid).FirstOrDefault();
                        // Only the rows whose DruhZmeny is the code-99 kind are deleted; any other
                        // rows on an existing document stay.
                        if (dokladZmenyMajetku != null)
                        {
                            //  bud odpisy nejsou navazane nebo to regeneruji a je potřeba je vymazat
                            space.Session.Delete(dokladZmenyMajetku.Radky.Where(x => x.DruhZmeny != null && x.DruhZmeny.Oid == dzOdpis.Oid).ToList());
                        }
                        else
                        {
                            // A new document is kept only if Doklad.Poridit returns a
                            // ZmenaMajetku; otherwise dokladZmenyMajetku stays null and the branch
                            // below reports that it cannot be created.
                            Doklad doklad = Doklad.Poridit(radaDokladu, cisloDokladu);
                            if (doklad is ZmenaMajetku zmenaMajetku)
                            {
                                dokladZmenyMajetku = zmenaMajetku;
                            }
                        }
                        if (dokladZmenyMajetku != null)
                        {
                            // One rate collection is shared by all cards, so rates are loaded
                            // once. They are read only when a card's method makes DejUcetniOdpis
                            // call DejDanovyOdpis.
                            XPCollection<OdpisoveSazbyMajetku> colSazby = new XPCollection<OdpisoveSazbyMajetku>(space);
                            dokladZmenyMajetku.DruhDokladu = DruhZmenovehoDokladuMajetkuEnum.Uzávěrkový_doklad;
                            dokladZmenyMajetku.Datum = uzaverka.Mesic.DatumDo;
                            SupervisorCore.ShowWaitWindow("Vytváří se účetní odpisy ...");
                            // Count() runs the query once for the progress total, and the foreach
                            // runs it again to enumerate the cards.
                            var colMajetek = space.Query<Majetek>().Where(x => !x.JeDrobny);
                            int celkem = colMajetek.Count();
                            int spocteno = 0;
                            int naplneno = 0;
                            decimal sumaOdpisy = 0;
                            foreach (Majetek karta in colMajetek)
                            {
                                // Skips every card that has a row of a JeVyrazeni change kind on a
                                // document dated up to the month end.
                                if (!space.Query<RadekZmenaMajetku>().Where(x => x.Majetek.Oid == karta.Oid && x.Doklad.Datum <= uzaverka.Mesic.DatumDo && x.DruhZmeny.JeVyrazeni).Any())
                                {
                                    spocteno += 1;
                                    SupervisorCore.ShowWaitWindow(string.Format("Vytváří se účetní odpisy {0}/{1}", spocteno, celkem));
                                    // predvyrazenim true keeps a disposal inside the year from
                                    // halving the tax-based figure. odecistLetosni true subtracts
                                    // the write-offs already booked this year, so the row holds
                                    // only this month's increment.
                                    Tuple<decimal, string> odpis = BLMajetek.DejUcetniOdpis(karta, uzaverka.Mesic, false, true, true, colSazby);
                                    if (odpis.Item1 != 0)
                                    {
                                        RadekZmenaMajetku radekZmenaMajetku = new RadekZmenaMajetku(space);
                                        radekZmenaMajetku.Majetek = karta;
                                        radekZmenaMajetku.DruhZmeny = dzOdpis;
                                        radekZmenaMajetku.DatumZmeny = uzaverka.Mesic.DatumDo;
                                        radekZmenaMajetku.Castka = odpis.Item1;
                                        radekZmenaMajetku.Stredisko = karta.NaStredisku;
                                        radekZmenaMajetku.Cinnost = karta.NaCinnost;
                                        radekZmenaMajetku.Zakazka = karta.NaZakazce;
                                        radekZmenaMajetku.Stroj = karta.Stroj;
                                        dokladZmenyMajetku.Radky.Add(radekZmenaMajetku);
                                        naplneno += 1;
                                        sumaOdpisy += radekZmenaMajetku.Castka;
                                    }
                                }
                            }
                            // The total counts only rows actually added; cards skipped or with a
                            // zero amount are excluded from both numbers.
                            protokol += string.Format("Vypočteny odpisy pro {0} karet, celkem {1} Kč{2}", naplneno, sumaOdpisy, Environment.NewLine);
                            SupervisorCore.HideWaitForm();
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage(string.Format("Nelze vytvořit změnový doklad - řada {0} číslo {1}", radaDokladu, cisloDokladu));
                            protokol += string.Format("Nelze vytvořit změnový doklad - řada {0} číslo {1}", radaDokladu, cisloDokladu) + Environment.NewLine;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception replaces protokol instead of appending to it, and result
                        // false prevents the save below, so none of the rows are stored.
                        result = false;
                        protokol = string.Format("Neočekávaná chyba - {0}", ex.Message);
                    }
                    if (result)
                    {
                        // All deletions and new rows are persisted in this single save; on failure
                        // protokol is replaced with the data space's exception message.
                        result = space.Save(true);
                        if (!result)
                        {
                            protokol = string.Format("Neočekávaná chyba při uložení změn - {0}", space.Exception?.Message);
                        }
                    }
                }

            }
            return result;
        }
        /// <summary>
        /// Removes the month's write-off rows with the same series, change kind and number rules as
        /// the generator. A missing document sets result false, so nothing is saved. Lookup
        /// failures return false immediately, and exceptions replace protokol and skip the save.
        /// </summary>
        public static bool StornujDokladUcetniOdpisy(UzaverkaMajetku uzaverka, ref string protokol)
        {
            bool result = true;
            if (uzaverka != null)
            {
                using (DatovyProstor space = new DatovyProstor(typeof(ZmenaMajetku).Name, false))
                {
                    try
                    {
                        int diZmenaMajetku = SupervisorKlasikCore.DejKlicDataInfa(typeof(ZmenaMajetku));
                        RadaDokladu radaDokladu = space
                            .Query<RadaDokladu>()
                            .FirstOrDefault(x => x.UcetniRok.Oid == uzaverka.Mesic.UcetniRok.Oid && x.TypDokladu.Oid == diZmenaMajetku && x.Rada == "ZO");
                        if (radaDokladu == null)
                        {
                            SupervisorCore.ShowDialogMessage("Nenalezena řada dokladů pro odpis", "");
                            protokol += "Nenalezena řada dokladů pro odpis" + Environment.NewLine;
                            return false;
                        }
                        DruhZmenyMajetku dzOdpis = space
                           .Query<DruhZmenyMajetku>()
                           .FirstOrDefault(x => x.Kod == "99");
                        if (dzOdpis == null)
                        {
                            SupervisorCore.ShowDialogMessage("Nenalezen druh změny pro odpis - kód 99", "");
                            protokol += "Nenalezen druh změny pro odpis - kód 99" + Environment.NewLine;
                            return false;
                        }

                        long cisloDokladu = radaDokladu.CisloOd + uzaverka.Mesic.Cislo;
                        ZmenaMajetku dokladZmenyMajetku = space.Query<ZmenaMajetku>().Where(x => x.Cislo == cisloDokladu && x.Rada.Oid == radaDokladu.Oid).FirstOrDefault();
                        if (dokladZmenyMajetku != null)
                        {
                            space.Session.Delete(dokladZmenyMajetku.Radky.Where(x => x.DruhZmeny != null && x.DruhZmeny.Oid == dzOdpis.Oid).ToList());
                            dokladZmenyMajetku.ForceObjectValidation();
                            protokol += string.Format("Stornovány odpisy na dokladu - řada {0} číslo {1}", radaDokladu, cisloDokladu) + Environment.NewLine;
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage(string.Format("Nenalezen změnový doklad ke stornu - řada {0} číslo {1}", radaDokladu, cisloDokladu));
                            protokol += string.Format("Nenalezen změnový doklad ke stornu - řada {0} číslo {1}", radaDokladu, cisloDokladu) + Environment.NewLine;
                            result = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        protokol = string.Format("Neočekávaná chyba - {0}", ex.Message);

                    }
                    if (result)
                    {
                        result = space.Save(true);
                        if (!result)
                        {
                            protokol = string.Format("Neočekávaná chyba při uložení změn - {0}", space.Exception?.Message);
                        }
                    }

                }
            }
            return result;
        }
        #endregion
        #region Zúčtování

        /// <summary>
        /// Posts each change document of the closing month that is marked JeUcetniDoklad and not
        /// yet posted. Each document is saved on its own right after posting, so a failure affects
        /// only that document. Failed documents are counted and their messages collected, then
        /// appended after the total. An exception stops the loop, but the counts reached so far are
        /// still reported.
        /// </summary>
        public static bool ZuctujZmenoveDOklady(UzaverkaMajetku uzaverka, ref string protokol)
        {
            bool result = true;
            if (uzaverka != null)
            {

                using (DatovyProstor space = new DatovyProstor(typeof(ZmenaMajetku).Name, false))

                {
                    int zuctovano = 0, chybaUcto = 0;
                    string sChyby = "";
                    try
                    {
                        var zmenoveDoklady = space.Query<ZmenaMajetku>().Where(x => x.JeUcetniDoklad && !x.JeZuctovan && x.Datum >= uzaverka.Mesic.DatumOd && x.Datum <= uzaverka.Mesic.DatumDo);
                        int vse = zmenoveDoklady.Count();
                        foreach (ZmenaMajetku dok in zmenoveDoklady)
                        {
                            // The flag is set before posting on every document, including those
                            // that later fail.
                            dok.OtevrenJenKZuctovani = true;
                            string chyba = "";
                            // ZuctujDoklad reports its reason through chyba, which goes into the
                            // collected messages together with any save exception.
                            if (dok.ZuctujDoklad(ref chyba))
                            {
                                if (space.Ulozit())
                                {
                                    zuctovano += 1;
                                    continue;
                                }
                                else
                                {
                                    sChyby += $"Doklad {dok.ThisString}:{chyba}{space.Exception?.Message}{Environment.NewLine}";
                                    // Prerusit(false) is called after every failure before the
                                    // next document is handled, and the failure marks the whole
                                    // run as unsuccessful.
                                    space.Prerusit(false);
                                    chybaUcto += 1;
                                    result = false;
                                }
                            }
                            else
                            {
                                sChyby += $"Doklad {dok.ThisString}:{chyba}{Environment.NewLine}";
                                space.Prerusit(false);
                                chybaUcto += 1;
                                result = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sChyby += $"Neočekávána chyba {ex.Message}{Environment.NewLine}účtováni přerušeno{Environment.NewLine}";
                        result = false;
                    }
                    protokol += $"Celkem zúčtováno {zuctovano} dokladů.{Environment.NewLine}";
                    if (chybaUcto > 0)
                    {
                        protokol += $"Při zúčtování {chybaUcto} dokladů se vyskytla chyba a nebylo je možné zúčtovat{Environment.NewLine}{sChyby}{Environment.NewLine}";
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Unposts every posted change document dated in the closing month; JeUcetniDoklad is not
        /// tested here. A document whose accounting month is closed is skipped with that reason.
        /// Each of the others is unposted and saved on its own.
        /// </summary>
        public static bool OductujZmenoveDOklady(UzaverkaMajetku uzaverka, ref string protokol)
        {
            bool result = true;
            if (uzaverka != null)
            {

                using (DatovyProstor space = new DatovyProstor(typeof(ZmenaMajetku).Name, false))

                {
                    int zuctovano = 0, chybaUcto = 0;
                    string sChyby = "";
                    try
                    {
                        var zmenoveDoklady = space.Query<ZmenaMajetku>().Where(x => x.JeZuctovan && x.Datum >= uzaverka.Mesic.DatumOd && x.Datum <= uzaverka.Mesic.DatumDo);
                        int vse = zmenoveDoklady.Count();
                        foreach (ZmenaMajetku dok in zmenoveDoklady)
                        {
                            bool proceed = true;
                            dok.OtevrenJenKZuctovani = true;
                            string chyba = "";
                            // A closed month sets proceed false without calling OductujDoklad, so
                            // the document stays posted and is counted as a failure.
                            if (dok.JeUzavrenUcetniMesic)
                            {
                                proceed = false;
                                chyba = "Účetní měsíc již uzavřen";
                            }
                            else
                            {
                                dok.OductujDoklad();
                                if (space.Ulozit())
                                {
                                    zuctovano += 1;
                                }
                                else
                                {
                                    proceed = false;
                                }
                            }
                            if (!proceed)
                            {
                                // The message joins chyba with the data space's exception text: a
                                // closed month fills only the first, and a failed save usually
                                // only the second.
                                sChyby += $"Doklad {dok.ThisString}:{chyba}{space.Exception?.Message}{Environment.NewLine}";
                                space.Prerusit(false);
                                chybaUcto += 1;
                                result = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sChyby += $"Neočekávána chyba {ex.Message}{Environment.NewLine} Odúčtováni přerušeno{Environment.NewLine}";
                        result = false;
                    }
                    // The total counts only documents whose save succeeded; collected failure
                    // details follow only when at least one document failed.
                    protokol += $"Celkem odúčtováno {zuctovano} dokladů.{Environment.NewLine}";
                    if (chybaUcto > 0)
                    {
                        protokol += $"Při odúčtování {chybaUcto} dokladů se vyskytla chyba a nebylo je možné odúčtovat{Environment.NewLine}{sChyby}{Environment.NewLine}";
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
