/*
 * Code-behind for a delivery-note detail page that lists product movement rows and lets the user
 * edit them. Swipe actions change a row only while the bound view model is in edit mode: set the
 * loaded quantity to the full quantity, add or subtract one unit, or delete after confirmation.
 * Tapping a row hands its data to the shared TorravioService and opens a movement detail page. A
 * "skocnaradek" message from any DetailDataBaseViewModel scrolls to and selects the given row, but
 * only when the service's current model is this page's view model.
 */
using Acr.UserDialogs;
using Torravio.Framework;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class dodaciListPage : DetailPage
    {
        public dodaciListPage()
        {
            InitializeComponent();
            // Secondary toolbar item with no text, only an icon, at priority 0; it opens the
            // extra-actions sheet.
            this.ToolbarItems.Add(new ToolbarItem("", "action.png", async () =>
            {
                await NactiZObjednavky();
            },
            ToolbarItemOrder.Secondary, 0));

            // The null source argument means messages from any DetailDataBaseViewModel are
            // received; SkocNaradek filters them by comparing against the service's current model.
            Xamarin.Forms.MessagingCenter.Subscribe<Torravio.Mobile.ViewModels.DetailDataBaseViewModel,
               Torravio.Mobile.ViewModels.PohybProduktuWrapper>(this,
                  "skocnaradek",
                  (x, y) =>
                  {
                      SkocNaradek(y);
                  }, null);
        }

        /// <summary>
        /// Fills a row by setting its loaded quantity to its full quantity, then closes the
        /// enclosing swipe view; nothing changes unless the page is bound to a DodaciListViewModel
        /// in edit mode.
        /// </summary>
        private void SwipeItemView_Invoked(object sender, EventArgs e)
        {
            var si = sender as SwipeItemView;
            if (si != null)
            {
                var pp = si.BindingContext as Torravio.Mobile.ViewModels.PohybProduktuWrapper;
                if (pp != null)
                {
                    var vm = this.BindingContext as Torravio.Mobile.ViewModels.DodaciListViewModel;
                    if (vm != null && vm.JeEditovan)
                    {
                        pp.Data.NabaleneMnozstvi = pp.Data.Mnozstvi;
                        // The SwipeItemView sits two levels below its SwipeView, so the
                        // grandparent is closed with animation.
                        var sv = si.Parent?.Parent as SwipeView;
                        if (sv != null)
                        {
                            sv.Close(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches to the second tab unless the bound item is new; a null view model or null item
        /// also counts as not new.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                var ddw = this.BindingContext as Torravio.Mobile.ViewModels.DetailDataBaseViewModel;
                if (ddw == null || ddw.Item?.IsNew != true)
                {
                    this.Tabs.SelectedItemIndex = 1;
                }
                // Both flags are passed as true to reload the additional data each time the page
                // appears.
                await (this.ViewModel as Torravio.Mobile.ViewModels.DodaciListViewModel)?.NahrejDalsiData(true, true);
            }
            catch (Exception ex)
            {
                // Because this handler is async void, an escaping exception could not be observed
                // by a caller, so it is logged here instead.
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Shows an action sheet and compares the returned text with the first option's literal, so
        /// that variable must stay identical to the button text passed in.
        /// </summary>
        async Task NactiZObjednavky()
        {
            var nactenizODtext = "načtení z objednávky došlé";
            string result = await SupervisorMobile.ActionSheetAsync("další akce", "strono", null, null, nactenizODtext, "načtení z příjemky");

            if (result == nactenizODtext && this.BindingContext is DetailDataBaseViewModel ddbvm)
            {
                var aser = Xamarin.Forms.DependencyService.Get<TorravioService>();
            }
        }

        public override System.Type DataType => typeof(DodaciList);

        /// <summary>
        /// Registers the tapped row's movement data with the service before pushing the detail
        /// page, so that page can find it; any failure is shown to the user as an alert.
        /// </summary>
        private async void DataGridView_Tap(object sender, DevExpress.XamarinForms.DataGrid.DataGridGestureEventArgs e)
        {
            var row = e.Item as PohybProduktuWrapper;
            if (row != null)
            {
                var aplexservice = Xamarin.Forms.DependencyService.Get<TorravioService>();
                if (aplexservice != null)
                {
                    try
                    {
                        aplexservice.AddModel<PohybProduktu>(row.Data);
                        await Xamarin.Forms.Shell.Current.Navigation.PushAsync(new Views.pohybProduktuDetailPage(true, true));
                    }
                    catch (Exception ex)
                    {

                        await SupervisorMobile.AlertAsync(ex.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Navigation is posted to the main thread because pushing a page must run on the UI
        /// thread.
        /// </summary>
        private void FloatingActionButtonImage_ItemTapped_1(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ScannerPage(null));
            });
        }

        /// <summary>
        /// Runs on the main thread because the message may arrive from another thread. It selects
        /// the items tab before scrolling, so the list is visible, and centers the row without
        /// animation. Any exception in this UI work is swallowed.
        /// </summary>
        void SkocNaradek(Torravio.Mobile.ViewModels.PohybProduktuWrapper r)
        {
            if (r == null)
            {
                return; 
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var vm = this.BindingContext as Torravio.Mobile.ViewModels.DetailDataBaseViewModel;
                    if (vm != null)
                    {
                        var aplexservice = Xamarin.Forms.DependencyService.Get<TorravioService>();
                        if (aplexservice != null)
                        {
                            // Reference comparison: the request is handled only when this page's
                            // view model is the service's current model.
                            if ((object)aplexservice.CurrentModel == vm)
                            {
                                this.Tabs.SelectedItemIndex = 1;
                                if (r != null)
                                {
                                    this.ItemsListView.ScrollTo(r, position: ScrollToPosition.Center, animate: false);
                                    this.ItemsListView.SelectedItem = r;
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

        /// <summary>
        /// Records that the product member is being searched, then starts a product search through
        /// the service with no extra arguments.
        /// </summary>
        async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            DetailDataBaseViewModel ddw = this.BindingContext as Torravio.Mobile.ViewModels.DetailDataBaseViewModel;
            if (ddw != null)
            {
                var torravioService = Xamarin.Forms.DependencyService.Get<TorravioService>();
                if (torravioService != null)
                {
                    ddw.MemberBeingSearched = "Produkt";
                    await torravioService?.Search<Alvilia.Aplikace.Produkt>(null, null);
                }
            }
        }

        /// <summary>
        /// Deletion is allowed in edit mode on any DetailDataBaseViewModel and happens only after
        /// the user confirms a prompt that shows the product's text.
        /// </summary>
        async void SwipeItem_Invoked(object sender, EventArgs e)
        {
            var v = sender as BindableObject;
            if (v != null)
            {
                var pp = v.BindingContext as Torravio.Mobile.ViewModels.PohybProduktuWrapper;
                if (pp != null)
                {
                    var vm = this.BindingContext as Torravio.Mobile.ViewModels.DetailDataBaseViewModel;
                    if (vm != null && vm.JeEditovan)
                    {
                        if ((await SupervisorMobile.ConfirmAsync(@"Přejete si opravdu vymazat produkt " + pp.Data.Produkt.ThisString + "?")))
                        {
                            pp.Data.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one unit to the swiped row's quantity through the view model; needs a
        /// DodaciListViewModel in edit mode.
        /// </summary>
        private void SwipeItem_Invoked_1(object sender, EventArgs e)
        {
            var bo = sender as BindableObject;
            if (bo != null)
            {
                var pp = bo.BindingContext as Torravio.Mobile.ViewModels.PohybProduktuWrapper;
                if (pp != null)
                {
                    var vm = this.BindingContext as Torravio.Mobile.ViewModels.DodaciListViewModel;
                    if (vm != null && vm.JeEditovan)
                    {
                        vm.PridejMnozstviDoPohybu(pp.Data, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Same as the increment handler but passes -1, so the view model applies any lower limit
        /// on the quantity.
        /// </summary>
        private void SwipeItem_Invoked_2(object sender, EventArgs e)
        {
            var bo = sender as BindableObject;
            if (bo != null)
            {
                var pp = bo.BindingContext as Torravio.Mobile.ViewModels.PohybProduktuWrapper;
                if (pp != null)
                {
                    var vm = this.BindingContext as Torravio.Mobile.ViewModels.DodaciListViewModel;
                    if (vm != null && vm.JeEditovan)
                    {
                        vm.PridejMnozstviDoPohybu(pp.Data, -1);
                    }
                }
            }
        }
    }
}
