/*
 * Runs the whole e-shop order import against a local listener that answers the authorize, order
 * list and order detail paths, and 404 for any other path. The test seeds the in-memory store with
 * the document type, year, number series, an administrator user, the shop and the link from the
 * shop's product code to a stored product. It then logs in, sets the user's current year and calls
 * the import. Finally it checks the three requests in order and the saved received order with its
 * address and line.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    /// <summary>
    /// The order import of all e-shops (BLObjednavky) as the order book starts it: a FastCentrik shop marked for
    /// import is signed in to, its order list and the new order's detail are read from the shop's API address (a
    /// local listener here), and the order is saved as a received order in the shop's series, with its product line.
    /// </summary>
    [Collection("SupervisorCore")]
    public class FastCentrikOrderImportTests
    {
        private const string Detail =
            "{\"Item\":{\"OrderNumber\":\"FC-2026-7\",\"OrderDate\":\"2026-03-05T14:20:00\",\"Note\":\"Zvonit dvakrát\"," +
            "\"InvoiceAddress\":{\"FirstName\":\"Jan\",\"Surname\":\"Novák\",\"Street\":\"Lipová 12\",\"City\":\"Brno\",\"PostalCode\":\"60200\"}," +
            "\"Items\":[{\"Code\":\"KAVA-1\",\"Name\":\"Káva zrnková\",\"Quantity\":2,\"Price\":{\"WithVat\":121.5}}]}}";

        [Fact]
        public async Task NewOrderOfAFastCentrikShopIsReadFromItsApiAndSavedInTheShopSeries()
        {
            using var server = new LocalHttpServer(r =>
                r.PathAndQuery == "/openapi/system/authorize" ? (200, "{\"Token\":\"tok-1\"}") :
                r.PathAndQuery.StartsWith("/openapi/order/list") ? (200, "{\"Items\":[{\"OrderNumber\":\"FC-2026-7\"}]}") :
                r.PathAndQuery == "/openapi/order/FC-2026-7" ? (200, Detail) : (404, "{}"));

            SupervisorCore.UseInMemoryDataStore = true;
            // ??= keeps an ImplementaceHelper that an earlier test already set, and creates one
            // only when none exists.
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            int oidProduktu;
            using (var s = SupervisorCore.GetSession())
            {
                // The XPObjectType names the assembly and full type name of ObjednavkaDosla, so
                // the series below is one for received orders. The imported order is expected in
                // it with number 1, the first of 1 to 999.
                var typ = new DataInfo(s) { XPObjectType = new XPObjectType(s, typeof(ObjednavkaDosla).Assembly.GetName().Name, typeof(ObjednavkaDosla).FullName) };
                var rok = new UcetniRok(s) { Rok = "2031", DatumOd = new DateTime(2031, 1, 1), DatumDo = new DateTime(2031, 12, 31) };
                var rada = new RadaDokladu(s) { Rada = "ESHOP", CisloOd = 1, CisloDo = 999, TypDokladu = typ, UcetniRok = rok };
                var role = new Role(s) { Nazev = "Obchod", JeAdministrator = true, VychoziPravoKRadam = RightEnum.All };
                var uzivatel = new Uzivatel(s) { Name = "obchodnik", Password = "heslo", Role = role };
                // APIUrlExport ends in a slash and gives the base for all three requests. The FTP
                // user name and password fields carry the REST credentials, and the authorize body
                // is expected to contain the user name.
                var eshop = new Eshop(s) { Kod = "FC", Nazev = "Kavárna FC", Typ = EshopyEnum.Fastcentrik, Importovat = true, APIUrlExport = server.BaseUrl + "/", FTPServerUserName = "rest-user", FTPServerPassword = "rest-heslo" };
                var produkt = new Produkt(s) { Kod = "KAVA", Nazev = "Káva zrnková 1 kg" };
                // IDEshop KAVA-1 matches the Code of the detail's item, which is how the imported
                // line is expected to point at this product.
                var kod = new KodProduktuEshop(s) { Eshop = eshop, Produkt = produkt, IDEshop = "KAVA-1" };
                s.Save(new object[] { typ.XPObjectType, typ, rok, rada, role, uzivatel, eshop, produkt, kod });
                // The generated key is kept after the save, so the line's product can be compared
                // once this session is closed.
                oidProduktu = produkt.Oid;
            }
            // Login is asserted so that a failed sign-in stops the test here rather than inside
            // the import.
            Assert.True(new SupervisorKlasikCore().Login("obchodnik", "heslo"));
            using (var s = SupervisorCore.GetSession())
                SupervisorKlasikCore.ProstrediUzivatele.AktualniRok = s.Query<UcetniRok>().Single(x => x.Rok == "2031");

            await BLObjednavky.ImportZEshopu();

            var requests = server.Requests.ToArray();
            Assert.Equal("POST", requests[0].Method);
            Assert.Equal("/openapi/system/authorize", requests[0].PathAndQuery);
            Assert.Contains("rest-user", requests[0].Body);
            // The list is read with 100 items on page 1, and only the listed order's detail is
            // fetched after it.
            Assert.Equal("/openapi/order/list?itemsOnPage=100&page=1", requests[1].PathAndQuery);
            Assert.Equal("/openapi/order/FC-2026-7", requests[2].PathAndQuery);
            using (var s = SupervisorCore.GetSession())
            {
                var objednavka = s.Query<ObjednavkaDosla>().Single(x => x.HS_Obj == "FC-2026-7");
                Assert.Equal("ESHOP", objednavka.Rada.Rada);
                Assert.Equal(1, objednavka.Cislo);
                // Only the date part of OrderDate is expected; the time 14:20 is dropped.
                Assert.Equal(new DateTime(2026, 3, 5), objednavka.Datum);
                Assert.Equal("Zvonit dvakrát", objednavka.Poznamka);
                // FirstName and Surname are expected joined with a space into Adresat1.
                Assert.Equal("Jan Novák", objednavka.SubjektSidlo.Adresat1);
                Assert.Equal("Brno", objednavka.SubjektSidlo.Obec);
                var radek = objednavka.PozadavkyNaProdukt.Single();
                Assert.Equal(oidProduktu, radek.Produkt.Oid);
                Assert.Equal(2, radek.Mnozstvi);
                // CenaVynos takes the item's price with VAT, 121.5, for a quantity of 2.
                Assert.Equal(121.5m, radek.CenaVynos);
            }
        }
    }
}
