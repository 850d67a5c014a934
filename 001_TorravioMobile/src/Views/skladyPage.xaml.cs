 /*
  * Lists Sklad records on a ListPage, optionally starting from filter text handed to the base
  * constructor, with CreateViewmodel overriding the base hook that builds the bound model.
  */
 using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class skladyPage : ListPage
    {
        public skladyPage()
        {
            InitializeComponent();

        }
        public skladyPage(string filtertext) : base(filtertext)
        {
            InitializeComponent();
        }

        protected override void CreateViewmodel(string filtertext)
        {
            var data = CreateViewmodel<Sklad>(filtertext);
            // Each row is an anonymous object of Oid, ThisString, the linked Subjekt's ThisString
            // and Stredisko's Nazev; the second lambda uses Oid as the row key.
            data.CreateItems(x => new { x.Oid, x.ThisString, Subjekt = x.Subjekt.ThisString, Stredisko = x.Stredisko.Nazev }, x => x.Oid, null);
        }
        private async Task search(string filter = "apl")
        {
            // The as cast yields null when the binding context is not an IQuerableModel, so no
            // filtering happens and nothing is thrown.
            var q = this.BindingContext as IQuerableModel;
            if (q != null)
                await q.FilterData(filter);
        }
       

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }
        

    }
}
