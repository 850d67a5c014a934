/*
 * Shows the product-movement lines of a document (Doklad) and adds products to it, either from a
 * catalogue search or from the scanner. A product with an existing ordinary line raises that
 * line's quantity. Otherwise a new line is loaded and created, and the document is saved. After
 * either change a "skocnaradek" message carries the line's wrapper to every subscribed page, and a
 * page scrolls to it only if its own view model is the one TorravioService.CurrentModel holds.
 */
using Torravio.Mobile.Components;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pohybyProduktuPage : DetailPage
    {
        public override Type DataType => typeof(Doklad);

        IBarcodeReaderService bcr;
        katalogPage katalogPage;

        public pohybyProduktuPage()
        {
            InitializeComponent();
            // Send is called with the list typed as IRadky<AXDataWrapper<PohybProduktu>>, which
            // matches the sender type here, and the null source accepts any sender, so every open
            // instance of this page receives each message.
            MessagingCenter.Subscribe<IRadky<AXDataWrapper<PohybProduktu>>, PohybProduktuWrapper>(this, "skocnaradek", (x,y) => { SkocNaradek(y); }, null);
        }

        void SkocNaradek(PohybProduktuWrapper r)
        {
            // Scrolling and selection touch the list view, so they are queued to the UI thread
            // whatever thread sent the message.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Any exception while scrolling or selecting is swallowed, so the jump is best
                // effort.
                try
                {
                    if (BindingContext is DetailDataBaseViewModel model)
                    {
                        var torravio = DependencyService.Get<TorravioService>();
                        // The filter that keeps other instances of this page, bound to other
                        // models, from scrolling.
                        if (torravio != null && torravio.CurrentModel == model)
                        {
                            if (r != null)
                                ItemsListView.ScrollTo(r, ScrollToPosition.Center, false);
                            // On iOS the row is only scrolled to, not selected.
                            if (Device.RuntimePlatform != Device.iOS)
                                ItemsListView.SelectedItem = r;
                        }
                    }
                }
                catch
                { }
            });
        }

        protected override void OnSearchingData(object sender, SearchingDataEventArgs e)
        {
            if (BindingContext is DetailDataBaseViewModel model)
            {
                // Only search results for the Produkt member of a Doklad are handled here;
                // everything else goes straight to the base.
                if (model.Item is Doklad doklad && e.Member == nameof(PohybProduktu.Produkt))
                {
                    int oid;
                    var o = e.Key;
                    if (o is int)
                    {
                        oid = (int)o;
                        // A key that is not a positive int leaves e.Handled unchanged.
                        if (oid > 0)
                        {
                            PridejProduktDoPohybu(doklad, oid);
                            e.Handled = true;
                        }
                    }
                }
            }
            // The base runs in every case, after e.Handled may already be true.
            base.OnSearchingData(sender, e);
        }

        internal static void PridejProduktDoPohybu(Doklad doklad, int oid)
        {
            var torravio = DependencyService.Get<TorravioService>();
            if (torravio != null)
            {
                var model = torravio.CurrentModel;
                if (model != null)
                {
                    // Lines of serial-tracked products are never matched, so each such scan
                    // creates its own line. For an ordinary product, the first scan creates a line
                    // with quantity 1 and the second finds it and makes it 2.
                    var pp = doklad.PohybyProduktu.FirstOrDefault(x => x.Produkt?.Oid == oid && x.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Výrobní_čísla);
                    if (pp != null)
                    {
                        pp.Mnozstvi += 1;
                        if (model is IRadky<AXDataWrapper<PohybProduktu>> list)
                        {
                            // Finds the wrapper whose Data is the updated line, so the message can
                            // point the list at that row.
                            if (list.Radky.FirstOrDefault(x => x.Data == pp) is PohybProduktuWrapper newitem)
                            {
                                MessagingCenter.Send(list, "skocnaradek", newitem);
                            }
                        }
                    }
                    else
                    {
                        // The new-line path runs as a fire-and-forget UI-thread callback, so this
                        // method returns before the product is loaded or saved.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                await Task.Delay(500);
                                SupervisorMobile.ShowLoading("přebírám produkt ...");
                                var produkt = await doklad.Session.GetObjectByKeyAsync<Produkt>(oid);
                                // If no product has this key, the loader is hidden and nothing is
                                // added.
                                if (produkt != null)
                                {
                                    // Change events stay suspended from Add until quantity and
                                    // product are set, so they resume only on a complete line.
                                    doklad.PohybyProduktu.SuspendChangedEvents();
                                    var npp = new PohybProduktu(doklad.Session);
                                    doklad.PohybyProduktu.Add(npp);
                                    npp.Mnozstvi = 1;
                                    npp.Produkt = produkt;
                                    doklad.PohybyProduktu.ResumeChangedEvents();
                                    // The loader is hidden before the scroll message and any
                                    // confirm dialog.
                                    SupervisorMobile.HideLoading();
                                    if (model is IRadky<AXDataWrapper<PohybProduktu>> list)
                                    {
                                        if (list.Radky.FirstOrDefault(x => x.Data == npp) is PohybProduktuWrapper newitem)
                                        {
                                            MessagingCenter.Send(list, "skocnaradek", newitem);
                                        }
                                    }
                                    // A receipt line for a serial-tracked product offers to create
                                    // a Serie linked to both the product and the line, registers
                                    // it as the current model and opens its detail page.
                                    if (npp.Strana == DruhPrijemVydejEnum.Příjem && npp.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla)
                                    {
                                        if (await SupervisorMobile.ConfirmAsync($"produkt {produkt.Nazev} je evidován na série, přejete si založit novou sérii?"))
                                        {
                                            npp.Serie = new Serie(npp.Session)
                                            {
                                                Produkt = npp.Produkt,
                                                Pohyb = npp,
                                            };
                                            torravio.AddModel(npp.Serie);
                                            await Shell.Current.GoToAsync("seriekartadetail");
                                        }
                                    }
                                    // Saving comes after the optional series step, and it runs
                                    // whether or not the user accepted a series.
                                    await model.Save();
                                }
                                else
                                    SupervisorMobile.HideLoading();
                            }
                            catch (Exception ex)
                            {
                                // Any failure in loading, creating or saving hides the loader and
                                // shows the exception message.
                                SupervisorMobile.HideLoading();
                                await SupervisorMobile.AlertAsync(ex.Message);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Adds a line for a series only when no line already references that series. An existing
        /// match is left unchanged, and there is no save and no scroll message. The finally block
        /// hides the loader even if loading throws, and the exception still reaches the caller.
        /// </summary>
        internal static async Task PridejSeriitDoPohybu(Doklad doklad, int oid)
        {
            var pp = doklad.PohybyProduktu.FirstOrDefault(x => x.Serie?.Oid == oid);
            if (pp == null)
            {
                SupervisorMobile.ShowLoading("načítám sérii...");
                try
                {
                var serie = await doklad.Session.GetObjectByKeyAsync<Serie>(oid);
                if(serie != null)
                {
                    var np = new PohybProduktu(doklad.Session);
                    doklad.PohybyProduktu.Add(np);
                    np.Mnozstvi = 1;
                    np.Serie = serie;
                }
                }
                finally
                {
                SupervisorMobile.HideLoading();
                }
            }
        }

        async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            // The chosen action is compared against the button captions, so those strings must
            // stay identical in both places.
            var action = await SupervisorMobile.ActionSheetAsync("Jak si přejete vyhledat produkt", "zpět", null, null, "vyhledat z katalogu", "skenovat čárový kód");
            // The catalogue search starts only when the page is bound to a DetailDataBaseViewModel
            // and TorravioService is available.
            if (action == "vyhledat z katalogu")
                if (BindingContext is DetailDataBaseViewModel)
                    if ( DependencyService.Get<TorravioService>() is TorravioService torravio)
                    {
                        await torravio?.Search<Produkt>();
                    }
            if (action == "skenovat čárový kód")
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Shell.Current.Navigation.PushAsync(new ScannerPage());
                });
            }
        }

        /// <summary>
        /// Opens a tapped line: its PohybProduktu becomes a model in TorravioService before
        /// navigating to "pohybproduktu". Selection is cleared after navigation, and any failure is
        /// shown as an alert.
        /// </summary>
        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is PohybProduktuWrapper item)
            {
                if ( DependencyService.Get<TorravioService>() is TorravioService torravio)
                {
                    try
                    {
                        torravio.AddModel(item.Data);
                        await Shell.Current.GoToAsync("pohybproduktu");
                        ItemsListView.SelectedItem = null;
                    }
                    catch (Exception ex)
                    {
                        await SupervisorMobile.AlertAsync(ex.Message);
                    }

                }
            }
        }

    }
}
