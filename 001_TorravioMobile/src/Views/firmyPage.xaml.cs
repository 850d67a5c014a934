/*
 * Shows a list of companies. CreateViewmodel turns each Firma into a flat FirmaListViewItem with
 * its name, Ico, Dic, seat address, default phone, email, web and last-year sales, keyed by Oid.
 * Swipe actions under the grid go to CustomSwipeTap, which opens the device map for a "Mapa" swipe
 * on a row that has a town and passes every other tap to the base page.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using DevExpress.XamarinForms.DataGrid;
using Alvilia.Aplikace;
using System.Linq.Expressions;
using ZXing.Net.Mobile.Forms;
using Xamarin.Essentials;

namespace Torravio.Mobile.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class firmyPage : ListPage
    {        

        public firmyPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The filter text is passed to the ListPage constructor before the XAML is loaded.
        /// </summary>
        public firmyPage(string filtertext) :base(filtertext)
        {
            
            InitializeComponent();
        }

        protected override void CreateViewmodel(string filtertext)
        {
            // The second lambda uses Oid as each row's key.
            this.CreateViewmodel<Firma>(filtertext).CreateItems<FirmaListViewItem>(
                x => new FirmaListViewItem
                {
                    Oid = x.Oid,
                    Nazev = x.ThisString,
                    Ico = x.Ico,
                    Adresa = x.Sidlo.ThisString,                    
                    Ulice = x.Sidlo.Ulice,
                    Psc = x.Sidlo.PSC,
                    Obec = x.Sidlo.Obec,
                    Zeme = x.Sidlo.Zeme.Nazev,
                    Telefon = x.VychoziTelefon.Cislo,
                    Email = x.VychoziEmail.Email,
                    Prodeje = x.ProdejeZaPosledniRok,
                    Web = x.VychoziVazba.Web.Www,
                    Dic = x.Dic
                }, 
                x => x.Oid
            );
        }
        /// <summary>
        /// Metoda pro click na item pod gridem
        /// </summary>
        public override async Task<bool> CustomSwipeTap(object sender, SwipeItemTapEventArgs e)
        {
            DevExpress.XamarinForms.DataGrid.SwipeItem swipe = sender as DevExpress.XamarinForms.DataGrid.SwipeItem;
            if (swipe != null)
            {
                FirmaListViewItem item = e.Item as FirmaListViewItem;
                if (item != null)
                {
                    // A row with an empty town is not mapped and falls through to the base
                    // handler.
                    if (swipe.Caption == "Mapa" && item != null && !String.IsNullOrEmpty(item.Obec))
                    {
                        // If the row has no country, the map search uses the Czech Republic.
                        await Map.OpenAsync(new Placemark
                        {
                            CountryName = item.Zeme ?? "Česká republika",
                            Locality = item.Obec
                        });
                        // Returning true marks the tap as handled, so the base handler is skipped.
                        return true;
                    }
                }
                
            }                        
            // Other swipe items and rows that are not company items get the base behaviour.
            return await base.CustomSwipeTap(sender, e);
        }
    }
}
