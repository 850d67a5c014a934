/*
 * Fills in missing stock cards for products across every warehouse flagged
 * ZalozitPrazdnouSkladovouKartu, all inside one XPO session. The constructor loads those
 * warehouses once, Prednacti optionally loads a chunk of products' existing cards, and Dopln is
 * then called per product. Dopln creates a stock card for each flagged warehouse the product has
 * no card in, and links it to a per-product, per-warehouse-group card. Group cards are cached in
 * kartySkupin for the life of the batch, so a group card is created only once per product and
 * group. The new objects are only created in the session; nothing here commits them.
 */
namespace Alvilia.Aplikace
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Xpo;
    using Torravio.Framework;

    public sealed class DavkaSkladovychKaret
    {
        public const int VelikostDavky = 500;

        private readonly Session session;
        private readonly Sklad[] sklady;
        /// <summary>
        /// Keyed by product and warehouse group; it is filled both from group cards already on a
        /// product and from ones Dopln creates. A null group is a valid key component when
        /// pouzeSkladoveProdukty is false.
        /// </summary>
        private readonly Dictionary<(Produkt Polozka, SkupinaSkladu Skupina), SkladovaKartaSkupiny> kartySkupin = new Dictionary<(Produkt Polozka, SkupinaSkladu Skupina), SkladovaKartaSkupiny>();

        public DavkaSkladovychKaret(Session session)
        {
            this.session = session;
            this.sklady = session.Query<Sklad>().Where(x => x.ZalozitPrazdnouSkladovouKartu).ToArray();
            // The warehouse groups are read for every product in Dopln, so they are loaded here in
            // one go rather than one query per warehouse.
            session.PreFetch(this.sklady, nameof(Sklad.Skupina));
        }

        /// <summary>
        /// Loads the stock cards of a whole chunk of products at once, so that Dopln does not query
        /// each product's cards on its own.
        /// </summary>
        public void Prednacti(IEnumerable<Produkt> produkty)
        {
            this.session.PreFetch(produkty, nameof(Produkt.SkladoveZustatky));
        }

        public int Dopln(Produkt produkt, bool pouzeSkladoveProdukty = true)
        {
            // The cards and group cards created below belong to this.session, so a product from
            // another session cannot be mixed with them.
            if (produkt.Session != this.session)
            {
                throw new ArgumentException("Produkt musí patřit do datového prostoru dávky.", nameof(produkt));
            }

            // A null MS gives a null kind, which differs from SkladováPoložka, so such a product
            // is skipped when pouzeSkladoveProdukty is true.
            if (this.sklady.Length == 0
                || (pouzeSkladoveProdukty && produkt.MS?.SystemovyDruhProduktu != DruhProduktuEnum.SkladováPoložka))
            {
                return 0;
            }

            // Oids of warehouses the product already has a card in; the loop below also uses Add
            // on this set to skip a flagged warehouse listed twice.
            HashSet<int> existujiciSklady = new HashSet<int>();
            foreach (SkladovaKarta karta in produkt.SkladoveZustatky)
            {
                if (karta.Sklad != null)
                {
                    existujiciSklady.Add(karta.Sklad.Oid);
                }

                SkladovaKartaSkupiny kartaSkupiny = karta.KartaSkupiny;
                // Only group cards whose Polozka is this product are cached, so a card pointing at
                // another product's group card is not reused.
                if (kartaSkupiny != null && kartaSkupiny.Polozka == produkt)
                {
                    kartySkupin.TryAdd((produkt, kartaSkupiny.SkupinaSkladu), kartaSkupiny);
                }
            }

            int doplneno = 0;
            foreach (Sklad sklad in this.sklady)
            {
                if (pouzeSkladoveProdukty && sklad.Skupina == null)
                {
                    continue;
                }

                // Example: existing cards in warehouses 3 and 7, flagged warehouses 3, 5, 7 and 9
                // give new cards only for 5 and 9, and Dopln returns 2.
                if (!existujiciSklady.Add(sklad.Oid))
                {
                    continue;
                }

                var klic = (produkt, sklad.Skupina);
                // If warehouses 5 and 9 share group A and the product has no group A card, the
                // first pass creates one and the second reuses it from the cache.
                if (!kartySkupin.TryGetValue(klic, out SkladovaKartaSkupiny kartaSkupiny))
                {
                    kartaSkupiny = new SkladovaKartaSkupiny(this.session)
                    {
                        Polozka = produkt,
                        SkupinaSkladu = sklad.Skupina
                    };
                    kartySkupin.Add(klic, kartaSkupiny);
                }

                produkt.SkladoveZustatky.Add(new SkladovaKarta(this.session)
                {
                    Polozka = produkt,
                    Sklad = sklad,
                    KartaSkupiny = kartaSkupiny
                });
                doplneno++;
            }

            return doplneno;
        }
    }
}
