/*
 * Builds in code the visual template for one row of this page's item list: a SwipeView whose
 * content is a grid of bound labels, an EAN strip and an image, with swipe actions on both sides.
 * CreateItemView assembles the whole tree and calls CreateSwipeContent for the icon tiles of the
 * left swipe items. Colors, styles, converters and the icon font all come through LookupResource,
 * which checks the page's resources before the application's. Every binding path resolves against
 * the row's own BindingContext, and a name scope plus a visual state group let selection recolor
 * the row.
 */
using Torravio.Mobile.Components;
using Torravio.Mobile.Services;
using Alvilia.Aplikace.Core;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    [QueryProperty(nameof(Nabalit), "nabalit")]
    public partial class objednavkaDoslaPage : DetailPage
    {
        /// <summary>
        /// Each call returns a new, independent view tree, so the method can serve as a per-row
        /// factory. All swipe and tap events are wired to this page's handlers, so the page must
        /// outlive the rows it creates.
        /// </summary>
        private View CreateItemView()
        {
            // RemainOpen keeps the left panel revealed after a tile is tapped. This lets the plus
            // and minus tiles be invoked several times without swiping again.
            var leftItems = new SwipeItems
            {
                Mode = SwipeMode.Reveal,
                SwipeBehaviorOnInvoked = SwipeBehaviorOnInvoked.RemainOpen
            };

            var nabalitItem = new SwipeItemView { Content = CreateSwipeContent(Color.Orange, "\uF560") };
            nabalitItem.Invoked += SwipeItemView_Invoked;
            // The tile shows only while the row's Nabalit value is true. The "." path passes the
            // whole row object as CommandParameter, so the handler can tell which item was swiped.
            nabalitItem.SetBinding(VisualElement.IsVisibleProperty, "Nabalit");
            nabalitItem.SetBinding(SwipeItemView.CommandParameterProperty, ".");
            leftItems.Add(nabalitItem);

            // The plus and minus tiles have no CommandParameter binding, unlike the tile above.
            // The cast throws if the "Green" or "Red" resource is not a Color.
            var plusItem = new SwipeItemView { Content = CreateSwipeContent((Color)LookupResource("Green"), "\uF067") };
            plusItem.Invoked += SwipeItem_Invoked_1;
            leftItems.Add(plusItem);

            var minusItem = new SwipeItemView { Content = CreateSwipeContent((Color)LookupResource("Red"), "\uF068") };
            minusItem.Invoked += SwipeItem_Invoked_2;
            leftItems.Add(minusItem);

            // No SwipeBehaviorOnInvoked is set here, so the right side uses the control's default
            // behaviour rather than staying open.
            var rightItems = new SwipeItems { Mode = SwipeMode.Reveal };
            var deleteItem = new SwipeItem
            {
                Text = "Vymazat",
                BackgroundColor = (Color)LookupResource("Red")
            };
            deleteItem.Invoked += SwipeItem_Invoked;
            rightItems.Add(deleteItem);

            // Column 0 (auto) holds the quantity, stock and issue labels, column 1 (star) takes
            // the remaining width for text, and column 2 (auto) holds the image. All three rows
            // size to their content.
            var grid = new Grid
            {
                RowSpacing = 2,
                ColumnSpacing = 4,
                Padding = new Thickness(8, 8, 8, 0),
                Margin = new Thickness(0)
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureRecognizer_Tapped;
            grid.GestureRecognizers.Add(tap);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var mnozstviLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 50,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start
            };
            // The quantity cell takes both its background and text color from the row. This lets
            // the row show its packing state without a converter.
            mnozstviLabel.SetBinding(Label.TextProperty, "MnozstviJednotka");
            mnozstviLabel.SetBinding(VisualElement.BackgroundColorProperty, "NabalenoBackColor");
            mnozstviLabel.SetBinding(Label.TextColorProperty, "NabalenoTextColorColor");
            Grid.SetColumn(mnozstviLabel, 0);
            Grid.SetRow(mnozstviLabel, 0);
            grid.Children.Add(mnozstviLabel);

            var vydejkaLabel = new AXLabel
            {
                Padding = new Thickness(2),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(AXLabel)),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            vydejkaLabel.SetBinding(Label.TextProperty, "VydejkaJednotka");
            vydejkaLabel.SetBinding(VisualElement.BackgroundColorProperty, "VydejkaColor");
            Grid.SetColumn(vydejkaLabel, 0);
            // Row 2 of column 0 holds the issue-document label, below the stock label in row 1.
            Grid.SetRow(vydejkaLabel, 2);
            grid.Children.Add(vydejkaLabel);

            var sklademLabel = new AXLabel
            {
                Padding = new Thickness(2),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(AXLabel)),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The prefix is added by the format string. For example, a SklademJednotka of "5 ks"
            // displays as "skl. 5 ks".
            sklademLabel.SetBinding(Label.TextProperty, new Binding("SklademJednotka", stringFormat: "skl. {0}"));
            // The background comes from the numeric Skladem value through the "number2color"
            // converter, not from the formatted text above.
            sklademLabel.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("Skladem", converter: (IValueConverter)LookupResource("number2color")));
            Grid.SetColumn(sklademLabel, 0);
            Grid.SetRow(sklademLabel, 1);
            grid.Children.Add(sklademLabel);

            var textLabel = new Label
            {
                Style = (Style)LookupResource("gridbold"),
                Margin = new Thickness(0),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            textLabel.SetBinding(Label.TextProperty, "Data.Text1");
            Grid.SetColumn(textLabel, 1);
            Grid.SetRow(textLabel, 0);
            grid.Children.Add(textLabel);

            var cenaLabel = new Label
            {
                MaxLines = 1,
                Margin = new Thickness(0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The placeholders are deliberately out of order, so the currency ({2}) comes before
            // the unit ({1}). For example, CenaVynos 1250.6, unit "ks" and currency "CZK" display
            // as "1,251 CZK/ks" under an en-US culture. n0 rounds to whole numbers and uses
            // culture-specific group separators.
            var cenaBinding = new MultiBinding { StringFormat = "{0:n0} {2}/{1}" };
            cenaBinding.Bindings.Add(new Binding("Data.CenaVynos"));
            cenaBinding.Bindings.Add(new Binding("Data.Jednotka.Kod"));
            cenaBinding.Bindings.Add(new Binding("Data.Doklad.Mena.Kod"));
            cenaLabel.SetBinding(Label.TextProperty, cenaBinding);
            // The price spans columns 1–2 of row 2 and shares that space with the EAN strip. The
            // price aligns to the end and the strip to the start, so they sit on opposite sides.
            Grid.SetColumnSpan(cenaLabel, 2);
            Grid.SetColumn(cenaLabel, 1);
            Grid.SetRow(cenaLabel, 2);
            grid.Children.Add(cenaLabel);

            var kodLabel = new Label
            {
                MaxLines = 1,
                Margin = new Thickness(0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            kodLabel.SetBinding(Label.TextProperty, "Data.Produkt.Kod");
            // The product code and the supplier code both occupy row 1, column 1. They are kept
            // apart only by start versus end alignment, and the image also covers column 2 of this
            // row.
            Grid.SetColumnSpan(kodLabel, 2);
            Grid.SetColumn(kodLabel, 1);
            Grid.SetRow(kodLabel, 1);
            grid.Children.Add(kodLabel);

            var kodDodavateleLabel = new Label
            {
                MaxLines = 1,
                Margin = new Thickness(0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            kodDodavateleLabel.SetBinding(Label.TextProperty, "Data.Produkt.KodDodavatele");
            Grid.SetColumn(kodDodavateleLabel, 1);
            Grid.SetRow(kodDodavateleLabel, 1);
            grid.Children.Add(kodDodavateleLabel);

            var eanStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 120
            };
            // The "anytext" converter turns the EAN value into the strip's visibility, which hides
            // the barcode icon together with the code.
            eanStack.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("EAN", converter: (IValueConverter)LookupResource("anytext")));
            Grid.SetColumn(eanStack, 1);
            Grid.SetRow(eanStack, 2);
            eanStack.Children.Add(new Label
            {
                Text = "\uF02A",
                FontFamily = (string)LookupResource("FontAwesomeSolid"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            var eanLabel = new Label
            {
                MaxLines = 1,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 120
            };
            eanLabel.SetBinding(Label.TextProperty, "EAN");
            eanStack.Children.Add(eanLabel);
            grid.Children.Add(eanStack);

            var image = new Image
            {
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Fill
            };
            // The image bytes are converted by "byte2image". The separate JeObrazek flag controls
            // visibility, so an item without a picture leaves column 2 empty and the auto width
            // collapses.
            image.SetBinding(Image.SourceProperty,
                new Binding("Image", converter: (IValueConverter)LookupResource("byte2image")));
            image.SetBinding(VisualElement.IsVisibleProperty, "JeObrazek");
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 2);
            Grid.SetRowSpan(image, 2);
            grid.Children.Add(image);

            // The grid sits in a stack with a 0.5-high separator line. The stack is the element
            // the selection states recolor, so the separator is recolored with it.
            var stack = new StackLayout { Padding = new Thickness(0), StyleId = "stack" };
            stack.Children.Add(grid);
            stack.Children.Add(new BoxView
            {
                HeightRequest = 0.5,
                BackgroundColor = Color.LightSlateGray,
                Margin = new Thickness(0)
            });

            var swipe = new SwipeView
            {
                StyleId = "swipe",
                LeftItems = leftItems,
                RightItems = rightItems,
                Content = stack
            };

            // Setters with a TargetName are resolved through the name scope of the element that
            // owns the visual states. Without registering "stack" here, the Normal and Selected
            // setters would find no target, because code-built views get no XAML names.
            var nameScope = new NameScope();
            NameScope.SetNameScope(swipe, nameScope);
            ((INameScope)nameScope).RegisterName("swipe", swipe);
            ((INameScope)nameScope).RegisterName("stack", stack);

            // "Normal" and "Selected" in the "CommonStates" group are the state names
            // Xamarin.Forms selection applies to item views. Both setters target the inner stack,
            // so the swipe items keep their own colors.
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter
            {
                TargetName = "stack",
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.White
            });
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter
            {
                TargetName = "stack",
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromHex("#F3DFA2")
            });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normalState);
            commonStates.States.Add(selectedState);
            VisualStateManager.GetVisualStateGroups(swipe).Add(commonStates);

            return swipe;
        }

        /// <summary>
        /// Produces a 60-wide colored tile with the glyph centered in bold white 20-point text in
        /// the FontAwesomeSolid font family taken from resources.
        /// </summary>
        private View CreateSwipeContent(Color background, string glyph)
        {
            var content = new StackLayout
            {
                BackgroundColor = background,
                WidthRequest = 60
            };
            content.Children.Add(new Label
            {
                Text = glyph,
                FontFamily = (string)LookupResource("FontAwesomeSolid"),
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            return content;
        }

        /// <summary>
        /// The page's own dictionary is checked first, so a page resource overrides an application
        /// resource with the same key. Callers cast the result directly, so a wrong type surfaces
        /// as a cast exception at the call site.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Reached when the page has no Resources dictionary or the key is absent there. The
            // application dictionary's indexer is used without a check, so a key missing from both
            // levels ends in an exception.
            return Application.Current.Resources[key];
        }
    }
}
