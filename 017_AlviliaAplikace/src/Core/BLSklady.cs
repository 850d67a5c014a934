/*
 * Recalculates the accumulated slow-mover discount for every product that has its own discount
 * start date and a positive total stock. It loads those products and their sale movements, grouped
 * by product. For each product it counts whole discount periods between consecutive dates and
 * turns that count into a capped discount. It saves only the totals that changed, one product at a
 * time. Errors are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;
namespace Alvilia.Aplikace.Core
{
    public class BLSklady
    {
        [GodFunction]
        public static async Task PrepocitejSlevyAsync()
        {
            try
            {
                using (var session = SupervisorCore.GetSession())
                {
                    // Each setting takes the product's own value, else the manufacturer's, else 0.
                    // MaximalniSleva falls back to the manufacturer only when the product's value
                    // is 0.
                    var produkty = await session.Query<Produkt>()
                        .Where(x => x.LezakSlevaOd != null && x.SkladoveZustatky.Sum(y => y.ZustatekMnozstvi) > 0)
                        .Select(x => new ProduktLezak()
                        {
                            ProduktOid = x.Oid,
                            JeLezakOd = x.LezakSlevaOd != null ? x.LezakSlevaOd : x.Vyrobce.LezakSlevaOd,
                            LezakSleva = x.LezakSleva != null ? x.LezakSleva.Value : x.Vyrobce.LezakSleva != null ? x.Vyrobce.LezakSleva.Value : 0,
                            LezakSlevaCelkem = x.LezakSlevaCelkem != null ? x.LezakSlevaCelkem.Value : x.Vyrobce.LezakSlevaCelkem != null ? x.Vyrobce.LezakSlevaCelkem.Value : 0,
                            LezakPocetDnuSlevy = x.LezakPocetDnuSlevy != null ? x.LezakPocetDnuSlevy.Value : x.Vyrobce.LezakPocetDnuSlevy != null ? x.Vyrobce.LezakPocetDnuSlevy.Value : 0,
                            MaximalniSleva = x.MaximalniSleva != 0 ? x.MaximalniSleva : x.Vyrobce.MaximalniSleva,
                        })
                        .ToListAsync();

                    // Only movements dated after the product's discount start and whose document
                    // is a sale are kept. They are keyed by product Oid.
                    var prodeje = await session.Query<PohybProduktu>()
                        .Where(x => x.Produkt.LezakSlevaOd < x.Datum && x.DP.JeProdej)
                        .Select(x => new Prodej()
                        {
                            ProduktOid = x.Produkt.Oid,
                            Datum = x.Datum
                        })
                        .GroupBy(x => x.ProduktOid)
                        .ToDictionaryAsync(x => x.Key);

                    var now = DateTime.Today;

                    foreach (var produkt in produkty)
                    {
                        // The list becomes the start date, then the sorted sale dates, then today,
                        // so each neighbouring pair is one interval without sales.
                        List<DateTime> lezakDny = new List<DateTime>();
                        if (prodeje.TryGetValue(produkt.ProduktOid, out var data))
                            lezakDny = data.Where(x => x.Datum != null).OrderBy(x => x.Datum).Select(x => x.Datum.Value).ToList();
                        lezakDny.Insert(0, produkt.JeLezakOd.Value);
                        lezakDny.Add(now);

                        // A period length of zero or less falls back to 30 days.
                        double pocetSKodpocty = produkt.LezakPocetDnuSlevy > 0 ? produkt.LezakPocetDnuSlevy : 30;
                        int pocetKoeficientu = 0;
                        for (int i = 0; i < lezakDny.Count() - 1; i++)
                        {
                            double koeficient = (lezakDny[i + 1] - lezakDny[i]).TotalDays;
                            // Truncating each gap separately means leftover days never carry over.
                            // With 30-day periods, gaps of 45 and 70 days give 1 + 2 = 3.
                            pocetKoeficientu += (int)(koeficient / (pocetSKodpocty));
                        }
                        // Three periods at a LezakSleva of 5 give 15, which is then clamped
                        // between 0 and MaximalniSleva.
                        double slevaPodlePocetu = pocetKoeficientu * produkt.LezakSleva;
                        if (slevaPodlePocetu < 0)
                            slevaPodlePocetu = 0;
                        if (slevaPodlePocetu > produkt.MaximalniSleva)
                            slevaPodlePocetu = produkt.MaximalniSleva;

                        // Exact double comparison, so only a changed total triggers a write.
                        if (slevaPodlePocetu != produkt.LezakSlevaCelkem)
                        {
                            // Each update gets its own DatovyProstor. A failed save is logged and
                            // the loop goes on to the next product.
                            using (var localData = new DatovyProstor())
                            {  
                                var skProd = localData.Session.GetObjectByKey<Produkt>(produkt.ProduktOid);
                                skProd.LezakSlevaCelkem = slevaPodlePocetu;
                                skProd.Save();
                                if (!localData.Save(true))
                                    SupervisorCore.LogException(localData.Exception);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here stops all remaining products.
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Flattened product row holding the already-resolved discount settings.
        /// </summary>
        class ProduktLezak
        {
            public int ProduktOid;
            public DateTime? JeLezakOd;
            public double LezakSleva;
            public double LezakSlevaCelkem;
            public double LezakPocetDnuSlevy;
            public double MaximalniSleva;
        }

        /// <summary>
        /// One sale date for one product.
        /// </summary>
        class Prodej
        {
            public int ProduktOid;
            public DateTime? Datum;
        }
    }
}
