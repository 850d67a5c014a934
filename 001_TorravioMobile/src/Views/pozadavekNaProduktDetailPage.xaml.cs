/*
 * Code-behind for a detail page for a PozadavekNaProdukt record. It deletes the bound record after
 * the user confirms, goes back without animation from a button, and opens the product's picture in
 * an ImageDetailPage on tap. The delete and tap handlers act only when the BindingContext is the
 * view-model type they check for.
 */
using System;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pozadavekNaProduktDetailPage : DetailPage
    {
        /// <summary>
        /// Reports PozadavekNaProdukt as the record type for this page.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(PozadavekNaProdukt); }
        }

        bool Nabalit { get; set; }

        public pozadavekNaProduktDetailPage(bool nested,bool? povolitVymaz):base(nested,povolitVymaz)
        {
            InitializeComponent();
        }

        private async void vymaz()
        {
            var service = DependencyService.Get<Services.TorravioService>();
            var o = this.BindingContext;
            // Only a PozadavekNaProduktWrapper context is deleted; any other context leaves the
            // record untouched.
            if (o is ViewModels.PozadavekNaProduktWrapper pp)
            {
                if (await SupervisorMobile.ConfirmAsync("Přejete si vymazat řádek pohybu produktu?"))
                {

                    // The record is deleted before the page is popped.
                    pp.Data.Delete();
                    await Shell.Current.Navigation.PopAsync(false);
                }

            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopAsync(false);
        }      

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Any exception while building the image metadata or navigating, such as one from a
            // null Obrazek, is caught and discarded.
            try
            {
                // All four patterns must match, so a missing product, GUID wrapper or GUID value
                // opens nothing.
                if (this.BindingContext is ViewModels.PozadavekNaProduktViewModel vmmm &&
                vmmm.Data is PozadavekNaProdukt pppp &&
                pppp.Produkt is Alvilia.Aplikace.Produkt produkt &&
                produkt.GUID?.GUID is Guid guid)
                {
                    await Shell.Current.Navigation.PushAsync(new ImageDetailPage(new ImageMetadata(produkt.GUID.Obrazek.Nahled, produkt.GUID?.GUID, produkt.GUID.Obrazek.CelyNazev,
     produkt.GUID.Obrazek.UrlAktualniVerze)));
                }
            }
            catch(Exception ex)
            {
                //ignore
            }
        }

        private void TextEdit_EndIconClicked(object sender, EventArgs e)
        {

        }
    }
}
