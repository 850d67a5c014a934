/*
 * Tests stock card checking, repair and repricing on the in-memory store. Each test saves
 * products, warehouses, documents and movements in one session, calls a BLSklady method limited to
 * the chosen product's Oid, and reads the result back in a new session. Checking and repairing
 * share OpravSkladoveKarty, whose first argument decides whether the counted balance is written;
 * repricing goes through PrepoctiSkladoveCenyOld. The last test points the API URL at a local HTTP
 * server and checks that BLSkladyCore sends the recalculation of selected items there and returns
 * the server's answer, restoring the URL and the loaded assemblies afterwards.
 */
using System;
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Checking and repairing stock cards: a card is counted again from the stock movements; the
    /// check reports the difference, the repair writes the counted balance.
    /// </summary>
    [Collection("SupervisorCore")]
    public class OpravaSkladovychKaretTests
    {
        [Fact]
        public void ACardIsCountedAgainFromTheMovementsAndRepairedOnlyWhenAsked()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int produktOid, kartaOid;
            using (var session = SupervisorCore.GetSession())
            {
                // The material group makes the product a stock item.
                var ms = new MaterialovaSkupina(session) { SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                var produkt = new Produkt(session) { Kod = "OPRAVA1", Nazev = "Vrut", MS = ms };
                var sklad = new Sklad(session) { Kod = "OPR" };
                // The card holds 3, while the movements below give 7 − 2 = 5.
                var karta = new SkladovaKarta(session) { Polozka = produkt, Sklad = sklad, ZustatekMnozstvi = 3 };
                var prijem = new PohybProduktu(session) { Produkt = produkt, Sklad = sklad, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 7 };
                var vydej = new PohybProduktu(session) { Produkt = produkt, Sklad = sklad, Strana = DruhPrijemVydejEnum.Výdej, Mnozstvi = 2 };
                session.Save(new object[] { ms, produkt, sklad, karta, prijem, vydej });
                produktOid = produkt.Oid;
                kartaOid = karta.Oid;
            }

            string kontrola = null;
            // false only checks: the text names the card's 3 against the movements' 5, and the
            // card keeps 3, as the next lines show.
            BLSklady.OpravSkladoveKarty(false, ref kontrola, new[] { produktOid });
            Assert.Contains("Zůstatek mn karta 3 pohyby 5", kontrola);
            using (var session = SupervisorCore.GetSession())
                Assert.Equal(3, session.GetObjectByKey<SkladovaKarta>(kartaOid).ZustatekMnozstvi);

            string oprava = null;
            // true repairs: the same count is written, so the card now holds 5.
            BLSklady.OpravSkladoveKarty(true, ref oprava, new[] { produktOid });
            using (var session = SupervisorCore.GetSession())
                Assert.Equal(5, session.GetObjectByKey<SkladovaKarta>(kartaOid).ZustatekMnozstvi);
        }

        [Fact]
        public void TheSelectedItemsMovementsAreRepricedInDateOrder()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int produktOid, vydejOid;
            using (var session = SupervisorCore.GetSession())
            {
                var ms = new MaterialovaSkupina(session) { SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                var produkt = new Produkt(session) { Kod = "PORADI1", Nazev = "Hmoždinka", MS = ms };
                var sklad = new Sklad(session) { Kod = "PORADI", Skupina = new SkupinaSkladu(session) };
                var dp = new DruhPohybuMaterialu(session) { Kod = "10" };
                // The issue of 2 pieces on 2 February is entered before the receipt of 10 pieces for 1000 on 1 February.
                var vydejka = new Vydejka(session) { Datum = new DateTime(2031, 2, 2) };
                // Entered first, though it is dated a day after the receipt.
                var vydej = new PohybProduktu(session) { Doklad = vydejka, Produkt = produkt, Sklad = sklad, DP = dp, Strana = DruhPrijemVydejEnum.Výdej, Mnozstvi = 2 };
                var prijemka = new Prijemka(session) { Datum = new DateTime(2031, 2, 1) };
                // 10 pieces for 1000, so one piece costs 100.
                var prijem = new PohybProduktu(session) { Doklad = prijemka, Produkt = produkt, Sklad = sklad, DP = dp, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 10, CastkaNaklad = 1000m };
                session.Save(new object[] { ms, produkt, sklad, dp, vydejka, vydej, prijemka, prijem });
                produktOid = produkt.Oid;
                vydejOid = vydej.Oid;
            }

            int pocetOprav = 0;
            string chyby = null;
            // The named argument limits the recalculation to this product; pocetOprav and chyby
            // come back by reference.
            BLSklady.PrepoctiSkladoveCenyOld(ref pocetOprav, ref chyby, kliceProduktuKPrepoctu: new[] { produktOid });

            // Sorted by date, the receipt comes first, so the issue is priced at 1000 / 10 = 100
            // per piece.
            using (var session = SupervisorCore.GetSession())
                Assert.Equal(100m, session.GetObjectByKey<PohybProduktu>(vydejOid).CenaNaklad);
        }

        [Fact]
        public void ATransferIntoAGroupWithoutAGroupCardSharesOneGroupCardWithTheGroupsOtherWarehouses()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int produktOid, skupinaOid;
            using (var session = SupervisorCore.GetSession())
            {
                var ms = new MaterialovaSkupina(session) { SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                var produkt = new Produkt(session) { Kod = "PREVOD1", Nazev = "Šroub", MS = ms };
                var skupina = new SkupinaSkladu(session);
                // The source has a group of its own, so its stock stays outside the target group.
                var zdroj = new Sklad(session) { Kod = "PRVZ", Skupina = new SkupinaSkladu(session) };
                var cil = new Sklad(session) { Kod = "PRVC", Skupina = skupina };
                var dalsi = new Sklad(session) { Kod = "PRVD", Skupina = skupina };
                var dp = new DruhPohybuMaterialu(session) { Kod = "10" };
                // 10 pieces for 1000 come into the source, 2 of them go over to the group, and then 5 pieces for 600 come into its other warehouse.
                var prijemka = new Prijemka(session) { Datum = new DateTime(2031, 3, 1) };
                var prijem = new PohybProduktu(session) { Doklad = prijemka, Produkt = produkt, Sklad = zdroj, DP = dp, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 10, CastkaNaklad = 1000m };
                var prevodka = new Prevodka(session) { Datum = new DateTime(2031, 3, 2) };
                var vydej = new PohybProduktu(session) { Doklad = prevodka, Produkt = produkt, Sklad = zdroj, DP = dp, Strana = DruhPrijemVydejEnum.Výdej, Mnozstvi = 2 };
                var prevedeno = new PohybProduktu(session) { Doklad = prevodka, Produkt = produkt, Sklad = cil, DP = dp, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 2 };
                // Pairs the transfer's issue from the source with its receipt in the target.
                var vazba = new VazbaRadkuPrevodky(session) { Vydej = vydej, Prijem = prevedeno };
                var prijemka2 = new Prijemka(session) { Datum = new DateTime(2031, 3, 3) };
                // A receipt into the group's other warehouse, which has no transfer behind it.
                var prijem2 = new PohybProduktu(session) { Doklad = prijemka2, Produkt = produkt, Sklad = dalsi, DP = dp, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 5, CastkaNaklad = 600m };
                session.Save(new object[] { ms, produkt, skupina, zdroj, cil, dalsi, dp, prijemka, prijem, prevodka, vydej, prevedeno, vazba, prijemka2, prijem2 });
                produktOid = produkt.Oid;
                skupinaOid = skupina.Oid;
            }

            int pocetOprav = 0;
            string chyby = null;
            BLSklady.PrepoctiSkladoveCenyOld(ref pocetOprav, ref chyby, kliceProduktuKPrepoctu: new[] { produktOid });

            using (var session = SupervisorCore.GetSession())
            {
                var kartySkupiny = session.Query<SkladovaKartaSkupiny>().Where(x => x.Polozka.Oid == produktOid && x.SkupinaSkladu.Oid == skupinaOid).ToList();
                // There must be one group card for the product and group, holding 2 × 100
                // transferred plus 600 received, which is 800; a second card, or none, fails
                // Assert.Single.
                Assert.Equal(800m, Assert.Single(kartySkupiny).ZustatekCastka);
            }
        }

        [Fact]
        public void ConnectedToTheServerTheSelectedItemsAreRecalculatedThereAndItsAnswerReturned()
        {
            // The local server answers every request with status 200 and the JSON string
            // "Přepočteno na serveru".
            using var server = new Torravio.Tests.Komunikace.LocalHttpServer(r => (200, "\"Přepočteno na serveru\""));
            // The current API URL is kept for finally.
            var apiUrl = Alvilia.Komunikace.API.APIUrl;
            var sestava = typeof(BLSkladyCore).Assembly;
            // The assembly is added only when absent; pridana remembers that, so finally removes
            // only what this test added.
            bool pridana = !SupervisorCore.LoadedAssemblies.Contains(sestava);
            if (pridana)
                SupervisorCore.LoadedAssemblies.Add(sestava);
            Alvilia.Komunikace.API.APIUrl = server.BaseUrl;
            try
            {
                // The call returns the server's answer without the JSON quotes.
                Assert.Equal("Přepočteno na serveru", BLSkladyCore.PrepoctiSkladoveCenyVybranychPolozek(new[] { 42 }));
                // Exactly one request reached the server.
                var pozadavek = server.Requests.Single();
                // The function is named in the query of /api/funkce, and the body carries the
                // product key 42.
                Assert.Equal("/api/funkce?name=PrepoctiSkladoveCenyVybranychPolozek", pozadavek.PathAndQuery);
                Assert.Contains("42", pozadavek.Body);
            }
            finally
            {
                Alvilia.Komunikace.API.APIUrl = apiUrl;
                if (pridana)
                    SupervisorCore.LoadedAssemblies.Remove(sestava);
            }
        }
    }
}
