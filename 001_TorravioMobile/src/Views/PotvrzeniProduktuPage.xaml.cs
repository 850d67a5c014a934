/*
 * Shows a modal confirmation page for one product, bound to itself so the XAML can read the
 * product, its preview image and its identifier. One button closes the modal. The other finds file
 * versions in any folder whose object, or whose parent folder's object, has the product's
 * identifier, wraps them as document entries and opens the first.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using Plugin.Media;
using Plugin.Media.Abstractions;
using DevExpress.Xpo;
using Acr.UserDialogs;
using Alvilia.Aplikace;
using Xamarin.Essentials;
using DevExpress.XamarinForms.Editors;
using Torravio.Mobile.ViewModels;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class PotvrzeniProduktuPage : ContentPage
    {
        public Guid? GUID { get; private set; }
        public Produkt Produkt { get; private set; }
        public byte[] Picture { get; private set; }

        public string FileName { get; }

        public PotvrzeniProduktuPage(Produkt produkt)
        {
            InitializeComponent();

            Produkt = produkt;
            // Both values are read through produkt.GUID, so the product must have that object,
            // with its image, when the page is built.
            Picture = produkt.GUID.Obrazek.Nahled;
            GUID = produkt.GUID.GUID;

            BindingContext = this;
        }


        void Button_Clicked(object sender, EventArgs e)
        {
            Shell.Current.Navigation.PopModalAsync();
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                if (GUID.HasValue)
                {

                    // The value goes into a local so the query compares against a plain Guid, not
                    // the nullable property.
                    var guid = GUID.Value;

                    // No ordering is applied, so which version counts as first depends on the
                    // order the query returns.
                    await DevExpress.Xpo.Session.DefaultSession.Query<VerzeSouboru>().Where(x => x.Soubor.Slozky.Any(y => y.Slozka.Objekt.GUID == guid || y.Slozka.Nadslozka.Objekt.GUID == guid))
                        .Select(x => new ViewModels.dokumentWrapper()
                        {
                            JeOdkaz = (int)x.Soubor.Umisteni == 1,
                            Datum = x.Datum,
                            Nazev = x.Soubor.Nazev,
                            Pripona = x.Soubor.Pripona,
                            Velikost = x.Velikost,
                            Oid = x.Oid,
                            Url = x.Url,
                        }).ToList().FirstOrDefault().Otevrit();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
