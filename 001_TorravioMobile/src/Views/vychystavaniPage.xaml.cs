/*
 * A Xamarin.Forms Shell page that lists pre-movement product items through a
 * PredPohybProduktuViewModel bound in the constructor, and keeps that list current. It reloads the
 * list when the page appears, when the user picks a filter, after the transfer document is built,
 * and whenever the SignalR client raises ZmenaVychystavani. The handler for that event is added in
 * OnAppearing and removed in OnDisappearing. Swipe actions on a row either add its item to the
 * movement or deselect it, and a "skocnaradek" message shows the product's Naradek text and then
 * saves the data store. Several handlers instead cast BindingContext or the TorravioService
 * current model to ObjednavkaDoslaViewModel and work on an order's request rows, contact details
 * and label printing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Torravio.Mobile.Views;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using Xamarin.Essentials;
using Alvilia.Komunikace;
using System.Linq;
using DevExpress.Xpo;
using ZXing.Net.Mobile.Forms;
using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.DataGrid;
using Torravio.Mobile.Services;
using Torravio.Framework;
using DevExpress.XamarinForms.CollectionView;
using Acr.UserDialogs;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    [QueryProperty(nameof(Nabalit), "nabalit")]
    public partial class vychystavaniPage : ContentPage
    {
        /// <summary>
        /// Filled by Shell from the "nabalit" query parameter through the QueryProperty attribute
        /// on the class.
        /// </summary>
        bool Nabalit { get; set; }

        /// <summary>
        /// InitializeComponent runs before BindingContext is set, so the XAML bindings resolve
        /// against the view model created here.
        /// </summary>
        public vychystavaniPage()
        {
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
            InitializeComponent();
            // The subscription is keyed to this page instance, so any DetailDataBaseViewModel that
            // sends "skocnaradek" with a PredPohybProduktuWrapper reaches SkocNaradek.
            MessagingCenter.Subscribe<DetailDataBaseViewModel, PredPohybProduktuWrapper>(this, "skocnaradek", (x, y) => SkocNaradek(y));
            BindingContext = new PredPohybProduktuViewModel();
            // The item uses "dokoncit" as its text and "save" as its icon, and tapping it runs
            // dokoncit. Because dokoncit is async void, the toolbar does not wait for it to
            // finish.
            ToolbarItems.Add(new ToolbarItem("dokoncit", "save", dokoncit));
        }

        /// <summary>
        /// Builds the transfer document from the signed-in user's picks, then reloads the list so
        /// the picks it used show their new state. The loading indicator is hidden after both
        /// awaits finish or one of them fails.
        /// </summary>
        async void dokoncit()
        {
            SupervisorMobile.ShowLoading("vytvářím převodku");
            try
            {
                // The signed-in user's Oid decides whose picks go into the document.
                await PredPohybProduktu.VytvorPrevodkuPodlePredpohybu(Uzivatel.PrihlasenehyUzivatel.Oid);
                var r = BindingContext as PredPohybProduktuViewModel;
                if (r != null)
                {
                    await r.LoadData();
                } 
            }
            catch (Exception ex)
            {
                // Failures here are shown to the user, whereas OnAppearing and the SignalR handler
                // only log them.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorMobile.HideLoading();
            }
        }

        /// <summary>
        /// A null wrapper is ignored. Otherwise the work is posted to the main thread, because
        /// MessagingCenter runs subscribers on the thread that called Send and alerts must be shown
        /// from the UI thread.
        /// </summary>
        private void SkocNaradek(PredPohybProduktuWrapper r)
        {
            if (r is null)
            {
                return;
            }

            Device.BeginInvokeOnMainThread(CallStupids);

            async void CallStupids()
            {

                // The data store is saved only after the user dismisses this alert with "ok".
                await SupervisorMobile.AlertAsync(r.Data.Produkt.Naradek, null, "ok", null);


                await SupervisorMobile.DataStore.SaveAsync();

                // Hides any loading indicator still shown once the save has finished.
                SupervisorMobile.HideLoading();
            }
        }

        /// <summary>
        /// result is fixed to the catalogue-search option. The view model's MemberBeingSearched is
        /// set to "Produkt" before the product search starts through the registered
        /// TorravioService.
        /// </summary>
        async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            string result = "vyhledat z katalogu";

            if (result == "vyhledat z katalogu")
            {
                var torravioEntry = BindingContext as DetailDataBaseViewModel;

                if (torravioEntry != null)
                {
                    var Torravio = DependencyService.Get<TorravioService>();

                    if (Torravio != null)
                    {
                        torravioEntry.MemberBeingSearched = "Produkt";

                        await Torravio.Search<Produkt>();
                    }
                }
            }

            if (result == "skenovat čárový kód")
            {
                // The scanner page is pushed from the main thread with a null constructor
                // argument.
                Device.BeginInvokeOnMainThread(async () => await Shell.Current.Navigation.PushAsync(new ScannerPage(null)));
            }
        }


        /// <summary>
        /// Same scanner navigation as in FloatingActionButtonImage_ItemTapped, started directly
        /// without the option check.
        /// </summary>
        private void FloatingActionButtonImage_ItemTapped_1(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => await Shell.Current.Navigation.PushAsync(new ScannerPage(null)));
        }

        async void Button_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The code runs in order: the view model is registered with TorravioService, its data is
        /// loaded, the SignalR client is started, and then the change handler is attached. Any
        /// exception is logged, and the steps after it are skipped for this appearance.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                var Torravio = DependencyService.Get<TorravioService>();

                if (Torravio is object)
                {
                    var Instance = BindingContext as PredPohybProduktuViewModel;

                    if (Instance is object)
                    {
                        // The Any check registers the PredPohybProduktu model only once, so
                        // returning to the page does not add a second entry for the same data
                        // type.
                        if (!Torravio.Data.Any(x => x.DataType == typeof(PredPohybProduktu)))
                        {
                            Torravio.AddModel(typeof(PredPohybProduktu), Instance, true);
                        }

                        await Instance.LoadData();
                    }
                }

                // If StartAsync throws, the catch skips the next line, and no change handler is
                // attached until the page appears again.
                await SignalRClient.StartAsync();

                // This is paired with the removal in OnDisappearing, so repeated visits do not
                // pile up handlers that would each reload the list.
                SignalRClient.ZmenaVychystavani += SignalRClient_ZmenaVychystavani;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Reloads the list whenever the server reports a picking change. Errors are only logged,
        /// because the event arrives without any user action to report them to.
        /// </summary>
        private async void SignalRClient_ZmenaVychystavani(object sender, EventArgs e)
        {
            try
            {
                var Torravio = DependencyService.Get<TorravioService>();

                if (Torravio is object)
                {
                    var Instance = BindingContext as PredPohybProduktuViewModel;

                    if (Instance is object)
                    {
                        await Instance.LoadData();
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            SignalRClient.ZmenaVychystavani -= SignalRClient_ZmenaVychystavani;
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Prints the "stitek" PDF of the order held as TorravioService's current model. The
        /// loading indicator covers only the download.
        /// </summary>
        private async void Button_Clicked_2(object sender, EventArgs e)
        {
            try
            {
                var Torravio = DependencyService.Get<TorravioService>();

                if (Torravio is object)
                {
                    var model = Torravio.CurrentModel as ObjednavkaDoslaViewModel;

                    if (model is object)
                    {
                        var objednavka = model.Item as ObjednavkaDosla;

                        if (objednavka is object)
                        {
                            var print = DependencyService.Get<IPrintService>();

                            if (print is object)
                            {
                                SupervisorMobile.ShowLoading("stahuji objednávku pdf ...");

                                var stream = await API.PrintAsync<ObjednavkaDosla>(objednavka.Oid, "stitek");

                                SupervisorMobile.HideLoading();

                                // The order's Oid is used as the file name passed to the print
                                // service.
                                print.PrintPdfFile(stream, objednavka.Oid.ToString(), false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await SupervisorMobile.AlertAsync(ex.Message);
            }

            // The second HideLoading covers the case where PrintAsync throws before the call
            // inside the try has run.
            SupervisorMobile.HideLoading();
        }

        private void Tabs_ItemHeaderTapped(object sender, ItemHeaderTappedEventArgs e)
        {
        }

        /// <summary>
        /// Registers the tapped request row's data as a model and copies the order's Nabalit flag
        /// into it. It then opens the detail page, passing true and the order's JeEditovan flag.
        /// Exceptions from registration or navigation are shown as an alert.
        /// </summary>
        private async void DataGridView_Tap(object sender, DataGridGestureEventArgs e)
        {
            var d = e.Item as PozadavekNaProduktWrapper;

            if (d is object)
            {
                var Torravio = DependencyService.Get<TorravioService>();

                if (Torravio is object)
                {
                    var objednavka = BindingContext as ObjednavkaDoslaViewModel;

                    if (objednavka is object)
                    {
                        try
                        {
                            var s = Torravio.AddModel<PozadavekNaProdukt>(d.Data) as PozadavekNaProduktViewModel;

                            s.Nabalit = objednavka.Nabalit;

                            await Shell.Current.Navigation.PushAsync(new pozadavekNaProduktDetailPage(true, objednavka.JeEditovan));
                        }
                        catch (Exception ex)
                        {
                            await SupervisorMobile.AlertAsync(ex.Message);
                        }
                    }
                }
            }
        }

        private async void SwipeItem_Tap(object sender, SwipeItemTapEventArgs e)
        {
            if (e.Item is PozadavekNaProduktWrapper pp)
            {
                var objednavka = BindingContext as ObjednavkaDoslaViewModel;

                // Deletion needs all three conditions: an order view model as context, the order
                // being edited, and Nabalit false. Even then the user must confirm.
                if ((objednavka is object) && (objednavka.JeEditovan) && (objednavka.Nabalit is false))
                {
                    if (await SupervisorMobile.ConfirmAsync($"Přejete si opravdu vymazat produkt {pp.Data.Produkt.ThisString}?"))
                    {
                        pp.Data.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Cancels a row after confirmation by calling DeSelect with its default arguments.
        /// </summary>
        async void SwipeItem_Invoked(object sender, EventArgs e)
        {
            if (sender is BindableObject b)
            {
                if (b.BindingContext is PredPohybProduktuWrapper pp)
                {
                    if (BindingContext is PredPohybProduktuViewModel model)
                    {
                        if (await SupervisorMobile.ConfirmAsync($"Přejete si opravdu zrušit produkt {pp.Data.Produkt.ThisString}?"))
                        {
                            await model.DeSelect(pp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a row's item to the movement, but only when no Uzivatel is assigned yet. The first
        /// argument passed to PridejProduktDoPohybu is null.
        /// </summary>
        async void SwipeItem_Invoked_1(object sender, EventArgs e)
        {
            if (sender is BindableObject b)
            {
                if (b.BindingContext is PredPohybProduktuWrapper pp)
                {
                    if (BindingContext is PredPohybProduktuViewModel model)
                    {
                        var item = sender as SwipeItemView;

                        if (item is object)
                        {
                            // The SwipeView is looked up two levels above the SwipeItemView. If
                            // the XAML nests it differently, the cast yields null and the row
                            // stays open.
                            var swipeView = item.Parent?.Parent as SwipeView;

                            if (swipeView is object)
                            {
                                swipeView.Close(false);
                            }
                        }

                        if (pp.Data.Uzivatel is null)
                        {
                            await model.PridejProduktDoPohybu(null, pp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of SwipeItem_Invoked_1. It acts only on rows that already have a Uzivatel
        /// and calls DeSelect with false, without the confirmation that SwipeItem_Invoked asks for.
        /// </summary>
        async void SwipeItem_Invoked_2(object sender, EventArgs e)
        {
            if (sender is BindableObject b)
            {
                if (b.BindingContext is PredPohybProduktuWrapper pp)
                {
                    if (BindingContext is PredPohybProduktuViewModel model)
                    {
                        var item = sender as SwipeItemView;

                        if (item is object)
                        {
                            var swipeView = item.Parent?.Parent as SwipeView;

                            if (swipeView is object)
                            {
                                swipeView.Close(false);
                            }
                        }

                        if (pp.Data.Uzivatel is object)
                        {
                            await model.DeSelect(pp, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dials the contact phone of the order when the order item is a Doklad.
        /// </summary>
        private void AXTextEdit_EndIconClicked(object sender, EventArgs e)
        {
            var Objednavka = BindingContext as ObjednavkaDoslaViewModel;

            if (Objednavka is object)
            {
                var zakalzka = Objednavka.Item as Doklad;

                if (zakalzka is object)
                {
                    PhoneDialer.Open(zakalzka.ProvozovnaKontaktniTelefon);
                }
            }
        }

        private async void AXTextEdit_EndIconClicked_1(object sender, EventArgs e)
        {
            var Objednavka = BindingContext as ObjednavkaDoslaViewModel;

            if (Objednavka is object)
            {
                var zakalzka = Objednavka.Item as Doklad;

                if (zakalzka is object)
                {
                    // Builds a map placemark from the order's address. CountryCode falls back to
                    // "CZ" when no Zeme is set, for example an address with only PSC, Obec and
                    // Ulice opens as a Czech location.
                    Placemark x = new Placemark()
                    {
                        PostalCode = zakalzka.ProvozovnaAdresa.PSC,
                        Locality = zakalzka.ProvozovnaAdresa.Obec,
                        Thoroughfare = zakalzka.ProvozovnaAdresa.Ulice,
                        CountryCode = zakalzka.ProvozovnaAdresa.Zeme?.Kod ?? "CZ"
                    };

                    await Map.OpenAsync(x);
                }
            }
        }

        private async void AXTextEdit_EndIconClicked_2(object sender, EventArgs e)
        {
            var Objednavka = BindingContext as ObjednavkaDoslaViewModel;

            if (Objednavka is object)
            {
                var zakalzka = Objednavka.Item as Doklad;

                if (zakalzka is object)
                {
                    try
                    {
                        // The message has a single recipient, the order's contact email.
                        var message = new EmailMessage
                        {
                            To = new List<string>()
                            {
                                zakalzka.ProvozovnaKontaktniEmail
                            }
                        };
                        // Both catch blocks leave the page as it is when the platform has no mail
                        // support or composing fails.
                        await Xamarin.Essentials.Email.ComposeAsync(message);
                    }
                    catch (FeatureNotSupportedException fbsEx)
                    {

                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Sets the packed quantity equal to the confirmed quantity, but only while the order is
        /// being edited, then closes the row with animation.
        /// </summary>
        private void SwipeItemView_Invoked(object sender, EventArgs e)
        {
            if (sender is SwipeItemView b)
            {
                if (b.BindingContext is PozadavekNaProduktWrapper pp)
                {
                    var objednavka = BindingContext as ObjednavkaDoslaViewModel;

                    if ((objednavka is object) && (objednavka.JeEditovan))
                    {
                        pp.Data.NabaleneMnozstvi = pp.Data.PotvrzeneMnozstvi;

                        var swipeView = b.Parent?.Parent as SwipeView;

                        if (swipeView is object)
                        {
                            swipeView.Close(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a filter chosen from an action sheet. All four flags are cleared first so that
        /// at most one is set when LoadData runs.
        /// </summary>
        async void FloatingActionButtonImage_ItemTapped1(object sender, EventArgs e)
        {
            var r = BindingContext;

            var model = r as PredPohybProduktuViewModel;

            if (model is object)
            {
                model.kompletace = false;
                model.rychlenabaleni = false;
                model.dulezite = false;
                model.prijem = false;

                // For example, picking "důležité (10)" leaves kompletace, rychlenabaleni and
                // prijem false, sets dulezite to true, and then reloads. Any other result,
                // including "všechny produkty" or "zpět", falls to the default and reloads with
                // all flags false.
                switch (await SupervisorMobile.ActionSheetAsync("typ filtrování", "zpět", null, default, "všechny produkty", "produkty ke kompletaci (30)", "vychystané produkty", "rychlé nabalení", "důležité (10)", "rozebrat příjem"))
                {
                    case "produkty ke kompletaci (30)":
                        model.kompletace = true;
                        await model.LoadData();
                        break;

                    case "vychystané produkty":
                        // The already picked view is selected only through the LoadData arguments
                        // (true, false), with every flag cleared.
                        await model.LoadData(true, false);
                        break;

                    case "rychlé nabalení":
                        model.rychlenabaleni = true;
                        await model.LoadData();
                        break;

                    case "důležité (10)":
                        model.dulezite = true;
                        await model.LoadData();
                        break;

                    case "rozebrat příjem":
                        model.prijem = true;
                        await model.LoadData();
                        break;

                    default:
                        await model.LoadData();
                        break;
                }
            }
        }

        /// <summary>
        /// Removes focus from the picker as soon as its selection changes.
        /// </summary>
        private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = sender as Picker;

            if (picker is object)
            {
                picker.Unfocus();
            }
        }
    }
}
