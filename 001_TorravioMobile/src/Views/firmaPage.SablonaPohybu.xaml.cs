/*
 * Builds, in code rather than XAML, the visual tree for one row of a list on the firmaPage page: a
 * four-row, three-column Grid of labels bound to properties under "Item" on the row's binding
 * context. Styles, the font family, the red color and the value converters are all looked up by
 * key in Application.Current.Resources each time a row is built, so those keys must exist before
 * the first row is created. The direct casts throw if a key is missing or holds another type.
 */
using System;
using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    public partial class firmaPage : DetailPage
    {
        /// <summary>
        /// Nested inside firmaPage so only the page can use it; it keeps no state and each call to
        /// LoadDataTemplate builds a new, independent Grid.
        /// </summary>
        private sealed class ReceiptItemTemplate
        {
            /// <summary>
            /// Returns the Grid as object, so it can be used where a data template factory expects
            /// an object. Every binding path starts with "Item.", so the binding context given to
            /// the returned view must expose an Item property.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Column 0 is fixed at 80 units, column 1 takes the remaining width, and column 2
                // sizes to content. In the code below, column 2 only gets content through children
                // that span columns 1 and 2 (rows 2 and 3). Padding is left 8, top 4, right 8,
                // bottom 0.
                Grid grid = new Grid
                {
                    Margin = 0,
                    Padding = new Thickness(8, 4, 8, 0),
                    ColumnSpacing = 4,
                    RowSpacing = 2,
                    RowDefinitions =
                    {
                         new RowDefinition { Height = GridLength.Auto },
                         new RowDefinition { Height = GridLength.Auto },
                         new RowDefinition { Height = GridLength.Auto },
                         new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{ Width = new GridLength(80)},
                        new ColumnDefinition{ Width=new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{ Width=GridLength.Auto},
                    },
                };

                // The text comes from a converter and the font is the resource "FontAwesomeSolid",
                // so the converter's output is drawn in that font rather than as plain digits.
                Label number2Label = new Label() { FontFamily = (string)Application.Current.Resources["FontAwesomeSolid"], Style = (Style)Application.Current.Resources["gridbold"], VerticalOptions = LayoutOptions.Center };
                // Both text and color bind to the same Item.Strana value through two different
                // converters. If either resource is not an IValueConverter, the as cast leaves it
                // null and the raw value is used.
                number2Label.SetBinding(Label.TextProperty, new Binding("Item.Strana", converter: Application.Current.Resources["number2ico"] as IValueConverter));
                number2Label.SetBinding(Label.TextColorProperty, new Binding("Item.Strana", converter: Application.Current.Resources["number2color"] as IValueConverter));

                // Puts the icon and the quantity side by side in rows 0 and 1 of column 0. Rows 2
                // and 3 of that column are filled by the warehouse and location stack below.
                StackLayout labelsl2 = new StackLayout() { Padding = 5, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.EndAndExpand };
                labelsl2.SetValue(Grid.ColumnProperty, 0);
                labelsl2.SetValue(Grid.RowProperty, 0);
                labelsl2.SetValue(Grid.RowSpanProperty, 2);

                labelsl2.Children.Add(number2Label);

                Label quantity2Label = new Label() { Style = (Style)Application.Current.Resources["gridbold"], VerticalOptions = LayoutOptions.Center };
                // For example, with Mnozstvi 1234.6 and Jednotka "kg", the n0 format rounds to no
                // decimals and gives "1,235 kg" under an English culture. The group separator
                // follows the current culture.
                quantity2Label.SetBinding(Label.TextProperty, new MultiBinding() { StringFormat = "{0:n0} {1}", Bindings = { new Binding("Item.Mnozstvi"), new Binding("Item.Jednotka") } });
                labelsl2.Children.Add(quantity2Label);
                grid.Children.Add(labelsl2);

                // Stacks the warehouse and the location vertically in rows 2 and 3 of column 0,
                // below the icon and quantity.
                StackLayout locAndShortCode = new StackLayout() { Padding = 0, Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.StartAndExpand, };
                locAndShortCode.SetValue(Grid.ColumnProperty, 0);
                locAndShortCode.SetValue(Grid.RowProperty, 2);
                locAndShortCode.SetValue(Grid.RowSpanProperty, 2);
                Label warehouse2Label = new Label() { Style = (Style)Application.Current.Resources["gridtiny"] };
                // The Item.Sklad value is shown after the fixed prefix "sklad ".
                warehouse2Label.SetBinding(Label.TextProperty, new Binding("Item.Sklad", stringFormat: "sklad {0}"));
                warehouse2Label.SetValue(Grid.RowProperty, 0);
                warehouse2Label.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
                locAndShortCode.Children.Add(warehouse2Label);

                Label location2Label = new Label() { Style = (Style)Application.Current.Resources["gridtiny"] };
                location2Label.SetBinding(Label.TextProperty, new Binding("Item.Lokace"));
                // -1 is the Xamarin.Forms default for HeightRequest, meaning no explicit height,
                // so the label sizes to its text.
                location2Label.SetValue(VisualElement.HeightRequestProperty, -1.0);
                location2Label.SetValue(Grid.RowProperty, 1);
                location2Label.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                location2Label.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
                // Visibility is driven by Item.Data.Lokace.Kod, a different path from the
                // displayed Item.Lokace, through the "anytext" converter.
                location2Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("Item.Data.Lokace.Kod", converter: Application.Current.Resources["anytext"] as IValueConverter));
                locAndShortCode.Children.Add(location2Label);

                grid.Children.Add(locAndShortCode);

                // Row 0 of column 1 holds two labels in the same cell: this one for Item.Doklad,
                // and the date below pushed to the right with EndAndExpand, so both share one
                // line.
                Label receiptCode = new Label() { Style = (Style)Application.Current.Resources["gridbold"], Margin = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand,  VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center") };
                receiptCode.SetBinding(Label.TextProperty, new Binding("Item.Doklad"));
                receiptCode.SetValue(Grid.ColumnProperty, 1);
                receiptCode.SetValue(Grid.RowProperty, 0);
                grid.Children.Add(receiptCode);

                Label itemDate = new Label() { Style = (Style)Application.Current.Resources["gridnormal"], VerticalOptions = LayoutOptions.FillAndExpand,  VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center") };
                itemDate.SetValue(Label.MarginProperty, new Thickness(0));
                // The format gives a two-digit day, a two-digit month and a four-digit year,
                // separated by dots.
                itemDate.SetBinding(Label.TextProperty, new Binding("Item.Datum", stringFormat: "{0:dd.MM.yyyy}"));
                itemDate.SetValue(Grid.ColumnProperty, 1);
                itemDate.SetValue(Grid.RowProperty, 0);
                itemDate.HorizontalOptions = LayoutOptions.EndAndExpand;
                grid.Children.Add(itemDate);

                Label shortCode = new Label() { Style = (Style)Application.Current.Resources["gridbold"], VerticalOptions = LayoutOptions.FillAndExpand,  VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center") };
                shortCode.SetValue(Label.MarginProperty, new Thickness(0));
                // Row 1 of column 1 shows Item.Produkt in bold under the document and date line.
                shortCode.SetBinding(Label.TextProperty, new Binding("Item.Produkt"));
                shortCode.SetValue(Grid.ColumnProperty, 1);
                shortCode.SetValue(Grid.RowProperty, 1);
                shortCode.SetValue(Label.FontAttributesProperty, (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"));
                shortCode.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
                shortCode.SetValue(Label.VerticalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                grid.Children.Add(shortCode);

                // Row 3 spans columns 1 and 2 and holds the discount badge followed by the final
                // price.
                StackLayout discountAmountStackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                };
                discountAmountStackLayout.SetValue(Grid.ColumnSpanProperty, 2);
                discountAmountStackLayout.SetValue(Grid.ColumnProperty, 1);
                discountAmountStackLayout.SetValue(Grid.RowProperty, 3);

                Label discountLabel = new Label() { BackgroundColor = (Color)Application.Current.Resources["Red"], TextColor = Color.White, Margin = 2, Style = (Style)Application.Current.Resources["gridtiny"], Padding = 1, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.CenterAndExpand };

                // For example, Sleva 12.4 formats with n0 as "sleva 12%".
                discountLabel.SetBinding(Label.TextProperty, new Binding("Item.Sleva", stringFormat: "sleva {0:n0}%"));
                // The badge's visibility comes from the "ispositive" converter applied to the same
                // Item.Sleva value used for its text.
                discountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Item.Sleva", converter: Application.Current.Resources["ispositive"] as IValueConverter));

                discountAmountStackLayout.Children.Add(discountLabel);

                Label finalPrice = new Label() { Style = (Style)Application.Current.Resources["gridnormal"], VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.Start };

                // Builds the price as five spans: price, a space, unit, "/", currency. For
                // example, CenaPoSleve 99.5, Jednotka "kg" and Mena "EUR" display as "99.50
                // kg/EUR".
                FormattedString formattedString = new FormattedString();

                formattedString.Spans.Add(new Span() { Style = (Style)Application.Current.Resources["gridnormal"] });
                // The bindings are attached by index right after each Add, so indices 0, 2 and 4
                // are valid only while the spans are added in this order; inserting a span earlier
                // would shift which span gets which binding.
                formattedString.Spans[0].SetBinding(Span.TextProperty, new Binding("Item.CenaPoSleve", stringFormat: "{0:n2}"));
                formattedString.Spans.Add(new Span() { Text = " " });
                formattedString.Spans.Add(new Span() { Style = (Style)Application.Current.Resources["gridnormal"] });
                formattedString.Spans[2].SetBinding(Span.TextProperty, new Binding("Item.Jednotka"));
                formattedString.Spans.Add(new Span() { Text = "/" });
                formattedString.Spans.Add(new Span() { Style = (Style)Application.Current.Resources["gridnormal"] });
                formattedString.Spans[4].SetBinding(Span.TextProperty, new Binding("Item.Mena"));
                finalPrice.FormattedText = formattedString;

                discountAmountStackLayout.Children.Add(finalPrice);

                grid.Children.Add(discountAmountStackLayout);

                // Row 2 spans columns 1 and 2 and holds two single-line labels in the same cell:
                // Item.ProduktKod at the start and Item.ProduktKodDodavatele at the end.
                Label number2value = new Label() { Style = (Style)Application.Current.Resources["gridtiny"], HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0) };
                number2value.SetValue(Grid.ColumnProperty, 1);
                number2value.SetValue(Grid.RowProperty, 2);
                number2value.SetValue(Grid.ColumnSpanProperty, 2);
                number2value.SetBinding(Label.TextProperty, new Binding("Item.ProduktKod"));
                number2value.SetValue(Label.MaxLinesProperty, 1);
                grid.Children.Add(number2value);

                Label number2value2 = new Label() { Style = (Style)Application.Current.Resources["gridtiny"], HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0) };
                number2value2.SetValue(Grid.ColumnProperty, 1);
                number2value2.SetValue(Grid.RowProperty, 2);
                number2value2.SetValue(Grid.ColumnSpanProperty, 2);
                number2value2.SetBinding(Label.TextProperty, new Binding("Item.ProduktKodDodavatele"));
                // NoWrap together with MaxLines 1 keeps the supplier code on one line at the right
                // end of the shared cell.
                number2value2.SetValue(Label.LineBreakModeProperty, LineBreakMode.NoWrap);
                number2value2.SetValue(Label.MaxLinesProperty, 1);

                grid.Children.Add(number2value2);

                // The Grid is returned with every child already added and all bindings set. Values
                // appear once a binding context with an Item property is assigned.
                return grid;
            }
        }
    }
}
