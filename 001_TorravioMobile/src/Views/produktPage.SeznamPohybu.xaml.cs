/*
 * Builds in code the item template for the collection view `seznam`, so each entry is laid out as
 * a small grid of labels. The labels bind to properties under `Item` of each entry's binding
 * context, and converters, the icon font and the text size come from application resources. The
 * template is set only after `InitializeComponent`, because that call is what fills the `seznam`
 * field from the XAML.
 */
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class produktPage : DetailPage
    {

        public produktPage()
        {
            InitializeComponent();

            // The factory runs for each realized entry, so every entry gets its own grid and
            // labels, bound to that entry's context.
            seznam.ItemTemplate = new DataTemplate(() =>
            {

                // Column 0 has a fixed width of 90 for the icon and quantity, and columns 1 and 2
                // split the rest equally. Rows size to content, and no child sits in row 1, so
                // rows 0 and 2 end up adjacent.
                var grid = new Grid()
                {
                    Padding = 5,
                    RowDefinitions =
                    {
                        new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto)},
                        new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto)},
                        new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{ Width = new GridLength(90)},
                        new ColumnDefinition{ Width = new GridLength(5, GridUnitType.Star)},
                        new ColumnDefinition{ Width = new GridLength(5, GridUnitType.Star)},
                    }
                };

                var statusLayout = new StackLayout() { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Padding = 5, HorizontalOptions = LayoutOptions.StartAndExpand };
                Grid.SetColumn(statusLayout, 0);
                Grid.SetRow(statusLayout, 0);
                // Spanning all three rows lets the icon and quantity centre vertically against the
                // whole entry.
                Grid.SetRowSpan(statusLayout, 3);
                var statusIco = new Label() { VerticalOptions = LayoutOptions.Center, FontSize = 16 };
                // Text and colour both come from `Item.Strana` through two converters looked up by
                // key. A missing key or a resource that is not an `IValueConverter` throws when
                // the template is built.
                statusIco.SetBinding(Label.TextProperty, new Binding { Path = "Item.Strana", Converter = (IValueConverter)Application.Current.Resources["number2ico"] });
                statusIco.SetBinding(Label.TextColorProperty, new Binding { Path = "Item.Strana", Converter = (IValueConverter)Application.Current.Resources["number2color"] });
                statusIco.FontFamily = (OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"];
                statusIco.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16");
                statusIco.VerticalOptions = LayoutOptions.Center;
                statusLayout.Children.Add(statusIco);

                var mnozstvi = new Label() { FontSize = 16, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
                mnozstvi.SetBinding(Label.TextProperty, new Binding { Path = "Item.Mnozstvi" });
                statusLayout.Children.Add(mnozstvi);

                grid.Children.Add(statusLayout);

                // `label` is reused, but each assignment creates a new `Label`, so the ones
                // already added stay in the grid. This label shares column 2 of row 0 with the
                // date: `EndAndExpand` pushes it down while the date sits at the top.
                Label label = new Label() { MaxLines = 2, FontSize = (double)Application.Current.Resources["NormalTextSize"], FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.EndAndExpand };
                Grid.SetColumnSpan(label, 2);
                Grid.SetColumn(label, 1);
                Grid.SetRow(label, 0);
                label.SetBinding(Label.TextProperty, new Binding("Item.Doklad"));
                grid.Children.Add(label);

                label = new Label { FontSize = (double)Application.Current.Resources["NormalTextSize"], HorizontalOptions = LayoutOptions.EndAndExpand, LineBreakMode = LineBreakMode.NoWrap, VerticalOptions = LayoutOptions.StartAndExpand };
                Grid.SetColumn(label, 2);
                Grid.SetRow(label, 0);
                // `{0:d}` renders the short date pattern of the current culture.
                label.SetBinding(Label.TextProperty, new Binding { Path = "Item.Datum", StringFormat = "{0:d}" });
                grid.Children.Add(label);

                label = new Label() { MaxLines = 2, FontSize = (double)Application.Current.Resources["NormalTextSize"], VerticalOptions = LayoutOptions.StartAndExpand };
                Grid.SetColumnSpan(label, 2);
                Grid.SetColumn(label, 1);
                Grid.SetRow(label, 2);
                label.SetBinding(Label.TextProperty, new Binding("Item.Sklad"));
                grid.Children.Add(label);

                // This label shares column 2 of row 2 with the `Sklad` label and is pushed to the
                // right edge.
                label = new Label { FontSize = (double)Application.Current.Resources["NormalTextSize"], VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand };
                Grid.SetColumn(label, 2);
                Grid.SetRow(label, 2);
                label.SetBinding(Label.TextProperty, new Binding("Item.Zakazka"));
                grid.Children.Add(label);

                return grid;
            });


        }


    }
}
