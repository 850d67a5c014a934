/*
 * Computes how many units of a bill of materials can be built from current stock, and from when it
 * is available. The loader pulls stock, bill items and product codes into a KusovnikVypocetContext
 * and rewrites items that point at "+"-coded sibling bills. DejMnozstviKDispozici then tests
 * quantities with JeMnozstviKDispozici: it doubles the quantity until a test fails, then
 * binary-searches the gap. The context's dictionaries and stock entries are changed in place, so a
 * context passed in by a caller carries these changes afterwards.
 */
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class BLSklady
    {
        private static KusovnikVypocetContext NactiKusovnikVypocetData(DevExpress.Xpo.Session session)
        {
            // Free stock per product is the balance minus reservations summed over its stock
            // cards, and availability takes the largest day count among them.
            var zasoba = session.Query<SkladovaKarta>()
                .GroupBy(x => x.Polozka.Oid)
                .Select(x => new ZasobaDTO { Produkt = x.Key, Zustatek = x.Sum(y => y.ZustatekMnozstvi - y.RezervaceMnozstvi), Dostupnost = x.Max(y => y.DostupnostVeDnech) })
                .ToArray()
                .ToDictionary(x => x.Produkt);

            // When several products link to one bill, the highest product Oid is kept.
            var produktPodleKusovniku = session.Query<VazbaKusovnikProdukt>()
                .GroupBy(x => x.Kusovnik.Oid)
                .Select(x => new { Key = x.Key, produkt = x.Max(y => y.Produkt.Oid) })
                .ToArray()
                .ToDictionary(x => x.Key, x => x.produkt);

            // A zero gross quantity or zero count is treated as 1, so gross 2.5 with count 0 needs
            // 2.5 units per piece.
            var polozky = session.Query<PolozkaKusovniku>().OrderBy(x => x.Poradi).Select(x => new KusovnikPolozkaDTO
            {
                KusovnikOid = x.Kusovnik.Oid,
                PotrebneMnozstvi = (x.MnozstviHrube == 0.0 ? 1.0 : x.MnozstviHrube) * (x.Pocet == 0 ? 1.0 : (double)x.Pocet),
                KomponentaProduktOid = x.Komponenta.Oid,
                VnorenyKusovnikOid = x.VnorenyKusovnik.Oid
            }).ToArray();

            // Mapy pro normalizaci „+“ sourozeneckých kusovníků.
            var kody = session.Query<Produkt>().Select(x => new { x.Oid, x.Kod }).ToArray();
            var kodyProduktu = kody.ToDictionary(x => x.Oid, x => x.Kod);
            // ToDictionary throws if two products share a code.
            var produktyPodleKodu = kody.ToDictionary(x => x.Kod, x => x.Oid);
            // Reverse of the earlier map: product to bill, keeping the highest bill Oid.
            var kusovnikProduktu = session.Query<VazbaKusovnikProdukt>()
                .GroupBy(x => x.Produkt.Oid)
                .Select(x => new { x.Key, kusovnik = x.Max(y => y.Kusovnik.Oid) })
                .ToArray()
                .ToDictionary(x => x.Key, x => x.kusovnik);

            // Component Oid 0 marks a row that no longer consumes material directly.
            foreach (var p in polozky)
            {
                if (!kodyProduktu.TryGetValue(p.KomponentaProduktOid, out string kodKomponenty)) continue;
                string kodSourozenceKusovnik = kodKomponenty + "+";
                string kodKusovniku = produktPodleKusovniku.TryGetValue(p.KusovnikOid, out int currentProduktKus) && kodyProduktu.TryGetValue(currentProduktKus, out string kc) ? kc : null;
                // Example: component "A" inside the bill of product "A+" is the bill's own header
                // row. A null bill code never matches.
                if (kodSourozenceKusovnik == kodKusovniku)
                {
                    // odkaz na vlastní kusovník -> řádek je vlastní záhlaví, ne materiál
                    p.KomponentaProduktOid = 0;
                    continue;
                }
                // materiál, na který je v přehledu kusovníků vedena kusovníková karta → vnořený kusovník
                if (kusovnikProduktu.TryGetValue(p.KomponentaProduktOid, out int vnorKusovnik))
                {
                    // The component is no longer taken from stock; the search recurses into its
                    // bill instead.
                    p.KomponentaProduktOid = 0;
                    p.VnorenyKusovnikOid = vnorKusovnik;
                    continue;
                }
                // odkaz na cizí sourozenecký kusovník ("X+") → materiál nadřazeného kusovníku
                if (produktyPodleKodu.TryGetValue(kodSourozenceKusovnik, out int sourozenecKusovnik) && kusovnikProduktu.TryGetValue(sourozenecKusovnik, out int skPro))
                {
                    // The sibling bill's product becomes this component, and the row moves into
                    // that bill.
                    produktPodleKusovniku[skPro] = p.KomponentaProduktOid;
                    p.KomponentaProduktOid = 0;
                    p.KusovnikOid = skPro;
                }
            }

            // Grouping runs after the rewrite, so moved rows land under their new bill.
            var polozkyPodleKusovniku = polozky.GroupBy(x => x.KusovnikOid).ToDictionary(x => x.Key, x => x.ToArray());

            return new KusovnikVypocetContext { Zasoba = zasoba, ProduktPodleKusovniku = produktPodleKusovniku, PolozkyPodleKusovniku = polozkyPodleKusovniku, KodyProduktu = kodyProduktu };
        }

        /// <summary>
        /// Vrací maximální množství, které lze vyrobit z daného kusovníku.
        /// </summary>
        private static double? DejMnozstviKDispozici(int kusovnikOid, DevExpress.Xpo.Session session, ref string dostupnost, KusovnikVypocetContext vypocetContext = null)
        {
            // Without a supplied context, every call reloads all data from the session.
            var vystup = vypocetContext ?? NactiKusovnikVypocetData(session);
            var zasoba = vystup.Zasoba;
            var produktPodleKusovniku = vystup.ProduktPodleKusovniku;
            var polozkyPodleKusovniku = vystup.PolozkyPodleKusovniku;

            if (polozkyPodleKusovniku.TryGetValue(kusovnikOid, out var _))
            {
                var maxDostupnostVeDnech = DejMaxDostupnostProduktuVKusovniku(null, kusovnikOid, zasoba, polozkyPodleKusovniku);

                int? omezujiciProduktOid = null;

                // Korekce is reset before each trial, so amounts booked by an earlier trial do not
                // reduce the next one.
                Func<double, bool> procJeMnozstviKDispozici = pocet =>
                {
                    foreach (var zasobaPolozka in zasoba)
                    {
                        zasobaPolozka.Value.Korekce = 0.0;
                    }

                    return JeMnozstviKDispozici(null, kusovnikOid, pocet, zasoba, polozkyPodleKusovniku, produktPodleKusovniku, ref omezujiciProduktOid);
                };

                // Najdi horní mez (exponenciální navyšování).
                int low = 0;
                int high = 1;
                // Example: 5 buildable, 6 not. The trials give 1, 2 and 4 succeeding and 8
                // failing. The binary search then tries 6, which fails, and 5, which succeeds, and
                // returns 5. If 1 already fails, the result is 0.
                while (procJeMnozstviKDispozici(high))
                {
                    low = high;
                    // At 2^30 the loop stops with low equal to high, so the binary search is
                    // skipped and 2^30 is returned.
                    if (high >= int.MaxValue / 2)
                    {
                        break;
                    }

                    high *= 2;
                }

                // Binární vyhledávání nejvyššího dostupného množství.
                while (low + 1 < high)
                {
                    int mid = low + ((high - low) / 2);

                    if (procJeMnozstviKDispozici(mid))
                    {
                        low = mid;
                    }
                    else
                    {
                        high = mid;
                    }
                }

                // The limiting product is whatever the last trial left in the captured variable.
                if (omezujiciProduktOid.HasValue
                    && vystup.KodyProduktu.TryGetValue(omezujiciProduktOid.Value, out string kodOmezujicihoProduktu))
                {
                    dostupnost += "(omezujici produkt: " + kodOmezujicihoProduktu + ")";
                }

                // Zero or null days is reported as not available instead of today's date.
                dostupnost += ", dostupne od: " + (maxDostupnostVeDnech != null && maxDostupnostVeDnech != 0.0 ? DateTime.Today.AddDays(maxDostupnostVeDnech.Value).ToShortDateString() : "nedostupne");

                return Math.Max(0, low);
            }

            // Null tells callers the bill has no items, as distinct from a zero quantity.
            return null;
        }

    }
}
