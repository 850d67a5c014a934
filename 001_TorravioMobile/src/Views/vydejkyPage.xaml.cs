/*
 * Shows a list page of Vydejka records. The constructor builds the layout, creates a
 * VydejkyViewModel through the base ListPage, and sets how each record becomes a row keyed by Oid.
 * Filtering goes to whichever binding context implements IQuerableModel.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;

namespace Torravio.Mobile.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(false)]
    public partial class vydejkyPage : Torravio.Mobile.Views.ListPage
    {
        public vydejkyPage()
        {
            InitializeComponent();

           ((ItemsViewModel<Vydejka> )CreateViewmodel<Vydejka, VydejkyViewModel>()).CreateItems(x => new
                    {
                        Oid = x.Oid,
                        ThisString = x.ThisString,
                        Description = x.ZeSkladu.ThisString + " ---> " + x.NaSklad.ThisString,
                        Date = x.Datum,
                    }, x => x.Oid);
        }

        async Task search(string filter = "apl")
        {
            // When the binding context is not an IQuerableModel, search silently does nothing.
            var bm = this.BindingContext as IQuerableModel;
            if (bm != null)
            {
                await bm.FilterData(filter);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
