/*
 * Gives a stock-kind product a new stock card for each warehouse marked to get an empty card and
 * lacking one, attaching each card to one group card per warehouse group, found by query or newly
 * created.
 */
using Torravio.Model;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace;

#region SkladoveKartyProduktu
public static class SkladoveKartyProduktu
{
    public static void DoplnPrazdneKarty(Produkt produkt)
    {
        // A null MS makes the comparison fail, so that product is skipped too.
        if (produkt.MS?.SystemovyDruhProduktu != DruhProduktuEnum.SkladováPoložka) // only for stock product kind
            return;

        var sklady = produkt.Session.Query<Sklad>().Where(x => x.ZalozitPrazdnouSkladovouKartu);
        foreach (var skupinaOid in sklady.GroupBy(x => x.Skupina.Oid).Select(x => x.Key))
        {
            // Reset for each group, then queried at most once, and only once some warehouse in the
            // group needs a card.
            SkladovaKartaSkupiny karta = null;
            foreach (var sklad in sklady.Where(x=>x.Skupina.Oid == skupinaOid))
            {
                // Warehouses that already have a card are left as they are.
                if (!produkt.SkladoveZustatky.Any(x => x.Sklad.Oid == sklad.Oid)) {
                    if (karta == null)
                        karta =  produkt.Session.Query<SkladovaKartaSkupiny>().FirstOrDefault(x => x.Polozka == produkt && x.SkupinaSkladu.Oid == skupinaOid);
                    if (karta == null)
                        karta = new SkladovaKartaSkupiny(produkt.Session) { Polozka = produkt, SkupinaSkladu = sklad.Skupina };

                    produkt.SkladoveZustatky.Add(new SkladovaKarta(produkt.Session) { Polozka = produkt, Sklad = sklad,
                                                                                      KartaSkupiny = karta });
                }
            }
        }
    }
}
#endregion
