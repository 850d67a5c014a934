/*
 * Shows a detail page for a PredPohybProduktu record where the user can go back, delete the bound
 * record after confirming, or tap to open the product's image full size. Deleting and opening the
 * image both read the page's BindingContext, and each expects a different wrapper type.
 */
using Torravio.Mobile.Services;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torravio.Mobile.ViewModels;
using Torravio.Mobile.Components;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PredPohybProduktuDetailPage : DetailPage
    {
        public override Type DataType => typeof(PredPohybProduktu);

        private bool Nabalit { get; set; }

        public PredPohybProduktuDetailPage(bool nested, bool? povolitVymaz) : base(nested, povolitVymaz)
        {
            InitializeComponent();
        }

        private async void vymaz()
        {
            Services.TorravioService torravioService = DependencyService.Get<Services.TorravioService>();
            object bindingContext = BindingContext;
            // If the binding context is any other type, the method returns without asking the user
            // or deleting anything.
            if (!(bindingContext is ViewModels.PozadavekNaProduktWrapper pp))
            {
                return;
            }
            // The record is deleted and the page closed only when the user picks "ano"; picking
            // "ne" leaves both alone.
            bool flag = await SupervisorMobile.ConfirmAsync("Přejete si zrušit nabalení?", null, "ano", "ne");
            if (flag)
            {
                pp.Data.Delete();
                await Shell.Current.Navigation.PopAsync(false);
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopAsync(false);
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Any exception from reading the image data or navigating is swallowed, so a failed
            // tap leaves the user on this page.
            try
            {
                PozadavekNaProduktViewModel pozadavekNaProduktViewModel = BindingContext as PozadavekNaProduktViewModel;

                var pozadavnaprodukt = pozadavekNaProduktViewModel?.Data;
                var produkt = pozadavnaprodukt?.Produkt;

                // Returns when the view model, its data, the product, the GUID object or its inner
                // GUID value is missing, so the image page opens only for a product with an
                // identifier.
                if (!(produkt?.GUID?.GUID).HasValue) return;

                // The image metadata combines the preview, the GUID value, the full name and the
                // current-version URL of the product's picture.
                await Shell.Current.Navigation.PushAsync(new ImageDetailPage(new ImageMetadata(produkt.GUID.Obrazek.Nahled, produkt.GUID?.GUID, produkt.GUID.Obrazek.CelyNazev, produkt.GUID.Obrazek.UrlAktualniVerze)));
            }
            catch (Exception)
            {

            }
        }

        private void TextEdit_EndIconClicked(object sender, EventArgs e)
        {

        }
    }
}
