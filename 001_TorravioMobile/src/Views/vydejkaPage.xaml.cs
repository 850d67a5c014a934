/*
 * Code-behind for the detail page that shows a Vydejka and its product rows. Grid taps, swipe
 * actions and the floating buttons go through the shared TorravioService and the page's
 * VydejkaViewModel. The Nabalit flag switches tap behaviour and adds a finishing toolbar item, and
 * row edits apply only while the view model's JeEditovan is true. A "skocnaradek" message moves
 * the user to the rows tab and highlights the given row.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.DataGrid;
using Alvilia.Aplikace;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class vydejkaPage : DetailPage
    {
        /// <summary>
        /// Reports Vydejka as the data type this detail page handles.
        /// </summary>
        public override Type DataType => typeof(Vydejka);

        public vydejkaPage()
        {
            InitializeComponent();
            // The message carries a DetailDataBaseViewModel sender and a PohybProduktuWrapper row,
            // and hands the row to SkocNaradek.
            MessagingCenter.Subscribe<DetailDataBaseViewModel, PohybProduktuWrapper>(this, "skocnaradek", (x, y) => { SkocNaradek(y); });
        }


        /// <summary>
        /// MemberBeingSearched is set before Search&lt;Produkt&gt; runs, so the view model already
        /// knows which member the search result belongs to.
        /// </summary>
        private async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            if (BindingContext is DetailDataBaseViewModel _VM)
            {
                var ser = DependencyService.Get<TorravioService>();
                if (ser != null)
                {
                    _VM.MemberBeingSearched = "Produkt";
                    await ser.Search<Produkt>();
                }
            }
        }

        /// <summary>
        /// In Nabalit mode a tap opens a preview of the product's image. Otherwise the tap hands
        /// the row to the service and opens its detail page. Any exception from either path is
        /// shown to the user as an alert.
        /// </summary>
        private async void DataGridView_Tap(System.Object sender, DevExpress.XamarinForms.DataGrid.DataGridGestureEventArgs e)
        {
            if (e.Item is PohybProduktuWrapper pp)
            {
                var ser = DependencyService.Get<TorravioService>();
                if (ser != null)
                {
                    if (ViewModel is VydejkaViewModel vm)
                    {
                        try
                        {
                            if (vm.Nabalit)
                            {
                                var prod = pp.Data?.Produkt;
                                // The preview opens only when the product, its GUID object and
                                // that object's GUID are all non-null; otherwise the tap does
                                // nothing.
                                if (prod?.GUID?.GUID != null)
                                {
                                    await Shell.Current.Navigation.PushAsync(new ImageDetailPage(new ImageMetadata(prod.GUID.Obrazek.Nahled, prod.GUID?.GUID, prod.GUID.Obrazek.CelyNazev, prod.GUID.Obrazek.UrlAktualniVerze)));
                                }
                            }
                            else
                            {
                                // The row's PohybProduktu is registered with AddModel before the
                                // detail page is pushed.
                                ser.AddModel<PohybProduktu>(pp.Data);
                                await Shell.Current.Navigation.PushAsync(new pohybProduktuDetailPage(true, true));
                            }
                        }
                        catch (Exception ex)
                        {
                            await SupervisorMobile.AlertAsync(ex.Message);
                        }
                    }
                }
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Additional data is reloaded through NahrejDalsiData(true, true) every time the page
            // appears, not only the first time.
            await (ViewModel as VydejkaViewModel)?.NahrejDalsiData(true, true);
        }


        #region Predchoziobrazovka

        protected override void PriZacatkuEditace()
        {
            base.PriZacatkuEditace();
            // The item is added only while editing, only when the page is not nested, and only in
            // Nabalit mode.
            if ((ViewModel?.JeEditovan ?? false) && Nested == false)
            {
                if (ViewModel is VydejkaViewModel _Model)
                {
                    if (_Model.Nabalit)
                    {
                        // The item runs the view model's dokoncit.
                        ToolbarItem ti = new ToolbarItem("Dokončit", "ok32.png", async () => { await (ViewModel as VydejkaViewModel)?.dokoncit(); }, 0, 0);
                        ToolbarItems.Add(ti);
                    }
                }
            }
        }

        #endregion


        private void FloatingActionButtonImage_ItemTapped_1(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The scanner page is pushed on the main thread, with null passed to its
                // constructor.
                await Shell.Current.Navigation.PushAsync(new ScannerPage(null));
            });
           
        }


        /// <summary>
        /// Returns at once for a null row.
        /// </summary>
        private void SkocNaradek(PohybProduktuWrapper r)
        {
            if (r == null)
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (this.BindingContext is DetailDataBaseViewModel detm)
                    {
                        var ser = DependencyService.Get<TorravioService>();
                        if (ser != null)
                        {
                            // The page reacts only when its own view model is the service's
                            // CurrentModel. Other pages subscribed to the same message therefore
                            // ignore it.
                            if (ser.CurrentModel == detm)
                            {
                                // Switches to tab index 1, then scrolls the row to the centre
                                // without animation and selects it.
                                Tabs.SelectedItemIndex = 1;
                                if (r != null)
                                {
                                    ItemsListView.ScrollTo(r, null, ScrollToPosition.Center, false);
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

        /// <summary>
        /// Deletes the swiped row's data, but only while editing and after the user confirms the
        /// prompt naming the product.
        /// </summary>
        private async void SwipeItem_Invoked(object sender, EventArgs e)
        {
            if (sender is BindableObject bo)
            {
                if (bo.BindingContext is PohybProduktuWrapper p)
                {
                    if (BindingContext is DetailDataBaseViewModel dm)
                    {
                        if (dm.JeEditovan)
                        {
                            if (await SupervisorMobile.ConfirmAsync("Přejete si opravdu vymazat produkt " + p.Data.Produkt.ThisString + "?"))
                            {
                                p.Data.Delete();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the row's Mnozstvi by one while editing.
        /// </summary>
        private void SwipeItem_Invoked_1(object sender, EventArgs e)
        {
            if (sender is BindableObject bo)
            {
                if (bo.BindingContext is PohybProduktuWrapper p)
                {
                    if (BindingContext is DetailDataBaseViewModel dm)
                    {
                        if (dm.JeEditovan)
                        {
                            p.Data.Mnozstvi++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the row's Mnozstvi by one while editing; no lower bound is checked here.
        /// </summary>
        private void SwipeItem_Invoked_2(object sender, EventArgs e)
        {
            if (sender is BindableObject bo)
            {
                if (bo.BindingContext is PohybProduktuWrapper p)
                {
                    if (BindingContext is DetailDataBaseViewModel dm)
                    {
                        if (dm.JeEditovan)
                        {
                            p.Data.Mnozstvi--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies Mnozstvi into NabaleneMnozstvi, so the full quantity counts as packed. For
        /// example, a row with Mnozstvi 5 ends with NabaleneMnozstvi 5. This handler requires a
        /// VydejkaViewModel, not just a DetailDataBaseViewModel.
        /// </summary>
        private void SwipeItemView_Invoked(object sender, EventArgs e)
        {
            if (sender is SwipeItemView siv)
            {
                if (siv.BindingContext is PohybProduktuWrapper p)
                {
                    if (BindingContext is VydejkaViewModel dm)
                    {
                        if (dm.JeEditovan)
                        {
                            p.Data.NabaleneMnozstvi = p.Data.Mnozstvi;
                            // The SwipeView is looked up two parents above the item and is closed
                            // once the change is made.
                            if (siv.Parent?.Parent is SwipeView swipevw)
                            {
                                swipevw.Close();
                            }
                        }
                    }
                }
            }
        }
    }
}
