/*
 * Runs BLYpsilon.ImportZEshopTordevelKatalog on a catalogue held in memory and checks the products
 * it leaves in the store. The first session seeds price lists E and F with periods around now,
 * plus a product already linked to e-shop item TDV-2 with an E price of 100. The import creates a
 * product for TDV-1 and updates the one for TDV-2. A fresh session then reads both back, so the
 * checks see what was saved and not objects held in memory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The Tordevel catalogue read from a file (as BLTordevel.NactiKompletniKatalogTordevelZeSouboru does): each
    /// dataPackItem becomes the product with that e-shop id, with its prices in the current E and F price lists.
    /// </summary>
    [Collection("SupervisorCore")]
    public class TordevelKatalogTests
    {
        /// <summary>
        /// TDV-1 is new and carries an EAN, a low VAT rate and a priceAfterRegistration parameter.
        /// TDV-2 matches the seeded product through its IDpolozkyEshop and has no parameter.
        /// </summary>
        const string Katalog = @"<dat:dataPack xmlns:dat='urn:dat' xmlns:stk='urn:stk' xmlns:typ='urn:typ'>
  <dat:dataPackItem id='TDV-1'><stk:stock><stk:stockHeader>
    <stk:code>TDV-KOLO</stk:code><stk:EAN>8590000000017</stk:EAN><stk:name>Kolo</stk:name>
    <stk:sellingPrice>250.50</stk:sellingPrice><stk:sellingRateVAT>low</stk:sellingRateVAT>
    <stk:parameters><typ:parameter><typ:name>priceAfterRegistration</typ:name><typ:textValue>240</typ:textValue></typ:parameter></stk:parameters>
  </stk:stockHeader></stk:stock></dat:dataPackItem>
  <dat:dataPackItem id='TDV-2'><stk:stock><stk:stockHeader>
    <stk:code>TDV-PUMPA</stk:code><stk:name>Pumpa nová</stk:name><stk:sellingPrice>120</stk:sellingPrice>
  </stk:stockHeader></stk:stock></dat:dataPackItem>
</dat:dataPack>";

        [Fact]
        public void CatalogueFileCreatesNewProductsAndRepricesKnownOnes()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var ms = new MaterialovaSkupina(session) { SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                // Both periods run from a day before now to a day after, so they are current
                // whenever the import runs.
                var obdobiE = new CenikNaObdobi(session) { Cenik = new Cenik(session) { Kod = "E" }, PlatnyOd = DateTime.Now.AddDays(-1), PlatnyDo = DateTime.Now.AddDays(1) };
                var obdobiF = new CenikNaObdobi(session) { Cenik = new Cenik(session) { Kod = "F" }, PlatnyOd = DateTime.Now.AddDays(-1), PlatnyDo = DateTime.Now.AddDays(1) };
                var pumpa = new Produkt(session) { Kod = "TDV-PUMPA", Nazev = "Pumpa", IDpolozkyEshop = "TDV-2" };
                var cena = new CenaProduktu(session) { CenikNaObdobi = obdobiE, Cena = 100m };
                pumpa.Ceny.Add(cena);
                session.Save(new object[] { ms, obdobiE.Cenik, obdobiF.Cenik, obdobiE, obdobiF, pumpa, cena });
            }

            // The string is encoded as UTF-8, so the accented product name reaches the import
            // unchanged.
            using (var soubor = new MemoryStream(Encoding.UTF8.GetBytes(Katalog)))
                // The result also covers the validity update, whose SQL has no server in the in-memory store.
                BLYpsilon.ImportZEshopTordevelKatalog(soubor, complete: false, onlysomeproducts: true).GetAwaiter().GetResult();

            using (var session = SupervisorCore.GetSession())
            {
                var kolo = session.Query<Produkt>().Single(x => x.IDpolozkyEshop == "TDV-1");
                Assert.Equal("TDV-KOLO", kolo.Kod);
                Assert.Equal("Kolo", kolo.Nazev);
                Assert.Equal("8590000000017", kolo.EAN);
                // The low sellingRateVAT becomes the reduced VAT rate.
                Assert.Equal(DruhSazbyDPHEnum.Snížená_sazba, kolo.DruhSazbyDPH);
                // sellingPrice goes to list E and the priceAfterRegistration parameter goes to
                // list F.
                Assert.Equal(250.50m, kolo.Ceny.Single(x => x.CenikNaObdobi.Cenik.Kod == "E").Cena);
                Assert.Equal(240m, kolo.Ceny.Single(x => x.CenikNaObdobi.Cenik.Kod == "F").Cena);

                var pumpa = session.Query<Produkt>().Single(x => x.IDpolozkyEshop == "TDV-2");
                // The stored name is overwritten from the catalogue.
                Assert.Equal("Pumpa nová", pumpa.Nazev);
                // The E price changes from 100 to 120 and stays a single row, so the import
                // updates the existing price instead of adding one.
                Assert.Equal(120m, pumpa.Ceny.Single(x => x.CenikNaObdobi.Cenik.Kod == "E").Cena);
            }
        }
    }
}
