/*
 * Computes stock turnover for each product, or for each product and warehouse-group analytic, over
 * an inclusive day range. Nacti filters the movement query and groups it into one summed row per
 * key and day. All movements dated before the range are folded into a single flagged row on the
 * start date, which carries the opening stock. It then groups those rows in memory and passes each
 * key's rows to Spocitej. Spocitej derives the average stock from the opening and closing stock
 * only, and from that the turnover ratio and the days of turnover.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public static class ObratkovostZasob
    {
        public static Dictionary<(int ProduktOid, string Analytika), VysledekObratkovostiZasob> Nacti(
            IQueryable<PohybProduktu> pohyby,
            DateTime odeDne,
            DateTime poDen,
            bool podleAnalytiky)
        {
            // Both ends are cut to midnight, so the whole end day is included and the range is
            // inclusive at both ends.
            var od = odeDne.Date;
            var doDne = poDen.Date;
            // Throws ArgumentException when the start is after the end, before any query is built.
            OverObdobi(od, doDne);

            // Movements before the start are kept, because they make up the opening stock.
            // Movements after the end day are dropped, so Spocitej never sees them from here.
            var zaklad = pohyby.Where(p =>p.Produkt.JeSkladovaPolozka && !p.NeskladovyPohyb && p.Doklad.Datum.Date <= doDne);
            List<DenniObratZasoby> denni;

            if (podleAnalytiky)
            {
                // A null analytic becomes "" so the dictionary key is never null. PredObdobim is
                // part of the key, so a pre-period group and a group of movements dated on the
                // start day share the date od but stay separate rows.
                var s = zaklad.GroupBy(p => new
                {
                    ProduktOid = p.Produkt.Oid,
                    Analytika = p.Sklad.Skupina.Analytika ?? "",
                    PredObdobim = p.Doklad.Datum < od,
                    Datum = p.Doklad.Datum < od ? od : p.Doklad.Datum.Date
                });
                // Receipts add to the quantity and any other side subtracts. The turnover issue
                // counts only issues dated on or after the start whose DP is set and has JeObrat,
                // so pre-period rows always carry 0.
                denni = s.Select(g => new DenniObratZasoby
                {
                    ProduktOid = g.Key.ProduktOid,
                    Analytika = g.Key.Analytika,
                    PredObdobim = g.Key.PredObdobim,
                    Datum = g.Key.Datum,
                    ZmenaMnozstvi = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi),
                    ObratVydejMnozstvi = g.Sum(x => x.Doklad.Datum >= od && x.Strana == DruhPrijemVydejEnum.Výdej && x.DP != null && x.DP.JeObrat ? x.Mnozstvi : 0d)
                }).ToList();
            }
            else
            {
                // Same grouping without the analytic, so all warehouses of a product merge into
                // one key with Analytika "".
                var skupinovani = zaklad.GroupBy(p => new
                {
                    ProduktOid = p.Produkt.Oid,
                    PredObdobim = p.Doklad.Datum < od,
                    Datum = p.Doklad.Datum < od ? od : p.Doklad.Datum.Date
                });
                denni = skupinovani.Select(g => new DenniObratZasoby
                {
                    ProduktOid = g.Key.ProduktOid,
                    Analytika = "",
                    PredObdobim = g.Key.PredObdobim,
                    Datum = g.Key.Datum,
                    ZmenaMnozstvi = g.Sum(x => x.Strana == DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi),
                    ObratVydejMnozstvi = g.Sum(x => x.Doklad.Datum >= od && x.Strana == DruhPrijemVydejEnum.Výdej && x.DP != null && x.DP.JeObrat ? x.Mnozstvi : 0d)
                }).ToList();
            }

            // ToList has already run the query, so this grouping happens in memory and calls
            // Spocitej once per (product, analytic) key.
            return denni
                .GroupBy(x => (x.ProduktOid, x.Analytika))
                .ToDictionary(
                    g => g.Key,
                    g => Spocitej(g, od, doDne));
        }

        public static VysledekObratkovostiZasob Spocitej(
            IEnumerable<DenniObratZasoby> pohyby,
            DateTime odeDne,
            DateTime poDen)
        {
            var od = odeDne.Date;
            var doDne = poDen.Date;
            OverObdobi(od, doDne);

            // Inclusive count of days: 1 Jan to 31 Jan gives 30 + 1 = 31.
            int pocetDni = (doDne - od).Days + 1;

            var radky = pohyby.ToList();
            double pocatecniStav = radky.Where(x => x.PredObdobim).Sum(x => x.ZmenaMnozstvi);
            // Rows outside the range or flagged pre-period are ignored here. Closing stock is the
            // opening stock plus the net change inside the range.
            var bezOd = radky.Where(x => !x.PredObdobim && x.Datum.Date >= od && x.Datum.Date <= doDne).ToList();
            double konecnyStav = pocatecniStav + bezOd.Sum(x => x.ZmenaMnozstvi);
            double obratVydej = bezOd.Sum(x => x.ObratVydejMnozstvi);
            // Example: an opening stock of 100 and a closing stock of 60 give an average of 80. A
            // turnover issue of 160 over 31 days then gives a ratio of 2 and 31 × 80 / 160 = 15.5
            // days.
            double prumernaZasoba = (pocatecniStav + konecnyStav) / 2d;

            double? obratkovost = null;
            double? dobaObratu = null;
            string poznamka;

            // The checks run in order, and when the average is non-positive or the issue is
            // negative, both the ratio and the days stay null with a note.
            if (prumernaZasoba <= 0)
            {
                poznamka = "Nulová nebo záporná průměrná zásoba";
            }
            else if (obratVydej < 0)
            {
                poznamka = "Záporný čistý obratový výdej";
            }
            else
            {
                obratkovost = obratVydej / prumernaZasoba;
                // With zero issue the ratio is 0, but the days stay null so nothing is divided by
                // zero.
                if (obratVydej > 0)
                {
                    dobaObratu = pocetDni * prumernaZasoba / obratVydej;
                    poznamka = "";
                }
                else
                    poznamka = "Bez obratového výdeje";
            }

            return new VysledekObratkovostiZasob(prumernaZasoba, obratVydej, obratkovost, dobaObratu, poznamka);
        }

        private static void OverObdobi(DateTime od, DateTime doDne)
        {
            if (od > doDne)
                throw new ArgumentException("Datum od nesmí být pozdější než datum do.");
        }
    }

    /// <summary>
    /// One summed row per key and day. Rows with PredObdobim set carry only opening stock.
    /// </summary>
    public sealed class DenniObratZasoby
    {
        public int ProduktOid { get; set; }
        public string Analytika { get; set; }
        public bool PredObdobim { get; set; }
        public DateTime Datum { get; set; }
        public double ZmenaMnozstvi { get; set; }
        public double ObratVydejMnozstvi { get; set; }
    }

    /// <summary>
    /// Immutable result, and Obratkovost and DobaObratuDny are null whenever the note is non-empty.
    /// </summary>
    public sealed class VysledekObratkovostiZasob
    {
        public VysledekObratkovostiZasob(
            double prumernaZasobaMnozstvi,
            double obratVydejMnozstvi,
            double? obratkovost,
            double? dobaObratuDny,
            string poznamka)
        {
            PrumernaZasobaMnozstvi = prumernaZasobaMnozstvi;
            ObratVydejMnozstvi = obratVydejMnozstvi;
            Obratkovost = obratkovost;
            DobaObratuDny = dobaObratuDny;
            Poznamka = poznamka;
        }

        public double PrumernaZasobaMnozstvi { get; }
        public double ObratVydejMnozstvi { get; }
        public double? Obratkovost { get; }
        public double? DobaObratuDny { get; }
        public string Poznamka { get; }
    }
}
