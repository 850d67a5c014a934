/*
 * Shows Subjekt records as a list page: CreateViewmodel overrides a ListPage hook, builds a typed
 * view model from the filter text and flattens each record into display columns.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torravio.Mobile.Views;
using Torravio.Mobile.ViewModels;
using Torravio.Mobile.Services;
using Alvilia.Aplikace;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class adresarPage : ListPage
    {
        public adresarPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The filter text goes to the ListPage constructor.
        /// </summary>
        public adresarPage(string filtertext) : base(filtertext)
        {
            InitializeComponent();
        }

        protected override void CreateViewmodel(string filtertext)
        {
            ItemsViewModel<Subjekt> list = CreateViewmodel<Subjekt>(filtertext);
            
            // The second lambda uses Oid as each row's key.
            list.CreateItems(x => new {
                x.Oid, Nazev = x.ThisString, x.Firma.Ico, Adresa = x.Sidlo.ThisString, x.Sidlo.Ulice, Psc = x.Sidlo.PSC,
                x.Sidlo.Obec, Zeme = x.Sidlo.Zeme.Nazev, Telefon = x.VychoziTelefon.Cislo, x.VychoziEmail.Email, Web = x.VychoziVazba.Web.Www, x.Firma.Dic
            }, x => x.Oid);
        }
    }
}
