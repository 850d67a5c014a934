/*
 * Shows a filtered list of Zakazka records, each projected into a flat row, and narrows the list
 * with three switches. OnAppearing and the switch handler both go through ontoogle, which rebuilds
 * the where-expression from the current switch states, while the static donotappear flag lets one
 * appearance skip that step.
 */
using System;
using Acr.UserDialogs;
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.DataGrid;
using Alvilia.Aplikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class zakazkyPage : ListPage
    {
        public zakazkyPage()
        {
            InitializeComponent();
        }

        public zakazkyPage(string filtertext) : base(filtertext)
        {
            InitializeComponent();
        }

        protected override void CreateViewmodel(string filtertext)
        {
            // SPZ is filled only for ServisniZakazka rows and is null for every other kind of
            // record.
            CreateViewmodel<Zakazka>(null).CreateItems(x=> new {x.Oid, x.Kod, x.Nazev, Stav = x.Stav.Nazev, x.Stav.Barva, Subjekt = x.Odberatel.ThisString, Text = x.ThisString, Datum = x.DatumVzniku, x.Popis, SPZ = x is ServisniZakazka ? ((ServisniZakazka)x).RegZnackaStroje : null}, x => x.Oid, null);
        }

        public static bool donotappear = false;
        protected override async void OnAppearing()
        {
            if (donotappear)
            {
                // The flag is cleared here, so only the next single appearance is skipped.
                donotappear = false;
                return;
            }
            await ontoogle(false);
            base.OnAppearing();
        }

        private async void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            await ontoogle();
        }

        private async System.Threading.Tasks.Task ontoogle(bool load = true)
        {
            var narucce = ruckatoggle.IsToggled;
            var aktivni = aktivnitoggle.IsToggled;
            var podz = podzakazkytoggle.IsToggled;
            // The switch states are copied into locals before the lambda captures them. For
            // example, with ruckatoggle on and both other switches off, only records with
            // ZobrazovatNaRucce true and no Parent pass the filter, whatever their Stav.
            await SetWhereExpression<Zakazka>(x => x.ZobrazovatNaRucce == narucce && (aktivni ? x.Stav.JeAktivni == true : true) && (podz ? true : x.Parent == null), load);
        }
    }
}
