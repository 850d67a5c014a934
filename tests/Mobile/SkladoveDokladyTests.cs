/*
 * Each test runs inside VAplikaci. It starts the App on a database the test names, seeds a role
 * and the user "skladnik", and lets the test seed more. It then logs that user in through
 * TorravioService and hands the service to the test body. The bodies work through the app's view
 * models and pages (receipts, receipt and issue lists, the barcode scanner, inventory lines and
 * the picking wrapper) and read stored results back through a new session. VAplikaci fails a test
 * if any alert was shown and restores every static it or the app changed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Mobile;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Torravio.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Torravio.Tests.Mobile
{
    /// <summary>
    /// Stock documents entered on the app's screens through their view models and saved as the screens
    /// save them, into the in-memory store the app connects to.
    /// </summary>
    [Collection("SupervisorCore")]
    public class SkladoveDokladyTests
    {
        /// <summary>
        /// Reports a connection at all times; its ConnectivityChanged accessors drop every handler,
        /// so no change is ever raised.
        /// </summary>
        class Online : IConnectivityService
        {
            public bool HasInternet => true;
            public event EventHandler ConnectivityChanged { add { } remove { } }
        }

        /// <summary>
        /// Polls every 50 ms, at most 200 times, about 10 seconds, and returns without failing on
        /// timeout; the assertions after each wait decide.
        /// </summary>
        static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                await Task.Delay(50);
        }

        /// <summary>
        /// Starts the app on its own database, seeds it, logs the user in through the app's service and
        /// runs the test; then puts back the statics the app and the test changed.
        /// </summary>
        static async Task VAplikaci(string databaze, Action<Session> seed, Func<TorravioService, Task> test)
        {
            // Every static read here before anything changes is written back in the finally block,
            // whether the test passed or not.
            var application = SupervisorCore.ApplicationSupervisor;
            var platform = SupervisorCore.PlatformSuperVisor;
            var inMemory = SupervisorCore.UseInMemoryDataStore;
            var timeout = SupervisorCore.CommandTimeout;
            var select = AXDatalayer.UseAPI2Select;
            var modify = AXDatalayer.UseAPI2Modify;
            var prefetch = AXDatalayer.UseAPI2Prefetch;
            var selectsNative = AXDatalayer.MaximumSelectsNative;
            var implementace = AplikaceHelperCore.Implementace;
            var server = SupervisorCore.ServerName;
            var database = SupervisorCore.DatabaseName;
            var current = Application.Current;
            var nastaveni = typeof(SupervisorMobile).GetField("nastaveni", BindingFlags.NonPublic | BindingFlags.Static);
            var settings = nastaveni.GetValue(null);
            var systemova = typeof(SupervisorKlasikCore).GetField("_SystemovaSession", BindingFlags.NonPublic | BindingFlags.Static);
            var systemSession = systemova.GetValue(null);
            // The alerts list also serves as the MessagingCenter subscriber, so the same object
            // unsubscribes in the finally block.
            var alerts = new List<string>();
            typeof(SupervisorCore).GetField("started", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
            try
            {
                Forms.Init(null, null);
                // Both cached statics are cleared so neither is carried over from an earlier test;
                // their saved values return in the finally block.
                nastaveni.SetValue(null, null);
                systemova.SetValue(null, null);
                var store = new MemoryPreferences();
                store.Values["Server"] = "(local)";
                store.Values["Databaze"] = databaze;
                store.Values["Uzivatel"] = "skladnik";
                DependencyService.RegisterSingleton<IPreferencesService>(store);
                var app = new App();
                // What the platform's renderer does when it shows the page: the page's dialogs go out from now on.
                typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app.MainPage, true);
                MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (page, alert) =>
                {
                    lock (alerts) alerts.Add(alert.Message);
                    alert.SetResult(true);
                });

                SupervisorCore.PlatformSuperVisor.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, "(local)", databaze, null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                using (var session = SupervisorCore.GetSession())
                {
                    // The user gets a role with JeAdministrator set, and the test's own seed runs
                    // in the same session after both are saved.
                    var role = new Role(session) { Nazev = "Sklad", JeAdministrator = true };
                    session.Save(new object[] { role, new Uzivatel(session) { Name = "skladnik", Password = "4711", Role = role } });
                    seed(session);
                }
                var service = DependencyService.Get<TorravioService>();
                // Connect must succeed with the seeded name and password before the test body
                // runs; a false result fails the test here.
                Assert.True(await service.Connect("skladnik", "4711"));
                await test(service);
                // The handler records every alert message, so any dialog shown during login or the
                // test body fails the test.
                Assert.Empty(alerts);
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(alerts, Page.AlertSignalName);
                Application.Current = current;
                nastaveni.SetValue(null, settings);
                systemova.SetValue(null, systemSession);
                SupervisorKlasikCore.ResetProcessUserEnvironment();
                // Reconnects to the saved server and database through the current platform
                // supervisor, skipped when it is null, before the saved supervisors are restored.
                SupervisorCore.PlatformSuperVisor?.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, server, database, null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                AplikaceHelperCore.Implementace = implementace;
                SupervisorCore.ApplicationSupervisor = application;
                SupervisorCore.PlatformSuperVisor = platform;
                SupervisorCore.UseInMemoryDataStore = inMemory;
                SupervisorCore.CommandTimeout = timeout;
                AXDatalayer.UseAPI2Select = select;
                AXDatalayer.UseAPI2Modify = modify;
                AXDatalayer.UseAPI2Prefetch = prefetch;
                AXDatalayer.MaximumSelectsNative = selectsNative;
            }
        }

        [Fact]
        public async Task AReceiptWithAPickedProductIsSavedToTheStore()
        {
            // The seed lambda fills this with the saved product's key, and the test body reads it.
            int produkt = 0;
            await VAplikaci("MobilPrijemka", session =>
            {
                var p = new Produkt(session) { Nazev = "Šroub M6", Kod = "SR6" };
                p.Save();
                produkt = p.Oid;
            }, async service =>
            {
                // The receipt screen opens a new receipt through its model, a product picked from the list
                // becomes a line, and the screen's save stores it.
                var model = Assert.IsType<PrijemkaViewModel>(service.AddModel(typeof(Prijemka), null));
                await model.Open(null);
                var prijemka = Assert.IsType<Prijemka>(model.Item);
                Assert.True(model.JeEditovan);

                // The first pick creates a line, and the wait lets its product be set before the
                // same product is picked again. The test expects the second pick to raise that
                // line's quantity, 1 + 1 = 2, rather than add a line.
                await model.TakeData(typeof(Produkt), produkt);
                await Until(() => prijemka.PohybyProduktu.Any(x => x.Produkt != null));
                await model.TakeData(typeof(Produkt), produkt);

                // On failure the message shows the data space's exception, or "no exception" when
                // there is none.
                Assert.True(await model.Save(), prijemka.DatovyProstor?.Exception?.ToString() ?? "no exception");

                // A new session reads what was actually stored: one receipt with a single line.
                using (var session = SupervisorCore.GetSession())
                {
                    var ulozena = session.Query<Prijemka>().Single();
                    var radek = ulozena.PohybyProduktu.Single();
                    Assert.Equal(produkt, radek.Produkt.Oid);
                    Assert.Equal(2, radek.Mnozstvi);
                }
            });
        }

        [Fact]
        public async Task TheReceiptsListShowsReceiptsWithAndWithoutAStore()
        {
            await VAplikaci("MobilPrijemky", session =>
            {
                var sklad = new Sklad(session) { Kod = "S1", Nazev = "Hlavní" };
                session.Save(new object[] { sklad, new Prijemka(session) { Popis = "bez skladu" }, new Prijemka(session) { Popis = "na sklad", Sklad = sklad } });
            }, async service =>
            {
                // The list page as the flyout opens it for a logged-in user: its view model loads the rows.
                ListPage.isloggedin = true;
                try
                {
                    // The page builds its own view model, and Items load asynchronously, hence the
                    // wait for both seeded rows.
                    var model = (IQuerableModel)new prijemkyPage().ViewModel;
                    await model.Items.Load();
                    await Until(() => model.Items.Count == 2);

                    // Rows are read by reflection because their type is not known here. The
                    // dictionary is keyed by Popis, which differs between the two seeded receipts;
                    // ToDictionary would throw on a duplicate key.
                    object Clen(object row, string name) => row.GetType().GetProperty(name).GetValue(row);
                    var sklady = model.Items.Cast<object>().ToDictionary(x => (string)Clen(x, "Popis"), x => Clen(x, "Sklad"));
                    Assert.Null(sklady["bez skladu"]);
                    // The store column for the second receipt is expected to be its Kod and Nazev
                    // joined by a space.
                    Assert.Equal("S1 Hlavní", sklady["na sklad"]);
                }
                finally
                {
                    // The flag is static, so it is reset even when an assertion fails.
                    ListPage.isloggedin = false;
                }
            });
        }

        [Fact]
        public async Task ACodeTheCameraDecodesTwiceIsTakenOnceAndClosesOnlyTheScanner()
        {
            await VAplikaci("MobilSkener", session => { }, async service =>
            {
                // A document screen opens the scanner over itself; a press on the scanner's button lets one code in.
                DependencyService.RegisterSingleton<IConnectivityService>(new Online());
                Application.Current.MainPage = new AppShell();
                var doklad = new ContentPage();
                // The document page goes on the stack first, so the scanner sits above it; after
                // the scan only the scanner may leave the stack.
                await Shell.Current.Navigation.PushAsync(doklad);
                var kody = new List<string>();
                var skener = new ScannerPage(kod => { lock (kody) kody.Add(kod); });
                await Shell.Current.Navigation.PushAsync(skener);
                ((IButtonController)skener.Descendants().OfType<Button>().Single()).SendClicked();

                // The camera decodes the code in two frames before the first result has switched the analysis off.
                var zxing = skener.Descendants().OfType<ZXing.Net.Mobile.Forms.ZXingScannerView>().Single();
                // The view's private OnScanResult delegate is taken through reflection so the test
                // can deliver results as the camera would.
                var onScanResult = (ZXing.Net.Mobile.Forms.ScanResultDelegate)typeof(ZXing.Net.Mobile.Forms.ZXingScannerView)
                    .GetField("OnScanResult", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(zxing);
                var vysledek = new ZXing.Result("8594000000019", null, null, ZXing.BarcodeFormat.EAN_13);
                // Both calls run back to back on a thread-pool thread, the way two decoded frames
                // arrive before the analysis stops.
                await Task.Run(() => { onScanResult(vysledek); onScanResult(vysledek); });
                // The wait ends once a code has arrived and the scanner is no longer on top; the
                // extra 500 ms gives a late second result or second pop time to show before the
                // assertions.
                await Until(() => kody.Count > 0 && Shell.Current.Navigation.NavigationStack.Last() != skener);
                await Task.Delay(500);

                // Exactly one code must arrive, and the document page must still be on top, so the
                // second result neither added a code nor popped the page under the scanner.
                Assert.Equal(new[] { "8594000000019" }, kody);
                Assert.Same(doklad, Shell.Current.Navigation.NavigationStack.Last());
            });
        }

        [Fact]
        public async Task AnIssueEditedFromTheListWhileAnotherIsOpenOpensOnItsScreen()
        {
            // These are the keys of the issue left open and the one edited from the list, both set
            // by the seed.
            int otevrena = 0, upravit = 0;
            await VAplikaci("MobilVydejkyUprava", session =>
            {
                var p1 = new Vydejka(session) { Popis = "otevřená" };
                var p2 = new Vydejka(session) { Popis = "upravit" };
                session.Save(new object[] { p1, p2 });
                otevrena = p1.Oid;
                upravit = p2.Oid;
            }, async service =>
            {
                ListPage.isloggedin = true;
                try
                {
                    // One issue stays open on its model while the user goes to the issues list; no member
                    // of it is being searched.
                    DependencyService.RegisterSingleton<IConnectivityService>(new Online());
                    Application.Current.MainPage = new AppShell();
                    // The first issue is opened through a model of its own before the list page is
                    // pushed.
                    var model = service.AddModel(typeof(Vydejka), null);
                    model.Key = otevrena;
                    await model.Open(null);
                    var seznam = new vydejkyPage();
                    await Shell.Current.Navigation.PushAsync(seznam);
                    var polozky = ((IQuerableModel)seznam.ViewModel).Items;
                    await polozky.Load();
                    await Until(() => polozky.Count == 2);
                    // The second issue's row is found by the key the list reports for it, not by
                    // position. The edit swipe is then sent straight to the page's handler with
                    // that row.
                    var radek = polozky.Cast<object>().Single(x => Equals(polozky.GetKey(x), upravit));

                    // The edit swipe on the other issue's row opens that issue on its screen.
                    seznam.SwipeItem_Tap(new DevExpress.XamarinForms.DataGrid.SwipeItem { Caption = "Upravit" }, new DevExpress.XamarinForms.DataGrid.SwipeItemTapEventArgs(radek, 0));
                    await Until(() => Shell.Current.CurrentPage is vydejkaPage);

                    Assert.IsType<vydejkaPage>(Shell.Current.CurrentPage);
                    // The service's current model must hold the edited issue's key, not the key of
                    // the one opened first.
                    Assert.Equal(upravit, service.CurrentModel.Key);
                }
                finally
                {
                    ListPage.isloggedin = false;
                }
            });
        }

        [Fact]
        public async Task AnInventoryLineCountedOnItsScreenIsSavedWithTheInventory()
        {
            int inventura = 0, produkt = 0;
            await VAplikaci("MobilInventura", session =>
            {
                var p = new Produkt(session) { Nazev = "Matice M6", Kod = "MA6" };
                // The seed adds an accounting year and a document series INV numbered 1 to 999 for
                // that year, and gives the inventory number 1 in that series.
                var rok = new UcetniRok(session) { Rok = "2026", DatumOd = new DateTime(2026, 1, 1), DatumDo = new DateTime(2026, 12, 31) };
                var rada = new RadaDokladu(session) { Rada = "INV", CisloOd = 1, CisloDo = 999, UcetniRok = rok };
                var i = new InventuraZasob(session) { Popis = "Sklad 1", Rada = rada, Cislo = 1 };
                session.Save(new object[] { p, rok, rada, i });
                produkt = p.Oid;
                inventura = i.Oid;
            }, async service =>
            {
                // The inventory list opens the inventory on its screen, which goes into editing; a picked
                // product becomes the user's line, its line screen takes the counted quantity, and the
                // inventory screen's save stores it.
                var model = Assert.IsType<InventuraZasobViewModel>(service.AddModel(typeof(InventuraZasob), null));
                model.Key = inventura;
                await model.Open(null);
                // Edit puts the opened inventory into editing before a product is picked.
                await model.Edit();
                var inventuraZasob = Assert.IsType<InventuraZasob>(model.Item);

                await model.TakeData(typeof(Produkt), produkt);
                await Until(() => inventuraZasob.RadkyUzivatele.Any(x => x.Produkt != null));
                // The line model is built over the inventory and the product of the first user
                // line; a single pick is expected to give it a quantity of 1.
                var radek = new RadekInventuryViewModel(inventuraZasob, inventuraZasob.RadkyUzivatele[0].Produkt);
                Assert.Equal(1, radek.Mnozstvi);
                radek.Mnozstvi = 7;
                // Ulozit writes the counted 7 into the inventory, which model.Save below then
                // stores.
                radek.Ulozit();

                Assert.True(await model.Save(), inventuraZasob.DatovyProstor?.Exception?.ToString() ?? "no exception");

                using (var session = SupervisorCore.GetSession())
                {
                    var ulozeny = session.GetObjectByKey<InventuraZasob>(inventura).RadkyUzivatele.Single();
                    Assert.Equal(produkt, ulozeny.Produkt.Oid);
                    Assert.Equal(7, ulozeny.Mnozstvi);
                    // The stored line is expected to carry the user VAplikaci logged in.
                    Assert.Equal("skladnik", ulozeny.Uzivatel.Name);
                }
            });
        }

        [Fact]
        public async Task AUnitPickedAgainAfterItWasReturnedIsOnThePickingLine()
        {
            // The body does not use the service and is not async, so it returns a completed task.
            await VAplikaci("MobilVychystani", session => { }, service =>
            {
                // The picking screen adds a picked unit to the user's line through its wrapper and, when
                // the unit is returned, takes it off the line's record; picking it again adds it back.
                using (var session = SupervisorCore.GetSession())
                {
                    var radek = new PredPohybProduktu(session);
                    var wrapper = new PredPohybProduktuWrapper(radek);
                    // The expected trace is one pick through the wrapper, one return written
                    // straight to the record, and one pick again; the record must end at 1.
                    wrapper.Mnozstvi += 1;
                    radek.Mnozstvi -= 1;
                    wrapper.Mnozstvi += 1;
                    Assert.Equal(1, radek.Mnozstvi);
                }
                return Task.CompletedTask;
            });
        }
    }
}
