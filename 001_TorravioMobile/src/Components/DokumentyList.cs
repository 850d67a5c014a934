/*
 * A Grid that lists the documents of a DetailDataBaseViewModel and lets the user add photos to
 * them. When the binding context changes, it loads Dokumenty, shows the grid if there is at least
 * one document, and raises a change notification so the grid's binding picks up the loaded items.
 * Tapping a row opens that dokumentWrapper with Otevrit. The floating button offers gallery or
 * camera and passes each resulting MediaFile to Dokumenty.NahrejStream.
 */
using System;
using System.Linq;
using DevExpress.XamarinForms.DataGrid;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Torravio.Mobile.ViewModels;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Torravio.Mobile.Components
{
    public class DokumentyList : Grid
    {
        DataGridView DataGrid { get; set; }

        public DokumentyList()
        {
            // The label is added first, so the grid and button added later sit in the same cell on
            // top of it. The grid starts hidden, so only this label shows until documents load.
            Children.Add(new Label() { Text = "Nebyly nalezene žádné dokumenty ...", HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(50, 100, 50, 100) });
            DataGrid = new DataGridView() { IsVisible = false, IsColumnHeaderVisible = false, VerticalLineThickness = 0 };
            DataGrid.CellStyle = new CellStyle { Padding = 5 };
            DataGrid.RowHeight = 30;
            // The "Dokumenty" path resolves against the BindingContext this grid inherits from the
            // control. The column field names use nameof so they follow the dokumentWrapper
            // property names.
            DataGrid.SetBinding(DataGridView.ItemsSourceProperty, "Dokumenty");
            DataGrid.Columns.Add(new ImageColumn { FieldName = nameof(dokumentWrapper.Obrazek), Width = 40 });
            DataGrid.Columns.Add(new TextColumn { FieldName = nameof(dokumentWrapper.CelyNazev) });
            DataGrid.Columns.Add(new TextColumn { FieldName = nameof(dokumentWrapper.Velikost), Width = 40 });
            DataGrid.Tap += DataGrid_Tap;

            var fab = new FloatingActionButtonImage() { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, Margin = 15 };
            fab.ItemTapped += FloatingActionButtonImage_ItemTapped;

            Children.Add(DataGrid);
            Children.Add(fab);
        }

        private async void DataGrid_Tap(object sender,DataGridGestureEventArgs e)
        {
            // Taps on anything that is not a dokumentWrapper, such as empty space, leave this null
            // and do nothing.
            dokumentWrapper soubor = e.Item as dokumentWrapper;
            if(soubor != null)
            {
                await soubor.Otevrit();
            }
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            object Context = BindingContext;
            if (Context is DetailDataBaseViewModel)
            {
                DetailDataBaseViewModel model = Context as DetailDataBaseViewModel;
                try
                {
                    // Documents are loaded before Any is checked. Any exception from loading is
                    // shown as an alert, so it does not escape this async void override.
                    await model.Dokumenty?.LoadDocuments();
                    if (model.Dokumenty?.Any() == true)
                    {
                        DataGrid.IsVisible = true;
                        // Raising the change makes the ItemsSource binding read Dokumenty again,
                        // which matters when loading filled the same collection object in place.
                        model.TriggerPropertyChanged(nameof(model.Dokumenty));
                    }
                }
                catch(Exception ex)
                {
                    await SupervisorMobile.AlertAsync(ex.Message);
                }
            }
        }


        private async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            var Context = BindingContext;
            if (Context is DetailDataBaseViewModel)
            {
                DetailDataBaseViewModel model = Context as DetailDataBaseViewModel;

                string galerie = "vyber z galerie";
                string fotak = "pořiď fotoaparátem";
                // The sheet returns the text of the chosen button, so it is compared with these
                // same strings. Choosing cancel, or any other result, matches neither branch.
                string dialogresult = await SupervisorMobile.ActionSheetAsync("Způsob příložení fotodokumentace", "zpět", null, null, new string[] { galerie, fotak });
                if(dialogresult == galerie)
                {
                    // A null result, when no photos come back, is skipped. Picked files are
                    // uploaded one after another, each awaited in turn.
                    List<MediaFile> ulozsoubory = await CrossMedia.Current.PickPhotosAsync();
                    if (ulozsoubory != null)
                    {
                        foreach(MediaFile jedensoubor in ulozsoubory)
                        {
                            await model.Dokumenty.NahrejStream(jedensoubor);
                        }
                    }
                }

                if (dialogresult == fotak)
                {
                    // AllowCropping lets the user crop the photo before it is returned.
                    MediaFile ulozsoubor = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { AllowCropping = true });
                    if (ulozsoubor != null)
                    {
                        await model.Dokumenty.NahrejStream(ulozsoubor);
                    }
                }
            }
        }
    }
}
