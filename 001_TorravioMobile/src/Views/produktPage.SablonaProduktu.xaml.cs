/*
 * Builds in code the item template for the product list: a two-row grid with the product number
 * and EAN on top, and an availability badge beside the storage location below. Style values come
 * from a lookup that prefers the page's own resources and falls back to the application's.
 */
using Torravio.Mobile.ViewModels;

using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    public partial class produktPage : DetailPage
    {
        /// <summary>
        /// Returns the page-level entry when Resources exists and holds the key; otherwise it reads
        /// the application dictionary by index.
        /// </summary>
        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        DataTemplate CreateProduktTemplate()
        {
            // Each call of the factory builds a fresh grid and labels, and the Item.-prefixed
            // paths resolve against that element's binding context.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10) };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Column 0 is fixed at 70 units, and columns 1 and 2 split the remaining width
                // equally.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var cisloLabel = new Label();
                cisloLabel.SetBinding(Label.TextProperty, "Item.Cislo");
                cisloLabel.FontSize = (double)FindResource("NormalTextSize");
                cisloLabel.FontAttributes = FontAttributes.Bold;
                // With no row or column set, the number sits at row 0, column 0 and spans columns
                // 0 and 1, leaving column 2 for the EAN.
                Grid.SetColumnSpan(cisloLabel, 2);
                grid.Children.Add(cisloLabel);

                var eanLabel = new Label();
                eanLabel.SetBinding(Label.TextProperty, "Item.IntEAN");
                Grid.SetColumn(eanLabel, 2);
                Grid.SetRow(eanLabel, 0);
                eanLabel.FontSize = (double)FindResource("NormalTextSize");
                eanLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                grid.Children.Add(eanLabel);

                var stack = new StackLayout();
                Grid.SetRow(stack, 1);
                Grid.SetColumn(stack, 0);
                Grid.SetColumnSpan(stack, 3);
                stack.Orientation = StackOrientation.Horizontal;

                var dispoziceLabel = new Label();
                dispoziceLabel.SetBinding(Label.TextProperty, "Item.KDispozici");
                dispoziceLabel.TextColor = Color.White;
                dispoziceLabel.HorizontalOptions = LayoutOptions.Start;
                dispoziceLabel.Padding = new Thickness(4, 2, 4, 2);
                dispoziceLabel.FontSize = (double)FindResource("NormalTextSize");
                // The background binds to the same KDispozici value as the text, passed through
                // the number2color converter.
                dispoziceLabel.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("Item.KDispozici", converter: (IValueConverter)FindResource("number2color")));
                stack.Children.Add(dispoziceLabel);

                var lokaceLabel = new Label();
                lokaceLabel.SetBinding(Label.TextProperty, "Item.SkladLokace");
                lokaceLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                stack.Children.Add(lokaceLabel);

                grid.Children.Add(stack);
                return grid;
            });
        }
    }
}
