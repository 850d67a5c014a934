/*
 * Two end-to-end tests drive the desktop against a LocalHttpServer on this machine and check what
 * it received. The first seeds an e-shop with its order series and product code, imports an order
 * the server answers with XML, then exports the catalogue and inspects the recorded POST. The
 * second puts the EET certificate into the user's store, points EET_ADRESA at the server, switches
 * the settings to live EET and saves a cash invoice. It then checks the sent sale, the stored FIK
 * and that sale's row in the EET book, and a finally block restores the settings and the variable
 * whatever the outcome.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Tests.Komunikace;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>Shoptet's order import and stock export, and a cash sale sent to EET, from the main window against listeners on this machine.</summary>
    [Collection("SupervisorCore")]
    public class ShoptetEetTests
    {
        [Fact]
        public void OrderBooksImportFromShoptetAndTheCataloguesShoptetFeedSendsTheShopsStock()
        {
            using var desktop = new SpustenyDesktop();
            // A random six-hex-digit suffix keeps the e-shop and product code unique to each run,
            // so the Single queries below match only this run's records; the order number is the
            // code plus -41.
            string kod = "SHOPTET" + Guid.NewGuid().ToString("N").Substring(0, 6), cislo = kod + "-41";
            // Only a path starting with /export/orders.xml gets the order XML; every other
            // request, the export's POST included, gets 200 with an empty body.
            using var server = new LocalHttpServer(r => (200, !r.PathAndQuery.StartsWith("/export/orders.xml") ? "" :
                "<ORDERS><ORDER><ORDER_ID>41</ORDER_ID><CODE>" + cislo + "</CODE><DATE>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</DATE>" +
                "<STATUS>Nevyřízená</STATUS><CURRENCY><CODE>CZK</CODE></CURRENCY><CUSTOMER><BILLING_ADDRESS><NAME>Jan Novák</NAME><CITY>Brno</CITY></BILLING_ADDRESS></CUSTOMER>" +
                "<ORDER_ITEMS><ITEM><TYPE>product</TYPE><NAME>Káva</NAME><CODE>" + kod + "</CODE><AMOUNT>2</AMOUNT><UNIT_PRICE><WITH_VAT>121,5</WITH_VAT></UNIT_PRICE></ITEM></ORDER_ITEMS></ORDER></ORDERS>"));
            using (var s = SupervisorCore.GetSession())
            {
                // The role's default right to series, this year as the user's, the e-shop's order series in it (as IntegraceTests enter it).
                Role.RolePrihlasenehouzivatele.VychoziPravoKRadam = s.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid).VychoziPravoKRadam = RightEnum.All;
                // A year spanning today is reused if one exists; otherwise a calendar year is
                // created.
                var rok = s.Query<UcetniRok>().FirstOrDefault(x => x.DatumOd <= DateTime.Today && x.DatumDo >= DateTime.Today)
                    ?? new UcetniRok(s) { Rok = DateTime.Today.Year.ToString(), DatumOd = new DateTime(DateTime.Today.Year, 1, 1), DatumDo = new DateTime(DateTime.Today.Year, 12, 31) };
                // The ESHOP series is reused if present, otherwise created for received orders in
                // that year.
                var rada = s.Query<RadaDokladu>().FirstOrDefault(x => x.Rada == "ESHOP")
                    ?? new RadaDokladu(s) { Rada = "ESHOP", CisloOd = 1, CisloDo = 999, TypDokladu = s.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(ObjednavkaDosla))), UcetniRok = rok };
                var eshop = new Eshop(s)
                {
                    Kod = kod, Nazev = "Kavárna", Typ = EshopyEnum.Shoptet, Importovat = true, Exportovat = true, APIUrlImport = server.BaseUrl, APIUrlExport = server.BaseUrl + "/import",
                    Token = "h-1", IdPartnera = "p-1", FormatDat = "7", TypOmezeniProExport = Eshop.OmezeniKataloguProEshopEnum.Podle_exportovat,
                };
                // The role is fetched again into the saved list so its changed right is stored;
                // EshopMenaRada ties the e-shop to the series, and the product code with
                // Exportovat set is what the feed must send.
                s.Save(new object[] { s.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid), rok, rada, eshop, new EshopMenaRada(s) { Eshop = eshop, Rada = rada },
                    new KodProduktuEshop(s) { Eshop = eshop, Produkt = new Produkt(s) { Kod = kod, Nazev = "Káva" }, IDEshop = kod, Exportovat = true } });
                // The user's current year becomes the one the series belongs to.
                SupervisorKlasikCore.ProstrediUzivatele.AktualniRok = rok;
            }

            // Objednávky došlé → Import → Import z eshopu
            Klikni(desktop.Otevri("KnihaObjednavkaDosla"), "Import", "Import z eshopu");
            using (var session = SupervisorCore.GetSession())
            {
                desktop.Pockej(() => session.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo));
                // Single throws unless exactly one order carries this number, so the wait above
                // must already have seen it.
                var objednavka = session.Query<ObjednavkaDosla>().Single(x => x.HS_Obj == cislo);
                Assert.Equal("ESHOP", objednavka.Rada.Rada);
                Assert.Equal(kod, objednavka.PozadavkyNaProdukt.Single().Produkt.Kod);
                // The line's amount of 2 comes from AMOUNT in the served XML.
                Assert.Equal(2, objednavka.PozadavkyNaProdukt.Single().Mnozstvi);
            }

            // Produkty → Export → XML feed SHOPTET
            Klikni(desktop.Otevri("KatalogProduktu"), "Export", "XML feed SHOPTET");
            // Single fails on no POST or several.
            var odeslano = server.Requests.Single(x => x.Method == "POST");
            Assert.Equal("/import", odeslano.PathAndQuery);
            Assert.Contains("<CODE>" + kod + "</CODE>", odeslano.Body);
            // Hlaseni must contain this status line.
            Assert.Contains("Zásoby 1 produktů: 200 OK", desktop.Program.Hlaseni);
        }

        [Fact]
        public void AnInvoicePaidInCashIsSentToEetAndKeepsItsFik()
        {
            // The taxpayer's certificate in the user's store, as Mono's certmgr imports it (the company settings name its serial number).
            string pfx = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(GetType().Assembly.Location), "Desktop", "eet.pfx");
            // The password opens the pfx so its serial number can be compared with the store.
            var certifikat = new X509Certificate2(pfx, "eet");
            var uloziste = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            uloziste.Open(OpenFlags.ReadOnly);
            // certmgr runs only when no certificate with that serial is in the store, and the test
            // waits for it to exit.
            if (uloziste.Certificates.Find(X509FindType.FindBySerialNumber, certifikat.SerialNumber, false).Count == 0)
                System.Diagnostics.Process.Start("certmgr", "-add -c -p eet My \"" + pfx + "\"").WaitForExit();
            uloziste.Close();
            // Every request gets the same SOAP reply with a fixed FIK, which the test later
            // expects on the invoice.
            using var server = new LocalHttpServer(r => (200, "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                "<eet:Odpoved xmlns:eet=\"http://fs.mfcr.cz/eet/schema/v3\"><eet:Hlavicka dat_prij=\"2026-12-14T10:00:01+01:00\"/><eet:Potvrzeni fik=\"b3a09b52-7c87-4014-a496-4c7a53cf9125-ff\"/></eet:Odpoved></soapenv:Body></soapenv:Envelope>"));
            // Set before the desktop is created and cleared in finally.
            Environment.SetEnvironmentVariable("EET_ADRESA", server.BaseUrl + "/eet");
            using var desktop = new SpustenyDesktop("Eet");
            var nastaveni = SupervisorKlasikCore.Nastaveni;
            (nastaveni.DruhEET, nastaveni.CisloCerifikatuEET) = (Alvilia.Aplikace.DruhEETEnum.Ostrý_provoz, certifikat.SerialNumber);
            // Everything after switching to live EET runs here, so the finally block restores
            // Bez_evidence and clears the address even when an assertion fails.
            try
            {
                // The year's Oid is kept so the year can be fetched again once this session is
                // disposed.
                int letos = DateTime.Today.Year, oidRoku;
                using (var s = SupervisorCore.GetSession())
                {
                    // The role's right to series; this year; the licence owner's company; the cash payment with EET; the invoice series with its EET profile.
                    s.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid).VychoziPravoKRadam = Role.RolePrihlasenehouzivatele.VychoziPravoKRadam = RightEnum.All;
                    // Unlike the import test, a new year is always created here.
                    var rok = new UcetniRok(s) { Rok = letos.ToString(), DatumOd = new DateTime(letos, 1, 1), DatumDo = new DateTime(letos, 12, 31) };
                    var sablona = new SablonaFakturaVystavena(s) { UcetHodnota = new Ucet(s) { Kod = "311000", Nazev = "Odběratelé" } };
                    // The seller's company takes IcoMajiteleLicence; the HOTEET payment is cash
                    // with JePlatbaEET, and the FV series carries an EET profile whose device A1
                    // the sent sale must name.
                    s.Save(new object[] { s.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid), rok, sablona.UcetHodnota, sablona,
                        new Firma(s) { Nazev = "Prodejna s.r.o.", Ico = SupervisorKlasikCore.IcoMajiteleLicence, Dic = "CZ00000019" },
                        new Firma(s) { Nazev = "Zákazník s.r.o.", Ico = "27074358" },
                        new ZpusobUhrady(s) { Kod = "HOTEET", Nazev = "Hotově", Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Hotově, JePlatbaEET = true },
                        new RadaDokladu(s) { Rada = "FV", Nazev = "Faktury", CisloOd = 1, CisloDo = 99999, UcetniRok = rok, SablonaDefault = sablona,
                            TypDokladu = s.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(FakturaVystavena))),
                            ProfilEET = new ProfilEET(s) { Nazev = "Pokladna", ProvozovnaID = "11", ZarizeniID = "A1" } } });
                    oidRoku = rok.Oid;
                }
                var prostredi = SupervisorKlasikCore.ProstrediUzivatele;
                // The year is looked up by Oid in ProstorNastaveni, so the current year belongs to
                // that session rather than to the disposed one.
                prostredi.AktualniRok = prostredi.ProstorNastaveni.GetObjectByKey<UcetniRok>(oidRoku);

                // Faktury vystavené → Nový faktura vystavena: the customer picked in its lookup, the cash payment of EET typed by its
                // code into its lookup (the first fill has a "Hotově" too) and picked, a row at 21 % typed in the rows grid; Uložit a zavřít
                Klikni(desktop.BocniMenu, "Faktury vystavené");
                var karta = Nova(desktop.Program.HlavniOkno, "Nový faktura vystavena");
                var faktura = Assert.IsType<FakturaVystavena>(karta.FocusedDataObject);
                Vyber(karta, "Subjekt", "Zákazník");
                var (uhrada, nabidka) = NapisDoHledacku(karta, "ZpusobUhrady", "hoteet");
                // The pick waits for the open popup to hold a single row, so clicking Hotově can't
                // hit another payment of that name.
                desktop.Pockej(() => uhrada.IsPopupOpen && nabidka.RowCount == 1);
                Klikni(nabidka, "Hotově");
                // Picking an EET cash payment must mark the invoice as an EET sale before any row
                // is typed.
                Assert.True(faktura.JeTrzbaEET);
                // Two pieces at 500 with 21 % VAT: 2 × 500 = 1000, plus 210 VAT gives 1210, the
                // total checked in the request and on the stored invoice.
                Radek(karta, ("Název", "Káva"), ("Množství", "2"), ("Cena", "500"), ("Skupina DPH", "TUZ 21"));
                Klikni(karta, "Uložit a zavřít");

                // Assert.Single fails unless saving made exactly one request to the server.
                var trzba = Assert.Single(server.Requests).Body;
                Assert.Contains("celk_trzba=\"1210.00\"", trzba);
                // id_pokl carries the series profile's ZarizeniID.
                Assert.Contains("id_pokl=\"A1\"", trzba);
                using var session = SupervisorCore.GetSession();
                // The invoice is found by its 1210 total and its EET record read.
                var eet = session.Query<FakturaVystavena>().Single(x => x.Castka == 1210m).TrzbaEET;
                Assert.Equal("b3a09b52-7c87-4014-a496-4c7a53cf9125-ff", eet.FIK);
                Assert.Equal(StavTrzbyEET.Odeslano, eet.Stav);

                // Kniha EET in the side menu lists the sale with its FIK.
                Klikni(desktop.BocniMenu, "Kniha EET");
                // The side menu must make the EET book the main window's active form.
                Assert.IsType<FormKnihaTrzbyEET>(desktop.Program.HlavniOkno.ActivatedForm);
                var radky = (DevExpress.XtraGrid.Views.Grid.GridView)Prvky(desktop.Program.HlavniOkno).OfType<DevExpress.XtraGrid.GridControl>().Single(x => x.Visible).MainView;
                // The FIK stored on the sale must appear in the visible grid's FIK column.
                Assert.Contains(eet.FIK, Enumerable.Range(0, radky.RowCount).Select(x => radky.GetRowCellValue(x, "FIK")));
            }
            finally
            {
                (nastaveni.DruhEET, nastaveni.CisloCerifikatuEET) = (Alvilia.Aplikace.DruhEETEnum.Bez_evidence, null);
                // Clearing the variable keeps the server address from reaching later tests.
                Environment.SetEnvironmentVariable("EET_ADRESA", null);
            }
        }
    }
}
