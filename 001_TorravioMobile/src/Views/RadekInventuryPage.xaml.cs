/*
 * Shows one inventory line for a product, with an optional series, through a
 * RadekInventuryViewModel, and saves or deletes it as the user leaves the page. While the page is
 * visible it listens to Shell navigation, so a back (Pop) saves the line by calling Ulozit(false).
 * The deleting flag stops that save after the delete action.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class radekInventuryDetailPage : ContentPage
    {
        public radekInventuryDetailPage(InventuraZasob inventura, Produkt produkt, Serie serie = null)
        {
            InitializeComponent();
            // If either argument is null, no view model is set, so both vymaz and Button_Clicked
            // return without doing anything.
            if (inventura != null && produkt != null)
            {
                // The delete action is offered only when the user's lines already hold this
                // product, matched by Oid. Lines without a product are skipped through ?.
                if (inventura.RadkyUzivatele.Any(x => x.Produkt?.Oid == produkt.Oid))
                {
                    ToolbarItems.Add(new ToolbarItem("Vymazat", "delete", vymaz));
                }

                BindingContext = new RadekInventuryViewModel(inventura, produkt, serie);
            }
        }

        private async void vymaz()
        {
            TorravioService torravioService = DependencyService.Get<TorravioService>();
            var o = this.BindingContext;
            RadekInventuryViewModel model = o as RadekInventuryViewModel;

            if (model == null)
            {
                return;
            }

            // Only the first line matching the product's Oid is deleted.
            RadekInventuryZasobUzivatele ru = model.Inventura.RadkyUzivatele.FirstOrDefault(x => x.Produkt?.Oid == model.Produkt.Oid);

            if (ru != null)
            {
                if (await SupervisorMobile.ConfirmAsync("Přejete si vymazat řádek inventury?", null, "ano", "ne"))
                {
                    ru.Delete();
                    // Set before popping, so the Pop seen by Current_Navigating does not save the
                    // deleted line again.
                    deleting = true;
                    await Shell.Current.Navigation.PopAsync(false);
                }
            }
        }

        private bool deleting;

        private void Current_Navigating(object sender, ShellNavigatingEventArgs e)
        {
            if (e.Source == ShellNavigationSource.Pop)
            {
                if (base.BindingContext is RadekInventuryViewModel kvm)
                {
                    if (!deleting)
                    {
                        kvm.Ulozit(false);
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed only while visible and removed in OnDisappearing, so pops on other pages
            // do not save this line.
            Shell.Current.Navigating += Current_Navigating;
        }

        protected override void OnDisappearing()
        {
            Shell.Current.Navigating -= Current_Navigating;
            base.OnDisappearing();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (BindingContext is RadekInventuryViewModel Vm)
            {
                Vm.Ulozit(true);
                await Shell.Current.Navigation.PopAsync(false);
            }
        }
    }
}
