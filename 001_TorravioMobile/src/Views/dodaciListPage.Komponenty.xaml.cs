/*
 * Builds the page's tab view, header form, rows list and floating buttons. InitializeComponent
 * loads the XAML at runtime through __InitComponentRuntime when a resource loader or file provider
 * can supply it, and otherwise builds the same tree in code. Both paths fill the named fields.
 */
using System;
using System.ComponentModel;
using System.IO;
using DevExpress.XamarinForms.Navigation;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Torravio.Mobile.Views
{
	public partial class dodaciListPage : DetailPage
	{
		// the page has no XAML, so the named elements and the template's links that XamlG would declare are declared here
		private dodaciListPage self;
		private global::DevExpress.XamarinForms.Navigation.TabView Tabs;
		private global::Xamarin.Forms.CollectionView ItemsListView;

		private sealed partial class mn
		{
			/// <summary>
			/// Ancestors of the row template, nearest first, from the template up to the page
			/// itself.
			/// </summary>
			internal object[] parentValues;
			internal dodaciListPage root;
		}

		/// <summary>Loads the page from the XAML a resource loader or file provider supplies.</summary>
		private void __InitComponentRuntime()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(dodaciListPage));
			// The names looked up here must match the names registered in the code-built path, or
			// the fields lose their elements.
			self = global::Xamarin.Forms.NameScopeExtensions.FindByName<dodaciListPage>(this, "self");
			Tabs = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DevExpress.XamarinForms.Navigation.TabView>(this, "Tabs");
			ItemsListView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView>(this, "ItemsListView");
		}

		/// <summary>
		/// Falls back to runtime XAML loading when a resource loader or file provider supplies
		/// content.
		/// </summary>
		private void InitializeComponent()
		{
			if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled && global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery
			{
				AssemblyName = ((global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Torravio.Mobile.Views.dodaciListPage))).Assembly).GetName(),
				ResourcePath = "Views/dodaciListPage.xaml",
				Instance = this
			})) {
				__InitComponentRuntime ();
				return;
			}
			if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
				__InitComponentRuntime ();
				return;
			}
			var __intance1 = new global::Xamarin.Forms.Xaml.BindingExtension();
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance1, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 12, 14);
			var __intance2 = new global::Torravio.Mobile.Views.ByteArrayToImageSourceConverter();
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance2, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 15, 14);
			var __intance3 = new global::Torravio.Mobile.Views.NumberToColorConverter();
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance3, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 16, 14);
			var __intance4 = new global::Torravio.Mobile.Views.AnyTextToLogicalConverter();
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance4, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 17, 14);
			var resources = new global::Xamarin.Forms.ResourceDictionary();
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (resources, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 14, 10);
			{
				var __intance6 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance6, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 21, 198);
				var __intance7 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance7, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 21, 382);
				var __intance8 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance8, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 26, 44);
				var __intance9 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance9, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 26, 72);
				var __intance10 = new global::Torravio.Mobile.Components.AXDateEdit();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance10, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 26, 30);
				var __intance11 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance11, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 27, 65);
				var __intance12 = new global::Torravio.Mobile.Components.Hledacek2();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance12, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 27, 30);
				var __intance13 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance13, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 28, 61);
				var __intance14 = new global::Torravio.Mobile.Components.AxEntry();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance14, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 28, 30);
				var __intance15 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance15, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 29, 65);
				var __intance16 = new global::Torravio.Mobile.Components.Hledacek2();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance16, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 29, 30);
				var __intance17 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance17, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 30, 63);
				var __intance18 = new global::Torravio.Mobile.Components.Hledacek2();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance18, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 30, 30);
				var __intance19 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance19, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 31, 64);
				var __intance20 = new global::Torravio.Mobile.Components.Hledacek2();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance20, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 31, 30);
				var __intance21 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance21, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 32, 66);
				var __intance22 = new global::Torravio.Mobile.Components.NumericEntry();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance22, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 32, 30);
				var __intance23 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance23, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 33, 61);
				var __intance24 = new global::Torravio.Mobile.Components.AxEntry();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance24, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 33, 30);
				var __intance25 = new global::Xamarin.Forms.StackLayout();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance25, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 25, 26);
				var __intance26 = new global::Xamarin.Forms.ScrollView();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance26, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 24, 22);
				var __intance27 = new global::DevExpress.XamarinForms.Navigation.TabViewItem();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance27, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 22, 14);
				var __intance28 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance28, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 42, 68);
				var __intance29 = new global::Xamarin.Forms.DataTemplate();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance29, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 45, 38);
				var __intance30 = new global::Xamarin.Forms.CollectionView();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance30, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 42, 30);
				var __intance31 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance31, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 163, 61);
				var __intance32 = new global::Torravio.Mobile.Components.AXLabel();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance32, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 163, 34);
				var __intance33 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance33, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 164, 40);
				var __intance34 = new global::Xamarin.Forms.Label();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance34, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 164, 34);
				var __intance35 = new global::Xamarin.Forms.StackLayout();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance35, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 162, 30);
				var __intance36 = new global::Xamarin.Forms.StackLayout();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance36, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 41, 26);
				var __intance37 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance37, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 170, 56);
				var __intance38 = new global::Torravio.Mobile.Components.FloatingActionButtonImage();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance38, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 168, 26);
				var __intance39 = new global::Xamarin.Forms.Grid();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance39, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 40, 22);
				var __intance40 = new global::DevExpress.XamarinForms.Navigation.TabViewItem();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance40, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 38, 14);
				var __intance41 = new global::DevExpress.XamarinForms.Navigation.TabView();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance41, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 21, 10);
				var __intance42 = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance42, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 180, 39);
				var __intance43 = new global::Torravio.Mobile.Components.FloatingActionButtonImage();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance43, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 178, 9);
				var __intance44 = new global::Torravio.Mobile.Views.DetailPageGrid();
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance44, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 20, 6);
				var __intance0 = this;
				global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo (__intance0, new global::System.Uri ($"Views\\dodaciListPage.xaml;assembly=" + "Torravio.Mobile", System.UriKind.Relative), 2, 2);
				global::Xamarin.Forms.Internals.INameScope namescope;
				var __intance5 = namescope = global::Xamarin.Forms.Internals.NameScope.GetNameScope((global::Xamarin.Forms.BindableObject)__intance0) ?? new global::Xamarin.Forms.Internals.NameScope();
				global::Xamarin.Forms.Internals.NameScope.SetNameScope ((global::Xamarin.Forms.BindableObject)__intance0, namescope);
				namescope.RegisterName ("self", __intance0);
				if (__intance0.StyleId == null) __intance0.StyleId = "self";
				namescope.RegisterName ("Tabs", __intance41);
				if (__intance41.StyleId == null) __intance41.StyleId = "Tabs";
				namescope.RegisterName ("ItemsListView", __intance30);
				if (__intance30.StyleId == null) __intance30.StyleId = "ItemsListView";
				self = __intance0;
				Tabs = __intance41;
				ItemsListView = __intance30;
				__intance0.Resources = resources;
				resources.Add ("byte2image", __intance2);
				resources.Add ("number2color", __intance3);
				resources.Add ("anytext", __intance4);
				__intance1.Path = "Title";
				var __nsp1 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance1).ProvideValue (null);
				__intance0.SetBinding (global::Xamarin.Forms.Page.TitleProperty, __nsp1);
				__intance0.Resources = resources;
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.SwipeEnabledProperty, false);
				__intance41.SetValue (global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.ItemHeaderPaddingProperty, new global::Xamarin.Forms.Thickness (2));
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.HeaderPanelItemSpacingProperty, 0d);
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.HeaderPanelContentAlignmentProperty, global::DevExpress.XamarinForms.Navigation.ContentAlignment.Start);
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.ItemHeaderFontSizeProperty, 16d);
				__intance6.Path = "NavBarColor";
				var __nsp7 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance6).ProvideValue (null);
				__intance41.SetBinding (global::DevExpress.XamarinForms.Navigation.TabView.HeaderPanelBackgroundColorProperty, __nsp7);
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.ItemHeaderTextColorProperty, global::Xamarin.Forms.Color.White);
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.SelectedItemHeaderTextColorProperty, global::Xamarin.Forms.Color.White);
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.SelectedItemIndicatorColorProperty, global::Xamarin.Forms.Color.White);
				__intance41.SetValue (global::DevExpress.XamarinForms.Navigation.TabView.SelectedItemIndicatorHeightProperty, 4d);
				__intance7.Path = "NavBarColor";
				var __nsp8 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance7).ProvideValue (null);
				__intance41.SetBinding (global::DevExpress.XamarinForms.Navigation.TabView.SelectedItemHeaderBackgroundColorProperty, __nsp8);
				__intance27.SetValue (global::DevExpress.XamarinForms.Navigation.TabViewItem.HeaderTextProperty, "Hlavička");
				__intance25.SetValue (global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness (10));
				__intance8.Path = "Item.Datum";
				var __nsp9 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance8).ProvideValue (null);
				__intance10.SetBinding (global::DevExpress.XamarinForms.Editors.DateEdit.DateProperty, __nsp9);
				__intance9.Path = "JeEditovan";
				var __nsp10 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance9).ProvideValue (null);
				__intance10.SetBinding (global::Xamarin.Forms.VisualElement.IsEnabledProperty, __nsp10);
				__intance25.Children.Add (__intance10);
				__intance12.SetValue (global::Torravio.Mobile.Components.Hledacek2.PlaceholderProperty, "Subjekt");
				__intance11.Path = "Item.Subjekt.ThisString";
				var __nsp11 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance11).ProvideValue (null);
				__intance12.SetBinding (global::Torravio.Mobile.Components.Hledacek2.TextProperty, __nsp11);
				__intance25.Children.Add (__intance12);
				__intance14.SetValue (global::Xamarin.Forms.Entry.PlaceholderProperty, "Název");
				__intance13.Path = "Item.PravniSubjektJmeno";
				var __nsp12 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance13).ProvideValue (null);
				__intance14.SetBinding (global::Xamarin.Forms.Entry.TextProperty, __nsp12);
				__intance25.Children.Add (__intance14);
				__intance16.SetValue (global::Torravio.Mobile.Components.Hledacek2.PlaceholderProperty, "Zakázka");
				__intance15.Path = "Item.Zakazka.ThisString";
				var __nsp13 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance15).ProvideValue (null);
				__intance16.SetBinding (global::Torravio.Mobile.Components.Hledacek2.TextProperty, __nsp13);
				__intance25.Children.Add (__intance16);
				__intance18.SetValue (global::Torravio.Mobile.Components.Hledacek2.PlaceholderProperty, "Sklad");
				__intance17.Path = "Item.Sklad.ThisString";
				var __nsp14 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance17).ProvideValue (null);
				__intance18.SetBinding (global::Torravio.Mobile.Components.Hledacek2.TextProperty, __nsp14);
				__intance25.Children.Add (__intance18);
				__intance20.SetValue (global::Torravio.Mobile.Components.Hledacek2.PlaceholderProperty, "Lokace");
				__intance19.Path = "Item.Lokace.Kod";
				var __nsp15 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance19).ProvideValue (null);
				__intance20.SetBinding (global::Torravio.Mobile.Components.Hledacek2.TextProperty, __nsp15);
				__intance25.Children.Add (__intance20);
				__intance22.SetValue (global::Xamarin.Forms.Entry.PlaceholderProperty, "Sleva");
				__intance21.Mode = global::Xamarin.Forms.BindingMode.OneWay;
				__intance21.Path = "Item.Sleva";
				var __nsp16 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance21).ProvideValue (null);
				__intance22.SetBinding (global::Xamarin.Forms.Entry.TextProperty, __nsp16);
				__intance22.SetValue (global::Xamarin.Forms.InputView.KeyboardProperty, new global::Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString ("Numeric"));
				__intance25.Children.Add (__intance22);
				__intance24.SetValue (global::Xamarin.Forms.Entry.PlaceholderProperty, "Popis");
				__intance23.Path = "Item.Popis.ThisString";
				var __nsp17 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance23).ProvideValue (null);
				__intance24.SetBinding (global::Xamarin.Forms.Entry.TextProperty, __nsp17);
				__intance25.Children.Add (__intance24);
				__intance26.Content = __intance25;
				__intance27.SetValue (global::DevExpress.XamarinForms.Navigation.TabViewItem.ContentProperty, __intance26);
				__intance41.Items.Add (__intance27);
				__intance40.SetValue (global::DevExpress.XamarinForms.Navigation.TabViewItem.HeaderTextProperty, "Řádky");
				__intance28.Path = "Radky";
				var __nsp18 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance28).ProvideValue (null);
				__intance30.SetBinding (global::Xamarin.Forms.ItemsView.ItemsSourceProperty, __nsp18);
				__intance30.SetValue (global::Xamarin.Forms.SelectableItemsView.SelectionModeProperty, global::Xamarin.Forms.SelectionMode.Single);
				var mp0 = new global::Torravio.Mobile.Views.dodaciListPage.mn();
				var temporalConstructor0 = new object[8] {
						__intance29,
						__intance30,
						__intance36,
						__intance39,
						__intance40,
						__intance41,
						__intance44,
						__intance0
					};
				mp0.parentValues = temporalConstructor0;
				mp0.root = __intance0;
				((global::Xamarin.Forms.Internals.IDataTemplate)__intance29).LoadTemplate = new System.Func<object> (mp0.LoadDataTemplate);
				__intance30.SetValue (global::Xamarin.Forms.ItemsView.ItemTemplateProperty, __intance29);
				__intance36.Children.Add (__intance30);
				__intance35.SetValue (global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
				__intance35.SetValue (global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness (15, 0, 0, 0));
				__intance35.SetValue (global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color (232.0 / 255.0, 241.0 / 255.0, 242.0 / 255.0, 1.0));
				__intance35.SetValue (global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
				__intance35.SetValue (global::Xamarin.Forms.VisualElement.HeightRequestProperty, 60.0);
				__intance32.SetValue (global::Xamarin.Forms.Label.TextProperty, "\uF5FD");
				__intance31.Key = "FontAwesomeSolid";
				var __nsp22 = __intance31;
				var serviceProvider0 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider ();
				var service0 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider (new object[8] {
						__intance32,
						__intance35,
						__intance36,
						__intance39,
						__intance40,
						__intance41,
						__intance44,
						__intance0
					}, global::Xamarin.Forms.Label.FontFamilyProperty, __intance5);
				var referenceSource0 = service0;
				serviceProvider0.Add (typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget),service0);
				serviceProvider0.Add (typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), referenceSource0);
				var serviceProvider1 = serviceProvider0;
				var namespaces1 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver ();
				namespaces1.Add ("", "http://xamarin.com/schemas/2014/forms");
				namespaces1.Add ("x", "http://schemas.microsoft.com/winfx/2009/xaml");
				namespaces1.Add ("d", "http://xamarin.com/schemas/2014/forms/design");
				namespaces1.Add ("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
				namespaces1.Add ("ax", "clr-namespace:Torravio.Mobile.Components");
				namespaces1.Add ("views", "clr-namespace:Torravio.Mobile.Views");
				namespaces1.Add ("dxn", "clr-namespace:DevExpress.XamarinForms.Navigation;assembly=DevExpress.XamarinForms.Navigation");
				namespaces1.Add ("dxg", "clr-namespace:DevExpress.XamarinForms.DataGrid;assembly=DevExpress.XamarinForms.Grid");
				var service1 = new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver (namespaces1, (global::System.Reflection.IntrospectionExtensions.GetTypeInfo (typeof(global::Torravio.Mobile.Views.dodaciListPage))).Assembly);
				serviceProvider1.Add (typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), service1);
				serviceProvider1.Add (typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider),  new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider (new global::Xamarin.Forms.Xaml.XmlLineInfo (163, 61)));
				var __v10 = __nsp22.ProvideValue (serviceProvider1);
				__intance32.FontFamily = (string)__v10;
				__intance32.SetValue (global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
				__intance32.SetValue (global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color (232.0 / 255.0, 241.0 / 255.0, 242.0 / 255.0, 1.0));
				var fontSize1 = __intance32;
				var bp10 = global::Xamarin.Forms.Label.FontSizeProperty;
				var cvt11 = new global::Xamarin.Forms.FontSizeConverter ();
				var invariantString11 = "Body";
				var serviceProvider2 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider ();
				var service2 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider (new object[8] {
						__intance32,
						__intance35,
						__intance36,
						__intance39,
						__intance40,
						__intance41,
						__intance44,
						__intance0
					}, global::Xamarin.Forms.Label.FontSizeProperty, __intance5);
				var referenceSource1 = service2;
				serviceProvider2.Add (typeof(global::Xamarin.Forms.Xaml .IProvideValueTarget), service2);
				serviceProvider2.Add (typeof(global::Xamarin.Forms.Xaml .IReferenceProvider), referenceSource1);
				var serviceProvider3 = serviceProvider2;
				var namespaces3 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver ();
				namespaces3.Add ("", "http://xamarin.com/schemas/2014/forms");
				namespaces3.Add ("x", "http://schemas.microsoft.com/winfx/2009/xaml");
				namespaces3.Add ("d", "http://xamarin.com/schemas/2014/forms/design");
				namespaces3.Add ("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
				namespaces3.Add ("ax", "clr-namespace:Torravio.Mobile.Components");
				namespaces3.Add ("views", "clr-namespace:Torravio.Mobile.Views");
				namespaces3.Add ("dxn", "clr-namespace:DevExpress.XamarinForms.Navigation;assembly=DevExpress.XamarinForms.Navigation");
				namespaces3.Add ("dxg", "clr-namespace:DevExpress.XamarinForms.DataGrid;assembly=DevExpress.XamarinForms.Grid");
				var service3 = new global::Xamarin.Forms.Xaml.Internals .XamlTypeResolver (namespaces3, (global::System.Reflection .IntrospectionExtensions.GetTypeInfo (typeof(global::Torravio.Mobile.Views.dodaciListPage)))
					.Assembly);
				serviceProvider3.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), service3);
				serviceProvider3.Add (typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider),  new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider (new global::Xamarin.Forms.Xaml.XmlLineInfo (163, 169)));
				fontSize1.SetValue (bp10, ((global::Xamarin.Forms.IExtendedTypeConverter)cvt11).ConvertFromInvariantString (invariantString11, serviceProvider3));
				__intance35.Children.Add (__intance32);
				__intance33.Path = "MnozstviRadkyCelkem";
				var __nsp24 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance33).ProvideValue (null);
				__intance34.SetBinding (global::Xamarin.Forms.Label.TextProperty, __nsp24);
				var fontSize2 = __intance34;
				var bp12 = global::Xamarin.Forms.Label.FontSizeProperty;
				var cvt13 = new global::Xamarin.Forms.FontSizeConverter ();
				var invariantString13 = "Body";
				var serviceProvider4 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider ();
				var service4 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider (new object[8] {
						__intance34,
						__intance35,
						__intance36,
						__intance39,
						__intance40,
						__intance41,
						__intance44,
						__intance0
					}, global::Xamarin.Forms.Label.FontSizeProperty, __intance5);
				var referenceSource2 = service4;
				serviceProvider4.Add (typeof(global::Xamarin.Forms.Xaml .IProvideValueTarget), service4);
				serviceProvider4.Add (typeof(global::Xamarin.Forms.Xaml .IReferenceProvider), referenceSource2);
				var serviceProvider5 = serviceProvider4;
				var namespaces5 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver ();
				namespaces5.Add ("", "http://xamarin.com/schemas/2014/forms");
				namespaces5.Add ("x", "http://schemas.microsoft.com/winfx/2009/xaml");
				namespaces5.Add ("d", "http://xamarin.com/schemas/2014/forms/design");
				namespaces5.Add ("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
				namespaces5.Add ("ax", "clr-namespace:Torravio.Mobile.Components");
				namespaces5.Add ("views", "clr-namespace:Torravio.Mobile.Views");
				namespaces5.Add ("dxn", "clr-namespace:DevExpress.XamarinForms.Navigation;assembly=DevExpress.XamarinForms.Navigation");
				namespaces5.Add ("dxg", "clr-namespace:DevExpress.XamarinForms.DataGrid;assembly=DevExpress.XamarinForms.Grid");
				var service5 = new global::Xamarin.Forms.Xaml.Internals .XamlTypeResolver (namespaces5, (global::System.Reflection .IntrospectionExtensions.GetTypeInfo (typeof(global::Torravio.Mobile.Views.dodaciListPage)))
					.Assembly);
				serviceProvider5.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), service5);
				serviceProvider5.Add (typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider),  new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider (new global::Xamarin.Forms.Xaml.XmlLineInfo (164, 78)));
				fontSize2.SetValue (bp12, ((global::Xamarin.Forms.IExtendedTypeConverter)cvt13).ConvertFromInvariantString (invariantString13, serviceProvider5));
				__intance34.SetValue (global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString ("Bold"));
				__intance34.SetValue (global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
				__intance34.SetValue (global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.StartAndExpand);
				__intance34.SetValue (global::Xamarin.Forms.Grid.ColumnProperty, 0);
				__intance34.SetValue (global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color (232.0 / 255.0, 241.0 / 255.0, 242.0 / 255.0, 1.0));
				__intance35.Children.Add (__intance34);
				__intance36.Children.Add (__intance35);
				__intance39.Children.Add (__intance36);
				__intance38.SetValue (global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness (15, 15, 90, 15));
				__intance38.SetValue (global::Xamarin.Forms.VisualElement.HeightRequestProperty, 60.0);
				__intance38.SetValue (global::Xamarin.Forms.VisualElement.WidthRequestProperty, 60.0);
				__intance38.SetValue (global::Xamarin.Forms.Button.CornerRadiusProperty, 30);
				__intance38.SetValue (global::Xamarin.Forms.Button.TextProperty, "\uF067");
				var fontSize0 = __intance38;
				var bp14 = global::Xamarin.Forms.Button.FontSizeProperty;
				var cvt15 = new global::Xamarin.Forms.FontSizeConverter();
				var invariantString15 = "24";
				var serviceProvider6 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
				var service6 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[6] {
						__intance38,
						__intance39,
						__intance40,
						__intance41,
						__intance44,
						__intance0
					}, global::Xamarin.Forms.Button.FontSizeProperty, __intance5);
				var referenceSource3 = service6;
				serviceProvider6.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), service6);
				serviceProvider6.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), referenceSource3);
				var serviceProvider7 = serviceProvider6;
				var namespaces7 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
				namespaces7.Add("", "http://xamarin.com/schemas/2014/forms");
				namespaces7.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
				namespaces7.Add("d", "http://xamarin.com/schemas/2014/forms/design");
				namespaces7.Add("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
				namespaces7.Add("ax", "clr-namespace:Torravio.Mobile.Components");
				namespaces7.Add("views", "clr-namespace:Torravio.Mobile.Views");
				namespaces7.Add("dxn", "clr-namespace:DevExpress.XamarinForms.Navigation;assembly=DevExpress.XamarinForms.Navigation");
				namespaces7.Add("dxg", "clr-namespace:DevExpress.XamarinForms.DataGrid;assembly=DevExpress.XamarinForms.Grid");
				var service7 = new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(namespaces7, (global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Torravio.Mobile.Views.dodaciListPage)))
					.Assembly);
				serviceProvider7.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), service7);
				serviceProvider7.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(169, 59)));
				fontSize0.SetValue(bp14, ((global::Xamarin.Forms.IExtendedTypeConverter)cvt15).ConvertFromInvariantString(invariantString15, serviceProvider7));
				__intance37.Path = "JeEditovan";
				var __nsp27 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance37).ProvideValue(null);
				__intance38.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, __nsp27);
				__intance38.ItemTapped += __intance0.FloatingActionButtonImage_ItemTapped;
				__intance39.Children.Add(__intance38);
				__intance40.SetValue(global::DevExpress.XamarinForms.Navigation.TabViewItem.ContentProperty, __intance39);
				__intance41.Items.Add(__intance40);
				__intance44.Children.Add(__intance41);
				__intance43.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(15));
				__intance43.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 60.0);
				__intance43.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 60.0);
				__intance43.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, 30);
				__intance43.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.EndAndExpand);
				__intance43.SetValue(global::Xamarin.Forms.Button.TextProperty, "\uF02A");
				var fontSize3 = __intance43;
				var bp16 = global::Xamarin.Forms.Button.FontSizeProperty;
				var cvt17 = new global::Xamarin.Forms.FontSizeConverter();
				var invariantString17 = "24";
				var serviceProvider8 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
				var service8 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[3] {
						__intance43,
						__intance44,
						__intance0
					}, global::Xamarin.Forms.Button.FontSizeProperty, __intance5);
				var referenceSource4 = service8;
				serviceProvider8.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), service8);
				serviceProvider8.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), referenceSource4);
				var serviceProvider9 = serviceProvider8;
				var namespaces9 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
				namespaces9.Add("", "http://xamarin.com/schemas/2014/forms");
				namespaces9.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
				namespaces9.Add("d", "http://xamarin.com/schemas/2014/forms/design");
				namespaces9.Add("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
				namespaces9.Add("ax", "clr-namespace:Torravio.Mobile.Components");
				namespaces9.Add("views", "clr-namespace:Torravio.Mobile.Views");
				namespaces9.Add("dxn", "clr-namespace:DevExpress.XamarinForms.Navigation;assembly=DevExpress.XamarinForms.Navigation");
				namespaces9.Add("dxg", "clr-namespace:DevExpress.XamarinForms.DataGrid;assembly=DevExpress.XamarinForms.Grid");
				var service9 = new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(namespaces9, (global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Torravio.Mobile.Views.dodaciListPage)))
					.Assembly);
				serviceProvider9.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), service9);
				serviceProvider9.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(179, 91)));
				fontSize3.SetValue(bp16, ((global::Xamarin.Forms.IExtendedTypeConverter)cvt17).ConvertFromInvariantString(invariantString17, serviceProvider9));
				__intance42.Path = "JeEditovan";
				var __nsp30 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__intance42).ProvideValue(null);
				__intance43.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, __nsp30);
				__intance43.ItemTapped += __intance0.FloatingActionButtonImage_ItemTapped_1;
				__intance44.Children.Add(__intance43);
				__intance0.SetValue(global::Xamarin.Forms.ContentPage.ContentProperty, __intance44);
			}
		}
	}
}
