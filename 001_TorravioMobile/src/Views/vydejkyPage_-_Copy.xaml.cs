/*
 * Builds a list page of Prevodka records by creating their view model and turning each record into
 * a list item that shows its text, source and target stores, and date.
 */
namespace Torravio.Mobile.Views
{
    using System.ComponentModel;

    using Torravio.Mobile.ViewModels;

    using Alvilia.Aplikace;
    using Alvilia.Komunikace;

    using DevExpress.XamarinForms.Navigation;

    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Button = Xamarin.Forms.Button;

    /// <summary>
    /// Stránka s prehledem prevodek
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class prevodkyPage : ListPage
    {
        public prevodkyPage()
        {
            this.InitializeComponent();

            var viewmodel = this.CreateViewmodel<Prevodka>(null);
            // Each item's Description joins the two store names, giving "A ---> B" for a move from
            // A to B; the second selector uses Oid as the item key.
            viewmodel.CreateItems(x => new { x.Oid, Text = x.ThisString, Description = x.ZeSkladu.ThisString
                + " ---> " + x.NaSklad.ThisString, Date = x.Datum }, x => x.Oid, null);
        }
    }
}
