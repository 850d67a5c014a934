/*
 * Handles a tap on a row of product movements. A tap on an open swipe row only closes it.
 * Otherwise the view model's Nabalit flag picks the action: either show the product's image, or
 * register the row's PohybProduktu with the view model's Torravio store and open its detail page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Torravio.Mobile.Services;
using DevExpress.Xpo;
using System.ComponentModel;
using DevExpress.Xpo.Metadata;
using Xamarin.Essentials;
using Alvilia.Aplikace;
using Torravio.Mobile.ViewModels;
using Xamarin.Forms.Xaml;
using static Acr.UserDialogs.UserDialogs;
using Torravio.Framework;
using Torravio.Framework.Core;
using System.Collections.Concurrent;
using DevExpress.Data.Filtering;


namespace Torravio.Mobile.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class vydejkaPage : DetailPage
{
    private async void ToggleUkazatDoklad(object sender, EventArgs e)
    {
        // The tap is ignored apart from closing the swipe.
        if (sender is Grid g && g.Parent?.Parent is SwipeView swipeView && ((ISwipeViewController)swipeView).IsOpen)
        {
            swipeView.Close();
            return;
        }

        if (sender is BindableObject bindable && bindable.BindingContext is PohybProduktuWrapper wrapper)
        {
            VydejkaViewModel viewModel = (BindingContext as VydejkaViewModel);
            if (viewModel is null) return;

            if (viewModel.Nabalit)
            {


                if (!(wrapper.Data?.Produkt?.GUID?.GUID is Guid guid)) return;

                // A null thumbnail makes the lifted comparison false, so a null or empty Nahled
                // both leave without navigating.
                if(!(wrapper.Data?.Produkt?.GUID.Obrazek?.Nahled?.Length > 0)) return;

                await Shell.Current.Navigation.PushAsync(new ImageDetailPage(new ImageMetadata(wrapper.Data.Produkt.GUID.Obrazek.Nahled, wrapper.Data.Produkt.GUID?.GUID, wrapper.Data.Produkt.GUID.Obrazek.CelyNazev, wrapper.Data.Produkt.GUID.Obrazek.UrlAktualniVerze)));

            }
            else
            {
                // If a PohybProduktu entry is already present, the tap does nothing, so a second
                // one is never added.
                if (viewModel.Torravio.Data.Any(x => x.Key == typeof(PohybProduktu))) return;

                viewModel.Torravio.AddModel<PohybProduktu>(wrapper.Data);

                await Shell.Current.Navigation.PushAsync(new pohybProduktuDetailPage(true, viewModel.JeEditovan));
            }
        }
    }
}
