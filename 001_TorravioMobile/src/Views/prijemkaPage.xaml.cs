/*
 * Shows a Prijemka record in tabs with a list of PohybProduktuWrapper rows, and links gestures on
 * those rows to the shared TorravioService and to the view model set as BindingContext. It listens
 * on MessagingCenter for two messages. "skocnaradek" from a DetailDataBaseViewModel switches to
 * tab index 1 and scrolls to and selects the given row. "nactivydejku" from TorravioService hands
 * an int to the PrijemkaViewModel. Tapping a row registers its data with TorravioService through
 * AddModel and then pushes a pohybProduktuDetailPage. Swipes delete a row or change its quantity
 * by one, and only while the view model is being edited (JeEditovan).
 */
using DevExpress.XamarinForms.DataGrid;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Alvilia.Aplikace;
using Alvilia.Komunikace;

using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.Navigation;
using Torravio.Mobile.Services;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class prijemkaPage : DetailPage
    {
        /// <summary>
        /// Gives Prijemka as this page's data type through the DetailPage override.
        /// </summary>
        public override Type DataType => typeof(Prijemka);

        public prijemkaPage()
        {
            InitializeComponent();

            // Subscriptions are keyed to this page instance. The handler fires for any sender of
            // the message, so SkocNaradek does its own check of which view model is current.
            MessagingCenter.Subscribe<DetailDataBaseViewModel, PohybProduktuWrapper>(this, "skocnaradek", (x, y) =>
            {
                SkocNaradek(y);
            });

            MessagingCenter.Subscribe<TorravioService, int>(this, "nactivydejku", (x, y) =>
            {
                NactiVydejku(y);
            });
        }

        protected override void GoingBack()
        {
            // Removes the row-jump subscription when navigating back, so later "skocnaradek"
            // messages no longer reach this page.
            MessagingCenter.Unsubscribe<DetailDataBaseViewModel, PohybProduktuWrapper>(this, "skocnaradek");
            base.GoingBack();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Loads further data for the view model once the base appearance logic has run.
            await (ViewModel as PrijemkaViewModel)?.NahrejDalsiData();
        }

        private void FloatingActionButtonImage_ItemTapped_1(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => {
                await Shell.Current.Navigation.PushAsync(new ScannerPage());
            });
        }

        private void SkocNaradek(PohybProduktuWrapper r)
        {
            if (r == null)
                return;

            // List and tab changes are posted to the main thread, and any exception is swallowed
            // so a failed scroll or selection cannot crash the app.
            Device.BeginInvokeOnMainThread(() => {
                try
                {
                    if (this.BindingContext is DetailDataBaseViewModel dat)
                    {
                        var torravio = DependencyService.Get<TorravioService>();
                        if (torravio != null)
                        {
                            // Only the page whose view model is TorravioService's CurrentModel
                            // reacts, so other open detail pages ignore the message.
                            if (torravio.CurrentModel == dat)
                            {
                                // Switches to tab index 1 before scrolling, because ItemsListView
                                // is scrolled and selected only after that switch.
                                Tabs.SelectedItemIndex = 1;

                                if (r != null)
                                {
                                    ItemsListView.ScrollTo(r, position: ScrollToPosition.Center, animate: false);
                                    ItemsListView.SelectedItem = r;
                                }
                            }
                        }
                    }
                }
                catch
                {

                }            
            });
        }

        private async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            if (this.BindingContext is DetailDataBaseViewModel dat)
            {
                var torravio = DependencyService.Get<TorravioService>();
                if (torravio != null)
                {
                    // Marks "Produkt" as the member being searched before Search<Produkt> runs.
                    dat.MemberBeingSearched = "Produkt";
                    await DependencyService.Get<TorravioService>()?.Search<Produkt>();
                }
            }
        }

        private async void DataGridView_Tap(object sender, DataGridGestureEventArgs e)
        {
            // Taps on the Mnozstvi column are passed over; only taps on other columns open the row
            // detail.
            if (e.FieldName != "Mnozstvi")
            {
                if (e.Item is PohybProduktuWrapper w)
                {
                    var torravio = DependencyService.Get<TorravioService>();
                    if (torravio != null)
                    {
                        try
                        {
                            // The row data is registered with TorravioService before the detail
                            // page is pushed.
                            torravio.AddModel(w.Data);

                            await Shell.Current.Navigation.PushAsync(new pohybProduktuDetailPage(true, true));
                        }
                        catch (Exception exc)
                        {
                            // Failures from AddModel or the navigation are shown to the user as an
                            // alert.
                            await SupervisorMobile.AlertAsync(exc.Message);
                        }
                    }
                }
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (sender is BindableObject b)
            {
                if (b.BindingContext is PohybProduktuWrapper w)
                {
                    if (this.BindingContext is DetailDataBaseViewModel d)
                    {
                        // Opens a detail only when Torravio.Data has no PohybProduktu entry yet,
                        // so a repeated tap does not push a second detail page.
                        if (!d.Torravio.Data.Any(x => x.Key == typeof(PohybProduktu)))
                        {
                            d.Torravio.AddModel(w.Data);
                            // Passes the view model's edit state to the detail page.
                            await Shell.Current.Navigation.PushAsync(new pohybProduktuDetailPage(true, d.JeEditovan));
                        }
                    }

                }
            }
        }

        private async void SwipeItem_Invoked(object sender, EventArgs e)
        {
            if (sender is BindableObject b)
            {
                if (b.BindingContext is PohybProduktuWrapper pp)
                {
                    // Deletion needs edit mode and an explicit confirmation that names the
                    // product.
                    if (this.BindingContext is DetailDataBaseViewModel d && d.JeEditovan)
                    {
                        if (await SupervisorMobile.ConfirmAsync($"Přejete si opravdu vymazat produkt {pp.Data.Produkt.ThisString}?"))
                        {
                            pp.Data.Delete();
                        }
                    }
                }
            }
        }
        private void SwipeItem_Invoked_1(object sender, EventArgs e)
        {
            if (sender is BindableObject b)
            {
                if (b.BindingContext is PohybProduktuWrapper w)
                {
                    if (this.BindingContext is PrijemkaViewModel d && d.JeEditovan)
                    {
                        // Adds one unit to the row's quantity; only in edit mode.
                        d.PridejMnozstviDoPohybu(w.Data, 1);
                    }
                }
            }
        }

        private void SwipeItem_Invoked_2(object sender, EventArgs e)
        {
            if (sender is BindableObject b)
            {
                if (b.BindingContext is PohybProduktuWrapper w)
                {
                    if (this.BindingContext is PrijemkaViewModel d && d.JeEditovan)
                    {
                        // Takes one unit away from the row's quantity, by passing -1 to the same
                        // method.
                        d.PridejMnozstviDoPohybu(w.Data, -1);
                    }
                }
            }
        }

        private void NactiVydejku(int y)
        {
            if (this.BindingContext is PrijemkaViewModel d)
            {
                // Same current-model check as SkocNaradek, so only the active page loads the data.
                if (d.Torravio.CurrentModel == d)
                {

                    Tabs.SelectedItemIndex = 1;

                    // The single int is wrapped into a one-element array for the view model's
                    // NactiVydejku.
                    d.NactiVydejku(new[] { y });
                }
            }
        }
    }
}
