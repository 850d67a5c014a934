/*
 * Keeps one shared cache per data space of stock cards (one per warehouse and product), their
 * warehouse-group cards and the series/location cards, so document processing can update balances
 * in memory instead of querying each card. A static dictionary hands out the same BLRezervace for
 * every request made through the same AXSpace and removes it when the space is disposed or
 * canceled. Preload methods fetch the cards for a document's movements and product requests in
 * batched OR queries. They also record which pairs have no card, so DejSkladovouKartu can later
 * find, query or create a card without repeating a miss. Cards handed out join the optimistic
 * 'SkladovaPolozka' saving group; if saving that group fails, balances are recounted from the
 * movements and the save is retried.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    public partial class BLRezervace
    {
        /// <summary>
        /// Seznam skladovych karet pro neexistující kombinace skladu a produktu, jejichž stav byl pro daný objekt BLRezervace načten dříve.
        /// Používá se pro snadnější vyhodnocení, zdali je nutné vytvořit novou skladovou kartu pro danou kombinaci skladu a produktu.
        /// </summary>
        private List<Tuple<int, int>> NeexistujiciKarty = new List<Tuple<int, int>>();
        /// <summary>
        /// Cached stock cards, kept by Add to at most one per product and warehouse Oid pair; the
        /// lookup, update, reset and recount methods all read this list.
        /// </summary>
        private List<SkladovaKarta> SkladoveKarty = new List<SkladovaKarta>();
        /// <summary>
        /// Cached series/location cards, searched by DejSkladovouKartuSerieLokace, recounted by
        /// PrepoctiSkladoveKarty and checked by ZkontrolujNapoctySerii.
        /// </summary>
        private List<SkladovaKartaSerieLokace> SkladoveKartySerieLokace = new List<SkladovaKartaSerieLokace>();
        /// <summary>
        /// Keys built by Add(SkladovaKartaSerieLokace) from the product, warehouse, series and
        /// location Oids joined by '+'. A null part leaves an empty slot, so product 5, warehouse
        /// 3, series 7 and no location give "5+3+7+".
        /// </summary>
        private SortedSet<string> index = new SortedSet<string>();
        /// <summary>
        /// One BLRezervace per AXSpace, shared by every caller of the same space. Each read and
        /// write takes a lock on the dictionary itself, and the space's Disposed or Canceled events
        /// remove the entry.
        /// </summary>
        private static Dictionary<AXSpace, BLRezervace> NacteneRezervace = new Dictionary<AXSpace, BLRezervace>();

        /// <summary>
        /// Returns the cached instance for the space, or creates and registers one. The document is
        /// used only at creation, so a later call with another document returns the existing cache
        /// without preloading that document's cards.
        /// </summary>
        public static BLRezervace DejBLRezervaci(AXSpace session, Doklad doklad = null)
        {
            if (session == null) return null;

            lock (NacteneRezervace)
            {
                if (NacteneRezervace.TryGetValue(session, out var result))
                    return result;

                var rezervace = new BLRezervace();
                rezervace.DataSpace = session;

                // These handlers remove the entry, so a call made after the space ends builds a
                // fresh cache rather than reusing cards from the ended session.
                session.Disposed += Session_Disposed;
                session.Canceled += Session_Canceled;

                NacteneRezervace.Add(session, rezervace);

                // Preloading runs inside the lock, so other threads asking for any space wait
                // until this document's cards are fetched.
                if (doklad != null)
                {
                    rezervace.PrednactiSkladoveKarty(doklad);
                    rezervace.PrednactiSkladoveKartySerie(doklad);
                }
                return rezervace;
            }
        }

        /// <summary>
        /// Looks up without creating; it returns false for a null space or for a space that has no
        /// cache yet.
        /// </summary>
        public static bool TryGetRezervaci(AXSpace session, out BLRezervace rezervace)
        {
            rezervace = null;
            if (session == null)
                return false;

            lock (NacteneRezervace)
            {
                return NacteneRezervace.TryGetValue(session, out rezervace);
            }
        }

        private static void Session_Canceled(object sender, EventArgs e)
        {
            lock (NacteneRezervace)
            {
                if (sender is AXSpace a && NacteneRezervace.ContainsKey(a))
                    NacteneRezervace.Remove(a);
            }
        }

        /// <summary>
        /// A movement without a document resolves through its own space. One with a document goes
        /// through the document overload, which also preloads that document's cards when the cache
        /// is first created.
        /// </summary>
        public static BLRezervace DejBLRezervaci(PohybProduktu pp)
        {
            if (pp != null)
            {
                if (pp.Doklad == null)
                {
                    return DejBLRezervaci(pp.Space);
                }
                else
                {
                    return DejBLRezervaci(pp.Doklad);
                }
            }
            return null;
        }

        /// <summary>
        /// Same routing as the movement overload, applied to product requests.
        /// </summary>
        public static BLRezervace DejBLRezervaci(PozadavekNaProdukt pp)
        {
            if (pp != null)
            {
                if (pp.Doklad == null)
                {
                    return DejBLRezervaci(pp.Space);
                }
                else
                {
                    return DejBLRezervaci(pp.Doklad);
                }
            }
            return null;
        }

        /// <summary>
        /// The document's space must have a session; otherwise the result is null and no cache is
        /// created for the document.
        /// </summary>
        public static BLRezervace DejBLRezervaci(Doklad doklad)
        {
            if (doklad?.Space?.Session == null)
                return null;

            return DejBLRezervaci(doklad.Space, doklad);
        }

        private static void Session_Disposed(object sender, EventArgs e)
        {
            lock (NacteneRezervace)
            {
                if (sender is AXSpace a && NacteneRezervace.ContainsKey(a))
                    NacteneRezervace.Remove(a);
            }
        }


        private AXSpace _DataSpace;
        public AXSpace DataSpace
        {
            get { return _DataSpace; }
            // Assigning the same space again is ignored, so the handlers are attached once for
            // each newly assigned space.
            set
            {
                if (_DataSpace == value) return;
                _DataSpace = value;
                if (_DataSpace != null)
                {
                    _DataSpace.SavingExceptionOccured += _DataSpace_SavingExceptionOccured;
                    _DataSpace.Disposed += _DataSpace_Disposed;
                }
            }
        }

        /// <summary>
        /// Removes the entry keyed by the current DataSpace rather than by the sender.
        /// </summary>
        private void _DataSpace_Disposed(object sender, EventArgs e)
        {
            lock (NacteneRezervace)
            {
                NacteneRezervace.Remove(DataSpace);
            }
        }

        /// <summary>
        /// Drops every cached card and its group card from the space and empties all caches,
        /// including the known-missing pairs, so later lookups query the database again.
        /// </summary>
        public void UvolniCacheSkladovychKaret()
        {
            foreach (var item in SkladoveKarty)
            {
                if (item.KartaSkupiny != null)
                    DataSpace.DropObject(item.KartaSkupiny);
                DataSpace.DropObject(item);
            }
            foreach (var item in SkladoveKartySerieLokace)
            {
                DataSpace.DropObject(item);
            }

            NeexistujiciKarty.Clear();
            SkladoveKarty.Clear();
            SkladoveKartySerieLokace.Clear();
            index.Clear();
        }

        /// <summary>
        /// Marks the card as owned by this cache and keeps the first card seen for a product and
        /// warehouse pair. A later card for the same pair is not cached, though its Rezervace is
        /// still set.
        /// </summary>
        public void Add(SkladovaKarta karta)
        {
            if (karta == null)
                return;

            karta.Rezervace = this;

            // Matching uses null-safe Oid access, so two cards that both lack a product and a
            // warehouse count as the same pair.
            if (!SkladoveKarty.Any(x => x.Polozka?.Oid == karta.Polozka?.Oid && x.Sklad?.Oid == karta.Sklad?.Oid))
                SkladoveKarty.Add(karta);
        }

        /// <summary>
        /// A card with no product is never cached, yet its Rezervace is still set.
        /// </summary>
        public void Add(SkladovaKartaSerieLokace karta)
        {
            if (karta == null)
                return;

            var key = $"{karta.Produkt?.Oid}+{karta.Sklad?.Oid}+{karta.Serie?.Oid}+{karta.Lokace?.Oid}";

            karta.Rezervace = this;

            if (karta.Produkt != null && !index.Contains(key))
            {   
                index.Add(key);
                SkladoveKartySerieLokace.Add(karta);
            }
        }

        /// <summary>
        /// For received and issued orders the cards come from the document's product requests.
        /// Otherwise they come from its movements, which also load series/location cards. A null
        /// document loads nothing.
        /// </summary>
        public void NactiSkladoveKartyProDoklad(Doklad doklad)
        {
            if (doklad is ObjednavkaDosla || doklad is ObjednavkaVystavena)
            {
                var pozadavky = DataSpace.Query<PozadavekNaProdukt>().Where(x => x.Doklad.Oid == doklad.Oid);
                // The request query is left unexecuted, so the Any is evaluated inside the card
                // query, and only cards with a matching product and warehouse are read.
                foreach (var item in DataSpace.Query<SkladovaKarta>().Where(r => pozadavky.Any(y => y.Produkt.Oid == r.Polozka.Oid && y.Sklad.Oid == r.Sklad.Oid)))
                {
                    // Each loaded card joins the same saving group and order as cards handed out
                    // by DejSkladovouKartu, so a save failure in that group reaches
                    // _DataSpace_SavingExceptionOccured.
                    item.SavingGroupName = "SkladovaPolozka";
                    item.SavingGroupOrder = SavingGroupOrderEnum.Last;
                    item.SavingStrategy = LockingOption.Optimistic;
                    Add(item);
                }
            }
            else if(doklad != null)
            {
                var pohyby = DataSpace.Query<PohybProduktu>().Where(x => x.Doklad.Oid == doklad.Oid);
                foreach (var item in DataSpace.Query<SkladovaKarta>().Where(r => pohyby.Any(y => y.Produkt.Oid == r.Polozka.Oid && y.Sklad.Oid == r.Sklad.Oid)))
                {
                    item.SavingGroupName = "SkladovaPolozka";
                    item.SavingGroupOrder = SavingGroupOrderEnum.Last;
                    item.SavingStrategy = LockingOption.Optimistic;
                    Add(item);
                }

                foreach (var item in DataSpace.Query<SkladovaKartaSerieLokace>().Where(r => pohyby.Any(y => y.Produkt.Oid == r.Produkt.Oid && y.Sklad.Oid == r.Sklad.Oid)))
                {
                    item.SavingGroupName = "SkladovaPolozka";
                    item.SavingGroupOrder = SavingGroupOrderEnum.Last;
                    item.SavingStrategy = LockingOption.Optimistic;
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Reads only movement and request collections that are already loaded, so this never
        /// triggers their loading; a document whose collections aren't loaded adds no pairs.
        /// </summary>
        public void PrednactiSkladoveKarty(Doklad doklad)
        {
            // Pairs are (warehouse Oid, product Oid), with no repeats and none whose card is
            // already cached.
            List<Tuple<int, int>> karty = new List<Tuple<int, int>>();

            // Movements or requests missing a warehouse or a product are skipped, since no card
            // can belong to them.
            if (doklad.PohybyProduktu.IsLoaded)
                foreach (var p in doklad.PohybyProduktu)
                {
                    Sklad sklad = p.Sklad;
                    Produkt polozka = p.Produkt;

                    if (sklad == null || polozka == null)
                        continue;

                    if (!SkladoveKarty.Any(x => x.Sklad.Oid == sklad.Oid && x.Polozka.Oid == polozka.Oid))
                        if (!karty.Any(x => x.Item1 == sklad.Oid && x.Item2 == polozka.Oid))
                            karty.Add(new Tuple<int, int>(sklad.Oid, polozka.Oid));
                }
            if (doklad.PozadavkyNaProdukt.IsLoaded)
                foreach (var p in doklad.PozadavkyNaProdukt)
                {
                    Sklad sklad = p.Sklad;
                    Produkt polozka = p.Produkt;

                    if (sklad == null || polozka == null)
                        continue;

                    if (!SkladoveKarty.Any(x => x.Sklad.Oid == sklad.Oid && x.Polozka.Oid == polozka.Oid))
                        if (!karty.Any(x => x.Item1 == sklad.Oid && x.Item2 == polozka.Oid))
                            karty.Add(new Tuple<int, int>(sklad.Oid, polozka.Oid));
                }
            // Pairs are fetched in batches of 200, each batch one query that ORs one (warehouse,
            // product) condition per pair; 450 pairs give queries of 200, 200 and 50.
            while (karty.Any())
            {
                const int maxCount = 200;
                CriteriaOperator filtr = null;
                int count = Math.Min(karty.Count, maxCount);
                // Take is lazy over the old list. karty is reassigned to a new list on the next
                // line, so batch still reads the first count items of the previous list.
                IEnumerable<Tuple<int, int>> batch = karty.Take(count);
                karty = karty.Skip(count).ToList();
                foreach (var k in batch)
                {
                    // Starting from null, each pair adds one (warehouse AND product) term to the
                    // OR chain.
                    filtr |= new BinaryOperator("Sklad.Oid", k.Item1) & new BinaryOperator("Polozka.Oid", k.Item2);
                }
                foreach (var sk in new XPCollection<SkladovaKarta>(DataSpace, filtr))
                {
                    Add(sk);
                }
                // Pairs the query found no card for are remembered, so DejSkladovouKartu creates a
                // card for them without querying first.
                foreach (var k in batch)
                {
                    if (!SkladoveKarty.Any(x => x.Polozka.Oid == k.Item2 && x.Sklad.Oid == k.Item1)
                        && !NeexistujiciKarty.Any(x => x.Item1 == k.Item1 && x.Item2 == k.Item2))
                    {
                        NeexistujiciKarty.Add(k);
                    }
                }
            }
        }

        /// <summary>
        /// Preloads many products for one warehouse with the same batching. Pairs already cached
        /// are not filtered out beforehand; Add ignores the repeats.
        /// </summary>
        public void PrednactiSkladoveKarty(Sklad sklad, IEnumerable<Produkt> produkty)
        {
            List<Tuple<int, int>> karty = produkty.Select(x => new Tuple<int, int>(sklad.Oid, x.Oid)).ToList();

            while (karty.Any())
            {
                CriteriaOperator filtr = null;
                int count = Math.Min(karty.Count, 200);
                IEnumerable<Tuple<int, int>> batch = karty.Take(count);
                karty = karty.Skip(count).ToList();
                foreach (var k in batch)
                {
                    filtr |= new BinaryOperator("Sklad.Oid", k.Item1) & new BinaryOperator("Polozka.Oid", k.Item2);
                }
                foreach (var sk in new XPCollection<SkladovaKarta>(DataSpace, filtr))
                {
                    Add(sk);
                }
                foreach (var k in batch)
                {
                    if (!SkladoveKarty.Any(x => x.Polozka.Oid == k.Item2 && x.Sklad.Oid == k.Item1)
                        && !NeexistujiciKarty.Any(x => x.Item1 == k.Item1 && x.Item2 == k.Item2))
                    {
                        NeexistujiciKarty.Add(k);
                    }
                }
            }
        }

        /// <summary>
        /// Collects pairs and batches them as the single-document overload does, across several
        /// documents, but loads each batch through the session's asynchronous GetObjectsAsync.
        /// </summary>
        public async Task PrednactiSkladoveKartyAsync(params Doklad[] doklady)
        {
            List<Tuple<int, int>> karty = new List<Tuple<int, int>>();

            foreach (var d in doklady)
            {
                if (d.PohybyProduktu.IsLoaded)
                    foreach (var p in d.PohybyProduktu)
                    {
                        Sklad sklad = p.Sklad;
                        Produkt polozka = p.Produkt;

                        if (sklad == null || polozka == null)
                            continue;

                        if (!SkladoveKarty.Any(x => x.Sklad.Oid == sklad.Oid && x.Polozka.Oid == polozka.Oid))
                            if (!karty.Any(x => x.Item1 == sklad.Oid && x.Item2 == polozka.Oid))
                                karty.Add(new Tuple<int, int>(sklad.Oid, polozka.Oid));
                    }

                if (d.PozadavkyNaProdukt.IsLoaded)
                    foreach (var p in d.PozadavkyNaProdukt)
                    {
                        Sklad sklad = p.Sklad;
                        Produkt polozka = p.Produkt;

                        if (sklad == null || polozka == null)
                            continue;

                        if (!SkladoveKarty.Any(x => x.Sklad.Oid == sklad.Oid && x.Polozka.Oid == polozka.Oid))
                            if (!karty.Any(x => x.Item1 == sklad.Oid && x.Item2 == polozka.Oid))
                                karty.Add(new Tuple<int, int>(sklad.Oid, polozka.Oid));
                    }
            }

            while (karty.Any())
            {
                CriteriaOperator filtr = null;
                int count = Math.Min(karty.Count, 200);
                IEnumerable<Tuple<int, int>> kartypom = karty.Take(count);
                karty = karty.Skip(count).ToList();
                foreach (var k in kartypom)
                {
                    filtr |= new BinaryOperator("Sklad.Oid", k.Item1) & new BinaryOperator("Polozka.Oid", k.Item2);
                }
                // A top count of 0 places no row limit on the batch; each returned object is cast
                // and cached through Add.
                foreach (var sk in await DataSpace.Session.GetObjectsAsync(DataSpace.Session.GetClassInfo<SkladovaKarta>(), filtr, new SortingCollection(), 0, true, true))
                {
                    Add(sk as SkladovaKarta);
                }
                foreach (var k in kartypom)
                {
                    if (!SkladoveKarty.Any(x => x.Polozka.Oid == k.Item2 && x.Sklad.Oid == k.Item1)
                        && !NeexistujiciKarty.Any(x => x.Item1 == k.Item1 && x.Item2 == k.Item2))
                    {
                        NeexistujiciKarty.Add(k);
                    }
                }

            }
        }

        /// <summary>
        /// Loads the series/location cards for the movements' warehouse and product pairs in a
        /// single query without batching; product requests are not read here.
        /// </summary>
        public void PrednactiSkladoveKartySerie(Doklad doklad)
        {
            List<Tuple<int,int>> karty = new List<Tuple<int,int>>();

            if (doklad.PohybyProduktu.IsLoaded)
                foreach (var p in doklad.PohybyProduktu)
                {
                    Sklad sklad = p.Sklad;
                    Produkt polozka = p.Produkt;

                    if (sklad == null || polozka == null)
                        continue;

                    // Pairs whose stock card is already in SkladoveKarty are skipped; the series
                    // cache itself is not consulted here.
                    if (!SkladoveKarty.Any(x => x.Sklad.Oid == sklad.Oid && x.Polozka.Oid == polozka.Oid))
                        if (!karty.Any(x => x.Item1 == sklad.Oid && x.Item2 == polozka.Oid))
                            karty.Add(new Tuple<int, int>(sklad.Oid, polozka.Oid));
                }
            if (karty.Any())
            {
                CriteriaOperator filtr = null;
                foreach (var k in karty)
                {
                    filtr |= new BinaryOperator("Sklad.Oid", k.Item1) & new BinaryOperator("Produkt.Oid", k.Item2);
                }
                foreach (var sk in new XPCollection<SkladovaKartaSerieLokace>(DataSpace, filtr))
                {
                    Add(sk);
                }
            }
        }

        /// <summary>
        /// Looks for the card in the cache, then in the database unless the pair is known missing,
        /// and creates it if vytvorPokudNeni is set. jenvytvor skips both lookups and creates the
        /// card directly. A warehouse with no group returns null before any lookup.
        /// </summary>
        public SkladovaKarta DejSkladovouKartu(Produkt polozka, Sklad sklad, bool vytvorPokudNeni = true, bool jenvytvor = false)
        {
            if (polozka == null || sklad == null || sklad.Skupina == null)
                return null;

            SkladovaKarta sk = null;

            if (!jenvytvor)
            {
                sk = SkladoveKarty.FirstOrDefault(x => x.Sklad?.Oid == sklad.Oid && x.Polozka?.Oid == polozka.Oid);

                // A pair recorded as missing by a preload skips the database query and goes
                // straight to creation.
                if (sk == null && !NeexistujiciKarty.Any(x => sklad.Oid == x.Item1 && polozka.Oid == x.Item2))
                    sk = DataSpace.Query<SkladovaKarta>().FirstOrDefault(x => x.Sklad.Oid == sklad.Oid && x.Polozka.Oid == polozka.Oid);
            }

            if (sk == null && vytvorPokudNeni)
            {
                // A new card starts with zero balance and zero reserved, advised and in-transit
                // quantities.
                sk = new SkladovaKarta(DataSpace);
                sk.Polozka = polozka;
                sk.Sklad = sklad;
                sk.RezervaceMnozstvi = 0;
                sk.AvizoMnozstvi = 0;
                sk.ZustatekMnozstvi = 0;
                sk.NaCeste = 0;
            }
            if (sk == null)
                return null;

            sk.Rezervace = this;

            // The group card is reattached when it is missing or belongs to another product or
            // warehouse group. It is looked up among the cache's group cards, then in the
            // database, and otherwise created with a zero amount.
            if (sk.KartaSkupiny == null || !(sk.KartaSkupiny.Polozka?.Oid == polozka.Oid && sk.KartaSkupiny.SkupinaSkladu?.Oid == sklad.Skupina.Oid))
            {
                var kartaSkupiny = SkladoveKarty.Where(x => x.KartaSkupiny != null).Select(x => x.KartaSkupiny).Where(x => x.SkupinaSkladu?.Oid == sklad?.Skupina?.Oid && x.Polozka.Oid == polozka.Oid).FirstOrDefault();
                if (kartaSkupiny == null)
                    kartaSkupiny = DataSpace.Query<SkladovaKartaSkupiny>().FirstOrDefault(x => x.SkupinaSkladu.Oid == sklad.Skupina.Oid && x.Polozka.Oid == polozka.Oid);
                if (kartaSkupiny == null)
                {
                    kartaSkupiny = new SkladovaKartaSkupiny(DataSpace);
                    kartaSkupiny.SkupinaSkladu = sklad.Skupina;
                    kartaSkupiny.Polozka = polozka;
                    kartaSkupiny.ZustatekCastka = 0;
                }
                sk.KartaSkupiny = kartaSkupiny;
            }

            // The card and its group card are both set to optimistic saving, last in the
            // 'SkladovaPolozka' group, which is the group name the saving-error handler reacts to.
            sk.KartaSkupiny.Rezervace = this;
            sk.SavingGroupName = "SkladovaPolozka";
            sk.SavingGroupOrder = Torravio.Framework.SavingGroupOrderEnum.Last;
            sk.SavingStrategy = LockingOption.Optimistic;
            sk.KartaSkupiny.SavingGroupName = "SkladovaPolozka";
            sk.KartaSkupiny.SavingGroupOrder = Torravio.Framework.SavingGroupOrderEnum.Last;
            sk.KartaSkupiny.SavingStrategy = LockingOption.Optimistic;

            // With jenvytvor, a new card for a pair that is already cached is returned but not
            // cached, because Add keeps the first card.
            Add(sk);
            return sk;
        }

        /// <summary>
        /// Requires a product, a warehouse and at least a series or a location. The cache match
        /// compares series and location by reference; the database queries compare them by Oid.
        /// </summary>
        public SkladovaKartaSerieLokace DejSkladovouKartuSerieLokace(Produkt produkt, Serie serie, Sklad sklad, UlozneMisto lokace, bool vytvorPokudNeni = true, bool jenvytvor = false)
        {
            if (produkt == null || sklad == null)
                return null;

            if (serie == null && lokace == null)
                return null;

            SkladovaKartaSerieLokace sk = null;

            if (!jenvytvor)
            {
                sk = SkladoveKartySerieLokace.FirstOrDefault(x => x.Produkt?.Oid == produkt.Oid && x.Sklad?.Oid == sklad.Oid && x.Serie == serie && x.Lokace == lokace);
                if (sk != null)
                    return sk;
                // The query is chosen by which of location and series have an Oid above zero, and
                // the absent one must be null on the card. With neither above zero no query runs
                // and sk stays null.
                if (lokace?.Oid > 0 && serie?.Oid > 0)
                    sk = DataSpace.Query<SkladovaKartaSerieLokace>().FirstOrDefault(x => x.Produkt.Oid == produkt.Oid && x.Sklad.Oid == sklad.Oid && x.Lokace.Oid == lokace.Oid && x.Serie.Oid == serie.Oid);
                else if (lokace?.Oid > 0)
                    sk = DataSpace.Query<SkladovaKartaSerieLokace>().FirstOrDefault(x => x.Produkt.Oid == produkt.Oid && x.Sklad.Oid == sklad.Oid && x.Lokace.Oid == lokace.Oid && x.Serie == null);
                else if (serie?.Oid > 0)
                    sk = DataSpace.Query<SkladovaKartaSerieLokace>().FirstOrDefault(x => x.Produkt.Oid == produkt.Oid && x.Sklad.Oid == sklad.Oid && x.Lokace == null && x.Serie.Oid == serie.Oid);
            }
            if (sk == null && vytvorPokudNeni)
            {
                sk = new SkladovaKartaSerieLokace(DataSpace);
                sk.Produkt = produkt;
                sk.Serie = serie;
                sk.Sklad = sklad;
                sk.Lokace = lokace;
                sk.ZustatekMnozstvi = 0;
                SkladoveKartySerieLokace.Add(sk);
            }
            if (sk == null)
                return null;

            sk.Rezervace = this;
            sk.SavingGroupName = "SkladovaPolozka";
            sk.SavingGroupOrder = Torravio.Framework.SavingGroupOrderEnum.Last;
            sk.SavingStrategy = LockingOption.Optimistic;

            Add(sk);

            return sk;
        }

        /// <summary>
        /// Sums the ordered quantity of the product's cached cards across every warehouse of the
        /// group. Cards not in the cache aren't counted, and no match gives 0; the result is null
        /// only for null arguments.
        /// </summary>
        public double? DejObjednaneMnozstviPolozky(Produkt polozka, SkupinaSkladu skupinaSkladu)
        {
            if (polozka == null || skupinaSkladu == null)
                return null;

            return SkladoveKarty.Where(x => x.Sklad != null && x.Sklad.Skupina.Oid == skupinaSkladu.Oid && x.Polozka?.Oid == polozka.Oid).Sum(x => x.ObjednaneMnozstvi);
        }

        /// <summary>
        /// Applies one document line to the card for this product and warehouse, creating the card
        /// if needed.
        /// </summary>
        public void AktualizujSkladovouKartu(Produkt polozka, Sklad sklad, DruhPrijemVydejEnum smer, double mnozstviPozadavek, double mnozstviPohyb, decimal castkaDoklad, double mnozstviRezervace)
        {
            if (polozka != null && sklad != null)
            {
                double zm = 0;
                decimal zc = 0M;
                double ro = 0;
                double rr = 0;
                double avizo = 0;

                // A receipt adds the quantity and amount and raises the advised quantity by the
                // requested amount. Any other direction subtracts them and adds the requested and
                // reserved quantities to ordered and reserved. Example: an issue of 5 pieces worth
                // 100, with 5 requested and 2 reserved, gives balance -5, group amount -100,
                // ordered +5 and reserved +2.
                if (smer == DruhPrijemVydejEnum.Příjem)
                {
                    zm = mnozstviPohyb;
                    zc = castkaDoklad;
                    avizo = mnozstviPozadavek;
                }
                else
                {
                    zm = -mnozstviPohyb;
                    zc = -castkaDoklad;
                    rr = mnozstviPozadavek;
                    ro = mnozstviRezervace;
                }

                var sk = DejSkladovouKartu(polozka, sklad);
                // The amount goes to the group card, shared by the product's warehouses in that
                // group, while the quantities go to the warehouse card.
                if (sk != null && sk.KartaSkupiny != null)
                {
                    sk.ZustatekMnozstvi = sk.ZustatekMnozstvi + zm;
                    sk.KartaSkupiny.ZustatekCastka = sk.KartaSkupiny.ZustatekCastka + zc;
                    sk.ObjednaneMnozstvi = sk.ObjednaneMnozstvi + rr;
                    sk.RezervaceMnozstvi = sk.RezervaceMnozstvi + ro;
                    sk.AvizoMnozstvi = sk.AvizoMnozstvi + avizo;
                }
            }
        }

        /// <summary>
        /// Zeros the cached cards and their group cards. Unsaved ones are zeroed here; saved ones
        /// are passed to Reset, group cards with false and warehouse cards with true.
        /// </summary>
        public void SkladoveKartyReset()
        {
            // Group cards are deduplicated first, since several warehouse cards in one group share
            // the same group card.
            var skupiny = SkladoveKarty.Select(x => x.KartaSkupiny).Distinct().ToList();
            foreach (var item in skupiny)
            {
                if (item.IsNew)
                    item.ZustatekCastka = 0;
                else
                    item.Reset(false);
            }

            var karty = SkladoveKarty.ToList();
            foreach (var item in karty)
            {
                if (item.IsNew)
                {
                    item.ZustatekMnozstvi = 0;
                    item.AvizoMnozstvi = 0;
                    item.RezervaceMnozstvi = 0;
                    item.ObjednaneMnozstvi = 0;
                    item.NaCeste = 0;
                }
                else
                    item.Reset(true);
            }
        }

        /// <summary>
        /// Recounts the balances of the cached cards from the movements as this space sees them: the
        /// loaded movements with their changes and the new ones, without those being deleted; the
        /// group cards get the cost amount of the movements in their warehouse group.
        /// </summary>
        public void PrepoctiSkladoveKarty()
        {
            // There is nothing to recount without a space, or when both caches are empty.
            if (DataSpace == null || (SkladoveKarty.Count == 0 && SkladoveKartySerieLokace.Count == 0))
                return;
            // Movements marked for deletion in this space are excluded, even though the query
            // still returns them.
            var mazane = DataSpace.GetObjectsToDelete().OfType<PohybProduktu>().ToList();
            // Database movements are joined with unsaved ones, and Distinct removes a movement
            // that appears in both lists; non-stock movements are left out.
            var pohyby = DataSpace.Query<PohybProduktu>().ToList().Concat(DataSpace.GetObjectsToSave<PohybProduktu>())
                .Distinct().Where(p => !p.NeskladovyPohyb && !p.IsDeleted && !mazane.Contains(p)).ToList();
            // (int)Strana gives the sign of each quantity: if it is 1 for a receipt of 10 and -1
            // for an issue of 4, the balance is 6. Quantities round to 3 places and amounts to 2.
            foreach (var karta in SkladoveKarty)
                karta.ZustatekMnozstvi = pohyby.Where(p => p.Produkt == karta.Polozka && p.Sklad == karta.Sklad).Sum(p => (int)p.Strana * p.Mnozstvi).Round(3);
            // Group amounts sum the cost amount of movements in any warehouse belonging to the
            // group.
            foreach (var skupina in SkladoveKarty.Select(x => x.KartaSkupiny).Where(x => x != null).Distinct())
                skupina.ZustatekCastka = AXMath.Round(pohyby.Where(p => p.Produkt == skupina.Polozka && p.Sklad != null && p.Sklad.Skupina == skupina.SkupinaSkladu).Sum(p => (int)p.Strana * p.CastkaNaklad), 2);
            // Series/location balances match series and location by reference against the
            // movements.
            foreach (var karta in SkladoveKartySerieLokace)
                karta.ZustatekMnozstvi = AXMath.Round(pohyby.Where(p => p.Produkt == karta.Produkt && p.Sklad == karta.Sklad && p.Lokace == karta.Lokace && p.Serie == karta.Serie).Sum(p => (int)p.Strana * p.Mnozstvi), 3);
        }

        /// <param name="zmeneneSvazanePohyby">Položky pohybů prevodek, jejich smer bud doporučíme rucne zvolit jako vydej, nebo se prepíše original value (výdej)</param>
        /// <param name="vydejeZeZmenenychVazeb">Pokud byla změněna položka výdejky, musíme se podívat na dopad která byla zpracována bud prevodkou pří predchozím stavu na přijmu nebo pokud ho zpracovala výdejka</param>
        internal static List<PohybProduktu> DejPohybySvazanychPrevoduProPrepocetNaCeste(IEnumerable<PohybProduktu> zmeneneSvazanePohyby, IEnumerable<PohybProduktu> vydejeZeZmenenychVazeb)
        {
            // Null inputs count as empty; the result is their union without repeats, judged by the
            // movements' own equality.
            var x = zmeneneSvazanePohyby ?? Enumerable.Empty<PohybProduktu>();
            var y = vydejeZeZmenenychVazeb ?? Enumerable.Empty<PohybProduktu>();
            return x.Concat(y).Distinct().ToList();
        }

        private void _DataSpace_SavingExceptionOccured(object sender, SavingExceptionArgs e)
        {
            // Only failures in the cards' saving group are handled; failures in other groups are
            // left alone.
            if (e.SavingGroupName == "SkladovaPolozka")
            {
                // Balances are rebuilt from the movements as they currently stand, so the retried
                // save writes values derived from current data rather than from the in-memory
                // increments.
                PrepoctiSkladoveKarty();
                e.TryToSaveAgain = true;
            }
        }

        /// <summary>
        /// Checks the cached series/location cards and stops at the first problem, returning false
        /// with a message; it returns true with a null message when no problem is found.
        /// </summary>
        internal bool ZkontrolujNapoctySerii(out string hlaska)
        {
            bool result = false;

            foreach (var item in SkladoveKartySerieLokace)
            {
                // Products tracked by serial number may hold at most one piece per series, unless
                // the series' SkupinaVC is true; a null series or a null SkupinaVC is not reported
                // here.
                if (item.Produkt?.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla && item.ZustatekMnozstvi > 1)
                {
                    if (item.Serie?.SkupinaVC == false)
                    {
                        hlaska = string.Format("Skladová karta pro produkt {0} na skladě {1} a sérii {2} má stav {3}.\r\nJe povoleno mít na jedné sérii pouze žádný, nebo jeden kus.", item.Produkt?.Kod, item.Sklad?.Kod, item.Serie?.Cislo, item.ZustatekMnozstvi);
                        return result;
                    }
                }
                // Only changed cards with a negative balance in a warehouse without PovolitMinus
                // are reported. If the global setting is Povolit_vždy, the method returns true at
                // once and leaves the remaining cards unchecked.
                if (item.ZustatekMnozstvi < 0 && !item.Sklad.PovolitMinus && item.IsChanged)
                {
                    if (SupervisorKlasikCore.Nastaveni.VydejZasobyDoMinusu == VydejZasobDoMinusuEnum.Povolit_vždy || item.Sklad.PovolitMinus)
                    {
                        hlaska = null;
                        return true;
                    }
                    // A negative series card is reported with the one-piece-per-series text; a
                    // card without a series gets the negative-balance text.
                    if (item.Serie != null)
                        hlaska = string.Format("Skladová karta pro produkt {0} na skladě {1} a sérii {2} má stav {3}.\r\nJe povoleno mít na jedné sérii pouze žádný, nebo jeden kus.", item.Produkt?.Kod, item.Sklad?.Kod, item.Serie?.Cislo, item.ZustatekMnozstvi);
                    else
                        hlaska = string.Format("Skladová karta pro produkt {0} na skladě {1} má záporný stav {2}.", item.Produkt?.Kod, item.Sklad?.Kod, item.ZustatekMnozstvi);

                    return result;
                }
            }
            hlaska = null;
            return true;
        }

        /// <summary>
        /// Returns false for a null product or a null MS, since comparing null with the enum value
        /// gives false.
        /// </summary>
        internal static bool JeSkladovaPolozka(Produkt produkt)
        {
            var ms = produkt?.MS;
            return ms?.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka;
        }
    }
}
