/*
 * Part of the firmaPage detail page: it builds three list item templates in code and exposes the
 * XPO data server session provider taken from the plugin parent. Both constructors run
 * InitializeComponent, and only the one taking an IPluginParent also sets PluginParent. Each
 * template binds its labels to paths under Item on the cell's binding context. The third template
 * styles its labels through FindStyle, which looks up the page resources before the application
 * resources.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Alvilia.Aplikace.Core;
using Torravio.Mobile.Services;
using Acr.UserDialogs;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class firmaPage : DetailPage
    {

        /// <summary>
        /// Looked up again on every read and never cached, so it follows whatever PluginParent
        /// holds at that moment.
        /// </summary>
        private DevExpress.Xpo.Server.DataServerSessionProvider DataServerSessionProvider
        {
            get
            {
                return base.PluginParent.Get<TorravioReferenceProvider>().DataServerSessionProvider;
            }
        }

        public firmaPage()
        {
            initialize();
            InitializeComponent();
        }
        public firmaPage(IPluginParent parent)
        {
            initialize();
            InitializeComponent();
            // Set after InitializeComponent, so code run during component initialization cannot
            // reach DataServerSessionProvider through the parent.
            base.PluginParent = parent;
        }
        private void initialize()
        {
        }

        /// <summary>
        /// Page resources win over application resources for the same key. Returns null when the
        /// key is in neither dictionary or its value is not a Style, and that null is assigned
        /// as-is to Label.Style.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }

        private DataTemplate CreateSkupinaSlevyTemplate()
        {
            // The factory runs once for each cell created, so every item gets its own layout and
            // labels.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Margin = new Thickness(10d),
                    Orientation = StackOrientation.Horizontal
                };

                var kod = new Label();
                // The stack is horizontal, so the bold code sits left of the name.
                kod.SetBinding(Label.TextProperty, "Item.SkupinaSlevy.Kod");
                kod.FontAttributes = FontAttributes.Bold;
                layout.Children.Add(kod);

                var nazev = new Label();
                nazev.SetBinding(Label.TextProperty, "Item.SkupinaSlevy.Nazev");
                layout.Children.Add(nazev);

                return layout;
            });
        }

        private DataTemplate CreateProduktTemplate()
        {
            return new DataTemplate(() =>
            {
                // No orientation is set, so the stack keeps its vertical default and the code sits
                // above the name.
                var layout = new StackLayout
                {
                    Margin = new Thickness(10d)
                };

                var kod = new Label();
                kod.SetBinding(Label.TextProperty, "Item.Produkt.Kod");
                kod.FontAttributes = FontAttributes.Bold;
                layout.Children.Add(kod);

                var nazev = new Label();
                nazev.SetBinding(Label.TextProperty, "Item.Produkt.Nazev");
                layout.Children.Add(nazev);

                return layout;
            });
        }

        private DataTemplate CreatePredpisTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    Margin = new Thickness(5d)
                };

                var polozka = new Label();
                // The style is looked up again for each label of each cell.
                polozka.Style = FindStyle("gridtiny");
                polozka.FontAttributes = FontAttributes.Bold;
                polozka.SetBinding(Label.TextProperty, "Item.Polozka");
                layout.Children.Add(polozka);

                var vs = new Label();
                // A VS of 12345 displays as "VS: 12345".
                vs.SetBinding(Label.TextProperty, new Binding("Item.VS", stringFormat: "VS: {0}"));
                vs.Style = FindStyle("gridtiny");
                layout.Children.Add(vs);

                var castka = new Label();
                castka.Style = FindStyle("gridtiny");
                var text = new FormattedString();
                var castkaSpan = new Span();
                // Two decimals with grouping from the current culture, so 1234.5 shows as
                // "1,234.50" in en-US. A literal space span then separates the amount from
                // Item.Kod.
                castkaSpan.SetBinding(Span.TextProperty, new Binding("Item.CastkaPredpis", stringFormat: "{0:n2}"));
                text.Spans.Add(castkaSpan);
                text.Spans.Add(new Span { Text = " " });
                var kodSpan = new Span();
                kodSpan.SetBinding(Span.TextProperty, "Item.Kod");
                text.Spans.Add(kodSpan);
                castka.FormattedText = text;
                layout.Children.Add(castka);

                return layout;
            });
        }


    }
}
