/*
 * Sets up the app's Shell: it registers the detail-screen routes, watches connectivity, intercepts
 * back navigation and handles the side-menu actions. On each connectivity change, a modal
 * LostInternetPage is pushed when the connection drops and popped when it returns. Shell pops away
 * from a detail screen are cancelled and replayed through the detail page or view model on the
 * main thread. The navigatinback flag stops that replayed pop from being cancelled again. The
 * static properties read theme colours, fonts and feature switches from the application resources.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Torravio.Mobile.Views;
using DevExpress.XamarinForms.Core.Themes;
using Xamarin.Essentials;
using System.Diagnostics;
using Plugin.Media;
using Acr.UserDialogs;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms.Xaml;
using Torravio.Framework;
using Alvilia.Komunikace;

namespace Torravio.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Xamarin.Forms.Shell
    {
        /// <summary>
        /// Set while a cancelled pop is being replayed through GoBack, so that pops arriving in the
        /// meantime pass through OnNavigating instead of being cancelled and replayed again.
        /// </summary>
        private bool navigatinback;

        #region Source code
        public AppShell()
        {
            InitializeComponent();
            // The detail screens by the data type they show: the lists and the screens' links open them by these routes.
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.Prijemka), "prijemka", typeof(prijemkaPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.Vydejka), "vydejka", typeof(vydejkaPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.InventuraZasob), "inventura", typeof(inventuraPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.ObjednavkaDosla), "objednavkaDosla", typeof(objednavkaDoslaPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.Zakazka), "zakazka", typeof(zakazkaPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.PohybProduktu), "pohybproduktu", typeof(pohybProduktuDetailPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.Serie), "seriekartadetail", typeof(seriekartaPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.Firma), "firma", typeof(firmaPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.DodaciList), "dodaciList", typeof(dodaciListPage));
            TorravioService.RegisterDetailRoute(typeof(Alvilia.Aplikace.Produkt), "produkt", typeof(produktPage));

            // The handler is attached after the routes are registered, so a connectivity change
            // that pushes the LostInternetPage finds the shell already set up.
            DependencyService.Get<IConnectivityService>().ConnectivityChanged += Connectivity_ConnectivityChanged;
        }
        #endregion
        #region Navigace a navigacni metody

        
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Returns the push or pop task without awaiting it, so only exceptions thrown while
        /// starting the call are logged here; the caller sees failures of the navigation itself.
        /// </summary>
        public Task CheckInternetStatus()
        {
            try
            {
                if (DependencyService.Get<IConnectivityService>().HasInternet)
                {
                    // Only the top of the modal stack is checked, so a LostInternetPage buried
                    // under another modal is not popped, and a second one can be pushed above that
                    // other modal.
                    var modalstack = Navigation.ModalStack.LastOrDefault();
                    if (modalstack is Torravio.Mobile.Views.LostInternetPage)
                    {
                        return Navigation.PopModalAsync();
                    }
                }
                else
                {
                    var modalstack = Navigation.ModalStack.LastOrDefault();
                    // Stops a repeated offline notification from stacking a second
                    // LostInternetPage over one already on top.
                    if (modalstack is Torravio.Mobile.Views.LostInternetPage == false)
                    {
                        return Navigation.PushModalAsync(new LostInternetPage());
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Error);
            }

            // Returns an already finished task when nothing needed pushing or popping, or when an
            // exception was logged.
            return Task.Delay(0);
        }

        
        /// <summary>
        /// The async void handler lets the event source continue without waiting;
        /// CheckInternetStatus catches and logs failures that happen while it starts the
        /// navigation.
        /// </summary>
        private  async void Connectivity_ConnectivityChanged(object sender, EventArgs e)
        {
            await CheckInternetStatus();
        }
        #endregion
        

        /// <summary>
        /// Every access looks up the resource again; the OnPlatform value is converted to the
        /// string for the current platform. A missing key or a value of another type throws at the
        /// caller.
        /// </summary>
        public static string AwesomeFontFamilyRegular =>
         (string)(OnPlatform<string>)Application.Current.Resources["FontAwesomeRegular"];

        public static string AwesomeFontFamilySolid =>
         (string)(OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"];

        public static Color PrimaryColor =>
         (Color)Application.Current.Resources["NavigationPrimary"];

        public static Color RedColor =>
         (Color)Application.Current.Resources["Red"];

        public static Color GreenColor =>
         (Color)Application.Current.Resources["Green"];

        public static Color OrangeColor =>
         (Color)Application.Current.Resources["Orange"];

        public static Color BlueColor =>
         (Color)Application.Current.Resources["Blue"];

        /// <summary>
        /// Feature switches such as this one come from the resource dictionary too, so they can
        /// differ per build or theme without code changes.
        /// </summary>
        public static bool ShowCameraButton =>
         (bool)Application.Current.Resources["ShowCameraButton"];

        public static bool FirmaPouzivaStrediska =>
         (bool)Application.Current.Resources["FirmaPouzivaStrediska"];

        public static bool FirmaPouzivaSerie =>
         (bool)Application.Current.Resources["FirmaPouzivaSerie"];

        protected  override void OnNavigating(ShellNavigatingEventArgs args)
        {
            try
            {
                base.OnNavigating(args);

                // Only pops are intercepted; pushes and tab switches go through unchanged.
                if(args.Source == ShellNavigationSource.Pop || args.Source ==ShellNavigationSource.PopToRoot)
                {
                    if(navigatinback==false)
                    {
                        var detail = Navigation?.NavigationStack?.LastOrDefault()?.BindingContext;
                        if(detail is DetailDataBaseViewModel)
                        {
                            // Cancelling stops the Shell from removing the page itself. The real
                            // back step is queued on the main thread, which lets this handler
                            // return before the detail's GoBack runs.
                            args.Cancel();
                            navigatinback = true;

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                    // A DetailPage gets its own GoBack. Any other page whose view
                                    // model is a detail model falls back to the model's GoBack
                                    // with both flags false.
                                    var detailPage = Navigation?.NavigationStack?.LastOrDefault() as DetailPage;
                                    if (detailPage != null)
                                    {
                                        await detailPage.GoBack();
                                    }
                                    else if(Navigation?.NavigationStack?.LastOrDefault()?.BindingContext is DetailDataBaseViewModel model)
                                    {
                                        await model.GoBack(false, false);
                                    }

                                    // The flag is cleared on success and on failure; otherwise
                                    // every later pop would skip the interception.
                                    navigatinback = false;
                                }
                                catch (Exception ex)
                                {
                                    navigatinback = false;
                                    SupervisorMobile.Alert(ex.Message);
                                }


                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                SupervisorMobile.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Builds a page for a ShellContent only when it has neither content nor a template, keyed
        /// by its route. For example, route "radkyOD" gets a pozadavkyNaProduktyPage, and an
        /// unknown route is left empty.
        /// </summary>
        void CreateContent(ShellContent c)
        {
            if (c.Content != null || c.ContentTemplate != null)
                return;
            switch (c.Route)
            {
                case "inventura":
                    c.Content = new inventuraPage();
                    break;
                case "radkyINV":
                    c.Content = new radkyInventuryPage();
                    break;
                case "objednavkaDosla":
                    c.Content = new objednavkaDoslaPage();
                    break;
                case "radkyOD":
                    c.Content = new pozadavkyNaProduktyPage();
                    break;
                case "dodkonceniOD":
                    c.Content = new dokonceniObjednavkyDoslaPage();
                    break;


            }
        }
        #region predefinovance metody navigace a nove metody

        /// <summary>
        /// Returning true tells the platform the back press was handled, so the default back
        /// navigation does not happen.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // On the scanner the back press always takes the default path, so the single-item
                // rule below never applies there.
                if(Shell.Current.Navigation.NavigationStack.LastOrDefault() is ScannerPage)
                {
                    return base.OnBackButtonPressed();
                }

                //Skenovani kodu na jedinou stranku (neni moznost nacitat vice kodu za sebou aniz by se vracelo zpet)
                var torravioService = Xamarin.Forms.DependencyService.Get<Torravio.Mobile.Services.TorravioService>(Xamarin.Forms.DependencyFetchTarget.GlobalInstance);
                if(torravioService !=null)
                {
                    // The shortcut applies only when the service holds exactly one item and no
                    // member search is active. Then the model's GoBack replaces the default pop,
                    // and its task is not awaited.
                    if (torravioService.Data?.Count == 1)
                    {
                        var currentModelView = torravioService.CurrentModel;
                        if(currentModelView !=null)
                        {
                            if (currentModelView.MemberBeingSearched == null)
                            {
                                currentModelView.GoBack(false, false);
                                return true;

                            }
                        }
                    }
                }

                //zruseni moznosti se vratit zpet na login stranku
                if (Shell.Current.Navigation.NavigationStack.Count == 1)
                {
                    return true;
                }
            }
            catch
            {


            }

            // Also reached after an exception from the checks above, so a failure falls back to
            // the normal back behaviour.
            return base.OnBackButtonPressed();
        }
        #endregion

        #region bocni menu akce
        void MenuItem_Clicked(object sender, EventArgs e)
        {
            File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, "pokus.txt"), "pokus");
        }

        private void MenuItem_Clicked_1(object sender, EventArgs e)
        {
            // Ends the current process at once, with no app lifecycle callbacks.
            Process.GetCurrentProcess().Kill();

        }

        private async void MenuItem_Clicked_3(object sender, EventArgs e)
        {
            // Each check opens a download link for its own platform only; on any other platform
            // nothing is opened.
            if (Device.RuntimePlatform == Device.iOS)
            {
               await Launcher.OpenAsync("https://downloads.example/install/dwnloadipa.html");
            }
            if (Device.RuntimePlatform == Device.Android)
            {
               await Launcher.OpenAsync(new Uri("https://downloads.example/install/app.apk"));
            }
      
              
        }

        private async void MenuItem_Clicked_2(object sender, EventArgs e)
        {
            try
            {
                // The scanner is opened with a null argument from the menu, unlike screens that
                // pass their own context.
                await Shell.Current.Navigation.PushAsync(new ScannerPage(null));
            }
            catch (Exception)
            {


            }


        }

        private void MenuItem_Clicked_4(object sender, EventArgs e)
        {
            // Any theme name other than "Dark", including an unset one, switches to "Dark".
            if (ThemeManager.ThemeName=="Dark")
                ThemeManager.ThemeName = "Light";
            else
                ThemeManager.ThemeName = "Dark";
        }

        private async void MenuItem_Clicked_5(object sender, EventArgs e)
        {
            // Pushed on the current Shell navigation stack, so the back button and OnNavigating
            // rules above apply to this page as well.
            await Shell.Current.Navigation.PushAsync(new vychystavaniPage());
        }

        #endregion
    }
}
