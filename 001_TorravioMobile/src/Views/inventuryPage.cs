/*
 * Lists stock inventory records and lets a switch narrow the list to those still being counted.
 * The constructor builds the view model and row projection, and both OnAppearing and the switch
 * handler go through ontoogle to set the where filter.
 */
using Alvilia.Aplikace;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class inventuryPage : ListPage
    {
        public inventuryPage()
        {
            InitializeComponent();
            // Oid is the key selector for each row; any status other than the in-progress one is
            // shown as "Dokončna".
            CreateViewmodel<Alvilia.Aplikace.InventuraZasob>()
                .CreateItems(x => new { x.Oid, Cislo = x.ThisString, Text = x.Popis, Date = x.Datum, Sklad = x.SkladInventury.ThisString, Stav = x.SystemovyStav == SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura ? "Probíhá" : "Dokončna" }, x => (object)x.Oid);
        }
        protected override async void OnAppearing()
        {
            // Applies the current switch state with load false before base.OnAppearing runs.
            await ontoogle(false);
            base.OnAppearing();
        }
        private async void Switch_Toggled(object sender, ToggledEventArgs e) => await ontoogle();

        /// <summary>
        /// When the switch is off, null is passed instead of a filter expression.
        /// </summary>
        async Task ontoogle(bool load=true)
        {
            if (sklademstrediskotoggle.IsToggled)
                await SetWhereExpression<Alvilia.Aplikace.InventuraZasob>(x => x.SystemovyStav == Alvilia.Aplikace.SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura, load);
            else
                await SetWhereExpression<Alvilia.Aplikace.InventuraZasob>(null, load);
        }

    }
}
