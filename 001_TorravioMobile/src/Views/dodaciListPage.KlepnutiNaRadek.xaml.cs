/*
 * Handles a tap on a list row: an open swipe view is only closed; otherwise, when the view model's
 * Nabalit flag is set, the product's image page opens, and if not, the row's data is registered in
 * Torravio and its detail page opens.
 */
using System;
using System.Linq;
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.Navigation;
using Alvilia.Aplikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    public partial class dodaciListPage : DetailPage
    {
        private async void Tapped_Row(object sender, EventArgs e)
        {
            if (sender is Grid grid)
            {
                // The grid is expected two levels below a SwipeView; any other layout gives null
                // and the tap proceeds.
                SwipeView swipeView = grid.Parent?.Parent as SwipeView;
                if (swipeView != null && ((ISwipeViewController)swipeView).IsOpen)
                {
                    swipeView.Close();
                    return;
                }
            }

            if (!(sender is BindableObject bindable)) return;
            if (!(bindable.BindingContext is PohybProduktuWrapper pohyb)) return;
            if (!(BindingContext is DodaciListViewModel viewModel)) return;
            if (viewModel.Nabalit)
            {
                Produkt produkt = pohyb.Data?.Produkt;
                if (produkt == null) return;
                // A product without a GUID gets no image page.
                Guid? guidProduktu = produkt.GUID?.GUID;
                if (!guidProduktu.HasValue) return;

                await Shell.Current.Navigation.PushAsync(new ImageDetailPage(new ImageMetadata(
                    produkt.GUID.Obrazek.Nahled,
                    produkt.GUID?.GUID,
                    produkt.GUID.Obrazek.CelyNazev,
                    produkt.GUID.Obrazek.UrlAktualniVerze)));
                return;
            }

            // Only the exact type PohybProduktu counts, not subclasses; while such a key exists in
            // Torravio.Data, the tap does nothing.
            if (viewModel.Torravio.Data.Any(x => x.Key?.GetType() == typeof(PohybProduktu))) return;

            // The model is added before the push so the detail page finds it in Torravio.Data.
            viewModel.Torravio.AddModel(pohyb.Data);
            await Shell.Current.Navigation.PushAsync(new pohybProduktuDetailPage(true, viewModel.JeEditovan));
        }
    }
}
