/*
 * Detail page for PohybProduktu records, reporting that type to the base DetailPage; its handlers
 * open the series through the bound view model, push a scanner page or pop back via Shell
 * navigation.
 */
using System;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pohybProduktuDetailPage : DetailPage
    {
		public pohybProduktuDetailPage()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Each constructor calls InitializeComponent itself, so the XAML loads whichever one is
        /// used.
        /// </summary>
        public pohybProduktuDetailPage(bool nested, bool? povolitVymaz = null) : base(nested, povolitVymaz) {
            InitializeComponent();
        }

        public override Type DataType { get { return typeof(PohybProduktu); } }

        private async void Button_Clicked(object sender, EventArgs e) {
            // Does nothing unless the binding context is a PohybProduktuViewModel.
            if (BindingContext is PohybProduktuViewModel pvm) await pvm.otevriSerii();
        }

        private void FloatingActionButtonImage_ItemTapped_1(object sender, EventArgs e) {
            // The push is queued onto the main thread, so the handler returns before the scanner
            // page appears.
            Device.BeginInvokeOnMainThread(async () => {
                await Shell.Current.Navigation.PushAsync(new ScannerPage(null));
            });
        }

        private async void Button_Clicked_1(object sender, EventArgs e) {
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
