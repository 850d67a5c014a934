/*
 * Builds the App against settings held in memory and checks three things: it opens on the login
 * page with those settings, the platform supervisor is a SupervisorMobile, and TorravioService is
 * registered. The statics that starting the app can replace are read first and written back in the
 * finally block. Later tests in the shared "SupervisorCore" collection, which xUnit runs one at a
 * time, therefore see them unchanged.
 */
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Mobile;
using Torravio.Mobile.Services;
using Torravio.Mobile.Views;
using Xamarin.Forms;
using Xunit;

namespace Torravio.Tests.Mobile
{
    [Collection("SupervisorCore")]
    public class AppStartTests
    {
        [Fact]
        public void TheAppStartsOnTheLoginPageWithTheStoredSettings()
        {
            // These are saved here and restored in the finally block, because building the App
            // replaces at least PlatformSuperVisor, as an assertion below checks.
            var application = SupervisorCore.ApplicationSupervisor;
            var platform = SupervisorCore.PlatformSuperVisor;
            var inMemory = SupervisorCore.UseInMemoryDataStore;
            var timeout = SupervisorCore.CommandTimeout;
            var select = AXDatalayer.UseAPI2Select;
            var modify = AXDatalayer.UseAPI2Modify;
            var prefetch = AXDatalayer.UseAPI2Prefetch;
            var selectsNative = AXDatalayer.MaximumSelectsNative;
            var implementace = Alvilia.Aplikace.AplikaceHelperCore.Implementace;
            // SupervisorCore.Start runs once per process and App calls it on the thread pool; marked as already
            // run (and left so), the app's background start reads no types into the other tests' proxy.
            typeof(SupervisorCore).GetField("started", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 1);
            try
            {
                Forms.Init(null, null);
                var store = new MemoryPreferences();
                store.Values["API"] = "http://127.0.0.1:5080";
                store.Values["Firma"] = "Terminal 2";
                // The store is registered before the App is built, so its start reads API and
                // Firma from it; the same two values must come back on the login page's Nastaveni.
                DependencyService.RegisterSingleton<IPreferencesService>(store);

                var app = new App();

                // The main page must be a NavigationPage whose current page is the LoginPage;
                // IsType fails on any other type, a subclass included.
                var login = Assert.IsType<LoginPage>(Assert.IsType<NavigationPage>(app.MainPage).CurrentPage);
                Assert.Equal("http://127.0.0.1:5080", login.Nastaveni.API);
                Assert.Equal("Terminal 2", login.Nastaveni.Firma);
                Assert.IsType<SupervisorMobile>(SupervisorCore.PlatformSuperVisor);
                Assert.NotNull(DependencyService.Get<TorravioService>());
            }
            finally
            {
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
