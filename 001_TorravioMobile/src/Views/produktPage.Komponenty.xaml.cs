/*
 * Builds the product detail page in code: a title label over a tab view whose Sklad tab nests a
 * second, left-headed tab view holding three read-only data grids.
 */
namespace Torravio.Mobile.Views
{
    using System;
    using Torravio.Mobile.Components;
    using DevExpress.Utils;
    using DevExpress.XamarinForms.DataGrid;
    using EditorShowMode = DevExpress.XamarinForms.DataGrid.EditorShowMode;
    using DevExpress.XamarinForms.Navigation;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class produktPage : DetailPage
    {
        /// <summary>
        /// Top tab strip; its header taps go to Tabs_ItemHeaderTapped.
        /// </summary>
        private TabView Tabs;
        /// <summary>
        /// Shown as the content of the Sklad tab inside Tabs.
        /// </summary>
        private TabView SkladTabs;

        /// <summary>
        /// Builds the page in code; every binding resolves against the BindingContext, which must
        /// expose Item, JePoridit, JeEditovan, Zustatky, Pohyby and Serie.
        /// </summary>
        private void InitializeComponent()
        {
            Tabs = new TabView();
            SkladTabs = new TabView();

            SetBinding(Page.TitleProperty, new Binding("Item.Kod"));

            var rootLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0
            };

            var titleLabel = new Label
            {
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = (Color)Application.Current.Resources["Blue"],
                Margin = new Thickness(0),
                Padding = new Thickness(0, 0, 0, 2),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Item.Nazev"));
            rootLayout.Children.Add(titleLabel);

            var detailGrid = new DetailPageGrid
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Tabs.ItemHeaderTapped += Tabs_ItemHeaderTapped;
            Tabs.SwipeEnabled = false;
            Tabs.HeaderPanelContentAlignment = ContentAlignment.Start;
            Tabs.Margin = new Thickness(0);
            Tabs.HeaderPanelIndent = 0d;
            Tabs.VerticalOptions = LayoutOptions.FillAndExpand;
            Tabs.ItemHeaderFontSize = 16d;
            Tabs.HeaderPanelBackgroundColor = Color.FromHex("#2196F3");
            Tabs.ItemHeaderTextColor = Color.White;
            Tabs.SelectedItemHeaderTextColor = Color.White;
            Tabs.SelectedItemIndicatorColor = Color.White;
            Tabs.SelectedItemIndicatorHeight = 4d;
            Tabs.SelectedItemHeaderBackgroundColor = Color.FromHex("#2196F3");

            // Produkt
            var produktItem = new TabViewItem { HeaderText = "Produkt" };
            var produktScroll = new ScrollView();
            var produktLayout = new StackLayout { Padding = new Thickness(10) };

            var kodLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var kodEntry = new AxEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsTextPredictionEnabled = false,
                Placeholder = "Kód"
            };
            kodEntry.SetBinding(InputView.IsReadOnlyProperty, new Binding("JePoridit", converter: (IValueConverter)Application.Current.Resources["negation"]));
            kodEntry.SetBinding(Entry.TextProperty, new Binding("Item.Kod", BindingMode.OneWay));
            kodLayout.Children.Add(kodEntry);

            var kodButton = new Button
            {
                ImageSource = "barcode32.png",
                WidthRequest = 60d,
                HorizontalOptions = LayoutOptions.End
            };
            kodButton.Clicked += Button_Clicked1;
            kodButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("JeEditovan"));
            kodLayout.Children.Add(kodButton);
            produktLayout.Children.Add(kodLayout);

            var nazevEntry = new AxEntry { Placeholder = "Název" };
            nazevEntry.SetBinding(Entry.TextProperty, new Binding("Item.Nazev"));
            produktLayout.Children.Add(nazevEntry);

            var nazev2Entry = new AxEntry { Placeholder = "Název2" };
            nazev2Entry.SetBinding(Entry.TextProperty, new Binding("Item.Nazev2"));
            produktLayout.Children.Add(nazev2Entry);

