/*
 * Drives the started desktop through its side menu, list buttons, right-click actions and card
 * fields to run its integrations (e-shop import and export, carrier order, post export, Pohoda XML
 * import, ARES and VAT payer lookups), pointing each integration's service address at a
 * LocalHttpServer whose answers the test writes and whose received requests it checks. xUnit makes
 * a new instance per test, so each test gets its own SpustenyDesktop, prepared by the constructor
 * (role right, current year, ESHOP series) and closed by Dispose. Messages the program shows
 * collect in the desktop program's Hlaseni list, which the tests assert on. The "SupervisorCore"
 * collection keeps these tests from running in parallel with others in it, as they set shared
 * static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The desktop's integrations as its screens start them: the desktop started (SpustenyDesktop), the task opened as
    /// the side menu does and its menu button clicked (or the card's field Ctrl+clicked), against a service on this machine.
    /// </summary>
    [Collection("SupervisorCore")]
    public class IntegraceTests : IDisposable
    {
        /// <summary>The user's answer Yes to the program's question (the desktop's own supervisor answers OK).</summary>
        private sealed class OdpovedAno : SupervisorKlasikWin
        {
            /// <summary>
            /// Every message shown while this supervisor is active, in order; adds are locked so
            /// messages from more than one thread don't corrupt the list.
            /// </summary>
            public readonly List<string> Hlaseni = new List<string>();

            /// <summary>
            /// Answers Yes whatever buttons the program asked with, so a Yes/No question goes ahead
            /// and an OK-only message also comes back Yes.
            /// </summary>
            protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "",
                SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons? icon = null)
            {
                lock (Hlaseni) Hlaseni.Add(message);
                return SupervisorCore.AXDialogResultEnum.Yes;
            }
        }

        /// <summary>
        /// Started per test instance, so each test begins with a fresh desktop and ends with it
        /// disposed.
        /// </summary>
        private readonly SpustenyDesktop desktop = new SpustenyDesktop();
        /// <summary>
        /// Read with Last or Single in the tests, so a test's count of shown messages matters.
        /// </summary>
        private List<string> Hlaseni => desktop.Program.Hlaseni;
        /// <summary>
        /// Six hex digits of a new Guid make the shop code differ on each run in the shared
        /// database, for example "ESHOP3fa9c1"; it also names products, codes and pickup points.
        /// </summary>
        private readonly string eshop = "ESHOP" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public IntegraceTests()
        {
            // The pointer off the lists (resting on a row it opens the row's preview).
            Cursor.Position = System.Drawing.Point.Empty;
            // The user's accounting year (the year chooser) this year's, the e-shop's order series in it; the role's default
            // right to document series (the role card's "Výchozí právo k řadám").
            using (var s = SupervisorCore.GetSession())
            {
                // Both the role the program holds in memory and its stored copy get the right, so
                // it holds now and after the role is read again.
                Role.RolePrihlasenehouzivatele.VychoziPravoKRadam = s.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid).VychoziPravoKRadam = RightEnum.All;
                s.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid).Save();
                // Any year whose range covers today is used; only when none exists is a calendar
                // year for today's year made and saved.
                var rok = s.Query<UcetniRok>().FirstOrDefault(x => x.DatumOd <= DateTime.Today && x.DatumDo >= DateTime.Today);
                if (rok == null)
                    (rok = new UcetniRok(s) { Rok = DateTime.Today.Year.ToString(), DatumOd = new DateTime(DateTime.Today.Year, 1, 1), DatumDo = new DateTime(DateTime.Today.Year, 12, 31) }).Save();
                // The program's current year for the user, so new orders fall in it.
                SupervisorKlasikCore.ProstrediUzivatele.AktualniRok = rok;
                // UpdateDataInfo gives the key of the order type's DataInfo, loaded here in this
                // session to link the series to it.
                var typ = s.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(ObjednavkaDosla)));
                // Made once across runs, numbered 1 to 999, in whichever year was found at the
                // time.
                if (!s.Query<RadaDokladu>().Any(x => x.Rada == "ESHOP"))
                    new RadaDokladu(s) { Rada = "ESHOP", CisloOd = 1, CisloDo = 999, TypDokladu = typ, UcetniRok = rok }.Save();
            }
        }

        /// <summary>
        /// Closes the desktop after each test.
        /// </summary>
        public void Dispose() => desktop.Dispose();

        /// <summary>The task opened from the side menu; the form its window shows.</summary>
        private T Otevri<T>(string uloha) where T : AXForm => Assert.IsAssignableFrom<T>(desktop.Otevri(uloha));

        /// <summary>Firmy → the list's "Nový firma": the card that opens in a window of its own, and its company.</summary>
        private (FormData, Firma) NovaFirma()
        {
            var karta = NoveOkno(() => Klikni(Otevri<FormData>("FirmaCollectionFormTask"), "Nový firma"));
            // IsType fails the test unless the new card edits a Firma.
            return (karta, Assert.IsType<Firma>(karta.FocusedDataObject));
        }

        /// <summary>
        /// KodRadyObjednavek "ESHOP" makes imported orders go into the constructor's series; the
        /// shown server handlers never check the user name or password.
        /// </summary>
        private Eshop NovyEshop(Session s, string url) => new Eshop(s)
        {
            Kod = eshop, Nazev = "Kavárna", Typ = EshopyEnum.Fastcentrik, Importovat = true, Exportovat = true, KodRadyObjednavek = "ESHOP",
            APIUrlExport = url, FTPServerUserName = "rest-user", FTPServerPassword = "rest-heslo",
        };

        [Fact]
        public void OrderBooksImportFromEshopSavesTheShopsOrderWithItsNote()
        {
            // Unique per run through the shop code, for example "ESHOP3fa9c1-7"; it is both the
            // order number and the product's code.
            string cislo = eshop + "-7";
            // Authorization returns a token, the order list one order, the order detail its note
            // and one item KAVA-1 of quantity 2; every other path gets 404.
            using var server = new LocalHttpServer(r =>
                r.PathAndQuery == "/openapi/system/authorize" ? (200, "{\"Token\":\"tok-1\"}") :
                r.PathAndQuery.StartsWith("/openapi/order/list") ? (200, "{\"Items\":[{\"OrderNumber\":\"" + cislo + "\"}]}") :
                r.PathAndQuery == "/openapi/order/" + cislo ? (200, "{\"Item\":{\"OrderNumber\":\"" + cislo + "\",\"Note\":\"Zvonit dvakrát\"," +
                    "\"Items\":[{\"Code\":\"KAVA-1\",\"Quantity\":2,\"Price\":{\"WithVat\":121.5}}]}}") : (404, "{}"));
            using (var s = SupervisorCore.GetSession())
            {
                var shop = NovyEshop(s, server.BaseUrl);
                // Maps the shop's item code KAVA-1 to a product, so the imported item has a
                // product to match.
                s.Save(new object[] { shop, new KodProduktuEshop(s) { Eshop = shop, Produkt = new Produkt(s) { Kod = cislo, Nazev = "Káva" }, IDEshop = "KAVA-1" } });
            }

            // Objednávky došlé → Import → Import z eshopu
            Klikni(Otevri<FormKnihaObjednavekDoslych>("KnihaObjednavkaDosla"), "Import", "Import z eshopu");

            // A separate session, read after the import, so it sees what the import saved.
            using var session = SupervisorCore.GetSession();
            // Polls until an order with the shop's number is stored.
            desktop.Pockej(() => session.Query<ObjednavkaDosla>().Any(x => x.HS_Obj == cislo), server);
            var objednavka = session.Query<ObjednavkaDosla>().Single(x => x.HS_Obj == cislo);
            // The order lands in the series the shop's KodRadyObjednavek names.
            Assert.Equal("ESHOP", objednavka.Rada.Rada);
            Assert.Equal("Zvonit dvakrát", objednavka.Poznamka);
            // Single requires exactly one product requirement, with the item's quantity 2.
            Assert.Equal(2, objednavka.PozadavkyNaProdukt.Single().Mnozstvi);
        }

        [Fact]
        public void ProductCataloguesFastCentrikExportSendsTheShopsProducts()
        {
            // Only authorization has a real answer; every other request gets 200 with an empty
            // object.
            using var server = new LocalHttpServer(r => r.PathAndQuery == "/openapi/system/authorize" ? (200, "{\"Token\":\"tok-1\"}") : (200, "{}"));
            using (var s = SupervisorCore.GetSession())
            {
                var shop = NovyEshop(s, server.BaseUrl);
                // Exportovat on the product's shop code marks it for export.
                s.Save(new object[] { shop, new KodProduktuEshop(s) { Eshop = shop, Produkt = new Produkt(s) { Kod = eshop, Nazev = "Káva zrnková" }, IDEshop = eshop, Exportovat = true } });
            }

            // Produkty → Export → XML feed FASTCENTRIK
            Klikni(Otevri<FormKatalogProduktu>("KatalogProduktu"), "Export", "XML feed FASTCENTRIK");

            // Waits for the export's POST of the commodity.
            desktop.Pockej(() => server.Requests.Any(x => x.Method == "POST" && x.PathAndQuery == "/openapi/commodity"));
            var zbozi = server.Requests.Single(x => x.Method == "POST" && x.PathAndQuery == "/openapi/commodity");
            Assert.Contains("\"Code\":\"" + eshop + "\"", zbozi.Body);
            Assert.Contains("\"Name\":\"Káva zrnková\"", zbozi.Body);
            // The token the authorize answer gave comes back as the bearer header, showing the
            // export authorized first.
            Assert.Equal("Bearer tok-1", zbozi.Authorization);
        }

        [Fact]
        public void DeliveryNoteBooksSendToCarrierOrdersThePickupAtThePickupPoint()
        {
            // Every request, whatever its path, gets a null handover_url.
            using var server = new LocalHttpServer(r => (200, "{\"handover_url\":null}"));
            // The trailing slash lets relative paths such as "gls/order" append to the base rather
            // than replace its last segment.
            BalikoBot.BalikoBotClientFactory.ApiUrl = server.BaseUrl + "/";
            using (var s = SupervisorCore.GetSession())
            {
                // Named by the shop code, so the action's dialog can pick this pickup point by
                // name.
                var misto = new VydejniMisto(s) { Nazev = eshop, BalikobotAPIUserName = "sklad", BalikobotAPIPassword = "heslo" };
                s.Save(new object[] { misto, new DodaciList(s) { VydejniMisto = misto } });
            }
            var kniha = Otevri<FormKnihaDodacichListu>("KnihaDodListu");

            // DL/prodejky → a right click on the delivery note → Balikobot - odeslat data přepravci → GLS → the pickup point → Yes
            SupervisorCore.PlatformSuperVisor = new OdpovedAno();
            // The action, the carrier GLS and the pickup point named by the shop code.
            KlikniVTabulce(kniha, "Balikobot - odeslat data přepravci", "GLS", eshop);
            desktop.Pockej(() => server.Requests.Count > 0, server);
            // The desktop's own supervisor again, so later messages are answered and collected as
            // before.
            SupervisorCore.PlatformSuperVisor = desktop.Program;
            var objednani = server.Requests.Single();
            Assert.Equal("/gls/order", objednani.PathAndQuery);
            // Basic authorization is the pickup point's user name and password, "sklad:heslo",
            // UTF-8 encoded in Base64.
            Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("sklad:heslo")), objednani.Authorization);
        }

        [Fact]
        public void DeliveryNoteBooksPostExportThatFailsSaysWhy()
        {
            // The export folder stored for the post office's file is one that no longer exists.
            string adresar = System.IO.Path.Combine(System.IO.Path.GetTempPath(), eshop, "chybi");
            using (var s = SupervisorCore.GetSession())
            {
                // Earlier runs' paths of the same code are deleted, so the export finds only this
                // missing folder.
                foreach (var cesta in s.Query<CestaKSouboru>().Where(x => x.Kod == "ExportDatPosta").ToList()) cesta.Delete();
                // A delivery note with one package is saved with the path.
                s.Save(new object[] { new CestaKSouboru(s) { Kod = "ExportDatPosta", Cesta = adresar }, new DodaciList(s) { PocetBaliku = 1 } });
            }
            var kniha = Otevri<FormKnihaDodacichListu>("KnihaDodListu");

            // DL/prodejky → Export zásilek → Export dat Pošta
            Klikni(kniha, "Export zásilek", "Export dat Pošta");
            // The last message names the export file; no "vyexportováno" in it shows the export
            // did not report success.
            Assert.Contains("BalikyPostaFeed.csv", Hlaseni.Last());
            Assert.DoesNotContain("vyexportováno", Hlaseni.Last());
        }

        /// <summary>A value typed into the property grid's row of the name, and Enter.</summary>
        private static void Vlastnost(PropertyGrid mrizka, string nazev, string hodnota)
        {
            // Climbs from whatever item is selected to the grid's root.
            var koren = mrizka.SelectedGridItem;
            while (koren.Parent != null) koren = koren.Parent;
            // Categories and their direct children are flattened (each category prepended to its
            // rows); Single fails on a missing or repeated label.
            mrizka.SelectedGridItem = koren.GridItems.Cast<GridItem>().SelectMany(x => x.GridItems.Cast<GridItem>().Prepend(x)).Single(x => x.Label == nazev);
            // The grid's in-place editor is the one visible text box once the row is selected.
            var pole = Prvky(mrizka).OfType<TextBox>().Single(x => x.Visible);
            pole.Text = hodnota;
            // ProcessDialogKey is protected, so Enter is pressed through reflection to commit the
            // value as a key press would.
            typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pole, new object[] { Keys.Enter });
        }

        /// <summary>
        /// Faktury vystavené → Import → Import XML pohoda, the first time: its two "Nastavení" asked for (the series and
        /// revenue account typed in the first; in the second, Pohoda's VAT classifications loaded from the user's list file
        /// and the internal VAT group picked for UD at the standard rate), then the Pohoda data pack's file name typed and
        /// "Načti": the file's two invoices are made in the series and the protocol tells of them.
        /// </summary>
        [Fact]
        public void InvoiceBooksImportXmlPohodaMakesTheIssuedInvoicesOfTheFile()
        {
            // Next(99999) gives 0 to 99998, so numbers run 7700000 to 7799998, and the second
            // invoice at most 7799999.
            int cislo = 7700000 + new Random().Next(99999);
            using (var s = SupervisorCore.GetSession())
            {
                var typ = s.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(FakturaVystavena)));
                // One series for the Pohoda imports of the run (a role's series, once it has some, are read from the process's list of series).
                if (!s.Query<RadaDokladu>().Any(x => x.Rada == "POHODA"))
                {
                    // A year of its own, 2041, matching the invoices' dates and kept apart from
                    // other tests' years.
                    var rok = new UcetniRok(s) { Rok = "2041", DatumOd = new DateTime(2041, 1, 1), DatumDo = new DateTime(2041, 12, 31) };
                    // The CZK currency is reused if present, otherwise made.
                    var czk = s.Query<Mena>().FirstOrDefault(x => x.Kod == "CZK") ?? new Mena(s) { Kod = "CZK" };
                    // The series' default template fills the receivable account 311900 and the
                    // currency CZK on each new invoice.
                    var sablona = new SablonaFakturaVystavena(s) { UcetHodnota = new Ucet(s) { Kod = "311900", Nazev = "Odběratelé" }, MenaVarianta = VariantaDoplneniZSablonyEnum.Zadaná_hodnota, MenaHodnota = czk };
                    // All saved together; 604900 is the revenue account typed into the import
                    // settings later.
                    s.Save(new object[] { rok, czk, sablona.UcetHodnota, sablona, new Ucet(s) { Kod = "604900", Nazev = "Tržby" },
                        new RadaDokladu(s) { Rada = "POHODA", CisloOd = 1, CisloDo = 99999999, TypDokladu = typ, UcetniRok = rok, SablonaDefault = sablona } });
                }
                // A transfer payment method of code PRE is made only if none exists.
                if (!s.Query<ZpusobUhrady>().Any(x => x.Kod == "PRE")) new ZpusobUhrady(s) { Kod = "PRE", Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Převodem }.Save();
                // Deleting both saved settings makes the import ask both questions again, which
                // the message list checks at the end.
                foreach (var nastaveni in s.Query<ImportSettingsXML>().Where(x => x.Kod == "IMPORT_FAKTUR_POHODA").ToList()) nastaveni.Delete();
                foreach (var nastaveni in s.Query<VatMappingSettings>().Where(x => x.Kod == "IMPORT_FAKTUR_POHODA_VAT").ToList()) nastaveni.Delete();
                // The current year 2041, the year of the imported invoices' dates.
                SupervisorKlasikCore.ProstrediUzivatele.AktualniRok = s.Query<UcetniRok>().Single(x => x.Rok == "2041");
            }
            // Pohoda's list of its VAT classifications, and its data pack of two invoices, as the user exported them.
            string seznam = System.IO.Path.GetTempFileName(), soubor = System.IO.Path.GetTempFileName();
            // One classification, UD, for the mapping editor to load.
            System.IO.File.WriteAllText(seznam, "<rsp:responsePack version=\"2.0\" xmlns:rsp=\"http://www.stormware.cz/schema/version_2/response.xsd\" " +
                "xmlns:lst=\"http://www.stormware.cz/schema/version_2/list.xsd\" xmlns:cv=\"http://www.stormware.cz/schema/version_2/classificationVAT.xsd\">" +
                "<rsp:responsePackItem><lst:listClassificationVAT><lst:classificationVAT><cv:classificationVATHeader><cv:id>1</cv:id><cv:code>UD</cv:code>" +
                "<cv:name>Plnění s odpočtem</cv:name></cv:classificationVATHeader></lst:classificationVAT></lst:listClassificationVAT></rsp:responsePackItem></rsp:responsePack>");
            // Two invoices numbered cislo and cislo+1, quantities 100 and 20 at unit price 10 with
            // the high VAT rate, dated 30 November and taxable 29 November 2041.
            System.IO.File.WriteAllText(soubor, "<dat:dataPack id=\"Usr01\" ico=\"12345678\" version=\"2.0\" xmlns:dat=\"http://www.stormware.cz/schema/version_2/data.xsd\" " +
                "xmlns:inv=\"http://www.stormware.cz/schema/version_2/invoice.xsd\" xmlns:typ=\"http://www.stormware.cz/schema/version_2/type.xsd\">" +
                string.Concat(new[] { (cislo, 100), (cislo + 1, 20) }.Select(f => $"<dat:dataPackItem id=\"FV{f.Item1}\" version=\"2.0\"><inv:invoice version=\"2.0\"><inv:invoiceHeader><inv:invoiceType>issuedInvoice</inv:invoiceType>" +
                $"<inv:number><typ:numberRequested>{f.Item1}</typ:numberRequested></inv:number><inv:date>2041-11-30</inv:date><inv:dateTax>2041-11-29</inv:dateTax>" +
                "<inv:classificationVAT><typ:ids>UD</typ:ids></inv:classificationVAT></inv:invoiceHeader><inv:invoiceDetail><inv:invoiceItem><inv:text>Šroub M8</inv:text>" +
                $"<inv:quantity>{f.Item2}</inv:quantity><inv:rateVAT>high</inv:rateVAT><inv:homeCurrency><typ:unitPrice>10</typ:unitPrice></inv:homeCurrency></inv:invoiceItem>" +
                "</inv:invoiceDetail></inv:invoice></dat:dataPackItem>")) + "</dat:dataPack>");

            var kniha = Otevri<FormKnihaFakturVystavenych>("KnihaFakturVystavenych");
            // Each using keeps its watcher running for the whole menu click and disposes the timer
            // afterwards, so a question left unanswered stops no later test.
            using (Obsluha.Az(() => Application.OpenForms.OfType<Alvilia.Aplikace.Doklady.Ulohy.FormXmlConfigEditor>().FirstOrDefault(x => x.Visible), editor =>
            {
                var mrizka = Prvky(editor).OfType<PropertyGrid>().Single();
                // Property names as the settings type spells them.
                Vlastnost(mrizka, "DokladovaRada", "POHODA");
                Vlastnost(mrizka, "UcetVynosu", "604900");
                Prvky(editor).OfType<Button>().Single(x => x.Text == "Uložit konfiguraci").PerformClick();
            }))
            using (Obsluha.Az(() => Application.OpenForms.OfType<Alvilia.Aplikace.Doklady.Ulohy.FormJsonVatMappingEditor>().FirstOrDefault(x => x.Visible), editor =>
            {
                // The Open dialog's watcher runs while the load button's click shows the dialog.
                using (Obsluha.VyberSoubor(seznam, "Open"))
                    Prvky(editor).OfType<DevExpress.XtraEditors.SimpleButton>().Single(x => x.Text == "Načíst XML soubor…").PerformClick();
                var mapovani = (DevExpress.XtraGrid.Views.Grid.GridView)Prvky(editor).OfType<DevExpress.XtraGrid.GridControl>().Single(x => x.Name == "gridMapping").MainView;
                var mrizka = Prvky(mapovani.GridControl).OfType<DataGridView>().Single();
                // Single requires exactly one mapping row of the standard rate.
                int radek = Enumerable.Range(0, mapovani.RowCount).Single(x => mapovani.GetRowCellValue(x, "PohodaSazbaTyp") is DruhSazbyDPHEnum.Základní_sazba);
                // The grid's current cell moved to the "Interní skupina" column of that row.
                mrizka.CurrentCell = mrizka.Rows[radek].Cells[mrizka.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == "Interní skupina").Index];
                // Starting the edit makes the lookup the view's active editor.
                mrizka.BeginEdit(true);
                var skupina = (DevExpress.XtraEditors.LookUpEdit)mapovani.ActiveEditor;
                // The lookup's own combo box holds the groups offered.
                var nabidka = Prvky(skupina).OfType<ComboBox>().Single();
                nabidka.SelectedIndex = Enumerable.Range(0, nabidka.Items.Count).First(x => nabidka.GetItemText(nabidka.Items[x]) == "TUZ 21%");
                // Setting SelectedIndex does not raise SelectionChangeCommitted, so the protected
                // OnSelectionChangeCommitted is invoked through reflection as a user's pick would.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(nabidka, new object[] { EventArgs.Empty });
                // Validation pushes the picked group into the row before OK.
                skupina.DoValidate();
                Prvky(editor).OfType<DevExpress.XtraEditors.SimpleButton>().Single(x => x.Text == "OK").PerformClick();
            }))
                Klikni(kniha, "Import", "Import XML pohoda");
            // The last opened import dialog, the one the menu click just showed.
            var dialog = Application.OpenForms.OfType<AXFormHlavniRibbon>().Select(x => x.ActivatedForm).OfType<FormImportFakturXMLPohoda>().Last();
            Napis(dialog, "TxtBoxJmenoSouboru", soubor);
            dialog.Components.OfType<AXButtonDataField>().Single(x => x.Caption == "Načti").Click();
            // Waits until the import reports it finished.
            desktop.Pockej(() => Hlaseni.Last().StartsWith("Dokončeno"));
            System.IO.File.Delete(seznam);
            System.IO.File.Delete(soubor);

            // The protocol the import wrote into the dialog's memo field.
            var protokol = (string)dialog.Components.OfType<AXMemoDataField>().Single().Data;
            Assert.True(protokol.Contains($"Faktura {cislo}: OK (nová)") && protokol.Contains($"Faktura {cislo + 1}: OK (nová)"), protokol);
            // Exactly the two settings questions, then the finish message, and nothing else shown.
            Assert.Equal(new[] { "Nastavení importu nenalezeno. Chcete jej nyní vytvořit?", "Nastavení mapování DPH nebylo nalezeno. Chcete jej nyní vytvořit?", "Dokončeno - OK" }, Hlaseni);
            using var session = SupervisorCore.GetSession();
            var faktura = session.Query<FakturaVystavena>().Single(x => x.Cislo == cislo);
            Assert.Equal("POHODA", faktura.Rada.Rada);
            // DUZP comes from the pack's dateTax, not its date.
            Assert.Equal(new DateTime(2041, 11, 29), faktura.DUZP);
            // 100 × 10 = 1000 plus 21 % VAT gives 1210.
            Assert.Equal(1210m, faktura.Castka);
            // 20 × 10 = 200 plus 21 % VAT gives 242.
            Assert.Equal(242m, session.Query<FakturaVystavena>().Single(x => x.Cislo == cislo + 1).Castka);
        }

        [Fact]
        public void CompanyCardsIcoJumpFillsTheCompanyFromAres()
        {
            // Answers the ARES subject of this ICO with name, DIC and seat; any other path gets
            // 404.
            using var server = new LocalHttpServer(r => r.PathAndQuery == "/ekonomicke-subjekty/27074358" ? (200,
                "{\"ico\":\"27074358\",\"obchodniJmeno\":\"Pekárna Novák s.r.o.\",\"dic\":\"27074358\"," +
                "\"sidlo\":{\"nazevObce\":\"Brno\",\"nazevUlice\":\"Lipová\",\"cisloDomovni\":12,\"psc\":60200}}") : (404, "{}"));
            ARES.AdresaSluzby = server.BaseUrl;
            // Firmy → Nový firma: the Ico typed, then Ctrl+click on it (its field's jump)
            var (karta, firma) = NovaFirma();
            Napis(karta, "Ico", "27074358");
            // Ctrl+click on the field starts its jump, the ARES lookup of the typed ICO.
            KlikniSCtrl(karta, "Ico");

            // The lookup fills the card asynchronously; the name set is the sign it finished.
            desktop.Pockej(() => firma.Nazev != null, server);
            Assert.Equal("Pekárna Novák s.r.o.", firma.Nazev);
            // The service gives the DIC without the country prefix; the company ends with "CZ"
            // before it.
            Assert.Equal("CZ27074358", firma.Dic);
            Assert.Equal("Brno", firma.Sidlo.Obec);
            // The numeric psc 60200 is stored as the text "60200".
            Assert.Equal("60200", firma.Sidlo.PSC);
        }

        /// <summary>The import settings' editor: its property grid stands above its "Uložit konfiguraci" button, so its last rows show.</summary>
        [Fact]
        public void TheImportSettingsEditorShowsItsGridAboveItsSaveButton()
        {
            // Made directly, with no owner and the invoice import's settings type, so no database
            // setup is needed.
            using var editor = new Alvilia.Aplikace.Doklady.Ulohy.FormXmlConfigEditor(null, typeof(FakturaImportConfig));
            editor.Show();
            // Message pumping lets the form lay itself out before the bounds are read.
            Pumpuj();
            var mrizka = Prvky(editor).OfType<PropertyGrid>().Single();
            var tlacitko = Prvky(editor).OfType<Button>().Single(x => x.Text == "Uložit konfiguraci");
            // The failure message shows both bounds.
            Assert.True(mrizka.Bottom <= tlacitko.Top, $"{mrizka.Bounds} {tlacitko.Bounds}");
        }

        [Fact]
        public void CompanyCardsDicJumpTellsThePayersStatus()
        {
            // Every request gets a SOAP answer flagging the DIC's payer as unreliable ("ANO").
            using var server = new LocalHttpServer(r => (200,
                "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                "<StatusNespolehlivyPlatceResponse xmlns=\"http://adis.mfcr.cz/rozhraniCRPDPH/\"><status statusCode=\"0\" statusText=\"OK\"/>" +
                "<statusPlatceDPH dic=\"27074358\" nespolehlivyPlatce=\"ANO\"/></StatusNespolehlivyPlatceResponse></soapenv:Body></soapenv:Envelope>"));
            OvereniPlatceDPH.AdresaSluzby = server.BaseUrl + "/dph";
            // Firmy → Nový firma: the name and Dic typed, then Ctrl+click on the Dic (its field's jump)
            var (karta, firma) = NovaFirma();
            Napis(karta, "Nazev", "Pekárna Novák s.r.o.");
            Napis(karta, "Dic", "CZ27074358");
            // Ctrl+click on the Dic field starts its VAT payer lookup.
            KlikniSCtrl(karta, "Dic");

            desktop.Pockej(() => Hlaseni.Count > 0);
            // The request carries the DIC without its "CZ" prefix.
            Assert.Contains("<dic>27074358</dic>", server.Requests.Single().Body);
            Assert.Equal("/dph", server.Requests.Single().PathAndQuery);
            // Single requires exactly one message, naming the company by its ThisString.
            Assert.Equal("Plátce " + firma.ThisString + " NENÍ spolehlivý.", Hlaseni.Single());
        }
    }
}
