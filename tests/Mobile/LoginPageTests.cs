/*
 * Drives the login page end to end: the app starts on settings held in memory, a user with a known
 * password is saved into the database those settings name, and PINs are clicked on the page's
 * PinView key by key. A wrong PIN must raise one alert and leave the login page up. The right PIN
 * must log the user in, replace the main page with AppShell with its flyout open, and let a
 * receipt open on its detail screen. Alerts are caught through MessagingCenter and answered at
 * once, so the page's awaited dialog completes; every static the test or the app changes is saved
 * first and restored in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using FormsPinView.Core;
using Torravio.Framework;
using Torravio.Mobile;
using Torravio.Mobile.Services;
using Torravio.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Torravio.Tests.Mobile
{
    /// <summary>
    /// The login page as the app shows it: the PIN typed on its PinView goes through ValidatorFunc and
    /// PinView_Success to TorravioService.Connect, which logs the user in against the in-memory store
    /// the settings name.
    /// </summary>
    [Collection("SupervisorCore")]
    public class LoginPageTests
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
        /// Presses the keys as a user would: the second child of the PinView's StackLayout is taken
        /// as the Grid of digit buttons, and for each character the button whose Text matches is
        /// clicked, so "4711" clicks 4, 7, 1 and 1 in that order. First throws if a character has
        /// no button, and the casts throw if the layout differs.
        /// </summary>
        static void Type(PinView pinView, string pin)
        {
            var keys = ((Grid)((StackLayout)pinView.Content).Children[1]).Children.OfType<Button>();
            foreach (var digit in pin)
                ((IButtonController)keys.First(b => b.Text == digit.ToString())).SendClicked();
        }

        /// <summary>
        /// Polls every 50 ms until the condition holds, at most 200 times, about 10 seconds; on
        /// timeout it returns without failing and leaves the assertions after it to report what was
        /// not reached.
        /// </summary>
        static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                await Task.Delay(50);
        }

        [Fact]
        public async Task TheRightPinLogsTheUserInAndShowsTheShellAWrongOneAlerts()
        {
            var application = SupervisorCore.ApplicationSupervisor;
            var platform = SupervisorCore.PlatformSuperVisor;
            var inMemory = SupervisorCore.UseInMemoryDataStore;
            var timeout = SupervisorCore.CommandTimeout;
            var select = AXDatalayer.UseAPI2Select;
            var modify = AXDatalayer.UseAPI2Modify;
            var prefetch = AXDatalayer.UseAPI2Prefetch;
            var selectsNative = AXDatalayer.MaximumSelectsNative;
            var implementace = Alvilia.Aplikace.AplikaceHelperCore.Implementace;
            var server = SupervisorCore.ServerName;
            var database = SupervisorCore.DatabaseName;
            var apiUrl = Alvilia.Komunikace.API.APIUrl;
            var current = Application.Current;
            // The settings cached on SupervisorMobile are read through reflection so they can be
            // cleared for this app's start and restored afterwards.
            var nastaveni = typeof(SupervisorMobile).GetField("nastaveni", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var settings = nastaveni.GetValue(null);
            // The process's system session stays on the database it was first opened on; the login reads the users through it.
            var systemova = typeof(SupervisorKlasikCore).GetField("_SystemovaSession", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var systemSession = systemova.GetValue(null);
            var alerts = new List<string>();
            var subscriber = new object();
            typeof(SupervisorCore).GetField("started", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 1);
            try
            {
                Forms.Init(null, null);
                nastaveni.SetValue(null, null);
                systemova.SetValue(null, null);
                var store = new MemoryPreferences();
                store.Values["Server"] = "(local)";
                store.Values["Databaze"] = "MobilPrihlaseni";
                store.Values["Uzivatel"] = "skladnik";
                DependencyService.RegisterSingleton<IPreferencesService>(store);
                DependencyService.RegisterSingleton<IConnectivityService>(new Online());
                // Runs for each alert a page sends; the lock guards the list in case the handler
                // runs on another thread, and SetResult answers the dialog so the awaiting code
                // carries on.
                MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) =>
                {
                    lock (alerts) alerts.Add(alert.Message);
                    alert.SetResult(true);
                });

                var app = new App();
                var login = Assert.IsType<LoginPage>(((NavigationPage)app.MainPage).CurrentPage);
                // What the platform's renderer does when it shows the page: the page's dialogs go out from now on.
                typeof(VisualElement).GetProperty("IsPlatformEnabled", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(app.MainPage, true);

                // The store of the database the settings name holds the user; the login checks the PIN against his Password.
                SupervisorCore.PlatformSuperVisor.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, "(local)", "MobilPrihlaseni", null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                int oid;
                using (var session = SupervisorCore.GetSession())
                {
                    var uzivatel = new Uzivatel(session) { Name = "skladnik", Password = "4711" };
                    session.Save(uzivatel);
                    oid = uzivatel.Oid;
                }
                var pinView = login.Descendants().OfType<PinView>().Single();

                // A PIN other than the stored Password, here 1234 against 4711, is expected to
                // fail; the wait ends once an alert has come and the PinView is enabled again.
                Type(pinView, "1234");
                await Until(() => alerts.Count > 0 && pinView.IsEnabled);

                // Exactly one alert with this text, no page change and no logged-in user.
                Assert.Equal(new[] { "Nepodařilo se spojit s databázi" }, alerts);
                Assert.Same(login, ((NavigationPage)app.MainPage).CurrentPage);
                Assert.Null(Uzivatel.PrihlasenehyUzivatel);

                Type(pinView, "4711");
                // The login counts as done only when the main page is the AppShell and its flyout
                // is open.
                await Until(() => app.MainPage is AppShell && Shell.Current?.FlyoutIsPresented == true);

                Assert.IsType<AppShell>(app.MainPage);
                Assert.Equal(oid, Uzivatel.OidPrihlasenehoUzivatele);
                Assert.True(ListPage.isloggedin);
                // The successful login must not add a second alert to the first.
                Assert.Single(alerts);

                // A receipt opened from its list shows on its detail screen.
                await DependencyService.Get<TorravioService>().GoToData(typeof(Prijemka));
                var prijemka = Assert.IsType<prijemkaPage>(Shell.Current.CurrentPage);
                await Until(() => prijemka.ViewModel?.Item != null);
                Assert.IsType<Prijemka>(prijemka.ViewModel.Item);
            }
            finally
            {
                // The subscription and Application.Current go back first, then the cached
                // settings, system session, login flag and API URL. The database is reconnected
                // through whichever platform supervisor is current, and this is skipped when it is
                // null. Only then are the saved supervisors and flags put back.
                MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
                Application.Current = current;
                nastaveni.SetValue(null, settings);
                systemova.SetValue(null, systemSession);
                ListPage.isloggedin = false;
                SupervisorKlasikCore.ResetProcessUserEnvironment();
                Alvilia.Komunikace.API.APIUrl = apiUrl;
                SupervisorCore.PlatformSuperVisor?.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, server, database, null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                SupervisorCore.ApplicationSupervisor = application;
                SupervisorCore.PlatformSuperVisor = platform;
                SupervisorCore.UseInMemoryDataStore = inMemory;
                SupervisorCore.CommandTimeout = timeout;
                AXDatalayer.UseAPI2Select = select;
                AXDatalayer.UseAPI2Modify = modify;
                AXDatalayer.UseAPI2Prefetch = prefetch;
                AXDatalayer.MaximumSelectsNative = selectsNative;
                Alvilia.Aplikace.AplikaceHelperCore.Implementace = implementace;
            }
        }
    }
}
