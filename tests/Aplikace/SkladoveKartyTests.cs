/*
 * Checks how the stock card behind a document line is obtained inside a DatovyProstor over the
 * in-memory store. Reading ZustatekSkladu and KVystaveni on a line without a card gives 0 and
 * queues no SkladovaKarta to save. Reading SklKarta creates one card, reuses it on later reads,
 * and ties it to the line's product and to the warehouse's group. A second test expects
 * PrepoctiZustatek on a fresh card to leave the ordered and reserved quantities at 0.
 */
using System.Linq;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Stock cards of a document's lines come from the document's reservation: the line's card is
    /// created when the line needs it, while the quantities only shown on the line create none.
    /// </summary>
    [Collection("SupervisorCore")]
    public class SkladoveKartyTests
    {
        [Fact]
        public void ShownQuantitiesCreateNoCardButTheLinesCardIsCreatedOnce()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // The cast picks the constructor overload that takes a string. The data space provides
            // GetObjectsToSave, which shows what a save would store.
            using (var prostor = new DatovyProstor<Prijemka>((string)null))
            {
                var session = prostor.Session;
                var ms = new MaterialovaSkupina(session) { SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                var produkt = new Produkt(session) { Kod = "KARTA1", Nazev = "Podložka", MS = ms };
                // The warehouse gets a group because the created card's KartaSkupiny is compared
                // with it below.
                var sklad = new Sklad(session) { Kod = "KARTA", Skupina = new SkupinaSkladu(session) };
                var doklad = new Prijemka(session);
                var pohyb = new PohybProduktu(session) { Produkt = produkt, Sklad = sklad, Strana = DruhPrijemVydejEnum.Výdej, Mnozstvi = 2 };
                doklad.PohybyProduktu.Add(pohyb);

                // Without a card the shown stock is 0, and reading it creates no card.
                Assert.Equal(0, pohyb.ZustatekSkladu);
                Assert.Equal(0, pohyb.KVystaveni);
                // An empty list proves that the two reads above created no card.
                Assert.Empty(prostor.GetObjectsToSave<SkladovaKarta>());

                var karta = pohyb.SklKarta;
                Assert.NotNull(karta);
                // The second read returns the same instance, so the card is created once and then
                // kept.
                Assert.Same(karta, pohyb.SklKarta);
                Assert.Same(produkt, karta.Polozka);
                Assert.Same(sklad.Skupina, karta.KartaSkupiny.SkupinaSkladu);
            }
        }

        [Fact]
        public void CardOfAProductWithNoOpenIssueRequestsRecalculatesToZeroOrdered()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var prostor = new DatovyProstor<SkladovaKarta>((string)null))
            {
                var session = prostor.Session;
                var ms = new MaterialovaSkupina(session) { SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                var produkt = new Produkt(session) { Kod = "KARTA2", Nazev = "Matice M8", MS = ms };
                var sklad = new Sklad(session) { Kod = "KARTA2", Skupina = new SkupinaSkladu(session) };
                var karta = new SkladovaKarta(session) { Polozka = produkt, Sklad = sklad };

                // No request line exists for this product, so nothing counts as ordered or
                // reserved.
                karta.PrepoctiZustatek();

                Assert.Equal(0, karta.ObjednaneMnozstvi);
                Assert.Equal(0, karta.RezervaceMnozstvi);
            }
        }
    }
}
