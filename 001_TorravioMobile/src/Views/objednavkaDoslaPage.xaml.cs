/*
 * Code-behind for a DetailPage whose DataType is Alvilia.Aplikace.ObjednavkaDosla. It works with
 * an ObjednavkaDoslaViewModel bound as BindingContext and lists PozadavekNaProduktWrapper rows.
 * The constructor subscribes to the "skocnaradek" message so that a view model can make the page
 * switch to tab 1, then scroll to and select a row; GoingBack removes that subscription.
 * OnAppearing picks the tab and loads more data through the view model. Taps and swipe actions on
 * rows do one of several things: open a detail page or a product image, delete a row after
 * confirmation, or change NabaleneMnozstvi or PotvrzeneMnozstvi depending on the view model's
 * Nabalit flag. Icon and button handlers open the dialer, maps, email or a printed PDF for the
 * current document.
 */
using Alvilia.Komunikace;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Torravio.Framework;
using DevExpress.Xpo;

using Alvilia.Aplikace;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.DataGrid;

using DevExpress.XamarinForms.CollectionView;
using Alvilia.Aplikace.Core;
using Alvilia.Komunikace.Core;
using static DevExpress.XamarinForms.DataGrid.DataGridView;

namespace Torravio.Mobile.Views
{
    [QueryProperty(nameof(Nabalit), "nabalit")]
    [DesignTimeVisible(false)]
    public partial class objednavkaDoslaPage : DetailPage
    {
        /// <summary>
        /// Filled by Shell from the "nabalit" query parameter, through the QueryProperty attribute
        /// on the class.
        /// </summary>
        bool Nabalit { get; set; }
        /// <summary>
        /// The unsubscribe must come before leaving, or a page that is no longer shown would still
        /// receive "skocnaradek" and run SkocNaradek.
        /// </summary>
        protected override void GoingBack()
        {
            MessagingCenter.Unsubscribe<DetailDataBaseViewModel, PozadavekNaProduktWrapper>(this, "skocnaradek");
            base.GoingBack();
        }
        public objednavkaDoslaPage()
        {            
            InitializeComponent();            

            // Only messages sent with exactly these generic types reach this handler: sender typed
            // as DetailDataBaseViewModel and argument PozadavekNaProduktWrapper. The sender itself
            // is ignored and only the row is passed on.
            MessagingCenter.Subscribe<Torravio.Mobile.ViewModels.DetailDataBaseViewModel, PozadavekNaProduktWrapper>(this, "skocnaradek", (x,y) => 
            {
                SkocNaradek(y);
            });
        }

