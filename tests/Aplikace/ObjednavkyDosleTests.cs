/*
 * Tests received orders and the code around them against the in-memory data store. Each test
 * builds its objects in a session, saves them where a later session must read them, then calls one
 * business method, workflow or form and asserts on the outcome. The report test swaps the static
 * platform supervisor, the application behaviour and the logged-in role for its own, and puts them
 * back in finally. The FTP test runs a local TCP listener for the import to connect to. These
 * tests change static state of SupervisorCore, so they share the xUnit collection of that name,
 * and xUnit runs no two tests of one collection in parallel.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Doklady.Workflows;
using Alvilia.Aplikace.Katalog.Ulohy;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Tests.Komunikace;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Received orders in a session of the in-memory store: the quick e-mail of the order book fills the
    /// message the e-mail form has already created instead of adding a second one; the received orders'
    /// report with its end date cleared; a row already ordered is not loaded into another issued order.
    /// </summary>
    [Collection("SupervisorCore")]
    public class ObjednavkyDosleTests
    {
        /// <summary>Hands a task its own form, as the desktop's supervisor does for an application task.</summary>
        private sealed class Platforma : Supervisor
        {
            /// <summary>
            /// Yields null when the task is not an Uloha or DejForm gives no AXForm; otherwise it
            /// yields the form the task builds itself.
            /// </summary>
            protected override AXForm GetFormInternal(AXFormTask task) => (task as Uloha)?.DejForm() as AXForm;
        }

        [Fact]
        public async Task TheReportWithTheEndDateClearedListsTheOrdersUpToTheLatest()
        {
            // Set before GetSession, so the session below works on the in-memory store.
            SupervisorCore.UseInMemoryDataStore = true;
            int roleOid;
            using (var session = SupervisorCore.GetSession())
            {
                var role = new Role(session) { Nazev = "Obchod" };
                var produkt = new Produkt(session) { Kod = "OD-REG", Nazev = "Regál" };
                // Dated five days after today, so finding it in the report shows the range really
                // has no upper end.
                var objednavka = new ObjednavkaDosla(session) { Datum = DateTime.Today.AddDays(5) };
                var radek = new PozadavekNaProdukt(session) { Produkt = produkt, Mnozstvi = 3 };
                objednavka.PozadavkyNaProdukt.Add(radek);
                // Saved so they outlive this session, which is disposed before the report runs.
                session.Save(new object[] { role, produkt, objednavka, radek });
                // Only the role's Oid leaves the session; it is used below to log that role in.
                roleOid = role.Oid;
            }

            // The static supervisor and behaviour are kept here and restored in finally, so later
            // tests in the collection see them unchanged.
            var platforma = SupervisorCore.PlatformSuperVisor;
            var chovani = ChovaniAplikace.Chovani;
            // With Platforma installed, GetFormInternal resolves a task to the form that task
            // builds itself.
            SupervisorCore.PlatformSuperVisor = new Platforma();
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            // The report runs as the role saved above.
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                // RunEx is awaited for the form it returns, which is cast to the received orders'
                // report form and disposed at the end of the try block.
                using var form = (FormSestavaObjednavkyDosle)await new SestavaObjednavkyDosle().RunEx();

                // The user clears "Po den" and presses "Vybrat": the range is open at the top.
                form.Components.OfType<AXDateTimeDataField>().Single(c => c.Name == "datetimeEditControlPoDen").Data = null;
                // Loads the rows for the criteria now on the form, that is, with no end date.
                form.VybratData();

                // The rows' type is not named here, so ProduktKod is read by reflection;
                // Assert.Single fails unless exactly one row has the code OD-REG, and returns that
                // row.
                var radek = Assert.Single(form.Data.Cast<object>(), r => (string)r.GetType().GetProperty("ProduktKod").GetValue(r) == "OD-REG");
                // Mnozstvi comes back as a double: the 3 entered on the order row.
                Assert.Equal(3d, (double)radek.GetType().GetProperty("Mnozstvi").GetValue(radek));
                // Once data are selected, the form must also give its description object.
                Assert.NotNull(form.DejObjektPopisu());
            }
            finally
            {
                // The role is reset to -1 first, then the behaviour and supervisor are put back,
                // even when an assertion above failed.
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                ChovaniAplikace.Chovani = chovani;
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }

        [Fact]
        public void TheQuickEmailFillsTheMessageTheFormCreated()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // HS_Obj is the number the subject is built from.
                var objednavka = new ObjednavkaDosla(session) { HS_Obj = "E-1042" };
                var zprava = new EmailovaZprava(session);

                // The two nulls are passed through as they are. The lambda builds the subject from
                // the order: "Informace o Vaší objednávce č. " + "E-1042". zprava is the message
                // the form already created, and the call fills it instead of making a new one.
                var vysledek = DatovyObjekt.OdesliEmail(objednavka, null, null,
                    x => "Informace o Vaší objednávce č. " + x.HS_Obj, zprava, objednavka);

                // Assert.Same shows that the returned message is the one passed in, not a second
                // one.
                Assert.Same(zprava, vysledek);
                Assert.Equal("Informace o Vaší objednávce č. E-1042", zprava.Nazev);
                // The message is bound to the order passed as the last argument.
                Assert.Same(objednavka, zprava.VazbaNaDoklad);
                Assert.True(zprava.OdeslatPresSMTPBranu);
            }
        }

        [Fact]
        public void ARowAlreadyOrderedIsNotLoadedIntoAnotherIssuedOrder()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid;
            using (var session = SupervisorCore.GetSession())
            {
                // The received order's row is already on an issued order.
                var puvodni = new ObjednavkaVystavena(session);
                // The issued order's row asks for 2 pieces with the same text as the received row.
                var objednano = new PozadavekNaProdukt(session) { Text1 = "Montáž regálu OV-2", Pozadovano = 2 };
                puvodni.PozadavkyNaProdukt.Add(objednano);
                var dosla = new ObjednavkaDosla(session);
                // ObjednanoRadek ties the received row to the issued order's row, which marks it
                // as already ordered.
                var radek = new PozadavekNaProdukt(session) { Text1 = "Montáž regálu OV-2", Mnozstvi = 2, ObjednanoRadek = objednano };
                dosla.PozadavkyNaProdukt.Add(radek);
                session.Save(new object[] { puvodni, objednano, dosla, radek });
                oid = dosla.Oid;
            }

            // The new issued order is created in the session of the same DatovyProstor that the
            // validation gets.
            using (var prostor = new DatovyProstor<ObjednavkaVystavena>())
            {
                var vystavena = new ObjednavkaVystavena(prostor.Session);
                string chyba = null;
                // The received orders are taken by Oid, here only the one saved above; chyba
                // starts null and is passed by reference.
                new ObjednavkaVystavenaValidace(prostor).NactiZObjednavekDoslych(vystavena, new[] { oid }, ref chyba);

                // The only row of the received order is already linked to an issued order, so
                // nothing is loaded.
                Assert.Empty(vystavena.PozadavkyNaProdukt);
            }
        }

        [Fact]
        public void ARepricedKitSkipsItsClosedComponentWithNothingConfirmed()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var sada = new Produkt(session) { Kod = "SADA-UZ", Nazev = "Sada nářadí" };
                var klic = new Produkt(session) { Kod = "KLIC-UZ", Nazev = "Klíč" };
                var kladivo = new Produkt(session) { Kod = "KLADIVO-UZ", Nazev = "Kladivo" };
                sada.PolozkyVSade.Add(new PolozkaSady(session) { Sada = sada, Polozka = klic, Mnozstvi = 1 });
                sada.PolozkyVSade.Add(new PolozkaSady(session) { Sada = sada, Polozka = kladivo, Mnozstvi = 1 });
                var objednavka = new ObjednavkaDosla(session);
                var radekSady = new PozadavekNaProdukt(session) { Produkt = sada, Mnozstvi = 1, CenaVynos = 300m };
                // The kit's own row points to itself as its kit row, and both component rows below
                // point to the same row.
                radekSady.RadekSady = radekSady;
                var otevreny = new PozadavekNaProdukt(session) { Produkt = klic, Mnozstvi = 1, KoeficientPolozkySady = 1, RadekSady = radekSady };
                // The closed component has coefficient 2 and nothing confirmed; the open one has
                // coefficient 1.
                var uzavreny = new PozadavekNaProdukt(session) { Produkt = kladivo, Mnozstvi = 1, KoeficientPolozkySady = 2, RadekSady = radekSady, Uzavreno = true };
                objednavka.PozadavkyNaProdukt.Add(radekSady);
                objednavka.PozadavkyNaProdukt.Add(otevreny);
                objednavka.PozadavkyNaProdukt.Add(uzavreny);

                // The handler is called directly, as if the kit row's CenaVynos had just been
                // changed to 300; nothing is saved, so all of it happens on objects in this
                // session.
                new PozadavekNaProduktValidace(null).OnChanged(radekSady,
                    new IAXObjectChangedEventArgs(radekSady, IAXObjectChangedReasonEnum.PropertyChanged, nameof(PozadavekNaProdukt.CenaVynos), 300m));

                // The open component gets 100, a third of the kit's 300, and the closed component
                // gets 0.
                Assert.Equal(100m, otevreny.CenaVynos);
                Assert.Equal(0m, uzavreny.CenaVynos);
            }
        }

        [Fact]
        public void TheVatGroupLookupOpensOnAQuotationLineWithoutItsQuotation()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // The quotation line is created without any quotation.
                var radek = new RadekNabidky(session);
                var info = new HledacekInfo(null);

                // Asks for the lookup of the SkupinaDPH property on that line; criteria must still
                // be set without the quotation.
                new ChovaniRadkuNabidky().NastavHledacek(info, null, "SkupinaDPH", radek);

                Assert.NotNull(info.Criteria);
            }
        }

        /// <summary>A shop of another type comes first: the Dalvotia import still reads the Dalvotia shop's FTP.</summary>
        [Fact]
        public void TheDalvotiaImportReadsTheDalvotiaShopsFtpWhenAnotherShopComesFirst()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the Dalvotia shop.
            var ftp = new TcpListener(IPAddress.Loopback, 0);
            ftp.Start();
            int pripojeni = 0;
            // A background loop accepts each connection, counts it and has
            // OrionEdiOrderImportTests.Obsluz serve it with an empty list of pairs; the task is
            // never awaited.
            _ = Task.Run(() => { while (true) { var klient = ftp.AcceptTcpClient(); pripojeni++; OrionEdiOrderImportTests.Obsluz(klient, new (string, string)[0]); } });
            // The Shoptet shop is saved first and has no FTP server; the Dalvotia shop points at
            // the local listener.
            using (var session = SupervisorCore.GetSession())
                session.Save(new object[]
                {
                    new Eshop(session) { Kod = "SHOP", Typ = EshopyEnum.Shoptet },
                    new Eshop(session) { Kod = "DALV", Typ = EshopyEnum.Dalvotia, FTPServer = "127.0.0.1", FTPPort = ((IPEndPoint)ftp.LocalEndpoint).Port, FTPServerUserName = "dalvotia", FTPServerPassword = "heslo" },
                });

            string protokol = null;
            try
            {
                // The import must pick the shop by its Dalvotia type, not take the first shop
                // found.
                BLObjednavky.ImportZEshopDalvotia(ref protokol);
            }
            finally
            {
                // Stopped in finally so the port is released even when the import throws.
                ftp.Stop();
            }

            // Exactly one connection: the Dalvotia shop's FTP was read once.
            Assert.Equal(1, pripojeni);
        }

        /// <summary>Gives the test the arrows of the deposit workflow of received orders.</summary>
        private sealed class WorkflowOD2 : OD2
        {
            public bool Sipka(ObjednavkaDosla data, StavObjednavkyDosle zeStavu, StavObjednavkyDosle doStavu) => ExistujeSipka(data, zeStavu, doStavu);
        }

        /// <summary>
        /// An approved order paid by deposit (ZAL) whose deposit invoice is still unpaid moves from approval to
        /// the call to pay.
        /// </summary>
        [Fact]
        public void AnApprovedDepositOrderWithAnUnpaidDepositInvoiceIsCalledToPay()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // Approval is the order's current state, and the call to pay is the target of the
                // arrow.
                var schvaleni = new StavObjednavkyDosle(session) { Nazev = "Ke schválení", SystemovyStav = SystemoveStavyObjednavkyEnum.Schválení };
                var vyzva = new StavObjednavkyDosle(session) { Nazev = "Vyzvat k zaplacení", SystemovyStav = SystemoveStavyObjednavkyEnum.VyzvaKZaplacení };
                var zal = new ZpusobUhrady(session) { Kod = "ZAL" };
                var objednavka = new ObjednavkaDosla(session) { ZpusobUhrady = zal, Schvaleno = true, Stav = schvaleni };
                // The deposit's ledger item prescribes 500 and has nothing paid on it, so the
                // deposit invoice is unpaid.
                var salda = new PolozkaSaldokonta(session) { CastkaPredpis = 500m };
                var zaloha = new ZalohaVystavena(session) { Objednavka = objednavka, PolozkaSalda = salda };
                session.Save(new object[] { schvaleni, vyzva, zal, objednavka, salda, zaloha });

                // Sipka asks the deposit workflow whether the arrow from approval to the call to
                // pay exists for this order.
                Assert.True(new WorkflowOD2().Sipka(objednavka, schvaleni, vyzva));
            }
        }
    }
}
