/*
 * Assembles the page layout in code. The converters are registered in page resources first, so
 * that row views built later by CreateItemTemplate find them through FindResource and do not fall
 * back to application resources.
 */
using Acr.UserDialogs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

using Alvilia.Komunikace.Core.Client;
using Torravio.Mobile.Components;
using Xamarin.Essentials;
using Plugin.Media.Abstractions;
using Plugin.Media;

using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.CollectionView;

namespace Torravio.Mobile.Views
{
    public partial class prijemkaPage : DetailPage
    {
        /// <summary>
        /// Set to this at the start of InitializeComponent.
        /// </summary>
        private prijemkaPage self;
        /// <summary>
        /// Holds the header, rows and documents tabs, in that order, inside the page grid.
        /// </summary>
        private TabView Tabs;
        /// <summary>
        /// Single-selection list bound to "Radky", with each row built by CreateItemView.
        /// </summary>
        private Xamarin.Forms.CollectionView ItemsListView;

        /// <summary>
        /// Builds the whole view in code: three tabs (header, rows, documents) plus a scan button,
        /// all bound to the view model. Both floating buttons show only while JeEditovan is true.
        /// </summary>
        private void InitializeComponent()
        {
            self = this;

            Resources = new ResourceDictionary
            {
                { "byte2image", new ByteArrayToImageSourceConverter() },
                { "falseifnotcamera", new FalseIfCameraNotWantedConverter() },
                { "number2color", new NumberToColorConverter() },
                { "anytext", new AnyTextToLogicalConverter() }
            };
            this.SetBinding(TitleProperty, "Title");
            this.SetBinding(Shell.BackgroundColorProperty, "NavBarColor");

            Tabs = new TabView
            {
                SwipeEnabled = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemHeaderPadding = new Thickness(2),
                HeaderPanelItemSpacing = 0,
                HeaderPanelContentAlignment = DevExpress.XamarinForms.Navigation.ContentAlignment.Start,
                ItemHeaderFontSize = 16,
                ItemHeaderTextColor = Color.White,
                SelectedItemHeaderTextColor = Color.White,
                SelectedItemIndicatorColor = Color.White,
                SelectedItemIndicatorHeight = 4
            };
            Tabs.SetBinding(TabView.HeaderPanelBackgroundColorProperty, "NavBarColor");
            Tabs.SetBinding(TabView.SelectedItemHeaderBackgroundColorProperty, "NavBarColor");

            // Header tab
            var header = new StackLayout { Padding = new Thickness(10) };

            var subject = new Hledacek2 { IsEnabled = true };
            subject.SetValue(Hledacek2.PlaceholderProperty, "Subjekt");
            subject.SetBinding(Hledacek2.TextProperty, "Item.Subjekt.ThisString");
            subject.SetValue(Hledacek2.DetailAccessableProperty, true);
            header.Children.Add(subject);

            var date = new AXDateEdit { LabelText = "Datum" };
            date.SetBinding(DevExpress.XamarinForms.Editors.DateEdit.DateProperty, "Item.Datum");
            header.Children.Add(date);

            var order = new Hledacek2();
            order.SetValue(Hledacek2.PlaceholderProperty, "Zakázka");
            order.SetBinding(Hledacek2.TextProperty, "Item.Zakazka.ThisString");
            order.SetValue(Hledacek2.DetailAccessableProperty, true);
            header.Children.Add(order);

            var warehouse = new Hledacek2();
            warehouse.SetValue(Hledacek2.PlaceholderProperty, "Sklad");
            warehouse.SetBinding(Hledacek2.TextProperty, "Item.Sklad.ThisString");
            warehouse.SetValue(Hledacek2.DetailAccessableProperty, false);
            header.Children.Add(warehouse);

            var location = new Hledacek2();
            location.SetValue(Hledacek2.PlaceholderProperty, "Lokace");
            location.SetBinding(Hledacek2.TextProperty, "Item.Lokace.Kod");
            header.Children.Add(location);

            var description = new AxEntry { Placeholder = "Popis" };
            description.SetBinding(Entry.TextProperty, "Item.Popis");
            header.Children.Add(description);

            Tabs.Items.Add(new TabViewItem
            {
                HeaderText = "Hlavička",
                Content = new ScrollView { Content = header }
            });

            // Rows tab
            var pageGrid = new DetailPageGrid();
            var rowsTab = new TabViewItem { HeaderText = "Řádky" };
            var rowsGrid = new Grid();
            var rowsLayout = new StackLayout();

            ItemsListView = new Xamarin.Forms.CollectionView { SelectionMode = Xamarin.Forms.SelectionMode.Single };
            ItemsListView.SetBinding(ItemsView.ItemsSourceProperty, "Radky");

            ItemsListView.ItemTemplate = CreateItemTemplate();
            rowsLayout.Children.Add(ItemsListView);

            var totals = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 0, 0, 0),
                BackgroundColor = Color.FromHex("#E8F1F2"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 60
            };

            var totalsIcon = new AXLabel
            {
                Text = "\uF5FD",
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label))
            };
            totals.Children.Add(totalsIcon);

            var totalsLabel = new Label();
            totalsLabel.SetBinding(Label.TextProperty, "MnozstviRadkyCelkem");
            totalsLabel.FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label));
            totalsLabel.FontAttributes = FontAttributes.Bold;
            totalsLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            totalsLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            Grid.SetColumn(totalsLabel, 0);
            totalsLabel.BackgroundColor = Color.Transparent;
            totals.Children.Add(totalsLabel);

            rowsLayout.Children.Add(totals);
            rowsGrid.Children.Add(rowsLayout);

            var addRowButton = new FloatingActionButtonImage
            {
                Margin = new Thickness(15, 15, 90, 15),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Text = "\uF067",
                FontSize = 24
            };
            addRowButton.SetBinding(VisualElement.IsVisibleProperty, "JeEditovan");
            addRowButton.ItemTapped += FloatingActionButtonImage_ItemTapped;
            rowsGrid.Children.Add(addRowButton);

            rowsTab.Content = rowsGrid;
            Tabs.Items.Add(rowsTab);

            // Documents tab
            var documents = new StackLayout();
            documents.Children.Add(new DokumentyView());
            Tabs.Items.Add(new TabViewItem
            {
                HeaderText = "Dokumenty",
                Content = documents
            });

            pageGrid.Children.Add(Tabs);

            var scanButton = new FloatingActionButtonImage
            {
                Margin = new Thickness(15),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = "\uF02A",
                FontSize = 24
            };
            scanButton.SetBinding(VisualElement.IsVisibleProperty, "JeEditovan");
            scanButton.ItemTapped += FloatingActionButtonImage_ItemTapped_1;
            pageGrid.Children.Add(scanButton);

            Content = pageGrid;
        }
    }
}
