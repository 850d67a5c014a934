/*
 * Exercises BLRizenySklad.RizenySkladState over the in-memory store. The first test gives one
 * product a card with 5 units, adds two approved orders through Radek and checks how vychystej2
 * shares the stock. The second test checks that Load still reads the card of a product whose id
 * comes after 2000 other ids. The class is in the shared SupervisorCore collection because it sets
 * static SupervisorCore state, and xUnit runs the members of one collection one after another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// What the managed warehouse can pick for the lines of approved received orders: the whole
    /// queue is planned, priority orders first, and a line gets what its order can take.
    /// </summary>
    [Collection("SupervisorCore")]
    public class RizenySkladTests
    {
        /// <summary>
        /// Creates an approved received order holding one issue line whose requested and confirmed
        /// quantities are equal. It saves both objects and returns the line. prioritni only sets
        /// the order's priority flag.
        /// </summary>
        private static PozadavekNaProdukt Radek(Session session, Produkt produkt, Sklad sklad, double mnozstvi, bool prioritni)
        {
            var objednavka = new ObjednavkaDosla(session) { Schvaleno = true, Prioritni = prioritni };
            var radek = new PozadavekNaProdukt(session) { Produkt = produkt, Sklad = sklad, Strana = DruhPrijemVydejEnum.Výdej, Mnozstvi = mnozstvi, PotvrzeneMnozstvi = mnozstvi };
            objednavka.PozadavkyNaProdukt.Add(radek);
            session.Save(new object[] { objednavka, radek });
            return radek;
        }

        [Fact]
        public async Task APriorityOrderTakesTheStockBeforeAnOlderOne()
        {
            // This is a static flag shared by every test in the collection, and it is set before
            // any session is opened.
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var ms = new MaterialovaSkupina(session) { SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                var produkt = new Produkt(session) { Kod = "RIZ1", Nazev = "Matka", MS = ms };
                var sklad = new Sklad(session) { Kod = "RIZ" };
                var karta = new SkladovaKarta(session) { Polozka = produkt, Sklad = sklad, ZustatekMnozstvi = 5 };
                session.Save(new object[] { ms, produkt, sklad, karta });

                var bezne = Radek(session, produkt, sklad, 3, false);
                var prioritni = Radek(session, produkt, sklad, 4, true);

                // The dictionary is keyed by the negated hash code of each line and starts at 0
                // for both lines. The assertions read the same keys after vychystej2 runs, so the
                // method must write into exactly these entries.
                var kdisp = new Dictionary<int, double> { [-bezne.GetHashCode()] = 0, [-prioritni.GetHashCode()] = 0 };
                // The ordinary line is listed first, so the result shows that priority wins over
                // position in the list.
                Assert.True(await new BLRizenySklad.RizenySkladState().vychystej2(kdisp, new[] { bezne, prioritni }));

                // 4 of the 5 go to the priority order; the other order cannot be picked in full.
                Assert.Equal(4, kdisp[-prioritni.GetHashCode()]);
                // After 4 units go to the priority line, only 1 of the 5 is left. That is short of
                // the 3 the other line needs, so it gets 0 and not a partial 1.
                Assert.Equal(0, kdisp[-bezne.GetHashCode()]);
            }
        }

        [Fact]
        public void TheStockOfAProductPastTheFirstBlockOfProductsIsLoaded()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var produkt = new Produkt(session) { Kod = "RIZ2", Nazev = "Šroub" };
                var sklad = new Sklad(session) { Kod = "RIZB" };
                var karta = new SkladovaKarta(session) { Polozka = produkt, Sklad = sklad, ZustatekMnozstvi = 7 };
                session.Save(new object[] { produkt, sklad, karta });

                // The product comes after 2000 others, one whole block of the load.
                var produkty = Enumerable.Range(1, 2000).Select(x => -x).Append(produkt.Oid).ToArray();
                // Only this warehouse is available, so disp can read nothing but this card.
                var stav = new BLRizenySklad.RizenySkladState { dostupneSklady = new[] { sklad.Oid } };
                // 2000 negative ids fill one whole block, which leaves the real product's id as
                // the 2001st and only in the next block.
                stav.Load(session, produkty);

                // A result of 0 here would mean the block after the first one was never read.
                Assert.Equal(7, stav.disp(produkt.Oid, 0));
            }
        }
    }
}
