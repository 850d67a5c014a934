/*
 * Detail page for a Doklad that builds its list of product requests from product searches. The
 * constructor subscribes to the "hledejpodleck" message from TorravioService. When this page's
 * view model is the service's current model, that message switches the search member to "Produkt".
 * A later search on that member with a positive int key does one of two things. It raises the
 * quantity of a matching request line, or it loads the product and appends a new line. On
 * appearing, the page waits briefly and then asks an ObjednavkaDoslaWrapper view model to load
 * more data.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Torravio.Mobile.ViewModels;
using Torravio.Mobile.Services;
using Alvilia.Aplikace;
using DevExpress.XamarinForms.CollectionView;
using ZXing;
using System.Runtime;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using DevExpress.XamarinForms.Core;
using DevExpress.XamarinForms.Editors;
using Acr.UserDialogs;
using Torravio.Mobile.Components;
using Plugin.Media.Abstractions;
using Plugin.Media;
using DevExpress.XamarinForms.Navigation;


namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pozadavkyNaProduktyPage : DetailPage
    {
        public override Type DataType => typeof(Doklad);
        IBarcodeReaderService bcr;

        public pozadavkyNaProduktyPage()
        {
            InitializeComponent();

            // The subscription is registered against this page instance, and each message string
            // is forwarded to HledejPodleCK.
            MessagingCenter.Subscribe<TorravioService, string>(
                this, "hledejpodleck", (sender, message) =>
                {
                    HledejPodleCK(message);
                });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The 200 ms wait runs off the UI thread, and NahrejDalsiData(true) is then marshalled
            // back to the main thread. If ViewModel is not an ObjednavkaDoslaWrapper, nothing is
            // loaded.
            Task.Run(async () => { 
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() =>
                {
                    (ViewModel as ObjednavkaDoslaWrapper)?.NahrejDalsiData(true);
                });
            });              

           
        }

        private async void HledejPodleCK(string y)
        {
            if (BindingContext is DetailDataBaseViewModel ctx)
            {
                var service = DependencyService.Get<TorravioService>(DependencyFetchTarget.GlobalInstance);
                // Only the page whose view model is the service's current model reacts, so other
                // subscribed pages keep their search member.
                if (service != null && service.CurrentModel == ctx)
                {
                    ctx.MemberBeingSearched = "Produkt";
                }
            }
        }

        protected override async void OnSearchingData(object sender, SearchingDataEventArgs e)
        {
            if (BindingContext is DetailDataBaseViewModel ctx && ctx.Item is Doklad doklad)
            {

                // Only the "Produkt" member with an int key above zero changes the document; every
                // other search goes straight to the base handler.
                if(e.Member== "Produkt")
                {
                    var code = e.Key;
                    if (code is int)
                    {
                        int oid = (int)code;

                        if (oid > 0)
                        {
                            // Lines whose product uses Výrobní_čísla are never reused. Scanning
                            // product 42 twice without that setting gives one line with Mnozstvi
                            // 2; with it, the result is two lines with Mnozstvi 1 each.
                            var chyba = doklad.PozadavkyNaProdukt.FirstOrDefault(x => x.Produkt?.Oid == oid && x.Produkt?.DalsiCleneni != DalsiCleneniProduktu.Výrobní_čísla);
                            if (chyba != null)
                            {
                                chyba.Mnozstvi++;
                            }
                            else
                            {
                                // If no product has this key, no line is added.
                                var p = await doklad.Session.GetObjectByKeyAsync<Produkt>(oid);
                                if(p!=null)
                                doklad.PozadavkyNaProdukt.Add(new PozadavekNaProdukt(doklad.Session)
                                {
                                    Mnozstvi = 1,
                                    Produkt = p
                                });


                            }
                        }
                    }
                }
            }

            // The base handler runs after the document update in every case.
            base.OnSearchingData(sender, e);
        }


        private async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            if (BindingContext is DetailDataBaseViewModel ctx)
            {
                var service = DependencyService.Get<TorravioService>(DependencyFetchTarget.GlobalInstance);
            }
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
           
        }

    }
}
