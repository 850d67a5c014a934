/*
 * Builds the pick page in code: a location picker bound two-way to LokeceItems and LokeceItem, a
 * single-selection list of Radky, and a floating action button layered over both inside a
 * DetailPageGrid.
 */
using System;
using System.ComponentModel;
using Acr.UserDialogs;
using Torravio.Mobile.Components;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Torravio.Mobile.Views;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Torravio.Mobile.Views
{
    public partial class vychystavaniPage : ContentPage
    {
        // the page has no XAML, so the named elements XamlG would declare are declared here
        private vychystavaniPage self;
        /// <summary>
        /// Stays null until InitializeComponent runs from the constructor.
        /// </summary>
        private CollectionView ItemsListView;
        /// <summary>
        /// Builds the page in code; the list is disabled while IsBusy is true, using the "negation"
        /// converter from page or application resources.
        /// </summary>
        private void InitializeComponent()
        {
            self = this;
            Resources = new ResourceDictionary();
            SetBinding(TitleProperty, new Binding("Title", BindingMode.OneWay));

            var lokacePicker = new Picker
            {
                Title = "Bude připraveno na lokaci",
                Visual = VisualMarker.Material,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            lokacePicker.SetBinding(Picker.ItemsSourceProperty, new Binding("LokeceItems", BindingMode.TwoWay));
            lokacePicker.SetBinding(Picker.SelectedItemProperty, new Binding("LokeceItem", BindingMode.TwoWay));
            lokacePicker.SelectedIndexChanged += Picker_OnSelectedIndexChanged;

            var lokaceLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            lokaceLayout.Children.Add(lokacePicker);

            if (!Resources.TryGetValue("negation", out var negation))
            {
                Application.Current?.Resources?.TryGetValue("negation", out negation);
            }

            ItemsListView = new CollectionView { SelectionMode = SelectionMode.Single };
            ItemsListView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Radky"));
            ItemsListView.SetBinding(IsEnabledProperty, new Binding("IsBusy", converter: negation as IValueConverter));

            var obsahLayout = new StackLayout();
            obsahLayout.Children.Add(lokaceLayout);
            obsahLayout.Children.Add(ItemsListView);

            var akceButton = new FloatingActionButtonImage
            {
                Margin = new Thickness(15),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Text = "\uF0B0",
                FontSize = 24
            };
            akceButton.ItemTapped += FloatingActionButtonImage_ItemTapped1;

            var obsahGrid = new Grid();
            obsahGrid.Children.Add(obsahLayout);
            obsahGrid.Children.Add(akceButton);

            var detailGrid = new DetailPageGrid();
            detailGrid.Children.Add(obsahGrid);

            Content = detailGrid;
        }
    }
}
