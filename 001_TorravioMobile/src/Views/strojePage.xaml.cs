/*
 * Shows a filtered list of Stroj records. The page's view model is built from the filter text, and
 * each record becomes a flat row of its own fields plus display strings for its series product and
 * its subject.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alvilia.Aplikace;
using DevExpress.XamarinForms.DataGrid;
using Torravio.Mobile.ViewModels;
using Torravio.Mobile.Views;
using DevExpress.Xpo;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class strojePage : ListPage
    {

        public strojePage()
        {
            InitializeComponent();
        }

        public strojePage(string filtertext) : base(filtertext)
        {
            InitializeComponent();
        }
        protected override void CreateViewmodel(String filtertext)
        {
            var vm = CreateViewmodel<Stroj>(filtertext);
            // The second selector passes Oid as the key for each row.
            vm.CreateItems(x => new { x.Oid, x.Nazev, x.Kod, x.VyrobniCislo,x.RegZnacka,x.DatumPristiServisniProhlidky,Produkt = x.Serie.Produkt.ThisString,Subjekt = x.Subjekt.ThisString }, x => x.Oid);
        }
    }
}
