/*
 * Checks the Heureka XML export end to end. Records are saved to the in-memory store, the export
 * runs, and the file it writes into a temporary folder is read back. Only the product marked for
 * export to the shop may appear. It must carry its code and EAN, its price from the shop's price
 * list period, and the delivery days taken from its availability.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The catalogue's "XML feed HEUREKA": the products marked for the Heureka shop, priced from the shop's
    /// latest price list period, written into the shop's file storage.
    /// </summary>
    [Collection("SupervisorCore")]
    public class HeurekaFeedTests
    {
        [Fact]
        public void FeedListsOnlyTheShopsProductsWithTheirPriceAndDeliveryDays()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // A uniquely named temporary folder serves as the shop's file storage. The finally
            // block deletes it with its contents.
            string slozka = Path.Combine(Path.GetTempPath(), "heureka-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(slozka);
            try
            {
                using (var session = SupervisorCore.GetSession())
                {
                    var cenik = new Cenik(session) { Kod = "HEU" };
                    // The period began ten days ago, so it is in force on the day of the export.
                    var obdobi = new CenikNaObdobi(session) { Cenik = cenik, PlatnyOd = DateTime.Today.AddDays(-10) };
                    var eshop = new Eshop(session) { Kod = "HEUREKA", Typ = EshopyEnum.Heureka, Cenik = cenik, SouboroveUloziste = slozka, NazevSouboru = "heureka.xml" };
                    // Availability within three days is expected to be written as DELIVERY_DATE 3.
                    var dostupnost = new DostupnostProduktu(session) { HeurekaDostupnost = DostupnostProduktu.DostupnostHeurekaEnum.TriDny };
                    var stan = new Produkt(session) { Kod = "HEU-STAN", Nazev = "Stan", EAN = "8591111111111", Dostupnost = dostupnost };
                    var cena = new CenaProduktu(session) { CenikNaObdobi = obdobi, Cena = 1990m };
                    stan.Ceny.Add(cena);
                    // Exportovat marks Stan for this shop. The second product has no shop code and
                    // must stay out of the feed.
                    var kod = new KodProduktuEshop(session) { Eshop = eshop, Exportovat = true };
                    stan.KodyEshop.Add(kod);
                    var jiny = new Produkt(session) { Kod = "HEU-JINY", Nazev = "Neexportovaný" };
                    session.Save(new object[] { cenik, obdobi, eshop, dostupnost, stan, cena, kod, jiny });
                }

                // The export is given no arguments and works from what is saved in the store.
                ChovaniProduktu.ExportDoHeureka();

                var polozky = XElement.Load(Path.Combine(slozka, "heureka.xml")).Elements("SHOPITEM").ToArray();
                var polozka = Assert.Single(polozky);
                Assert.Equal("HEU-STAN", (string)polozka.Element("ITEM_ID"));
                Assert.Equal("8591111111111", (string)polozka.Element("EAN"));
                // The price from the period, 1990, is written with two decimals.
                Assert.Equal("1990.00", (string)polozka.Element("PRICE_VAT"));
                Assert.Equal("3", (string)polozka.Element("DELIVERY_DATE"));
            }
            finally
            {
                Directory.Delete(slozka, true);
            }
        }
    }
}
