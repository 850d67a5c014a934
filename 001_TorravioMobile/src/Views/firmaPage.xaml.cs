/*
 * Detail page for Firma records. Its two tab handlers ask the FirmaViewModel set as BindingContext
 * to load a tab's data when its header is tapped. Each handler makes the tap last at least half a
 * second. Tapping a grid cell that holds an integer opens the PohybProduktu record with that id.
 */
using System;
using System.Threading.Tasks;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Navigation;
using Alvilia.Aplikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class firmaPage : DetailPage
    {
        public firmaPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Tells the DetailPage base which record type this page shows.
        /// </summary>
        public override Type DataType => typeof(Firma);

        private async void SkladTabs_ItemHeaderTapped(object sender, ItemHeaderTappedEventArgs e)
        {
            var viewmodel = BindingContext as Torravio.Mobile.ViewModels.FirmaViewModel;
            // Taps do nothing unless BindingContext is a FirmaViewModel.
            if (viewmodel != null)
            {
                int delay = 500;
                DateTime dtstart = DateTime.Now;
                // The header text chooses what to load. A header not listed loads nothing but
                // still waits the full delay.
                switch (SkladTabs.Items[e.Index].HeaderText)
                {
                    case "Prodeje":
                        await viewmodel.LoadProdeje();
                        break;
                    case "Pohyby":
                        await viewmodel.LoadPohyby();
                        break;
                }
                int duration = Convert.ToInt32((DateTime.Now - dtstart).TotalMilliseconds);
                // Pads the handler to 500 ms. A load taking 120 ms waits 380 ms more, and a load
                // of 500 ms or more adds no wait.
                if (duration < delay) await Task.Delay(delay - duration); 
            }
        }

        private async void DataGridView_TapConfirmed(object sender, DataGridGestureEventArgs e)
        {
            if (e.FieldName != null)
            {
                if (sender is DataGridView gridview)
                {
                    var oid = gridview.GetCellValue(e.RowHandle, e.FieldName);
                    // Only integer cell values are used as ids. Null or values of other types are
                    // ignored.
                    if (oid is int iid )
                    {
                        await Xamarin.Forms.DependencyService.Get<Services.TorravioService>()?.GoToData(typeof(Alvilia.Aplikace.PohybProduktu),iid);
                    }
                }
            }

        }

        private async void Tabs_ItemHeaderTapped(object sender, ItemHeaderTappedEventArgs e)
        {
            var viewmodel = BindingContext as Torravio.Mobile.ViewModels.FirmaViewModel;
            if (viewmodel != null)
            {
                int delay = 500;
                DateTime dtstart = DateTime.Now;
                switch (Tabs.Items[e.Index].HeaderText)
                {
                    case "Sklad":
                        // The "Sklad" tab loads the same movements as the "Pohyby" sub-tab.
                        await viewmodel.LoadPohyby();
                        break;
                    case "Saldo":
                        await viewmodel.LoadSaldo();
                        break;
                    case "Aktivity":
                        await viewmodel.LoadAktivity(true);
                        break;
                }
                int duration = Convert.ToInt32((DateTime.Now - dtstart).TotalMilliseconds);
                if (duration < delay) await Task.Delay(delay - duration);            
            }
        }
    }
}
