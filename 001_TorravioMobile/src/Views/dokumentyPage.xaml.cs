/*
 * Shows the document list for the model that TorravioService currently holds and lets the user
 * attach new documents to it. A dokumentyViewModel built from that model becomes the
 * BindingContext, once in the constructor and again on every appearance. The close button and the
 * save toolbar item both hand control back through the model's GoBack. Tapping a list item opens
 * that document, and the floating button uploads photos from the gallery or the camera through the
 * view model's NahrejStream.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class dokumentyPage : ContentPage
    {
        /// <summary>
        /// Kept separately from BindingContext so the close and save commands reach the model; it
        /// stays null when the service or CurrentModel is missing, and both commands then do
        /// nothing.
        /// </summary>
        DetailDataBaseViewModel forModel;

        public dokumentyPage()
        {
            InitializeComponent();

            var appservice = DependencyService.Get<TorravioService>();
            if (appservice != null)
            {
                var vybranymodel = appservice.CurrentModel;
                if (vybranymodel != null)
                {
                    forModel = vybranymodel;
                    BindingContext = new dokumentyViewModel(vybranymodel);
                }
            }

            Shell.SetBackButtonBehavior(this, new BackButtonBehavior
            {
                IconOverride = "close.png",
                Command = new Command(async () => { if (forModel != null) await forModel.GoBack(false, false); }),
            });
            // Save passes true as GoBack's first argument, while the close button passes false;
            // both pass false second.
            ToolbarItems.Add(new ToolbarItem("Uložit", "save.png", async () => { if (forModel != null) await forModel.GoBack(true, false); }));
        }
        private void Current_Navigating(object sender, ShellNavigatingEventArgs e)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed here and removed in OnDisappearing, so repeated appearances never stack
            // handlers.
            Shell.Current.Navigating += Current_Navigating;
            var appservice = DependencyService.Get<TorravioService>();
            if (appservice != null)
            {
                var vybranymodel = appservice.CurrentModel;
                if (vybranymodel != null)
                {
                    // The view model is rebuilt from CurrentModel on each appearance, but forModel
                    // keeps the model captured by the constructor.
                    BindingContext = new dokumentyViewModel(vybranymodel);
                }
            }
        }

        protected override void OnDisappearing()
        {
            Shell.Current.Navigating -= Current_Navigating;
            base.OnDisappearing();
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Only dokumentWrapper items are opened; any other tapped item is ignored.
            if (e.Item is dokumentWrapper ww)
            {
                await ww.Otevrit();
            }
        }

        private async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            if (BindingContext is dokumentyViewModel dm)
            {
                string dialogresult = await SupervisorMobile.ActionSheetAsync("Způsob příložení dokumentu", "zpět", null, null, new[] { "galerie", "fotoaparát" });
                // The result is compared against the option texts, so "zpět" or a dismissed sheet
                // matches neither branch.
                if (dialogresult == "galerie")
                {
                    var pickresult = await CrossMedia.Current.PickPhotosAsync();
                    if (pickresult != null)
                    {
                        foreach (var poloz in pickresult)
                        {
                            // Picked photos are uploaded one at a time, each awaited before the
                            // next starts.
                            await dm.NahrejStream(poloz);
                        }
                    }
                }
                if (dialogresult == "fotoaparát")
                {
                    var fotka = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        AllowCropping = true
                    });
                    // Null when the camera is cancelled, and nothing is uploaded then.
                    if (fotka != null)
                    {
                        await dm.NahrejStream(fotka);
                    }
                }
            }
        }

    }
}
