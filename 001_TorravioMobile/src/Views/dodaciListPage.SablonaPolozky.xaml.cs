/*
 * Builds a list row in code: a SwipeView with three reveal items on the left and a delete item on
 * the right, wrapped around a three-row, three-column grid whose labels, image and colours bind to
 * properties of the row's binding context. Every swipe item and the row tap are routed to handlers
 * on root, so the template itself holds no logic beyond layout and bindings. Colours, converters
 * and the icon font are fetched through FindResource, which tries root's resources before the
 * application's. OnWillAppear does no work and reports true.
 */
using Torravio.Mobile.Components;
using Torravio.Mobile.ViewModels;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
	public partial class dodaciListPage : DetailPage
	{
        /// <summary>
        /// Completes with true at once; nothing is awaited, so the returned task is already
        /// finished.
        /// </summary>
        protected override async Task<bool> OnWillAppear()
        {
            return true;
        }

        private sealed partial class mn
        {
            internal object LoadDataTemplate()
            {
                var swipe = new SwipeView();
                swipe.StyleId = "swipe";

                // The group and state names must stay CommonStates, Normal and Selected, because
                // those are the names Xamarin.Forms switches when a row is selected; with other
                // names the row would keep one background.
                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                var normal = new VisualState { Name = "Normal" };
                normal.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
                commonStates.States.Add(normal);
                var selected = new VisualState { Name = "Selected" };
                selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F3DFA2") });
                commonStates.States.Add(selected);
                VisualStateManager.GetVisualStateGroups(swipe).Add(commonStates);

                // Reveal leaves the items showing beside the content, and RemainOpen keeps them
                // open after a tap, so several taps can follow one swipe.
                var leftItems = new SwipeItems
                {
                    Mode = SwipeMode.Reveal,
                    SwipeBehaviorOnInvoked = SwipeBehaviorOnInvoked.RemainOpen
                };

                var pickItem = new SwipeItemView();
                pickItem.Invoked += root.SwipeItemView_Invoked;
                // The item shows only while the row's Nabalit is true, and "." hands the whole row
                // context to the handler as its parameter.
                pickItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("Nabalit"));
                pickItem.SetBinding(SwipeItemView.CommandParameterProperty, new Binding("."));
                var pickLayout = new StackLayout { BackgroundColor = Color.Orange, WidthRequest = 60d };
                pickLayout.Children.Add(CreateIconLabel("\uF560"));
                pickItem.Content = pickLayout;
                leftItems.Add(pickItem);

                var addItem = new SwipeItemView();
                // Unlike the first item, this one sets no CommandParameter and no visibility
                // binding, so it shows on every row.
                addItem.Invoked += root.SwipeItem_Invoked_1;
                // The cast throws InvalidCastException if the resource under this key is not a
                // Color.
                var addLayout = new StackLayout { BackgroundColor = (Color)FindResource("Green"), WidthRequest = 60d };
                addLayout.Children.Add(CreateIconLabel("\uF067"));
                addItem.Content = addLayout;
                leftItems.Add(addItem);

                var subtractItem = new SwipeItemView();
                subtractItem.Invoked += root.SwipeItem_Invoked_2;
                var subtractLayout = new StackLayout { BackgroundColor = (Color)FindResource("Red"), WidthRequest = 60d };
                subtractLayout.Children.Add(CreateIconLabel("\uF068"));
                subtractItem.Content = subtractLayout;
                leftItems.Add(subtractItem);

                swipe.LeftItems = leftItems;

                // No SwipeBehaviorOnInvoked is set here, so the default applies and a Reveal swipe
                // closes once the item is invoked.
                var rightItems = new SwipeItems { Mode = SwipeMode.Reveal };
                var deleteItem = new SwipeItem
                {
                    Text = "Vymazat",
                    BackgroundColor = (Color)FindResource("Red")
                };
                deleteItem.Invoked += root.SwipeItem_Invoked;
                rightItems.Add(deleteItem);
                swipe.RightItems = rightItems;

                var content = new StackLayout { Background = new SolidColorBrush(Color.White) };

                var grid = new Grid
                {
                    RowSpacing = 2d,
                    ColumnSpacing = 10d,
                    Padding = new Thickness(4d),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The tap is attached to the grid only, so the separator line below it does not
                // take taps.
                var tap = new TapGestureRecognizer();
                tap.Tapped += root.Tapped_Row;
                grid.GestureRecognizers.Add(tap);
                // Three auto-height rows; the middle star column takes whatever width the two auto
                // columns leave.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var quantity = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 50d,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start,
                    Clip = new EllipseGeometry { RadiusX = 50d }
                };
                // Text comes from MnozstviJednotka and both colours come from the row, so the row
                // decides how the quantity is highlighted.
                quantity.SetBinding(Label.TextProperty, new Binding("MnozstviJednotka"));
                quantity.SetBinding(VisualElement.BackgroundColorProperty, new Binding("NabalenoBackColor"));
                quantity.SetBinding(Label.TextColorProperty, new Binding("NabalenoTextColorColor"));
                Grid.SetColumn(quantity, 0);
                Grid.SetRow(quantity, 0);
                // A span of 1 equals the default and changes nothing.
                Grid.SetRowSpan(quantity, 1);
                grid.Children.Add(quantity);

                var stock = new AXLabel
                {
                    Padding = new Thickness(2d),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The format wraps the bound text, so a SklademJednotka of "5 ks" shows as "disp.
                // 5 ks"; the number2color converter turns Skladem into the background.
                stock.SetBinding(Label.TextProperty, new Binding("SklademJednotka", stringFormat: "disp. {0}"));
                stock.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Skladem", converter: (IValueConverter)FindResource("number2color")));
                Grid.SetColumn(stock, 0);
                Grid.SetRow(stock, 1);
                grid.Children.Add(stock);

                // Inside a StackLayout the Grid.Row values set on the children below have no
                // layout effect; the two labels stack in the order they are added.
                var warehouse = new StackLayout
                {
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(warehouse, 0);
                Grid.SetRow(warehouse, 2);

                var warehouseCode = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                warehouseCode.SetBinding(Label.TextProperty, new Binding("Data.Sklad.Kod", stringFormat: "sklad {0}"));
                Grid.SetRow(warehouseCode, 0);
                warehouse.Children.Add(warehouseCode);

                var location = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                location.SetBinding(Label.TextProperty, new Binding("Item.Data.Lokace.Kod"));
                Grid.SetRow(location, 1);
                // Visibility comes from the anytext converter applied to the same path as the
                // text.
                location.SetBinding(VisualElement.IsVisibleProperty, new Binding("Item.Data.Lokace.Kod", converter: (IValueConverter)FindResource("anytext")));
                warehouse.Children.Add(location);
                grid.Children.Add(warehouse);

                var text = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                    Margin = new Thickness(0d),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                text.SetBinding(Label.TextProperty, new Binding("Data.Text1"));
                Grid.SetColumn(text, 1);
                Grid.SetRow(text, 0);
                grid.Children.Add(text);

                // The price spans columns 1 and 2 of the bottom row and hugs the right edge, so it
                // shares that cell with the barcode stack, which starts at the left.
                var price = new Label
                {
                    MaxLines = 1,
                    Margin = new Thickness(0d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetColumnSpan(price, 2);
                Grid.SetColumn(price, 1);
                Grid.SetRow(price, 2);
                price.SetBinding(VisualElement.IsVisibleProperty, new Binding("JeCenik"));
                // The format puts currency before unit: a CenaVynos of 1234.5, unit "ks" and
                // currency "CZK" read "1,235 CZK/ks" under an English culture, since n0 rounds to
                // whole numbers and adds culture-specific group separators.
                var priceBinding = new MultiBinding { StringFormat = "{0:n0} {2}/{1}" };
                priceBinding.Bindings.Add(new Binding("Data.CenaVynos"));
                priceBinding.Bindings.Add(new Binding("Data.Jednotka.Kod"));
                priceBinding.Bindings.Add(new Binding("Data.Doklad.Cenik.Mena.Kod"));
                price.SetBinding(Label.TextProperty, priceBinding);
                grid.Children.Add(price);

                // Product code and supplier code share row 1 across columns 1 and 2; start versus
                // end alignment keeps one at the left edge and the other at the right.
                var productCode = new Label
                {
                    MaxLines = 1,
                    Margin = new Thickness(0d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                productCode.SetBinding(Label.TextProperty, new Binding("Data.Produkt.Kod"));
                // Column 2 of rows 0 and 1 also holds the image, so this span can run under it.
                Grid.SetColumnSpan(productCode, 2);
                Grid.SetColumn(productCode, 1);
                Grid.SetRow(productCode, 1);
                grid.Children.Add(productCode);

                var supplierCode = new Label
                {
                    MaxLines = 1,
                    Margin = new Thickness(0d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                supplierCode.SetBinding(Label.TextProperty, new Binding("Data.Produkt.KodDodavatele"));
                Grid.SetColumnSpan(supplierCode, 2);
                Grid.SetColumn(supplierCode, 1);
                Grid.SetRow(supplierCode, 1);
                grid.Children.Add(supplierCode);

                var barcode = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 100d
                };
                Grid.SetColumn(barcode, 1);
                Grid.SetRow(barcode, 2);
                Grid.SetColumnSpan(barcode, 1);
                // The whole barcode line, icon included, is hidden or shown by the anytext
                // converter applied to EAN.
                barcode.SetBinding(VisualElement.IsVisibleProperty, new Binding("EAN", converter: (IValueConverter)FindResource("anytext")));

                var barcodeIcon = new Label
                {
                    Text = "\uF02A",
                    FontFamily = (string)(OnPlatform<string>)FindResource("FontAwesomeSolid"),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                barcode.Children.Add(barcodeIcon);

                var barcodeText = new Label
                {
                    MaxLines = 1,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 150d
                };
                barcodeText.SetBinding(Label.TextProperty, new Binding("EAN"));
                barcode.Children.Add(barcodeText);
                grid.Children.Add(barcode);

                var image = new Image
                {
                    WidthRequest = 40d,
                    VerticalOptions = LayoutOptions.Fill
                };
                // The byte2image converter turns the row's Image value into an image source;
                // JeObrazek alone decides whether it shows.
                image.SetBinding(Image.SourceProperty, new Binding("Image", converter: (IValueConverter)FindResource("byte2image")));
                image.SetBinding(VisualElement.IsVisibleProperty, new Binding("JeObrazek"));
                Grid.SetRow(image, 0);
                Grid.SetColumn(image, 2);
                // Spanning rows 0 and 1 of the right column keeps the image beside the text and
                // codes while leaving the bottom row to the price.
                Grid.SetRowSpan(image, 2);
                grid.Children.Add(image);

                content.Children.Add(grid);

                // The half-unit line sits inside content, below the grid, so it moves with the row
                // when it is swiped.
                var separator = new BoxView
                {
                    HeightRequest = 0.5,
                    BackgroundColor = Color.LightSlateGray
                };
                content.Children.Add(separator);

                // The white brush on content makes it opaque, so the revealed items stay covered
                // until the row is swiped.
                swipe.Content = content;
                return swipe;
            }

            /// <summary>
            /// Gives every left swipe item the same white, bold, 20-unit glyph in the font from the
            /// FontAwesomeSolid resource, centred in its 60-wide coloured stack.
            /// </summary>
            private Label CreateIconLabel(string icon)
            {
                return new Label
                {
                    Text = icon,
                    FontFamily = (string)(OnPlatform<string>)FindResource("FontAwesomeSolid"),
                    FontSize = 20d,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
            }

            /// <summary>
            /// root's own dictionary wins over the application's; if root or its Resources is null,
            /// or the key is absent there, the application's dictionary is used.
            /// </summary>
            private object FindResource(string key)
            {
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out object value))
                    return value;
                // A key missing here as well throws KeyNotFoundException from the
                // ResourceDictionary indexer, so every key used above must exist in one of the two
                // dictionaries.
                return Application.Current.Resources[key];
            }
        }
    }
}
