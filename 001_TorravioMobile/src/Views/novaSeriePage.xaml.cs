/*
 * A Xamarin.Forms detail page edits the series attached to a product movement bound through a
 * PohybProduktuViewModel. Two buttons open a ScannerPage, each passing a callback that writes the
 * scanned code into either the series' Cislo or VyrobniCislo. DeleteData deletes the attached
 * series and clears the reference.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class novaSeriePage : DetailPage
	{
		public novaSeriePage ()
		{
			InitializeComponent ();
		}

        public novaSeriePage(bool nested, bool? povolitVymaz = null) : base(nested, povolitVymaz)
		{
			InitializeComponent();
		}

        public override Type DataType => typeof(Alvilia.Aplikace.PohybProduktu);

        /// <summary>
        /// Returns true even when there is no view model or no series, so having nothing to delete
        /// still counts as done.
        /// </summary>
        public override bool DeleteData()
        {
            var model = this.BindingContext as ViewModels.PohybProduktuViewModel;
            
            if (model != null)
            {
                if (model.Data?.Serie != null)
                {
                    model.Data.Serie.Delete();
                    // Clearing the reference after Delete leaves the model no longer holding the
                    // deleted series.
                    model.Data.Serie = null;
                }
            }

            return true;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The scanned code comes back through sercislocallback and is stored in Serie.Cislo.
            await Shell.Current.Navigation.PushAsync(new ScannerPage(sercislocallback));
        }

		public void vyrcislocallback(string code)
        {
            var model = this.BindingContext as ViewModels.PohybProduktuViewModel;

            if (model != null)
            {
                model.Data.Serie.VyrobniCislo = code;
            }
        }

		public void sercislocallback(string code)
		{
			var model = this.BindingContext as ViewModels.PohybProduktuViewModel;

			if (model != null)
			{
				model.Data.Serie.Cislo = code;
			}
		}

		async void Button_Clicked_1(object sender, System.EventArgs e)
		{
			// The scanned code comes back through vyrcislocallback and is stored in
			// Serie.VyrobniCislo.
			await Shell.Current.Navigation.PushAsync(new ScannerPage(vyrcislocallback));
		}
	}
}
