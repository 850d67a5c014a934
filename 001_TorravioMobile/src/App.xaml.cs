/*
 * Bootstraps the Xamarin.Forms app. The constructor starts App Center telemetry, registers the
 * service, wires the supervisor and helper implementations, and starts the supervisor on a
 * background task. It then sets the datalayer and supervisor options, applies the culture, adjusts
 * the camera button resource, colors the status bar and opens the login page. On resume, the app
 * re-checks the internet status when an AppShell is showing.
 */
using Torravio.Framework;
using Torravio.Mobile.Components;
using Torravio.Mobile.Services;
using Torravio.Mobile.Views;
using Alvilia.Aplikace;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace Torravio.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            AppCenter.Start("ios={ios-app-secret};android={android-app-secret};", typeof(Analytics), typeof(Crashes));

            DependencyService.Register<TorravioService>();

            SupervisorCore.ApplicationSupervisor = new SupervisorKlasikCore();
            SupervisorCore.PlatformSuperVisor = new SupervisorMobile();
            AplikaceHelperCore.Implementace = new ImplementaceHelper();

            // Start runs on a thread-pool task that nothing awaits, so the option assignments
            // below happen while it may already be running.
            Task.Run(() => { SupervisorCore.Start(); });

            AXDatalayer.UseAPI2Select = true;
            AXDatalayer.UseAPI2Modify = true;
            AXDatalayer.UseAPI2Prefetch = true;
            AXDatalayer.MaximumSelectsNative = 0;
            SupervisorCore.UseInMemoryDataStore = true;
            SupervisorCore.CommandTimeout = 10;

            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // Only the constructing thread gets the culture assigned here; other threads keep
            // their own.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            if (DependencyService.Get<Torravio.Mobile.Components.IBarcodeReaderService>(DependencyFetchTarget.GlobalInstance) != null)
            {
                // Nastavíme false pouze pokud existuje injektovaný BarcodeReader service.
                Resources["ShowCameraButton"] = false;
            }

            DependencyService.Get<IStatusBarPlatformSpecific>()?.SetStatusBarColor(AppShell.PrimaryColor);

            GoToLogin(this);
        }

        /// <summary>
        /// With no argument, Application.Current is used. The method replaces MainPage with a new
        /// navigation stack rooted at the login page, discarding whatever page or shell was shown.
        /// </summary>
        public static void GoToLogin(Application app = null)
        {
            if (app == null)
                app = Current;

            app.MainPage = new NavigationPage(new LoginPage());
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override async void OnResume()
        {
            // When the current shell is not an AppShell, or there is no shell, resuming does
            // nothing.
            if (Shell.Current is AppShell aps)
            {
                await aps.CheckInternetStatus();
            }
        }
    }
}
