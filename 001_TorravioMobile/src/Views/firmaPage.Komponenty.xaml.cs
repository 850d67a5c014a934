/*
 * Builds the company page in code as a top tab strip. Firma, Sklad and Slevy each hold a nested
 * tab view styled by ConfigureSubTabs. Controls bind by path to the page's BindingContext, and the
 * Slevy strip reuses SkladTabs_ItemHeaderTapped.
 */
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.Navigation;
using DevExpress.Xpo;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Torravio.Mobile.Views
{	
	public partial class firmaPage : DetailPage {
        /// <summary>
        /// These fields stay null until InitializeComponent assigns them.
        /// </summary>
        private DevExpress.XamarinForms.Navigation.TabView Tabs;
        private DevExpress.XamarinForms.Navigation.TabView SkladTabs;
        /// <summary>
        /// The switches bind two-way to the view model's filter flags, and pouzepossplatnosti shows
        /// only while PouzeNeuhrazene is true.
        /// </summary>
        private Switch pouzeprodeje;
        private Switch pouzezbozi;
        private Switch pouzepossplatnosti;

        #region Konstruktory

        /// <summary>
        /// SmallTextSize comes straight from application resources, so a missing or non-double
        /// value throws while the page is built.
        /// </summary>
        private void InitializeComponent()
        {
            this.Resources = new ResourceDictionary();
            Resources.Add("string2data", new String2PlotConverter());
            Resources.Add("string2html", new StringToHTMLSourceConverter());
            this.SetBinding(TitleProperty, new Binding("Title"));

            double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double smallTextSize = (double)Application.Current.Resources["SmallTextSize"];

            Tabs = new DevExpress.XamarinForms.Navigation.TabView();
            Tabs.ItemHeaderTapped += Tabs_ItemHeaderTapped;
            Tabs.SwipeEnabled = false;
            Tabs.HeaderPanelContentAlignment = DevExpress.XamarinForms.Navigation.ContentAlignment.Start;
            Tabs.HeaderPanelIndent = 0D;
            Tabs.VerticalOptions = LayoutOptions.FillAndExpand;
            Tabs.ItemHeaderFontSize = 16D;
            Tabs.HeaderPanelBackgroundColor = Color.FromHex("#2196F3");
            Tabs.ItemHeaderTextColor = Color.White;
            Tabs.SelectedItemHeaderTextColor = Color.White;
            Tabs.SelectedItemIndicatorColor = Color.White;
            Tabs.SelectedItemIndicatorHeight = 4;
            Tabs.SelectedItemHeaderBackgroundColor = Color.FromHex("#2196F3");

            // Firma
            var firmaTabs = new DevExpress.XamarinForms.Navigation.TabView();
            ConfigureSubTabs(firmaTabs);

            var zakladniUdaje = new StackLayout { Padding = new Thickness(10) };
            zakladniUdaje.Children.Add(CreateEntry("Ičo", "Item.Ico"));
            var nazev = new Editor { Placeholder = "Název" };
            nazev.SetBinding(Editor.TextProperty, "Item.Nazev");
            zakladniUdaje.Children.Add(nazev);
            zakladniUdaje.Children.Add(CreateEntry("Název2", "Item.Nazev2"));
            zakladniUdaje.Children.Add(CreateEntry("Sídlo", "Item.Sidlo.ThisString"));
            zakladniUdaje.Children.Add(CreateEntry("Telefon", "Item.VychoziTelefon.ThisString"));
            zakladniUdaje.Children.Add(CreateEntry("Email", "Item.VychoziEmail.ThisString"));
            firmaTabs.Items.Add(new TabViewItem { HeaderText = "Základní údaje", Content = new ScrollView { Content = zakladniUdaje } });
            firmaTabs.Items.Add(new TabViewItem { HeaderText = "Popis", Content = new StackLayout { Padding = new Thickness(10) } });
            Tabs.Items.Add(new TabViewItem { HeaderText = "Firma", Content = firmaTabs });

            // Sklad
            SkladTabs = new DevExpress.XamarinForms.Navigation.TabView();
            SkladTabs.ItemHeaderTapped += SkladTabs_ItemHeaderTapped;
            ConfigureSubTabs(SkladTabs);

            var pohybyFiltr = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10) };
            pohybyFiltr.Children.Add(new Label { Text = "pouze prodeje" });
            pouzeprodeje = new Switch();
            pouzeprodeje.SetBinding(Switch.IsToggledProperty, "PouzeProdeje");
            pohybyFiltr.Children.Add(pouzeprodeje);
            pohybyFiltr.Children.Add(new Label { Text = "pouze zboží" });
            pouzezbozi = new Switch();
            pouzezbozi.SetBinding(Switch.IsToggledProperty, "PouzeZbozi");
            pohybyFiltr.Children.Add(pouzezbozi);

            var pohybyGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Never,
                IsColumnHeaderVisible = false,
                CellStyle = new CellStyle { FontSize = smallFontSize, Padding = new Thickness(10, 0, 10, 0) },
                ColumnHeaderStyle = new ColumnHeaderStyle { FontSize = smallFontSize, Padding = new Thickness(10) }
            };
            pohybyGrid.SetBinding(DataGridView.ItemsSourceProperty, "Pohyby");
            pohybyGrid.TapConfirmed += DataGridView_TapConfirmed;
            var pohybyColumn = new TemplateColumn { IsVisible = true, FieldName = "Oid", IsReadOnly = true, AllowSort = DevExpress.Utils.DefaultBoolean.False };
            pohybyColumn.DisplayTemplate = new DataTemplate(new ReceiptItemTemplate().LoadDataTemplate);
            pohybyGrid.Columns.Add(pohybyColumn);

            var pohybyRefresh = new RefreshView { Content = new Grid { Children = { pohybyGrid } } };
            pohybyRefresh.SetBinding(RefreshView.IsRefreshingProperty, "IsBusy");
            var pohybyLayout = new StackLayout { Children = { pohybyFiltr, pohybyRefresh } };
            SkladTabs.Items.Add(new TabViewItem { HeaderText = "Pohyby", Content = new Grid { Children = { pohybyLayout } } });

            var prodejeAdapter = new DevExpress.XamarinForms.Charts.SeriesDataAdapter { ArgumentDataMember = "Datum" };
            prodejeAdapter.SetBinding(DevExpress.XamarinForms.Charts.DataSourceAdapterBase.DataSourceProperty, "ProdejeVCase");
            prodejeAdapter.ValueDataMembers.Add(new DevExpress.XamarinForms.Charts.ValueDataMember { Type = DevExpress.XamarinForms.Charts.ValueType.Value, Member = "Castka" });
            var prodejeChart = new DevExpress.XamarinForms.Charts.ChartView { HeightRequest = 100D };
            prodejeChart.Series.Add(new DevExpress.XamarinForms.Charts.BarSeries { Data = prodejeAdapter });
            prodejeChart.AxisX = new DevExpress.XamarinForms.Charts.DateTimeAxisX
            {
                AggregationType = DevExpress.XamarinForms.Charts.AggregationType.Sum,
                MeasureUnit = DevExpress.XamarinForms.Charts.DateTimeMeasureUnit.Quarter,
                GridSpacing = 10,
                GridOffset = 10
            };
            prodejeChart.AxisY = new DevExpress.XamarinForms.Charts.NumericAxisY
            {
                Title = new DevExpress.XamarinForms.Charts.AxisTitle { Text = "Částka v Kč" },
                Label = new DevExpress.XamarinForms.Charts.AxisLabel { TextFormat = "#.#", Position = DevExpress.XamarinForms.Charts.AxisLabelPosition.Outside }
            };

            var prodejeGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Never,
                VerticalLineThickness = 0D,
                RowHeight = 50D,
                CellStyle = new CellStyle { FontSize = smallTextSize, Padding = new Thickness(10, 0, 10, 0) },
                ColumnHeaderStyle = new ColumnHeaderStyle { FontSize = smallTextSize, Padding = new Thickness(10) },
                TotalSummaryStyle = new TotalSummaryStyle { FontAttributes = FontAttributes.Bold, Padding = new Thickness(10) }
            };
            prodejeGrid.SetBinding(DataGridView.ItemsSourceProperty, "ProdejeZaTypy");
            prodejeGrid.Columns.Add(new TextColumn { FieldName = "Typ", MinWidth = 100D });
            prodejeGrid.Columns.Add(new NumberColumn { FieldName = "Rok3", Caption = "-3 roky", DisplayFormat = "f0" });
            prodejeGrid.Columns.Add(new NumberColumn { FieldName = "Rok2", Caption = "-2 roky", DisplayFormat = "f0" });
            prodejeGrid.Columns.Add(new NumberColumn { FieldName = "Rok1", Caption = "-1 rok", DisplayFormat = "f0" });
            prodejeGrid.TotalSummaries.Add(new GridColumnSummary { FieldName = "Rok3", Type = SummaryType.Sum, DisplayFormat = "f0" });
            prodejeGrid.TotalSummaries.Add(new GridColumnSummary { FieldName = "Rok2", Type = SummaryType.Sum, DisplayFormat = "f0" });
            prodejeGrid.TotalSummaries.Add(new GridColumnSummary { FieldName = "Rok1", Type = SummaryType.Sum, DisplayFormat = "f0" });

            SkladTabs.Items.Add(new TabViewItem { HeaderText = "Prodeje", Content = new StackLayout { Children = { prodejeChart, prodejeGrid } } });
            Tabs.Items.Add(new TabViewItem { HeaderText = "Sklad", Content = SkladTabs });

            // Slevy
            var slevyTabs = new DevExpress.XamarinForms.Navigation.TabView();
            slevyTabs.ItemHeaderTapped += SkladTabs_ItemHeaderTapped;
            ConfigureSubTabs(slevyTabs);

            var slevyGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Tap,
                IsColumnHeaderVisible = true,
                VerticalLineThickness = 0D,
                SortMode = GridSortMode.Single,
                AllowSort = true,
                CellStyle = new CellStyle { FontSize = smallFontSize, Padding = new Thickness(10, 0, 10, 0) },
                ColumnHeaderStyle = new ColumnHeaderStyle { FontSize = smallFontSize, Padding = new Thickness(10) }
            };
            slevyGrid.SetBinding(DataGridView.ItemsSourceProperty, "Item.Slevy");
            slevyGrid.SetBinding(DataGridView.IsReadOnlyProperty, "JeEditovan");
            var skupinaSlevColumn = new TemplateColumn { IsVisible = true, Caption = "Skupina slev", IsReadOnly = true, SortIndex = 1 };
            skupinaSlevColumn.SetBinding(GridColumn.FieldNameProperty, "Produkt.Nazev");
            slevyGrid.Columns.Add(skupinaSlevColumn);
            slevyGrid.Columns.Add(new NumberColumn { FieldName = "Sleva", Width = new GridLength(100), DisplayFormat = "0 '%'" });
            slevyTabs.Items.Add(new TabViewItem { HeaderText = "Slevy", Content = slevyGrid });

            var cenyGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Tap,
                IsColumnHeaderVisible = false,
                VerticalLineThickness = 0D
            };
            cenyGrid.SetBinding(DataGridView.ItemsSourceProperty, "Item.Nettoceny");
            var produktColumn = new TemplateColumn { IsVisible = true, IsReadOnly = true, SortIndex = 1 };
            produktColumn.SetBinding(GridColumn.FieldNameProperty, "Produkt.Nazev");
            cenyGrid.Columns.Add(produktColumn);
            cenyGrid.Columns.Add(new NumberColumn { FieldName = "Cena", Width = new GridLength(100), DisplayFormat = "n2" });
            slevyTabs.Items.Add(new TabViewItem { HeaderText = "Ceny", Content = cenyGrid });

            Tabs.Items.Add(new TabViewItem { HeaderText = "Slevy", Content = slevyTabs });

            // Saldo
            var saldoFiltr = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10) };
            saldoFiltr.Children.Add(new Label { Text = "pouze neuhrazené" });
            var pouzeNeuhrazene = new Switch();
            pouzeNeuhrazene.SetBinding(Switch.IsToggledProperty, "PouzeNeuhrazene");
            saldoFiltr.Children.Add(pouzeNeuhrazene);
            saldoFiltr.Children.Add(new Label { Text = "po slpatnosti" });
            pouzepossplatnosti = new Switch();
            pouzepossplatnosti.SetBinding(Switch.IsToggledProperty, "PouzePoSplatnosti");
            pouzepossplatnosti.SetBinding(VisualElement.IsVisibleProperty, "PouzeNeuhrazene");
            saldoFiltr.Children.Add(pouzepossplatnosti);

            var saldoGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Never,
                VerticalLineThickness = 0D,
                CellStyle = new CellStyle { FontSize = smallTextSize, Padding = new Thickness(10, 0, 10, 0) },
                ColumnHeaderStyle = new ColumnHeaderStyle { FontSize = smallTextSize, FontAttributes = FontAttributes.Bold, Padding = new Thickness(10) },
                TotalSummaryStyle = new TotalSummaryStyle { FontSize = smallTextSize, FontAttributes = FontAttributes.Bold, Padding = new Thickness(10) }
            };
            saldoGrid.SetBinding(DataGridView.ItemsSourceProperty, "Saldo");
            var polozkaColumn = new TemplateColumn { IsVisible = true, MinWidth = 120D, IsReadOnly = true, AllowSort = DevExpress.Utils.DefaultBoolean.False, Caption = "Položka" };
            polozkaColumn.SetBinding(GridColumn.FieldNameProperty, "DatumSplatnosti");
            saldoGrid.Columns.Add(polozkaColumn);
            saldoGrid.Columns.Add(new DateColumn { FieldName = "DatumSplatnosti", Caption = "Splatnost", DisplayFormat = "dd.MM.yyyy" });
            var myDluzimeColumn = new TextColumn { FieldName = "MyDluzime", DisplayFormat = "c0", Caption = "My dlužíme" };
            myDluzimeColumn.SetBinding(TextColumn.SuffixProperty, "Item.Kod");
            saldoGrid.Columns.Add(myDluzimeColumn);
            saldoGrid.Columns.Add(new TextColumn { FieldName = "OniDluzi", DisplayFormat = "c0", Caption = "Oni dluží" });
            saldoGrid.TotalSummaries.Add(new GridColumnSummary { FieldName = "MyDluzime", Type = SummaryType.Sum, DisplayFormat = "c0" });
            saldoGrid.TotalSummaries.Add(new GridColumnSummary { FieldName = "OniDluzi", Type = SummaryType.Sum, DisplayFormat = "c0" });

            var saldoRefresh = new RefreshView { Content = new Grid { Children = { saldoGrid } } };
            saldoRefresh.SetBinding(RefreshView.IsRefreshingProperty, "IsBusy");
            var saldoLayout = new StackLayout { Children = { saldoFiltr, saldoRefresh } };
            Tabs.Items.Add(new TabViewItem { HeaderText = "Saldo", Content = new Grid { Children = { saldoLayout } } });

            // Aktivity
            var aktivityGrid = new DataGridView
            {
                EditorShowMode = EditorShowMode.Tap,
                IsColumnHeaderVisible = false,
                VerticalLineThickness = 0D
            };
            aktivityGrid.SetBinding(DataGridView.ItemsSourceProperty, "Aktivity");
            var zacatekColumn = new TemplateColumn { IsVisible = true, IsReadOnly = true, SortIndex = 1 };
            zacatekColumn.SetBinding(GridColumn.FieldNameProperty, "Zacatek");
            zacatekColumn.DisplayTemplate = new DataTemplate(new EntryItemTemplate().LoadDataTemplate);
            aktivityGrid.Columns.Add(zacatekColumn);
            Tabs.Items.Add(new TabViewItem { HeaderText = "Aktivity", Content = new Grid { Children = { new StackLayout { Children = { aktivityGrid } } } } });

            // Dokumenty
            Tabs.Items.Add(new TabViewItem { HeaderText = "Dokumenty", Content = new StackLayout { Children = { new Torravio.Mobile.Components.DokumentyList() } } });

            Content = new Grid { Children = { Tabs } };
        }

        /// <summary>
        /// Entry.Text binds two-way by default, so edits write straight back to the bound path on
        /// the view model.
        /// </summary>
        private static Entry CreateEntry(string placeholder, string path)
        {
            var entry = new Entry { Placeholder = placeholder };
            entry.SetBinding(Entry.TextProperty, path);
            return entry;
        }

        private static void ConfigureSubTabs(DevExpress.XamarinForms.Navigation.TabView tabView)
        {
            // Swiping is turned off so a tab can only be changed by tapping its header, which is
            // the event that triggers the lazy loads.
            tabView.SwipeEnabled = false;
            // Sub-tabs use centred 12-point headers on white with blue selection, the reverse of
            // the top strip.
            tabView.HeaderPanelContentAlignment = DevExpress.XamarinForms.Navigation.ContentAlignment.Center;
            tabView.HeaderPanelPosition = DevExpress.XamarinForms.Navigation.Position.Top;
            tabView.HeaderPanelIndent = 0D;
            tabView.VerticalOptions = LayoutOptions.FillAndExpand;
            tabView.ItemHeaderFontSize = 12D;
            tabView.HeaderPanelBackgroundColor = Color.White;
            tabView.ItemHeaderTextColor = Color.Black;
            tabView.SelectedItemHeaderTextColor = Color.FromHex("#2196F3");
            tabView.SelectedItemIndicatorColor = Color.FromHex("#2196F3");
            tabView.SelectedItemIndicatorHeight = 4;
            tabView.SelectedItemHeaderBackgroundColor = Color.White;
        }

        #endregion Konstruktory
    }
}
