/*
 * Sets robot minimum and maximum stock quantities on stock cards from past delivery-note issues.
 * NaplnMinMaxZboziPodleDostupnosti loads the cards and all issues in the look-back window, sums
 * each card's issues into fixed-length periods, and turns them into a daily demand with
 * dejhodnotuprodeju, which uses median or a weighted average. dejVelikostVzorkuPredpovedi and
 * dejPocetVzorkuPredpovedi set the period length and count. prodejMinMax, nakupMinMax and
 * dejPosledniNakupnicenu pair a sale with its latest earlier purchase, and jedobryprodej checks
 * the markup against MarzeDobrehoProdeje.
 */
using Torravio.Framework;
using Torravio.Model;
using Torravio.WMS;
using DevExpress.Xpo.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// MODEL
    ///1) Výróba predikcie dopytu (koľko kusov sa predá v jednotlivých dňoch)
    ///2) Predikcia(min / max je = predajný dopyt na dni zásobovania * bezpečnostná zásoba)
    /// </summary>

    public static partial class BLRobotMinMax
    {
        /// <summary>
        /// ; do hlavného GF
        /// </summary>
        [GodFunction]
        public static void NaplnMINMAX()
        {
            // Full run: every product, every warehouse, today's date and the default number of
            // periods.
            NaplnMinMaxZboziPodleDostupnosti(null, null, 0, null, 0);

        }

        /// <summary>
        /// Naplní robotické minimum a maximum skladových karet produktů, u kterých se MINMAX počítá: denní
        /// prodejní dopyt (výdeje dodacími listy ve vzorcích po dejVelikostVzorkuPredpovedi dnech zpět od data,
        /// nejnovější vzorek první, spojené dejhodnotuprodeju) krát počet dní zásoby minima, resp. maxima.
        /// Bez výběru produktů všechny karty; sklad 0 znamená všechny sklady; bez data dnes.
        /// </summary>
        public static void NaplnMinMaxZboziPodleDostupnosti(PrubehBehuUlohy prubeh, int[] produkty, int sklad, DateTime? kDatu = null, int pocetVzorku = 0)
        {
            var datum = (kDatu ?? DateTime.Today).Date;
            int velikost = dejVelikostVzorkuPredpovedi() ?? 30;
            // A positive pocetVzorku overrides the default of 12 periods.
            int pocet = pocetVzorku > 0 ? pocetVzorku : dejPocetVzorkuPredpovedi() ?? 12;
            // The window covers velikost * pocet days ending at datum; with 30 and 12, od is datum
            // minus 359 days, so 360 days in all.
            var od = datum.AddDays(-velikost * pocet + 1);
            using (var prostor = new DatovyProstor())
            {
                // Products and warehouse are filtered in the query. The null checks and the MINMAX
                // flag are applied in memory after loading.
                var karty = prostor.Query<SkladovaKarta>().Where(x => (produkty == null || produkty.Contains(x.Polozka.Oid)) && (sklad == 0 || x.Sklad.Oid == sklad)).ToList()
                    .Where(x => x.Polozka != null && x.Sklad != null && x.Polozka.PocitatMINMAXZasobu).ToList();
                // All issues in the window are loaded once and then matched to each card in
                // memory. The upper bound datum + 1 day includes the whole of datum.
                var vydeje = prostor.Query<PohybProduktu>().Where(p => p.Strana == DruhPrijemVydejEnum.Výdej && !p.NeskladovyPohyb && p.Doklad is DodaciList
                    && p.Doklad.Datum >= od && p.Doklad.Datum < datum.AddDays(1)).ToList();
                foreach (var karta in karty)
                {
                    // Index 0 is the newest period. dejhodnotuprodeju depends on this order.
                    var prodeje = new double[pocet];
                    // An issue 45 days before datum falls into period 45 / 30 = 1. Because od
                    // bounds the window, the index stays below pocet.
                    foreach (var vydej in vydeje.Where(x => x.Produkt?.Oid == karta.Polozka.Oid && x.Sklad?.Oid == karta.Sklad.Oid))
                        prodeje[(int)(datum - vydej.Doklad.Datum.Date).TotalDays / velikost] += vydej.Mnozstvi;
                    // The period value is divided by velikost to get demand per day.
                    var dopytZaDen = dejhodnotuprodeju(prodeje, (karta.Sklad.Oid, karta.Polozka.Oid, karta.Oid), velikost, pocet) / velikost;
                    if (karta.Polozka.PocitatMinZasobu)
                        karta.RobotMinimalniMnozstvi = Math.Round(dopytZaDen * (karta.PocetDnuZasobyMin ?? 0), 3);
                    if (karta.Polozka.PocitatMaxZasobu)
                        karta.RobotMaximalniMnozstvi = Math.Round(dopytZaDen * (karta.PocetDnuZasobyMax ?? 0), 3);
                }
                // All card changes are saved together. A failed save rethrows the exception stored
                // on the data space.
                if (!prostor.Save(true))
                    throw prostor.Exception;
                if (prubeh != null)
                    prubeh.TextLogu = $"Minimum a maximum přepočteno na {karty.Count} skladových kartách.";
            }
        }

        public static nakupMinMax? dejPosledniNakupnicenu(BLRobotMinMax.prodejMinMax prodej, IEnumerable<BLRobotMinMax.nakupMinMax> nakupy)
        { 
            // Returns the latest purchase dated on or before the sale, or null if there is none.
            return nakupy.Where(x => x.datum <= prodej.datum).OrderBy(x => x.datum).LastOrDefault();
        }

    public class prodejMinMax
    {
        public int produkt { get; set; }
        public int sklad { get; set; }
        public bool jeobjednavka { get; set; }
        public DateTime datum { get; set; }
        public double mnozstvi { get; set; }

        public decimal prodejnicena { get; set; }

        /// <summary>
        /// Podle toho se dá/nedá řídit homogenizace nákupních cen zboží 
        /// </summary>
        public bool jedobryprodej
        {
            get
            {
                int pocProcent = 100;
                if (BLRobotMinMax.MarzeDobrehoProdeje == null)
                    return true;
                if (nakup?.nakupnicena > 0)
                {
                    var rozdil = prodejnicena - nakup.nakupnicena;
                    var podil = rozdil / nakup.nakupnicena;
                    var podilProcent = podil * pocProcent;
                    // The markup is taken over the purchase price. A sale at 120 with a purchase
                    // at 100 gives 20 %, which passes when MarzeDobrehoProdeje is 15.
                    return podilProcent > BLRobotMinMax.MarzeDobrehoProdeje;
                }
                else
                    return false;
            }
        }
        public int radekoid { get; set; }

        public BLRobotMinMax.nakupMinMax? nakup { get; set; }

    }
    public class nakupMinMax
    {
        public int produkt { get; set; }
        public int sklad { get; set; }
        public DateTime datum { get; set; }
        public decimal? nakupnicena { get; set; }
    }

    /// <summary>
    /// Marže započítaná v predaji - homogenizuje nákupnú cenu, aby po krytí s predajnou cenou prešlo dané % minimálnej maržy dobrého predaja
    /// </summary>
    public static decimal? MarzeDobrehoProdeje { get; set; }

        public enum VariantaVypoctuPrepdovediProdejuEnum
        {
            VazenyPrumer = 0,
            Median = 1,
        }

        private static VariantaVypoctuPrepdovediProdejuEnum VariantaVypoctuPrepdovediProdeju
        {
            get { return VariantaVypoctuPrepdovediProdejuEnum.Median; }
        }

        private static int? dejPocetVzorkuPredpovedi()
        {
            return 12;
        }

        /// <summary>
        /// Returns 30 for the median variant and null otherwise. The caller then falls back to 30.
        /// </summary>
        private static int? dejVelikostVzorkuPredpovedi()
        {
            if (VariantaVypoctuPrepdovediProdeju == VariantaVypoctuPrepdovediProdejuEnum.Median)
                return 30;
            return null;
        }

        private static double median(IEnumerable<double> hodnoty)
        {
            var serazene = hodnoty?.OrderBy(x => x).ToArray();
            if (serazene == null || serazene.Length == 0)
                return 0d;

            int zbytek;
            int stred = Math.DivRem(serazene.Length, 2, out zbytek);
            if (zbytek == 0)
                return (serazene[stred - 1] + serazene[stred]) / 2d;
            return serazene[stred];
        }

        private static double dejhodnotuprodeju(double[] prodeje, ValueTuple<int?, int?, int> karta, int velikostVzorku, int pocetVzorku)
        {
            if (prodeje == null || prodeje.Length == 0)
                return 0d;

            if (VariantaVypoctuPrepdovediProdeju == VariantaVypoctuPrepdovediProdejuEnum.Median)
            {
                if (prodeje.Length <= 1)
                    return 0d;
                if (prodeje.Length == 2)
                    return Math.Min(prodeje[0], prodeje[1]);
                // 70 % comes from the median of the three newest periods and 30 % from the median
                // of the next nine. DefaultIfEmpty makes an empty remainder count as 0. For
                // example, newest periods 10, 20, 30 and an older median of 5 give 0.7 * 20 + 0.3
                // * 5 = 15.5.
                return 0.7 * median(prodeje.Take(3).ToArray())
                     + 0.3 * median(prodeje.Skip(3).Take(9).DefaultIfEmpty());
            }

            //Vážený priemer - novšie predaje majú väčšiu váhu
            double soucet = 0d;
            double soucetVah = 0d;
            for (int i = 0; i < prodeje.Length; i++)
            {
                // The newest period gets the weight Length and the oldest gets 1. With three
                // periods the weights are 3, 2 and 1.
                double vaha = prodeje.Length - i;
                soucet += vaha * prodeje[i];
                soucetVah += vaha;
            }
            return soucet / soucetVah;
        }
    }
}
