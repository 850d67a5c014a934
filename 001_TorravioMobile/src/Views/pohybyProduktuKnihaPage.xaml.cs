/*
 * Lists product movements as rows of codes, dates, product, series, location and source and target
 * warehouse, keyed by Oid, and lets a switch narrow the rows to those that still have a target
 * warehouse and no linked issue-to-receipt records.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alvilia.Aplikace;
using Torravio.Mobile.ViewModels;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pohybyProduktuKnihaPage : ListPage
    {
        public pohybyProduktuKnihaPage()
        {
            InitializeComponent();
            ItemsViewModel<PohybProduktu> viewmodel = this.CreateViewmodel<PohybProduktu>(null);
            // Each row is an anonymous projection keyed by Oid.
            viewmodel.CreateItems(x => new
            {
                x.Oid,
                Kod = x.Doklad.ThisString,
                x.Datum,
                Produkt = x.Produkt.ThisString,
                Serie = x.Serie.Cislo,
                Lokace = x.Lokace.ThisString,
                ZeSkladu = x.Sklad.ThisString,
                NaSklad = x.NaSklad.ThisString
            }, x => x.Oid, null);
        }

        protected override async void OnAppearing()
        {
            // Applies the switch's filter with load false before the base appearance logic runs.
            await ontoogle(false);
            base.OnAppearing();
        }

        private async void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // Passes load true, unlike the call on appearing.
            await ontoogle(true);
        }

        private async Task ontoogle(bool load = true)
        {
            if (aktivnitoggle.IsToggled)
            {
                // A row passes only with a set NaSklad and an empty VazbyVydejeNaPrijmy.
                await this.SetWhereExpression<PohybProduktu>(x => x.NaSklad != null && !x.VazbyVydejeNaPrijmy.Any(), load);
                return;
            }
            // A null expression drops the filter when the switch is off.
            await this.SetWhereExpression<PohybProduktu>(null, load);
        }
    }
}