            var dodavatelHledacek = new Hledacek();
            dodavatelHledacek.SetValue(Hledacek.PlaceholderProperty, "Dodavatel");
            dodavatelHledacek.SetBinding(Hledacek.TextProperty, new Binding("Item.Dodavatel.ThisString"));
            dodavatelHledacek.SetValue(Hledacek.DetailAccessableProperty, true);
            produktLayout.Children.Add(dodavatelHledacek);

            var kodDodavateleEntry = new AxEntry { Placeholder = "Kód dodavatele" };
            kodDodavateleEntry.SetBinding(Entry.TextProperty, new Binding("Item.KodDodavatele"));
            produktLayout.Children.Add(kodDodavateleEntry);

            var eanLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var eanEntry = new AxEntry
            {
                Placeholder = "EAN",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            eanEntry.SetBinding(Entry.TextProperty, new Binding("Item.EAN"));
            eanLayout.Children.Add(eanEntry);

            var eanButton = new Button
            {
                ImageSource = "barcode32.png",
                WidthRequest = 60d,
                HorizontalOptions = LayoutOptions.End
            };
            eanButton.Clicked += Button_Clicked;
            eanButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("JeEditovan"));
            eanLayout.Children.Add(eanButton);
            produktLayout.Children.Add(eanLayout);

            var msPicker = new AXPicker { Title = "Materiálová skupina" };
            msPicker.SetBinding(AXPicker.DataProperty, new Binding("Item.MS", BindingMode.TwoWay));
            produktLayout.Children.Add(msPicker);

            var jednotkaPicker = new AXPicker { Title = "Jednotka" };
            jednotkaPicker.SetBinding(AXPicker.DataProperty, new Binding("Item.Jednotka", BindingMode.TwoWay));
            produktLayout.Children.Add(jednotkaPicker);

            var cleneniPicker = new AXPicker { Title = "Další členění" };
            cleneniPicker.SetBinding(AXPicker.DataProperty, new Binding("Item.DalsiCleneni", BindingMode.TwoWay));
            produktLayout.Children.Add(cleneniPicker);

            var popisEditor = new AxEditor { Placeholder = "Popis" };
            popisEditor.SetBinding(Editor.TextProperty, new Binding("Item.Popis"));
            produktLayout.Children.Add(popisEditor);

            produktScroll.Content = produktLayout;
            produktItem.Content = produktScroll;
            Tabs.Items.Add(produktItem);

            // Popis
            var popisItem = new TabViewItem { HeaderText = "Popis" };
            var popisLayout = new StackLayout { Padding = new Thickness(10) };
            var popisWebView = new WebView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            popisWebView.SetBinding(WebView.SourceProperty, new Binding("Item.Popis", converter: (IValueConverter)Application.Current.Resources["string2html"]));
            popisLayout.Children.Add(popisWebView);
            popisItem.Content = popisLayout;
            Tabs.Items.Add(popisItem);

            // Sklad
            var skladItem = new TabViewItem { HeaderText = "Sklad" };

            SkladTabs.ItemHeaderTapped += SkladTabs_ItemHeaderTapped;
            SkladTabs.SwipeEnabled = false;
            SkladTabs.HeaderPanelContentAlignment = ContentAlignment.Start;
            SkladTabs.HeaderPanelPosition = Position.Left;
            SkladTabs.HeaderPanelIndent = 0d;
            SkladTabs.VerticalOptions = LayoutOptions.FillAndExpand;
            SkladTabs.ItemHeaderTextColor = Color.Black;
            SkladTabs.SelectedItemHeaderTextColor = Color.Black;
            SkladTabs.SelectedItemIndicatorColor = (Color)Application.Current.Resources["NavigationPrimary"];
            SkladTabs.SelectedItemIndicatorHeight = 2d;

