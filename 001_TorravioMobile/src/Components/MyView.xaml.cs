/*
 * Shows a view model's documents in a data grid and lets the user add photos to them. Whenever the
 * binding context changes, setbinding loads the documents and shows either the grid or the Hlaska
 * message. Tapping a row opens that row's document. The floating button offers a choice of gallery
 * or camera and passes each photo to model.Dokumenty.NahrejStream, reloading the view after each
 * one.
 */
using Torravio.Mobile.Services;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.DataGrid;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torravio.Framework.Core;
using Torravio.Mobile.Views;

namespace Torravio.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DokumentyView : ContentView
    {
        public DokumentyView()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Tapped items that are not a dokumentWrapper are ignored. For a dokumentWrapper, its
        /// Otevrit is awaited.
        /// </summary>
        private async void DataGridView_TapConfirmed(object sender, DataGridGestureEventArgs e)
        {

               dokumentWrapper carovy = e.Item as dokumentWrapper;
                
                if (carovy!=null)
                {
                    await carovy.Otevrit();
                }
                
           


        }
        /// <summary>
        /// The base call runs first so BindingContext is already updated when setbinding reads it.
        /// </summary>
        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            await setbinding();

        }
        /// <summary>
        /// Does nothing unless BindingContext is a DetailDataBaseViewModel. The image-button
        /// handler also calls it after each added photo to refresh the view.
        /// </summary>
        private async Task setbinding()
        {
            var BC = BindingContext;
            var model = BC as DetailDataBaseViewModel;
            if (model != null)
            {
                // The three 200 ms pauses add about 600 ms before IsBusy is cleared again.
                await Task.Delay(200);
                model.IsBusy = true;
                await Task.Delay(200);
                if (model.Dokumenty != null)
                {
                    await model.Dokumenty.LoadDocuments();
                }
                await Task.Delay(200);
                // A null Dokumenty gives null here, which is not true, so it takes the same branch
                // as an empty collection.
                if (model.Dokumenty?.Any() == true)
                {
                    DataGrid.IsVisible = true;
                    Hlaska.IsVisible = false;
                    // Raises a change notification so bindings re-read Dokumenty after the load.
                    model.TriggerPropertyChanged("Dokumenty");
                }
                else
                {
                    // This branch only sets Hlaska; it leaves DataGrid visibility unchanged.
                    Hlaska.IsVisible = true;
                }

                model.IsBusy = false;
            }
        }
        
        private async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            var BC = BindingContext;
            var model = BC as DetailDataBaseViewModel;
            if (model != null)
            {
                string galerie = "vyber z galerie";
                string fotak = "pořiď fotoaparátem";
                // The result is compared with the same galerie and fotak variables that were
                // passed in as options, so the labels and checks always match. Any other result
                // matches neither branch.
                string dialogresult = await SupervisorMobile.ActionSheetAsync("Způsob příložení fotodokumentace",
                    "zpět", null, null, galerie, fotak);

                if (dialogresult == galerie)
                {
                    // A null list skips the loop. For n photos, setbinding runs n times, once
                    // after each NahrejStream.
                    List<MediaFile> soubory = await CrossMedia.Current.PickPhotosAsync();

                    if (soubory != null)
                    {
                        foreach (var item in soubory)
                        {
                            await model.Dokumenty.NahrejStream(item);
                            await setbinding();

                        }
                    }
                }
                if (dialogresult == fotak)
                {
                    MediaFile soubor =
                        await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() {AllowCropping = true });
                    if (soubor != null)
                    {
                        await model.Dokumenty.NahrejStream(soubor);
                        await setbinding();

                    }
                }
            }
            
        }
    }
}
