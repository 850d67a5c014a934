/*
 * Handles a tap on the product image by building image metadata from the bound product and pushing
 * an image detail page, swallowing any failure.
 */
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.Navigation;
using Alvilia.Aplikace;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    public partial class produktPage : DetailPage
    {
        async void Image_Tapped(object sender, EventArgs e)
        {
            // safely ignore exceptions (less intrusive)
            try
            {
                var bm = BindingContext as DetailDataBaseViewModel;
                var p = bm?.Item as Produkt;

                // Stops unless the binding context holds a Produkt whose GUID and inner GUID value
                // are both non-null; that value becomes the folder.
                if (p?.GUID?.GUID is not Guid folder)
                    return;

                var image = new ImageMetadata(p.GUID.Obrazek.Nahled, folder, p.GUID.Obrazek.CelyNazev);

                await Shell.Current.Navigation.PushAsync(new ImageDetailPage(image));
            }
            catch { }
        }
    }
}
