/*
 * Code-behind for a product detail page whose BindingContext is expected to be a ProduktViewModel,
 * and every handler reads that view model, doing nothing if it is absent. Two buttons open a
 * ScannerPage with a callback that writes a string into the product's Kod or EAN. The main Tabs
 * control shows only the selected tab's content, and a second tab set loads warehouse balances,
 * series or movements on demand. Taps on integer grid cells open the matching Serie or
 * PohybProduktu record through TorravioService.
 */
using Acr.UserDialogs;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.Navigation;
using Alvilia.Aplikace;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class produktPage : DetailPage
    {
        public produktPage()
        {
            InitializeComponent();
        }

        public override Type DataType => typeof(Produkt);

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
        private async void Button_Clicked1(object sender, EventArgs e)
        {
            // Hands the scanner a callback that writes the received string into Data.Kod;
            // Button_Clicked does the same for EAN.
            await Shell.Current.Navigation.PushAsync(new ScannerPage(kodlocallback));
        }



        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PushAsync(new ScannerPage(sercislocallback));
        }

        public void sercislocallback(string code)
        {
            // Writes to Data, not Item as the later button handlers use; nothing happens if either
            // the view model or Data is null.
            ProduktViewModel ser = BindingContext as ProduktViewModel;
            if (ser != null && ser.Data != null)
            {
                ser.Data.EAN = code;
            }
        }



        public void kodlocallback(string code)
        {
            ProduktViewModel ser = BindingContext as ProduktViewModel;
            if (ser != null && ser.Data != null)
            {
                ser.Data.Kod = code;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            foreach (var item in Tabs.Items)
            {
                // A SelectedItemIndex of -1 is raised to 0, so the first tab is shown when nothing
                // is selected yet.
                item.Content.IsVisible = Tabs.Items.IndexOf(item) == Math.Max(Tabs.SelectedItemIndex, 0);
            }
        }

        private async void SkladTabs_ItemHeaderTapped(object sender, ItemHeaderTappedEventArgs e)
        {
            if (BindingContext is ProduktViewModel data)
            {
                // The handler takes at least 500 ms: a load finishing in 120 ms is followed by a
                // 380 ms delay. An unmatched header loads nothing but still waits the full 500 ms.
                int delpok = 500;
                DateTime dt = DateTime.Now;
                switch (SkladTabs.Items[e.Index].HeaderText)
                {
                    case "Skladové zůstatky":
                        await data.LoadZustatky();
                        break;
                    case "Série":
                        await data.LoadSerie();
                        break;
                    case "Pohyby":
                        await data.LoadPohyby();
                        break;
                }
                int newpok = Convert.ToInt32((DateTime.Now - dt).TotalMilliseconds);
                if (newpok < delpok) await Task.Delay(delpok - newpok);
            }
        }

        private async void Tabs_ItemHeaderTapped(object sender, ItemHeaderTappedEventArgs e)
        {
            // Balances are awaited before the visibility switch, so the Sklad tab appears only
            // after LoadZustatky completes.
            if (this.BindingContext is ProduktViewModel data && Tabs.Items[e.Index].HeaderText == "Sklad") await data.LoadZustatky();

            foreach (var item in Tabs.Items)
            {
                item.Content.IsVisible = Tabs.Items.IndexOf(item) == e.Index;
            }
            // Tab visibility is set by hand here, and SelectedItemIndex is stored so OnAppearing
            // can restore the same tab.
            Tabs.SelectedItemIndex = e.Index;
        }

        private async void DataGridView_Tap(object sender, DataGridGestureEventArgs e)
        {
            if (sender is DataGridView dgv)
            {
                // Only integer cell values are used as the record id; any other value type makes
                // the tap do nothing.
                object dataval = dgv.GetCellValue(e.RowHandle, Convert.ToString(e.FieldName));
                if (dataval is int)
                {
                    int id = (int)dataval;
                    await DependencyService.Get<TorravioService>()?.GoToData(typeof(Serie), id);
                }
            }
        }

        private async void DataGridView_TapConfirmed(object sender, DataGridGestureEventArgs e)
        {
            if (e.FieldName != null && sender is DataGridView dgv)
            {
                object dataval = dgv.GetCellValue(e.RowHandle, Convert.ToString(e.FieldName));
                if (dataval is int)
                {
                    int id = (int)dataval;
                    // Same lookup as DataGridView_Tap, but the id opens a PohybProduktu instead of
                    // a Serie.
                    await DependencyService.Get<TorravioService>()?.GoToData(typeof(PohybProduktu), id);
                }
            }
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            if (BindingContext is ProduktViewModel pvm && pvm.Item is Produkt produkt)
            {
                pvm.Zustatky = null;
                await pvm.LoadZustatky();
            }
        }

        private void Button_Clicked_2(object sender, EventArgs e)
        {
            if (BindingContext is ProduktViewModel pvm && pvm.Item is Produkt produkt)
            {
                // Overwrites any existing Kod, including a scanned one, with a code generated from
                // the product itself.
                produkt.Kod = AplikaceHelperCore.GenerujKodProduktu(produkt);
            }
        }
    }
}