        /// <summary>
        /// UI work is marshalled to the main thread. The page acts only when its own view model is
        /// the service's CurrentModel, so if several order pages are alive, only the current one
        /// switches tab and scrolls. Any exception inside is swallowed without logging.
        /// </summary>
        private void SkocNaradek(PozadavekNaProduktWrapper r)
        {
            if (r == null) return;
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var model = this.BindingContext as ObjednavkaDoslaViewModel;
                    if (model != null)
                    {
                        var torravio = DependencyService.Get<TorravioService>();
                        if (torravio != null)
                        {
                            var detail = torravio.CurrentModel as ObjednavkaDoslaViewModel;
                            if (detail == model)
                            {
                                // Switches to tab index 1 before scrolling, the same tab
                                // OnAppearing selects for items that are not new.
                                Tabs.SelectedItemIndex = 1;

                                if (r != null)
                                {
                                    // Scrolls without animation so the row is centred before it
                                    // becomes the selected item.
                                    ItemsListView.ScrollTo(r, position: ScrollToPosition.Center, animate: false);
                                    ItemsListView.SelectedItem = r;
                                }
                            }
                        }
                    }


                }
                catch (Exception ex)
                {

                }
            });

        }

        /// <summary>
        /// Tells the DetailPage base which persistent type this page works with.
        /// </summary>
        public override Type DataType { get => typeof(Alvilia.Aplikace.ObjednavkaDosla); }

        /// <summary>
        /// Because result is fixed, only the catalogue branch runs. It marks "Produkt" as the
        /// member being searched on the view model, then awaits the service's search over Produkt.
        /// </summary>
        async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            string result = "vyhledat z katalogu";
            if (result == "vyhledat z katalogu")
            {
                var model = this.BindingContext as DetailDataBaseViewModel;
                if (model == null) return;
                var torravio = DependencyService.Get<TorravioService>();
                if (torravio == null) return;
                model.MemberBeingSearched = "Produkt";
                await torravio.Search<Alvilia.Aplikace.Produkt>();
            }
            if (result == "skenovat čárový kód")
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Shell.Current.Navigation.PushAsync(new ScannerPage(null));
                });
            }
        }

        /// <summary>
        /// Opens the scanner with a null argument, pushed from the main thread.
        /// </summary>
        private void FloatingActionButtonImage_ItemTapped_1(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ScannerPage(null));
            });
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
        }
       
        /// <summary>
        /// The base runs first, then the page adjusts the tab and loads data; failures are logged
        /// as a Warning instead of being shown to the user.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                var vm = this.BindingContext as DetailDataBaseViewModel;

                // For example, a null vm or a null Item gives IsNew ?? false = false, so tab 1 is
                // selected. Only an item whose IsNew is true stays on the default tab.
                if (vm == null || !(vm.Item?.IsNew ?? false))
                {
                    Tabs.SelectedItemIndex = 1;
                }

                var model = ViewModel as ObjednavkaDoslaViewModel;
                // The two true arguments are passed straight to the view model's loader.
                await model?.NahrejDalsiData(true, true);

                
            }
            catch(Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
            }
        }


        /// <summary>
        /// Handles a tap on a row. The first tap on a row whose swipe view is open only closes it.
        /// In Nabalit mode a tap shows the product image, and does nothing if the product has none.
        /// Otherwise the tap opens the request's detail page.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var grid = sender as Grid;

            if(grid != null)
            {
                // Relies on the tapped Grid being the grandchild of a SwipeView in the XAML. If
                // the nesting changes, the cast yields null and the close step is skipped.
                var swipe = ((grid.Parent?.Parent as SwipeView));
                if (swipe != null && ((ISwipeViewController)swipe).IsOpen)
                {
                    swipe.Close();
                    return;
                }
            }

            var s = sender as BindableObject;
            if (s != null)
            {
                var p = s.BindingContext as PozadavekNaProduktWrapper;
                if(p!=null)
                {
                    var model = this.BindingContext as ObjednavkaDoslaViewModel;
                    if (model == null) return;
                    // IsBusy, set below while the detail page is being pushed, makes a second
                    // quick tap return here instead of opening another page.
                    if (model.IsBusy) return;

                    if (model.Nabalit)
                    {
                        var produkt = p.Data?.Produkt;

                        if (produkt != null && produkt.GUID?.Obrazek != null)
                        {
                            await Shell.Current.Navigation.PushAsync(new ImageDetailPage(new ImageMetadata(produkt.GUID.Obrazek.Nahled, produkt.GUID?.GUID, produkt.GUID.Obrazek.CelyNazev, produkt.GUID.Obrazek.UrlAktualniVerze)));
                        }
                        return;
                    }

                    model.IsBusy = true;

                    var pozadavekNaProdukt = p.Data;                    
                    // Registers a view model for the row's PozadavekNaProdukt with the service.
                    // That view model then receives the Nabalit flag, and the detail page is
                    // opened with editing allowed only if the order is being edited.
                    var wrapper = model.Torravio.AddModel<Alvilia.Aplikace.PozadavekNaProdukt>(pozadavekNaProdukt);

                    (wrapper as PozadavekNaProduktViewModel).Nabalit = model.Nabalit;
                    await Shell.Current.Navigation.PushAsync(new pozadavekNaProduktDetailPage(true, model.JeEditovan));

                    model.IsBusy = false;

                    return;
                }
            }
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Takes the order from the service's CurrentModel rather than from BindingContext. It
        /// downloads the "stitek" PDF for the order's Oid while a loading message is shown, then
        /// passes the stream to the platform print service using the Oid as its name.
        /// </summary>
        private async void Button_Clicked_2(object sender, EventArgs e)
        {
            try
            {
                var torravio = DependencyService.Get<TorravioService>();
                if (torravio == null) return;

                var model = torravio.CurrentModel as ObjednavkaDoslaViewModel;
                if (model == null) return;
                var item = model.Item;
                var objednavka = item as ObjednavkaDosla;
                if (objednavka == null) return;

                var print = DependencyService.Get<IPrintService>();
                if (print == null) return;

                SupervisorMobile.ShowLoading("stahuji objednávku pdf ...");
                var stream = await API.PrintAsync<ObjednavkaDosla>(objednavka.Oid, "stitek");
                SupervisorMobile.HideLoading();

                print.PrintPdfFile(stream, objednavka.Oid.ToString(), false);
            }
            catch (Exception ex)
            {
                // Download or print errors are shown to the user as an alert with the exception
                // message.
                await SupervisorMobile.AlertAsync(ex.Message);
            }

            // Runs after both the success and the error path, so the loading message is cleared
            // even when PrintAsync throws.
            SupervisorMobile.HideLoading();
        }

        private void Tabs_ItemHeaderTapped(object sender, ItemHeaderTappedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the same detail page as the row tap. This path has no IsBusy guard and no Nabalit
        /// image branch, and any error is shown as an alert.
        /// </summary>
        private async void DataGridView_Tap(object sender, DataGridGestureEventArgs e)
        {
            var item = e.Item as PozadavekNaProduktWrapper;
            if (item != null)
            {
                var torravio = DependencyService.Get<TorravioService>();
                if (torravio != null)
                {
                    var model = this.BindingContext as ObjednavkaDoslaViewModel;

                    if (model != null)
                    {

                        try
                        {
                            var mod = torravio.AddModel<Alvilia.Aplikace.PozadavekNaProdukt>(item.Data) as PozadavekNaProduktViewModel;
                            mod.Nabalit = model.Nabalit;
                            await Shell.Current.Navigation.PushAsync(new pozadavekNaProduktDetailPage(true, model.JeEditovan));
                        }
                        catch (Exception ex)
                        {
                            await SupervisorMobile.AlertAsync(ex.Message);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Deletes a row only while the order is being edited and not in Nabalit mode. It first
        /// asks for confirmation, naming the product's ThisString.
        /// </summary>
        private async void SwipeItem_Tap(object sender, SwipeItemTapEventArgs e)
        {

            object item = e.Item;
            var p = item as PozadavekNaProduktWrapper;

            if (p != null)
            {
                var model = this.BindingContext as ObjednavkaDoslaViewModel;
                if (model != null && model.JeEditovan && !model.Nabalit)
                {
                    var ok = await SupervisorMobile.ConfirmAsync($"Přejete si opravdu vymazat produkt {p.Data.Produkt.ThisString}?");
                    if (ok) p.Data.Delete();
                }

            }
        }

        /// <summary>
        /// Same confirmed delete, but it checks only JeEditovan on the base view model, so Nabalit
        /// mode does not block it here.
        /// </summary>
        private async void SwipeItem_Invoked(object sender, EventArgs e)
        {
            var s = sender as BindableObject;
            if (s != null)
            {
                var p = s.BindingContext as PozadavekNaProduktWrapper;
                if (p != null)
                {
                    var model = this.BindingContext as DetailDataBaseViewModel;
                    if (model != null && model.JeEditovan)
                    {
                        var ok = await SupervisorMobile.ConfirmAsync($"Přejete si opravdu vymazat produkt {p.Data.Produkt.ThisString}?");
                        if (ok) p.Data.Delete();
                    }
                }
            }
        }
       
        /// <summary>
        /// Adds one per invocation, and only while editing. In Nabalit mode the change goes to
        /// NabaleneMnozstvi, for example 2 becomes 3 with PotvrzeneMnozstvi untouched; otherwise
        /// PotvrzeneMnozstvi is incremented.
        /// </summary>
        private void SwipeItem_Invoked_1(object sender, EventArgs e)
        {
            var s = sender as BindableObject;
            if (s != null)
            {
                var p = s.BindingContext as PozadavekNaProduktWrapper;
                if (p != null)
                {
                    var model = this.BindingContext as ObjednavkaDoslaViewModel;
                    if (model != null && model.JeEditovan)
                    {
                        if (model.Nabalit)
                        {
                            p.Data.NabaleneMnozstvi++;
                            return;
                        }

                        p.Data.PotvrzeneMnozstvi++;

                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the increment handler: subtracts one from NabaleneMnozstvi in Nabalit mode,
        /// otherwise from PotvrzeneMnozstvi. For example, PotvrzeneMnozstvi 5 becomes 4.
        /// </summary>
        private void SwipeItem_Invoked_2(object sender, EventArgs e)
        {
            var s = sender as BindableObject;
            if (s != null)
            {
                var p = s.BindingContext as PozadavekNaProduktWrapper;
                if (p != null)
                {
                    var model = this.BindingContext as ObjednavkaDoslaViewModel;
                    if (model != null && model.JeEditovan)
                    {
                        if (model.Nabalit)
                        {
                            p.Data.NabaleneMnozstvi--;
                            return;
                        }

                        p.Data.PotvrzeneMnozstvi--;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the phone dialer with the establishment contact number, only when the view model's
        /// Item is a Doklad.
        /// </summary>
        private void AXTextEdit_EndIconClicked(object sender, EventArgs e)
        {
            var viewmodel = this.BindingContext as ObjednavkaDoslaViewModel;
            if (viewmodel != null)
            {
                var doklad = viewmodel.Item as Alvilia.Aplikace.Doklad;
                if (doklad != null)
                {
                    Xamarin.Essentials.PhoneDialer.Open(doklad.ProvozovnaKontaktniTelefon);
                }
            }
        }

        /// <summary>
        /// Builds a map placemark from the establishment address. The country code falls back to
        /// "CZ" when Zeme or its Kod is null.
        /// </summary>
        private async void AXTextEdit_EndIconClicked_1(object sender, EventArgs e)
        {
            var viewmodel = this.BindingContext as ObjednavkaDoslaViewModel;
            if (viewmodel != null)
            {
                var doklad = viewmodel.Item as Alvilia.Aplikace.Doklad;
                if (doklad != null)
                {
                    var placemark = new Xamarin.Essentials.Placemark
                    {
                        PostalCode = doklad.ProvozovnaAdresa.PSC,                        
                        Locality = doklad.ProvozovnaAdresa.Obec,                        
                        Thoroughfare = doklad.ProvozovnaAdresa.Ulice,
                        CountryCode = doklad.ProvozovnaAdresa.Zeme?.Kod??"CZ"
                    };
                    await Xamarin.Essentials.Map.OpenAsync(placemark);
                }
            }
        }

        /// <summary>
        /// Opens the email composer addressed to the establishment contact email. The two catch
        /// blocks swallow both an unsupported feature and any other error, so the user gets no
        /// feedback.
        /// </summary>
        private async void AXTextEdit_EndIconClicked_2(object sender, EventArgs e)
        {
            var viewmodel = this.BindingContext as ObjednavkaDoslaViewModel;
            if (viewmodel != null)
            {
                var doklad = viewmodel.Item as Alvilia.Aplikace.Doklad;
                if (doklad != null)
                {

                    try
                    {
                        var message = new Xamarin.Essentials.EmailMessage
                        {
                            To = new List<string>() { doklad.ProvozovnaKontaktniEmail },
                        };
                        

                        await Xamarin.Essentials.Email.ComposeAsync(message);
                    }
                    catch (Xamarin.Essentials.FeatureNotSupportedException fbsEx)
                    {
                        // Email is not supported on this device
                    }
                    catch (Exception ex)
                    {
                        // Some other exception occurred
                    }
                }
            }
        }

        /// <summary>
        /// While editing, sets NabaleneMnozstvi equal to PotvrzeneMnozstvi in one step, whatever
        /// the Nabalit mode; for example, confirmed 4 and packed 1 gives packed 4. It then closes
        /// the enclosing SwipeView, found two parents up, with animation.
        /// </summary>
        private void SwipeItemView_Invoked(object sender, EventArgs e)
        {
            var swipeitem = sender as SwipeItemView;
            if(swipeitem!=null)
            {
                var p = swipeitem.BindingContext as PozadavekNaProduktWrapper;
                if(p!=null)
                {
                    var model = this.BindingContext as ObjednavkaDoslaViewModel;
                    if (model != null && model.JeEditovan)
                    {
                        p.Data.NabaleneMnozstvi = p.Data.PotvrzeneMnozstvi;
                        var swipe = ((swipeitem.Parent?.Parent as SwipeView));
                        if (swipe != null) swipe.Close(true);
                    }

                }
            }
        }
    }
}