            // Skladové zůstatky
            var zustatkyItem = new TabViewItem { HeaderText = "Skladové zůstatky" };
            var zustatkyLayout = new StackLayout();
            var zustatkyGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Never,
                IsColumnHeaderVisible = false
            };
            zustatkyGrid.SetBinding(DataGridView.ItemsSourceProperty, new Binding("Zustatky"));

            var skladColumn = new TemplateColumn
            {
                IsVisible = true,
                IsReadOnly = true,
                AllowSort = DefaultBoolean.False
            };
            skladColumn.SetBinding(GridColumn.FieldNameProperty, new Binding("Sklad"));

            var zustatkyTemplate = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)zustatkyTemplate).LoadTemplate = new ZustatkyDisplayTemplate
            {
                parentValues = new object[] { zustatkyTemplate, skladColumn, zustatkyGrid, zustatkyLayout, zustatkyItem, SkladTabs, skladItem, Tabs, detailGrid, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            skladColumn.DisplayTemplate = zustatkyTemplate;
            zustatkyGrid.Columns.Add(skladColumn);
            zustatkyLayout.Children.Add(zustatkyGrid);
            zustatkyItem.Content = zustatkyLayout;
            SkladTabs.Items.Add(zustatkyItem);

            // Pohyby
            var pohybyItem = new TabViewItem { HeaderText = "Pohyby" };
            var pohybyGridLayout = new Grid();
            var pohybyLayout = new StackLayout();
            var pohybyGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Never,
                IsColumnHeaderVisible = false
            };
            pohybyGrid.SetBinding(DataGridView.ItemsSourceProperty, new Binding("Pohyby"));
            pohybyGrid.Tap += DataGridView_TapConfirmed;
            var pohybyCellStyle = new CellStyle();
            pohybyCellStyle.SetValue(RowStyleBase.PaddingProperty, new Thickness(5));
            pohybyGrid.CellStyle = pohybyCellStyle;

            var pohybColumn = new TemplateColumn
            {
                IsVisible = true,
                FieldName = "Oid",
                IsReadOnly = true,
                AllowSort = DefaultBoolean.False
            };

            var pohybyTemplate = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)pohybyTemplate).LoadTemplate = new PohybyDisplayTemplate
            {
                parentValues = new object[] { pohybyTemplate, pohybColumn, pohybyGrid, pohybyLayout, pohybyGridLayout, pohybyItem, SkladTabs, skladItem, Tabs, detailGrid, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            pohybColumn.DisplayTemplate = pohybyTemplate;
            pohybyGrid.Columns.Add(pohybColumn);
            pohybyLayout.Children.Add(pohybyGrid);
            pohybyGridLayout.Children.Add(pohybyLayout);
            pohybyItem.Content = pohybyGridLayout;
            SkladTabs.Items.Add(pohybyItem);

            // Série
            var serieItem = new TabViewItem { HeaderText = "Série" };
            var serieGridLayout = new Grid();
            var serieLayout = new StackLayout();
            var serieGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Never,
                IsColumnHeaderVisible = false
            };
            serieGrid.SetBinding(DataGridView.ItemsSourceProperty, new Binding("Serie"));
            serieGrid.Tap += DataGridView_Tap;

            var serieColumn = new TemplateColumn
            {
                IsVisible = true,
                FieldName = "Oid",
                IsReadOnly = true,
                AllowSort = DefaultBoolean.False
            };

            var serieTemplate = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)serieTemplate).LoadTemplate = new SerieDisplayTemplate
            {
                parentValues = new object[] { serieTemplate, serieColumn, serieGrid, serieLayout, serieGridLayout, serieItem, SkladTabs, skladItem, Tabs, detailGrid, rootLayout, this },
                root = this
            }.LoadDataTemplate;
            serieColumn.DisplayTemplate = serieTemplate;
            serieGrid.Columns.Add(serieColumn);
            serieLayout.Children.Add(serieGrid);
            serieGridLayout.Children.Add(serieLayout);
            serieItem.Content = serieGridLayout;
            SkladTabs.Items.Add(serieItem);

            skladItem.Content = SkladTabs;
            Tabs.Items.Add(skladItem);

            // Dokumenty
            var dokumentyItem = new TabViewItem { HeaderText = "Dokumenty" };
            var dokumentyLayout = new StackLayout();
            dokumentyLayout.Children.Add(new DokumentyView());
            dokumentyItem.Content = dokumentyLayout;
            Tabs.Items.Add(dokumentyItem);

            detailGrid.Children.Add(Tabs);
            rootLayout.Children.Add(detailGrid);
            Content = rootLayout;
        }

    }
}
