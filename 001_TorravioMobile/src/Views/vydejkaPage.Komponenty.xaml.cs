/*
 * Builds the whole page in code, with no XAML: a tab view with a header form bound to Item and a
 * rows tab that lists Radky using the CreateItemView template, with a total bar and two floating
 * buttons.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.Xpo;
using Torravio.Mobile.Components;
using System.Xml.Serialization;
using Alvilia.Komunikace;
using Torravio.Framework.Core;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.Editors;

namespace Torravio.Mobile.Views
{
	public partial class vydejkaPage : DetailPage
	{
		// the page has no XAML, so the named elements XamlG would declare are declared here
		private vydejkaPage self;
		/// <summary>
		/// Set in InitializeComponent, which adds the header tab and then the rows tab.
		/// </summary>
		private TabView Tabs;
		/// <summary>
		/// Each row comes from CreateItemView, and a tap on it reaches ToggleUkazatDoklad.
		/// </summary>
		private Xamarin.Forms.CollectionView ItemsListView;
		/// <summary>
		/// Builds the page in code; bindings assume a BindingContext exposing Item, Radky,
		/// JeEditovan and NavBarColor. Both floating buttons show only while JeEditovan is true.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			resources.Add("number2color", new NumberToColorConverter());
			resources.Add("anytext", new AnyTextToLogicalConverter());
			Resources = resources;
			SetBinding(Page.TitleProperty, new Binding("Title"));

			self = this;

			Tabs = new TabView();
			Tabs.SetValue(TabView.SwipeEnabledProperty, false);
			Tabs.VerticalOptions = LayoutOptions.FillAndExpand;
			Tabs.SetValue(TabView.ItemHeaderPaddingProperty, new Thickness(2d));
			Tabs.SetValue(TabView.HeaderPanelItemSpacingProperty, 0d);
			Tabs.SetValue(TabView.HeaderPanelContentAlignmentProperty, DevExpress.XamarinForms.Navigation.ContentAlignment.Start);
			Tabs.SetValue(TabView.ItemHeaderFontSizeProperty, 16d);
			Tabs.SetBinding(TabView.HeaderPanelBackgroundColorProperty, new Binding("NavBarColor"));
			Tabs.SetValue(TabView.ItemHeaderTextColorProperty, Color.White);
			Tabs.SetValue(TabView.SelectedItemHeaderTextColorProperty, Color.White);
			Tabs.SetValue(TabView.SelectedItemIndicatorColorProperty, Color.White);
			Tabs.SetValue(TabView.SelectedItemIndicatorHeightProperty, 4d);
			Tabs.SetBinding(TabView.SelectedItemHeaderBackgroundColorProperty, new Binding("NavBarColor"));

			// Hlavička
			var headerTab = new TabViewItem();
			headerTab.SetValue(TabViewItem.HeaderTextProperty, "Hlavička");

			var headerStack = new StackLayout { Padding = new Thickness(10d) };

			var datum = new AXDateEdit();
			datum.SetValue(EditBase.LabelTextProperty, "Datum");
			datum.SetBinding(DateEdit.DateProperty, new Binding("Item.Datum"));
			datum.SetBinding(VisualElement.IsEnabledProperty, new Binding("JeEditovan"));
			headerStack.Children.Add(datum);

			var zeSkladu = new Hledacek2();
			zeSkladu.SetValue(Hledacek2.PlaceholderProperty, "Ze skladu");
			zeSkladu.SetBinding(Hledacek2.TextProperty, new Binding("Item.Sklad.ThisString"));
			headerStack.Children.Add(zeSkladu);

			var naSklad = new Hledacek2();
			naSklad.SetValue(Hledacek2.PlaceholderProperty, "Na sklad");
			naSklad.SetBinding(Hledacek2.TextProperty, new Binding("Item.NaSklad.ThisString"));
			headerStack.Children.Add(naSklad);

			var zakazka = new Hledacek2();
			zakazka.SetValue(Hledacek2.PlaceholderProperty, "Zakázka");
			zakazka.SetBinding(Hledacek2.TextProperty, new Binding("Item.Zakazka.ThisString"));
			headerStack.Children.Add(zakazka);

			var subjekt = new Hledacek2();
			subjekt.SetValue(Hledacek2.PlaceholderProperty, "Subjekt");
			subjekt.SetBinding(Hledacek2.TextProperty, new Binding("Item.Subjekt.ThisString"));
			headerStack.Children.Add(subjekt);

			var popis = new AxEditor();
			popis.SetValue(Editor.PlaceholderProperty, "Popis");
			popis.SetBinding(Editor.TextProperty, new Binding("Item.Popis.ThisString"));
			headerStack.Children.Add(popis);

			headerTab.SetValue(TabViewItem.ContentProperty, new ScrollView { Content = headerStack });
			Tabs.Items.Add(headerTab);

			// Řádky
			var radkyTab = new TabViewItem();
			radkyTab.SetValue(TabViewItem.HeaderTextProperty, "Řádky");

			var radkyGrid = new Grid();
			var radkyStack = new StackLayout();

			ItemsListView = new CollectionView();
			ItemsListView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Radky"));
			ItemsListView.SelectionMode = SelectionMode.Single;
			ItemsListView.ItemTemplate = new DataTemplate(CreateItemView);
			radkyStack.Children.Add(ItemsListView);

			var souhrn = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(15d, 0d, 0d, 0d),
				BackgroundColor = Color.FromHex("#E8F1F2"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 60d
			};

			var ikona = new AXLabel();
			ikona.Text = "\uF5FD";
			ikona.FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"];
			ikona.VerticalOptions = LayoutOptions.CenterAndExpand;
			ikona.BackgroundColor = Color.Transparent;
			ikona.FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label));
			souhrn.Children.Add(ikona);

			var mnozstvi = new Label();
			mnozstvi.SetBinding(Label.TextProperty, new Binding("MnozstviRadkyCelkem"));
			mnozstvi.FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label));
			mnozstvi.FontAttributes = FontAttributes.Bold;
			mnozstvi.VerticalOptions = LayoutOptions.CenterAndExpand;
			mnozstvi.HorizontalOptions = LayoutOptions.StartAndExpand;
			Grid.SetColumn(mnozstvi, 0);
			mnozstvi.BackgroundColor = Color.Transparent;
			souhrn.Children.Add(mnozstvi);

			radkyStack.Children.Add(souhrn);
			radkyGrid.Children.Add(radkyStack);

			var pridatRadek = new FloatingActionButtonImage();
			pridatRadek.Margin = new Thickness(15d, 15d, 90d, 15d);
			pridatRadek.HeightRequest = 60d;
			pridatRadek.WidthRequest = 60d;
			pridatRadek.SetValue(Button.CornerRadiusProperty, 30);
			pridatRadek.SetValue(Button.TextProperty, "\uF067");
			pridatRadek.SetValue(Button.FontSizeProperty, 24d);
			pridatRadek.SetBinding(VisualElement.IsVisibleProperty, new Binding("JeEditovan"));
			pridatRadek.ItemTapped += FloatingActionButtonImage_ItemTapped;
			radkyGrid.Children.Add(pridatRadek);

			radkyTab.SetValue(TabViewItem.ContentProperty, radkyGrid);
			Tabs.Items.Add(radkyTab);

			var pageGrid = new DetailPageGrid();
			pageGrid.Children.Add(Tabs);

			var skenovat = new FloatingActionButtonImage();
			skenovat.Margin = new Thickness(15d);
			skenovat.HeightRequest = 60d;
			skenovat.WidthRequest = 60d;
			skenovat.SetValue(Button.CornerRadiusProperty, 30);
			skenovat.HorizontalOptions = LayoutOptions.EndAndExpand;
			skenovat.SetValue(Button.TextProperty, "\uF02A");
			skenovat.SetValue(Button.FontSizeProperty, 24d);
			skenovat.SetBinding(VisualElement.IsVisibleProperty, new Binding("JeEditovan"));
			skenovat.ItemTapped += FloatingActionButtonImage_ItemTapped_1;
			pageGrid.Children.Add(skenovat);

			Content = pageGrid;
		}
	}
}
