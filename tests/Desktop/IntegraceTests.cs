using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core;
using Alvilia.Win;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Tests.Komunikace;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The desktop's integrations as its screens start them: the task's form is made by the desktop's supervisor and
    /// run, and its menu button clicked (or the card's field jump called), against a service on this machine.
    /// </summary>
    [Collection("SupervisorCore")]
    public class IntegraceTests : IDisposable
    {
        /// <summary>The desktop's platform supervisor; its messages are noted and answered OK.</summary>
        private sealed class Platforma : SupervisorKlasikWin
        {
            public readonly List<string> Hlaseni = new List<string>();

            protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "",
                SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons? icon = null)
            {
                lock (Hlaseni) Hlaseni.Add(message);
                return buttons == SupervisorCore.AXDialogButtons.YesNo ? SupervisorCore.AXDialogResultEnum.Yes : SupervisorCore.AXDialogResultEnum.OK;
            }

            protected override void ShowExceptionInternal(Exception ex, LogSeverityEnum severity, object data)
            {
                lock (Hlaseni) Hlaseni.Add(ex.ToString());
            }
        }

        private readonly Platforma platforma = new Platforma();
        private readonly (SupervisorCore, IAplikaceHelper) puvodni = (SupervisorCore.PlatformSuperVisor, AplikaceHelperCore.Implementace);
        private readonly string eshop = "ESHOP" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public IntegraceTests()
        {
            // Program.Main's steps, then a user whose role may work with every document series.
            SupervisorCore.UseInMemoryDataStore = true;
            SupervisorCore.PlatformSuperVisor = platforma;
            AplikaceHelper.Start();
            using (var s = SupervisorCore.GetSession())
            {
                var typ = s.Query<DataInfo>().FirstOrDefault(x => x.XPObjectType.TypeName == typeof(ObjednavkaDosla).FullName)
                    ?? new DataInfo(s) { XPObjectType = new XPObjectType(s, typeof(ObjednavkaDosla).Assembly.GetName().Name, typeof(ObjednavkaDosla).FullName) };
                var rok = s.Query<UcetniRok>().FirstOrDefault(x => x.Rok == "2041") ?? new UcetniRok(s) { Rok = "2041", DatumOd = new DateTime(2041, 1, 1), DatumDo = new DateTime(2041, 12, 31) };
                var role = new Role(s) { Nazev = "Integrace", JeAdministrator = true, VychoziPravoKRadam = RightEnum.All };
                s.Save(new object[] { typ.XPObjectType, typ, rok, role, new Uzivatel(s) { Name = eshop, Password = "heslo", Role = role },
                    new RadaDokladu(s) { Rada = eshop, CisloOd = 1, CisloDo = 999, TypDokladu = typ, UcetniRok = rok } });
            }
            Assert.True(new SupervisorKlasikCore().Login(eshop, "heslo"));
            using (var s = SupervisorCore.GetSession())
                SupervisorKlasikCore.ProstrediUzivatele.AktualniRok = s.Query<UcetniRok>().Single(x => x.Rok == "2041");
        }

        public void Dispose()
        {
            SupervisorCore.PlatformSuperVisor = puvodni.Item1;
            AplikaceHelperCore.Implementace = puvodni.Item2;
        }

        /// <summary>The task's form as the desktop makes it, run and loaded with its menus.</summary>
        private static T Formular<T>(Uloha uloha) where T : AXForm
        {
            var form = Assert.IsType<T>(uloha.GetForm());
            form.Run();
            form.Load();
            return form;
        }

        private static void Klikni(FormData form, string menu, string tlacitko) =>
            form.AkceGroup.Items.OfType<AXMenu>().Single(x => x.Caption == menu).Items.OfType<AXMenuButton>().Single(x => x.Caption == tlacitko).Click();

        /// <summary>Waits, pumping the window messages, until the condition holds (at most 30 s).</summary>
        private void Pockej(Func<bool> podminka, LocalHttpServer server = null)
        {
            for (var konec = DateTime.Now.AddSeconds(30); !podminka() && DateTime.Now < konec; Thread.Sleep(50))
                Application.DoEvents();
            Assert.True(podminka(), string.Join("\n", platforma.Hlaseni) + " REQ " + string.Join(",", server?.Requests.Select(x => x.PathAndQuery) ?? new string[0]));
        }

        private Eshop NovyEshop(Session s, string url) => new Eshop(s)
        {
            Kod = eshop, Nazev = "Kavárna", Typ = EshopyEnum.Fastcentrik, Importovat = true, Exportovat = true, KodRadyObjednavek = eshop,
            APIUrlExport = url, FTPServerUserName = "rest-user", FTPServerPassword = "rest-heslo",
        };

        [Fact]
        public void OrderBooksImportFromEshopSavesTheShopsOrderWithItsNote()
        {
            string cislo = eshop + "-7";
            using var server = new LocalHttpServer(r =>
                r.PathAndQuery == "/openapi/system/authorize" ? (200, "{\"Token\":\"tok-1\"}") :
                r.PathAndQuery.StartsWith("/openapi/order/list") ? (200, "{\"Items\":[{\"OrderNumber\":\"" + cislo + "\"}]}") :
                r.PathAndQuery == "/openapi/order/" + cislo ? (200, "{\"Item\":{\"OrderNumber\":\"" + cislo + "\",\"Note\":\"Zvonit dvakrát\"," +
                    "\"Items\":[{\"Code\":\"KAVA-1\",\"Quantity\":2,\"Price\":{\"WithVat\":121.5}}]}}") : (404, "{}"));
            using (var s = SupervisorCore.GetSession())
            {
                var shop = NovyEshop(s, server.BaseUrl);
                s.Save(new object[] { shop, new KodProduktuEshop(s) { Eshop = shop, Produkt = new Produkt(s) { Kod = cislo, Nazev = "Káva" }, IDEshop = "KAVA-1" } });
            }

            // Objednávky došlé → Import → Import z eshopu
            Klikni(Formular<FormKnihaObjednavekDoslych>(new KnihaObjednavkaDosla()), "Import", "Import z eshopu");

            using var session = SupervisorCore.GetSession();
            Pockej(() => session.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo));
            var objednavka = session.Query<ObjednavkaDosla>().Single(x => x.HS_Obj == cislo);
            Assert.Equal(eshop, objednavka.Rada.Rada);
            Assert.Equal("Zvonit dvakrát", objednavka.Poznamka);
            Assert.Equal(2, objednavka.PozadavkyNaProdukt.Single().Mnozstvi);
        }

        [Fact]
        public void ProductCataloguesFastCentrikExportSendsTheShopsProducts()
        {
            using var server = new LocalHttpServer(r => r.PathAndQuery == "/openapi/system/authorize" ? (200, "{\"Token\":\"tok-1\"}") : (200, "{}"));
            using (var s = SupervisorCore.GetSession())
            {
                var shop = NovyEshop(s, server.BaseUrl);
                s.Save(new object[] { shop, new KodProduktuEshop(s) { Eshop = shop, Produkt = new Produkt(s) { Kod = eshop, Nazev = "Káva zrnková" }, IDEshop = eshop, Exportovat = true } });
            }

            // Produkty → Export → XML feed FASTCENTRIK
            Klikni(Formular<FormKatalogProduktu>(new KatalogProduktu()), "Export", "XML feed FASTCENTRIK");

            Pockej(() => server.Requests.Any(x => x.Method == "POST" && x.PathAndQuery == "/openapi/commodity"));
            var zbozi = server.Requests.Single(x => x.Method == "POST" && x.PathAndQuery == "/openapi/commodity");
            Assert.Contains("\"Code\":\"" + eshop + "\"", zbozi.Body);
            Assert.Contains("\"Name\":\"Káva zrnková\"", zbozi.Body);
        }

        [Fact]
        public void DeliveryNoteBooksSendToCarrierOrdersThePickupAtThePickupPoint()
        {
            using var server = new LocalHttpServer(r => (200, "{\"handover_url\":null}"));
            BalikoBot.BalikoBotClientFactory.ApiUrl = server.BaseUrl + "/";
            using (var s = SupervisorCore.GetSession())
                new VydejniMisto(s) { Nazev = eshop, BalikobotAPIUserName = "sklad", BalikobotAPIPassword = "heslo" }.Save();
            var kniha = Formular<FormKnihaDodacichListu>(new KnihaDodListu());

            // DL/prodejky → (the behaviour of delivery notes) Balikobot - odeslat data přepravci → GLS → the pickup point → Yes
            var menu = new ChovaniDodacichlistu().DejMenuAkci(kniha).OfType<AXMenu>().Single(x => x.Caption == "Balikobot - odeslat data přepravci");
            menu.Items.OfType<AXMenu>().Single(x => x.Caption == "GLS").Items.OfType<AXMenuButton>().Single(x => x.Caption == eshop).Click();

            Pockej(() => server.Requests.Count > 0, server);
            var objednani = server.Requests.Single();
            Assert.Equal("/gls/order", objednani.PathAndQuery);
            Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("sklad:heslo")), objednani.Authorization);
        }

        [Fact]
        public void InvoiceBooksImportXmlPohodaMakesTheIssuedInvoiceOfTheFile()
        {
            // The invoice's rules (its series template), as the desktop's start registers them.
            foreach (var typ in new[] { typeof(FakturaVystavenaValidace), typeof(RadekFakturyVystaveneValidace) })
                SupervisorCore.Proxy.AddType(typ);
            using (var s = SupervisorCore.GetSession())
            {
                var typ = s.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(FakturaVystavena)));
                var rok = s.Query<UcetniRok>().FirstOrDefault(x => x.Rok == "2043") ?? new UcetniRok(s) { Rok = "2043", DatumOd = new DateTime(2043, 1, 1), DatumDo = new DateTime(2043, 12, 31) };
                var czk = s.Query<Mena>().FirstOrDefault(x => x.Kod == "CZK") ?? new Mena(s) { Kod = "CZK" };
                var sablona = new SablonaFakturaVystavena(s) { UcetHodnota = new Ucet(s) { Kod = "311" + eshop, Nazev = "Odběratelé" }, MenaVarianta = VariantaDoplneniZSablonyEnum.Zadaná_hodnota, MenaHodnota = czk };
                var dph = new SkupinaDPH(s) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, JePovinnost = true, PlatnaOd = new DateTime(2000, 1, 1), PlatnaDo = new DateTime(2099, 12, 31) };
                s.Save(new object[] { rok, czk, sablona.UcetHodnota, sablona, dph, new Ucet(s) { Kod = "604" + eshop, Nazev = "Tržby" },
                    new RadaDokladu(s) { Rada = eshop, CisloOd = 1, CisloDo = 99999999, TypDokladu = typ, UcetniRok = rok, SablonaDefault = sablona } });
                if (!s.Query<ZpusobUhrady>().Any(x => x.Kod == "PRE")) new ZpusobUhrady(s) { Kod = "PRE", Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Převodem }.Save();
                // The import's two settings, as its "Nastavení" editors save them.
                foreach (var nastaveni in s.Query<ImportSettingsXML>().Where(x => x.Kod == "IMPORT_FAKTUR_POHODA").ToList()) nastaveni.Delete();
                foreach (var nastaveni in s.Query<VatMappingSettings>().Where(x => x.Kod == "IMPORT_FAKTUR_POHODA_VAT").ToList()) nastaveni.Delete();
                new ImportSettingsXML(s) { Kod = "IMPORT_FAKTUR_POHODA", ConfigXml = $"<FakturaImportConfig><DokladovaRada>{eshop}</DokladovaRada><UcetVynosu>604{eshop}</UcetVynosu></FakturaImportConfig>" }.Save();
                new VatMappingSettings(s) { Kod = "IMPORT_FAKTUR_POHODA_VAT", MappingJson = "{\"Items\":[{\"PohodaVatCode\":\"UD\",\"PohodaSazbaTyp\":" + (int)DruhSazbyDPHEnum.Základní_sazba + ",\"InternalSkupinaDphOid\":" + dph.Oid + "}]}" }.Save();
            }
            int cislo = 7700000 + new Random().Next(99999);
            string soubor = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(soubor, "<dat:dataPack id=\"Usr01\" ico=\"12345678\" version=\"2.0\" xmlns:dat=\"http://www.stormware.cz/schema/version_2/data.xsd\" " +
                "xmlns:inv=\"http://www.stormware.cz/schema/version_2/invoice.xsd\" xmlns:typ=\"http://www.stormware.cz/schema/version_2/type.xsd\">" +
                "<dat:dataPackItem id=\"FV001\" version=\"2.0\"><inv:invoice version=\"2.0\"><inv:invoiceHeader><inv:invoiceType>issuedInvoice</inv:invoiceType>" +
                $"<inv:number><typ:numberRequested>{cislo}</typ:numberRequested></inv:number><inv:date>2043-11-30</inv:date><inv:dateTax>2043-11-29</inv:dateTax>" +
                "<inv:classificationVAT><typ:ids>UD</typ:ids></inv:classificationVAT></inv:invoiceHeader><inv:invoiceDetail><inv:invoiceItem><inv:text>Šroub M8</inv:text>" +
                "<inv:quantity>100</inv:quantity><inv:rateVAT>high</inv:rateVAT><inv:homeCurrency><typ:unitPrice>10</typ:unitPrice></inv:homeCurrency></inv:invoiceItem>" +
                "</inv:invoiceDetail></inv:invoice></dat:dataPackItem></dat:dataPack>");

            // Faktury vystavené → Import → Import XML pohoda: the file, then "Načti"
            var dialog = new FormImportFakturXMLPohoda();
            dialog.Run();
            dialog.Load();
            var pole = dialog.MainPane.Controls.OfType<AXControl>().ToList();
            pole.Single(x => x.Name == "TxtBoxJmenoSouboru").Data = soubor;
            typeof(FormImportFakturXMLPohoda).GetField("aCislaFaktur", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, new List<int> { cislo });
            pole.Single(x => x.Caption == "Načti").Click();

            Pockej(() => platforma.Hlaseni.Count > 0);
            System.IO.File.Delete(soubor);
            Assert.Equal("Dokončeno - OK", platforma.Hlaseni.Single());
            Assert.True(((string)pole.Single(x => x.Name == "MemoDataFieldProtokol").Data).Contains($"Faktura {cislo}: OK (nová)"), (string)pole.Single(x => x.Name == "MemoDataFieldProtokol").Data);
            using var session = SupervisorCore.GetSession();
            var faktura = session.Query<FakturaVystavena>().Single(x => x.Cislo == cislo);
            Assert.Equal(eshop, faktura.Rada.Rada);
            Assert.Equal(new DateTime(2043, 11, 29), faktura.DUZP);
            Assert.Equal(1210m, faktura.Castka);
        }

        [Fact]
        public void CompanyCardsIcoJumpFillsTheCompanyFromAres()
        {
            using var server = new LocalHttpServer(r => r.PathAndQuery == "/ekonomicke-subjekty/27074358" ? (200,
                "{\"ico\":\"27074358\",\"obchodniJmeno\":\"Pekárna Novák s.r.o.\",\"dic\":\"27074358\"," +
                "\"sidlo\":{\"nazevObce\":\"Brno\",\"nazevUlice\":\"Lipová\",\"cisloDomovni\":12,\"psc\":60200}}") : (404, "{}"));
            ARES.AdresaSluzby = server.BaseUrl;
            using var karta = new DatovyProstor<Firma>("karta");
            var firma = new Firma(karta) { Ico = "27074358" };

            // The company card's Ico field: its jump (the behaviour of companies, ChovaniFirem)
            new ChovaniFirem().OdskocZDat(firma.Ico, nameof(Firma.Ico), firma, null);

            Pockej(() => firma.Nazev != null, server);
            Assert.Equal("Pekárna Novák s.r.o.", firma.Nazev);
            Assert.Equal("CZ27074358", firma.Dic);
            Assert.Equal("Brno", firma.Sidlo.Obec);
            Assert.Equal("60200", firma.Sidlo.PSC);
        }

        [Fact]
        public void CompanyCardsDicJumpTellsThePayersStatus()
        {
            using var server = new LocalHttpServer(r => (200,
                "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                "<StatusNespolehlivyPlatceResponse xmlns=\"http://adis.mfcr.cz/rozhraniCRPDPH/\"><status statusCode=\"0\" statusText=\"OK\"/>" +
                "<statusPlatceDPH dic=\"27074358\" nespolehlivyPlatce=\"ANO\"/></StatusNespolehlivyPlatceResponse></soapenv:Body></soapenv:Envelope>"));
            OvereniPlatceDPH.AdresaSluzby = server.BaseUrl + "/dph";
            using var karta = new DatovyProstor<Firma>("karta");
            var firma = new Firma(karta) { Nazev = "Pekárna Novák s.r.o.", Dic = "CZ27074358" };

            // The company card's Dic field: its jump (ChovaniFirem)
            new ChovaniFirem().OdskocZDat(firma.Dic, nameof(Firma.Dic), firma, null);

            Pockej(() => platforma.Hlaseni.Count > 0);
            Assert.Contains("<dic>27074358</dic>", server.Requests.Single().Body);
            Assert.Equal("/dph", server.Requests.Single().PathAndQuery);
            Assert.Equal("Plátce " + firma.ThisString + " NENÍ spolehlivý.", platforma.Hlaseni.Single());
        }
    }
}
