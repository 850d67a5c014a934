/*
 * Lists Serie records on a ListPage, projecting each into a row of Oid, Cislo, VyrobniCislo, the
 * product's ThisString, warehouse name and stock quantity, keyed by Oid. A visible switch limits
 * the list to rows with stock quantity above zero. The switch is applied without a reload when the
 * page appears, and with a reload on each toggle. When Hledacek gets a PohybProduktu that has a
 * product, it filters by that product and hides the switch, so the switch logic no longer replaces
 * that filter.
 */
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.DataGrid;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class seriePage : ListPage
    {
        public seriePage()
        {
            InitializeComponent();
        }

        public seriePage(string filtertext) : base(filtertext)
        {
            InitializeComponent();
        }

        protected override void CreateViewmodel(string filtertext)
        {
            var vm = CreateViewmodel<Alvilia.Aplikace.Serie>(filtertext);
            vm.CreateItems(x => new
            {
                x.Oid,
                x.Cislo,
                VyrCislo = x.VyrobniCislo,
                Produkt = x.Produkt.ThisString,
                Sklad = x.SkladZustatkuNazev,
                Zustatek = x.SkladovyZustatekMnozstvi
            },
                    x => x.Oid);
        }

        protected override async void OnAppearing()
        {
            // The filter is set with load false before base.OnAppearing runs.
            await ontoogle(false);

            base.OnAppearing();
        }

        private async void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            await ontoogle();
        }

        async Task ontoogle(bool load = true)
        {
            // While the switch is hidden, nothing is changed, so a filter set by Hledacek stays.
            if (sklademtoggle.IsVisible)
            {
                if (sklademtoggle.IsToggled)
                    await SetWhereExpression<Alvilia.Aplikace.Serie>(x => x.SkladovyZustatekMnozstvi > 0, load);
                else
                    await SetWhereExpression<Alvilia.Aplikace.Serie>(null, load);
            }
        }

        public override async Task  Hledacek(Alvilia.Aplikace.DatovyObjekt prodata, string proClen)
        {
            if (prodata is Alvilia.Aplikace.PohybProduktu m && m.Produkt?.Oid is int proid)
            {
                // With a warehouse Oid and Strana cast to -1, only series of this product with
                // positive stock in that warehouse are listed.
                if (m.Sklad?.Oid is int skoid && (int)m.Strana == -1)
                    await SetWhereExpression<Alvilia.Aplikace.Serie>(x => x.Produkt.Oid == proid && x.SkladoveZustatky.Any(y => y.Sklad.Oid == skoid && y.ZustatekMnozstvi>0), true);
                else
                    await SetWhereExpression<Alvilia.Aplikace.Serie>(x => x.Produkt.Oid == proid, true);
                sklademtoggle.IsVisible = false;
            }
            else
            {
                // Any other object, or a PohybProduktu without a product Oid, goes to the base
                // search.
                await base.Hledacek(prodata, proClen);
            }
        }
    }
}
