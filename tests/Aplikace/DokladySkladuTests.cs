/*
 * Exercises stock documents and their reports against the in-memory data store. The Collection
 * attribute puts these facts in the same xUnit collection as the others marked SupervisorCore, so
 * none of them runs in parallel with the others while they change static state. Each fact switches
 * the store to memory and builds its records in a session. It then either calls a document method
 * directly or runs an application task and drives the returned form as a user would. Facts that
 * run a task first swap in a supervisor that returns the task's own form, set a fresh application
 * behaviour and log in a role. A finally block puts all three back for the tests that follow. The
 * import fact answers a real open-file dialog from a Windows Forms timer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog.Ulohy;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Stock documents in a session of the in-memory store: the cost of a disassembly split over its
    /// receipts and the received-order lines still to dispatch; the stock posting check by product group.
    /// </summary>
    [Collection("SupervisorCore")]
    public class DokladySkladuTests
    {
        /// <summary>Hands a task its own form, as the desktop's supervisor does for an application task.</summary>
        private sealed class Platforma : Supervisor
        {
            /// <summary>
            /// The task is cast to the application's task type and asked for its form. A task of
            /// another type, or a form that is not an AXForm, yields null through the
            /// null-conditional call and the as casts.
            /// </summary>
            protected override AXForm GetFormInternal(AXFormTask task) => (task as Uloha)?.DejForm() as AXForm;
        }

        /// <summary>
        /// Adds a receipt of the given product and quantity to the transfer's receipts. It also
        /// links the receipt to the issue through a link record, which ties that receipt to this
        /// issue for the cost split. The receipt is returned so the caller can read its cost after
        /// recalculation.
        /// </summary>
        private static PohybProduktu Prijem(Session session, Prevodka prevodka, PohybProduktu vydej, Produkt produkt, double mnozstvi)
        {
            var prijem = new PohybProduktu(session) { Produkt = produkt, Mnozstvi = mnozstvi };
            prevodka.Prijmy.Add(prijem);
            vydej.VazbyVydejeNaPrijmy.Add(new VazbaRadkuPrevodky(session) { Vydej = vydej, Prijem = prijem });
            return prijem;
        }

        [Fact]
        public void DisassemblySplitsTheIssuedCostOverItsReceipts()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // Without a bill of materials of positive value the received quantities weigh:
                // 1 and 2 of the 90.00 give 30.00 and 60.00.
                var sada = new Produkt(session) { Kod = "SADA", Nazev = "Sada" };
                var a = new Produkt(session) { Kod = "A", Nazev = "A" };
                var b = new Produkt(session) { Kod = "B", Nazev = "B" };
                // A disassembly transfer: one issued kit whose cost is to be split across the
                // receipts linked to it.
                var prevodka = new Prevodka(session) { DruhPrevodky = DruhPrevodkyEnum.Výroba_rozborka };
                // The single issued kit carries the whole cost of 90.00.
                var vydej = new PohybProduktu(session) { Produkt = sada, Mnozstvi = 1, CastkaNaklad = 90m };
                prevodka.Vydaje.Add(vydej);
                var prijemA = Prijem(session, prevodka, vydej, a, 1);
                var prijemB = Prijem(session, prevodka, vydej, b, 2);

                // The receipts weigh 1 and 2 out of 3 in total. A gets 90 × 1/3 = 30.00 and B gets
                // 90 × 2/3 = 60.00.
                prevodka.PrepoctiDoklad();

                Assert.Equal(30m, prijemA.CastkaNaklad);
                Assert.Equal(60m, prijemB.CastkaNaklad);
                // B's unit cost is its total cost over its quantity: 60.00 / 2 = 30.00.
                Assert.Equal(30m, prijemB.CenaNaklad);
            }
        }

        [Fact]
        public void DisassemblyWithAnEmptyReceiptIsRefused()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var sada = new Produkt(session) { Kod = "SADA0", Nazev = "Sada" };
                var prevodka = new Prevodka(session) { DruhPrevodky = DruhPrevodkyEnum.Výroba_rozborka };
                var vydej = new PohybProduktu(session) { Produkt = sada, Mnozstvi = 1, CastkaNaklad = 90m };
                prevodka.Vydaje.Add(vydej);
                // The only receipt has quantity 0, so the receipts weigh 0 in total and the 90.00
                // has nothing to be divided by.
                var prijem = Prijem(session, prevodka, vydej, new Produkt(session) { Kod = "C", Nazev = "C" }, 0);

                // The disassembly recalculation reports through its returned string, and a
                // non-empty string means it refused. The receipt's cost must still be its default
                // 0.
                Assert.NotEqual("", prevodka.PrepoctiRozborku());
                Assert.Equal(0m, prijem.CastkaNaklad);
            }
        }

        [Fact]
        public void AnOrderHasALineToDispatchUntilItsIssueLineIsClosed()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var produkt = new Produkt(session) { Kod = "SROUB", Nazev = "Šroub" };
                var objednavka = new ObjednavkaDosla(session);
                // An issue-side request line for 2 pieces that is not closed yet, so the order has
                // a line still to dispatch.
                var radek = new PozadavekNaProdukt(session) { Produkt = produkt, Strana = DruhPrijemVydejEnum.Výdej, Mnozstvi = 2 };
                objednavka.PozadavkyNaProdukt.Add(radek);
                // The product, order and line are saved before the check, which is handed the
                // session as well as the order.
                session.Save(new object[] { produkt, objednavka, radek });

                Assert.True(ObjednavkaDosla.ExistujeRadekKVybaveni(new[] { objednavka }, session));

                // Only the line's closed flag changes, and it is saved again; the order itself is
                // untouched, yet the check must now answer false.
                radek.Uzavreno = true;
                radek.Save();
                Assert.False(ObjednavkaDosla.ExistujeRadekKVybaveni(new[] { objednavka }, session));
            }
        }

        [Fact]
        public void ALineWithoutADocumentShowsItsOwnAmountInCrowns()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // No document is set on the movement. Both crown amounts must equal the revenue
                // amount of 250.00 as it stands, so the quantity of 2 does not multiply it.
                var pohyb = new PohybProduktu(session) { Mnozstvi = 2, CastkaVynos = 250m };

                Assert.Equal(250m, pohyb.CastkaSDphKc);
                Assert.Equal(250m, pohyb.VynosKc);
            }
        }

        [Fact]
        public void AReceiptImportedByATemplateMatchingByNameTakesTheNamedProduct()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // A temporary XML file holding one product named Kladivo with quantity 3. The template
            // below pairs products by the Nazev element and reads the quantity from Mnozstvi.
            var soubor = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(soubor, "<Products><Product><Nazev>Kladivo</Nazev><Mnozstvi>3</Mnozstvi></Product></Products>");
            using (var session = SupervisorCore.GetSession())
            {
                // The product and the import template are saved in their own session. The data
                // space opened later finds them in the store.
                session.Save(new Produkt(session) { Kod = "K1", Nazev = "Kladivo" });
                session.Save(new SablonaImportuPrijmuDat(session) { TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka), session), TypSouboru = TypSouboruImportuEnum.Xml,
                    TypParovani = TypParovaniProduktuEnum.Nazev, ParovaciPole = "Nazev", PoleMnozstvi = "Mnozstvi" });
            }
            // The user picks the file in the open dialog: its name typed in "File name:", then Open.
            var casovac = new System.Windows.Forms.Timer { Interval = 500 };
            // Each tick looks for the most recently opened form titled Open. Until the dialog
            // exists, the handler returns and the timer fires again 500 ms later.
            casovac.Tick += (s, e) =>
            {
                var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(x => x.Text == "Open");
                if (dialog == null) return;
                // The timer is stopped before the dialog is filled, so a later tick cannot type
                // into it a second time.
                casovac.Stop();
                // The file-name box is the editable drop-down whose type is exactly ComboBox. The
                // exact type check leaves out controls derived from ComboBox.
                dialog.Controls.OfType<System.Windows.Forms.ComboBox>().First(x => x.GetType() == typeof(System.Windows.Forms.ComboBox) && x.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown).Text = soubor;
                dialog.Controls.OfType<System.Windows.Forms.Button>().First(x => x.Text == "Open").PerformClick();
            };
            // The timer is started before the import because the dialog is modal on this thread. A
            // Windows Forms timer ticks from the message loop, and that loop is the one the modal
            // dialog runs.
            casovac.Start();
            using (var prostor = new DatovyProstor<Prijemka>())
            {
                var prijemka = new Prijemka(prostor.Session);

                // A true result means the file was read. The receipt then holds exactly one line,
                // for the product matched by name, with quantity 3.
                Assert.True(ChovaniDokladu.ImportDokladu(prijemka));

                var radek = Assert.Single(prijemka.PohybyProduktu);
                Assert.Equal("Kladivo", radek.Produkt?.Nazev);
                Assert.Equal(3, radek.Mnozstvi);
            }
        }

        [Fact]
        public async Task ThePostingCheckWithAProductGroupChosenListsOnlyThatGroupsAccount()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int roleOid;
            // A six-character suffix keeps these codes apart from records other facts leave in the
            // shared in-memory store. The assertion filters by the same suffix.
            string kod = Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var session = SupervisorCore.GetSession())
            {
                // Today's receipt of two products of two groups, each group with its own stock account, not yet posted.
                var role = new Role(session) { Nazev = "Sklad" };
                var dp = new DruhPohybuMaterialu(session) { Kod = "10", Nazev = "Příjem", Strana = DruhPrijemVydejEnum.Příjem };
                var prijemka = new Prijemka(session) { Datum = DateTime.Today };
                var objekty = new System.Collections.Generic.List<object> { role, dp, prijemka };
                // Groups A and B each get their own account, material group and stock product, all
                // coded with the group letter plus the suffix. Each product also gets one receipt
                // line of 100.00 on today's receipt.
                foreach (var skupina in new[] { "A", "B" })
                {
                    var ucet = new Ucet(session) { Kod = skupina + kod, Nazev = skupina + kod };
                    var ms = new MaterialovaSkupina(session) { Kod = skupina + kod, Ucet = ucet, SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                    var produkt = new Produkt(session) { Kod = skupina + kod, Nazev = skupina + kod, MS = ms };
                    objekty.AddRange(new object[] { ucet, ms, produkt,
                        new PohybProduktu(session) { Doklad = prijemka, Produkt = produkt, DP = dp, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 1, CastkaNaklad = 100m } });
                }
                session.Save(objekty);
                SupervisorKlasikCore.DejDataInfo(typeof(Prijemka), session);
                roleOid = role.Oid;
            }

            // The current supervisor and application behaviour are kept so the finally block can
            // restore them.
            var platforma = SupervisorCore.PlatformSuperVisor;
            var chovani = ChovaniAplikace.Chovani;
            // The substitute supervisor makes RunEx return the task's own form. The role key makes
            // the saved role the logged-in one.
            SupervisorCore.PlatformSuperVisor = new Platforma();
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                // RunEx runs the report task and returns its form, cast to the posting check form
                // so its condition and data can be reached.
                using var form = (FormSestavaKontrolaZUctovaniZasob)await new SestavaKontrolaZUctovaniZasob().RunEx();
                // The user ticks the "MS" condition and picks group A.
                var podminka = form.Components.OfType<Alvilia.Aplikace.Forms.PodminkaSestavy<MaterialovaSkupina>>().Single();
                podminka.Vybrana = true;
                // The group is looked up through the form's data space, so the condition holds an
                // object of the form's own session.
                podminka[0] = form.DataSpace.Query<MaterialovaSkupina>().Single(x => x.Kod == "A" + kod);
                // VybratData runs the selection with only group A chosen.
                form.VybratData();

                // Each row's Ucet property is read by reflection on its runtime type. Rows of
                // other facts are dropped by the suffix, and only group A's account may remain.
                Assert.Equal(new[] { "A" + kod }, form.Data.Cast<object>().Select(r => (string)r.GetType().GetProperty("Ucet").GetValue(r)).Where(x => x.EndsWith(kod)));
            }
            finally
            {
                // Setting -1 logs the role out. The behaviour and the supervisor are restored in
                // reverse order of setting.
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                ChovaniAplikace.Chovani = chovani;
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }

        [Fact]
        public async Task SelectingDeliveryNotesForInvoicingCanBeRunAgainWhenNoneIsFound()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid, roleOid;
            using (var session = SupervisorCore.GetSession())
            {
                var role = new Role(session) { Nazev = "Fakturace" };
                var odberatel = new Firma(session) { Nazev = "Bez DL" };
                // The customer is saved without any delivery note, so the selection for invoicing
                // will find none.
                session.Save(new object[] { role, odberatel });
                (oid, roleOid) = (odberatel.Oid, role.Oid);
            }

            var platforma = SupervisorCore.PlatformSuperVisor;
            var chovani = ChovaniAplikace.Chovani;
            SupervisorCore.PlatformSuperVisor = new Platforma();
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                // The user picks a customer with no delivery note and presses "Vybrat DL k fakturaci".
                using var form = (FormHromadnaFakturaceDL)await new UlohaHromadnaFakturaceDL().RunEx();
                // The condition on subjects is picked by its component name, Subjekt.
                var podminka = form.Components.OfType<Alvilia.Aplikace.Forms.PodminkaSestavy<Subjekt>>().Single(c => c.Name == "Subjekt");
                podminka.Vybrana = true;
                // The saved customer is read back by key in the form's session.
                podminka[0] = form.DataSpace.Session.GetObjectByKey<Subjekt>(oid);
                var vybrat = form.Components.OfType<AXButtonDataField>().Single(c => c.Name == "ButtonVybrat");
                // Pressing the button runs the search, which finds no delivery note for this
                // customer.
                vybrat.Click();

                // After an empty result the button must stay enabled, so the user can choose
                // another customer and press it again.
                Assert.True(vybrat.Enabled);
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                ChovaniAplikace.Chovani = chovani;
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }

        [Fact]
        public void SalesAnalysisByCompanyTypeReadsTheTypeOfTheBranchsCompany()
        {
            // The field mapping reads nothing of the form, so the source is taken without one.
            var zdroj = (Alvilia.Aplikace.Forms.DSPohybProduktuQueryDs)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Alvilia.Aplikace.Forms.DSPohybProduktuQueryDs));
            // GetUninitializedObject builds the data source without running any constructor.
            // GetFieldName then maps the report field TypFirmy to a property name of
            // DS_PohybProduktu.
            var pole = zdroj.GetFieldName("TypFirmy");

            // The persistent alias of that property is the expression the query evaluates. It must
            // lead from the line's branch to that branch's company and on to the name of the
            // company's type.
            var alias = typeof(DS_PohybProduktu).GetProperty(pole).GetCustomAttributes(typeof(PersistentAliasAttribute), true).Cast<PersistentAliasAttribute>().Single();
            Assert.Equal("Pobocka.Firma.TypFirmy.Nazev", alias.AliasExpression);
        }

        /// <summary>The sales report handed a stock movement record, as a print of chosen records hands them, lists it.</summary>
        [Fact]
        public async Task TheSalesReportHandedARecordListsThatRecord()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int roleOid, oid;
            using (var session = SupervisorCore.GetSession())
            {
                var role = new Role(session) { Nazev = "Sklad" };
                // A stock movement record with quantity 4, saved so its key can be used to load it
                // again in the form's session.
                var pohyb = new DS_PohybProduktu(session) { Mnozstvi = 4 };
                session.Save(new object[] { role, pohyb });
                roleOid = role.Oid;
                oid = pohyb.Oid;
            }

            var platforma = SupervisorCore.PlatformSuperVisor;
            var chovani = ChovaniAplikace.Chovani;
            SupervisorCore.PlatformSuperVisor = new Platforma();
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                using var form = (FormSestavyProdeju)await new SestavaProdeju().RunEx();
                // VemData hands the form this record directly.
                form.VemData(new[] { form.DataSpace.Session.GetObjectByKey<DS_PohybProduktu>(oid) });

                // DejData must return just that one record, compared by key because it belongs to
                // the form's session.
                Assert.Equal(new[] { oid }, form.DejData().Cast<DS_PohybProduktu>().Select(x => x.Oid));
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                ChovaniAplikace.Chovani = chovani;
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }

        /// <summary>Loading an order with no confirmed rows into a packing transfer keeps its receipts.</summary>
        [Fact]
        public void APackingTransferKeepsItsReceiptsWhenTheOrderHasNoRowsToLoad()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // The flag is global, so its earlier value is kept here and put back in the finally
            // block.
            var brirovan = SupervisorKlasikCore.JeBrirovan;
            SupervisorKlasikCore.JeBrirovan = true;
            try
            {
                using (var session = SupervisorCore.GetSession())
                {
                    var prevodka = new Prevodka(session);
                    var prijem = new PohybProduktu(session) { Produkt = new Produkt(session) { Kod = "KRAB", Nazev = "Krabice" }, Mnozstvi = 2 };
                    prevodka.Prijmy.Add(prijem);
                    string chyba = null;

                    // The load is given -1 as its order key, and the order is expected to yield no
                    // confirmed rows. Error text comes back through chyba.
                    prevodka.NactiPohybyZObjednavekDoslych(-1, ref chyba);

                    // The receipt added before the load must neither be deleted nor removed from
                    // the transfer's receipts.
                    Assert.False(prijem.IsDeleted);
                    Assert.Contains(prijem, prevodka.Prijmy);
                }
            }
            finally
            {
                SupervisorKlasikCore.JeBrirovan = brirovan;
            }
        }
    }
}
