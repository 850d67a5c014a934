/*
 * Builds the visual tree for one row of an item list in code rather than XAML, and returns it as a
 * swipeable row. CreateItemView assembles a SwipeView whose content is a three-column grid of
 * labels, an EAN strip and an image, all bound by path to the row's BindingContext. The left swipe
 * items are built by CreateSwipeItemView, and the right side has a delete item. Colors, fonts and
 * converters come through GetResource, which checks the page's own resources before the
 * application's.
 */
using System.ComponentModel;
using Torravio.Mobile.Components;
using Alvilia.Komunikace;
using Xamarin.Forms; 

namespace Torravio.Mobile.Views
{
    public partial class vydejkaPage : DetailPage
    {
        /// <summary>
        /// Each call creates a new, independent tree with no shared state, so it can serve as a
        /// per-item factory. All bindings resolve against whatever BindingContext the returned
        /// SwipeView receives. Event handlers are attached directly to page methods, so every row
        /// created here reports back to this page instance.
        /// </summary>
        private View CreateItemView()
        {
            // Visual states are attached to the SwipeView, the outermost element, because state
            // changes for a row are applied to the root view. The names "Normal" and "Selected"
            // must match the state names Xamarin.Forms uses for selection.
            var swipe = new SwipeView { StyleId = "swipe" };

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normal = new VisualState { Name = "Normal" };
            normal.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            commonStates.States.Add(normal);
            var selected = new VisualState { Name = "Selected" };
            selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F3DFA2") });
            commonStates.States.Add(selected);
            VisualStateManager.GetVisualStateGroups(swipe).Add(commonStates);

            // RemainOpen keeps the revealed left items visible after one is invoked, so the plus
            // and minus items can be tapped several times without swiping again.
            var leftItems = new SwipeItems
            {
                Mode = SwipeMode.Reveal,
                SwipeBehaviorOnInvoked = SwipeBehaviorOnInvoked.RemainOpen
            };

            // Only this item binds CommandParameter to "." (the row's whole BindingContext). Its
            // visibility follows the row's Nabalit property, so it is hidden on rows where that
            // value is false.
            var nabalitItem = CreateSwipeItemView("\uF560", Color.Orange);
            nabalitItem.Invoked += SwipeItemView_Invoked;
            nabalitItem.SetBinding(VisualElement.IsVisibleProperty, "Nabalit");
            nabalitItem.SetBinding(SwipeItemView.CommandParameterProperty, ".");
            leftItems.Add(nabalitItem);

            // GetResource returns object, so the cast to Color throws if the "Green" resource
            // holds some other type.
            var plusItem = CreateSwipeItemView("\uF067", (Color)GetResource("Green"));
            plusItem.Invoked += SwipeItem_Invoked_1;
            leftItems.Add(plusItem);

            var minusItem = CreateSwipeItemView("\uF068", (Color)GetResource("Red"));
            minusItem.Invoked += SwipeItem_Invoked_2;
            leftItems.Add(minusItem);

            swipe.LeftItems = leftItems;

            // The right side does not set SwipeBehaviorOnInvoked, so the delete item uses the
            // default behaviour.
            var rightItems = new SwipeItems { Mode = SwipeMode.Reveal };
            var deleteItem = new SwipeItem
            {
                Text = "Vymazat",
                BackgroundColor = (Color)GetResource("Red")
            };
            deleteItem.Invoked += SwipeItem_Invoked;
            rightItems.Add(deleteItem);
            swipe.RightItems = rightItems;

            // Three columns: the first is auto-sized (quantity, stock, warehouse), the middle is
            // star-sized and takes the remaining width (text and codes), and the last is
            // auto-sized (image). All three rows are Auto, so the row height follows its content.
            var grid = new Grid
            {
                RowSpacing = 2,
                ColumnSpacing = 10,
                Padding = new Thickness(4),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // The tap recognizer sits on the grid, so taps on the row content reach
            // ToggleUkazatDoklad, while taps on swipe items go to their own handlers.
            var tap = new TapGestureRecognizer();
            tap.Tapped += ToggleUkazatDoklad;
            grid.GestureRecognizers.Add(tap);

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
            mnozstviLabel.SetBinding(Label.TextProperty, "MnozstviJednotka");
            // Background and text color are bound to row properties, so the quantity cell's look
            // changes with the row's data and not with visual states.
            mnozstviLabel.SetBinding(VisualElement.BackgroundColorProperty, "NabalenoBackColor");
            mnozstviLabel.SetBinding(Label.TextColorProperty, "NabalenoTextColorColor");
            grid.Children.Add(mnozstviLabel, 0, 0);
            Grid.SetRowSpan(mnozstviLabel, 1);

            var sklademLabel = new AXLabel
            {
                Padding = new Thickness(2),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(AXLabel)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            sklademLabel.SetBinding(Label.TextProperty, "SklademJednotka", stringFormat: "disp. {0}");
            // The number2color converter turns the Skladem value into a background color. With the
            // format string, a SklademJednotka of "5 ks" is shown as "disp. 5 ks".
            sklademLabel.SetBinding(VisualElement.BackgroundColorProperty, "Skladem", converter: (IValueConverter)GetResource("number2color"));
            grid.Children.Add(sklademLabel, 0, 1);

            // The stack stacks the warehouse code above the location, and both fit in the bottom
            // cell of the first column.
            var skladStack = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var skladLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            skladLabel.SetBinding(Label.TextProperty, "Data.Sklad.Kod", stringFormat: "sklad {0}");
            Grid.SetRow(skladLabel, 0);
            skladStack.Children.Add(skladLabel);
            var lokaceLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            lokaceLabel.SetBinding(Label.TextProperty, "Item.Data.Lokace.Kod");
            // The anytext converter drives visibility from the same path as the text, so the
            // location label is hidden when that path yields no text.
            lokaceLabel.SetBinding(VisualElement.IsVisibleProperty, "Item.Data.Lokace.Kod", converter: (IValueConverter)GetResource("anytext"));
            Grid.SetRow(lokaceLabel, 1);
            skladStack.Children.Add(lokaceLabel);
            grid.Children.Add(skladStack, 0, 2);

            var textLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                Margin = new Thickness(0),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            textLabel.SetBinding(Label.TextProperty, "Data.Text1");
            grid.Children.Add(textLabel, 1, 0);

            // The price label and the EAN strip share cell (1,2). The price spans two columns and
            // is pushed to the end, while the EAN strip is at the start, so both fit on one line.
            var cenaLabel = new Label
            {
                MaxLines = 1,
                Margin = new Thickness(0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            cenaLabel.SetBinding(VisualElement.IsVisibleProperty, "JeCenik");
            // Placeholders are used out of order: {0} is the price formatted with n0 (no decimals,
            // group separators), {2} is the currency and {1} is the unit. For example, price
            // 1234.5, unit "ks" and currency "CZK" give "1,235 CZK/ks", though the separators
            // depend on the current culture.
            cenaLabel.SetBinding(Label.TextProperty, new MultiBinding
            {
                StringFormat = "{0:n0} {2}/{1}",
                Bindings =
                {
                    new Binding("Data.CenaVynos"),
                    new Binding("Data.Jednotka.Kod"),
                    new Binding("Data.Doklad.Cenik.Mena.Kod")
                }
            });
            grid.Children.Add(cenaLabel, 1, 2);
            Grid.SetColumnSpan(cenaLabel, 2);

            // This label and kodDodavateleLabel both occupy cell (1,1). StartAndExpand and
            // EndAndExpand place the product code on the left and the supplier code on the right
            // of the same line.
            var kodLabel = new Label
            {
                MaxLines = 1,
                Margin = new Thickness(0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            kodLabel.SetBinding(Label.TextProperty, "Data.Produkt.Kod");
            grid.Children.Add(kodLabel, 1, 1);
            Grid.SetColumnSpan(kodLabel, 2);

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
            grid.Children.Add(kodDodavateleLabel, 1, 1);
            Grid.SetColumnSpan(kodDodavateleLabel, 2);

            var eanStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 100
            };
            // The whole EAN strip, icon included, is hidden when the EAN value yields no text for
            // the anytext converter.
            eanStack.SetBinding(VisualElement.IsVisibleProperty, "EAN", converter: (IValueConverter)GetResource("anytext"));
            var eanIcon = new Label
            {
                Text = "\uF02A",
                FontFamily = (string)GetResource("FontAwesomeSolid"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            eanStack.Children.Add(eanIcon);
            var eanLabel = new Label
            {
                MaxLines = 1,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 100
            };
            eanLabel.SetBinding(Label.TextProperty, "EAN");
            eanStack.Children.Add(eanLabel);
            grid.Children.Add(eanStack, 1, 2);
            Grid.SetColumnSpan(eanStack, 1);

            var image = new Image
            {
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Fill
            };
            // The byte2image converter builds the image source from the row's Image value.
            // IsVisible is bound separately to JeObrazek, so a row can hide the image regardless
            // of what Image holds.
            image.SetBinding(Image.SourceProperty, "Image", converter: (IValueConverter)GetResource("byte2image"));
            image.SetBinding(VisualElement.IsVisibleProperty, "JeObrazek");
            grid.Children.Add(image, 2, 0);
            Grid.SetRowSpan(image, 2);

            // The wrapper stack adds a half-unit-high BoxView under the grid as the row separator,
            // so the separator also moves with the content when the row is swiped.
            var content = new StackLayout();
            content.Children.Add(grid);
            content.Children.Add(new BoxView
            {
                HeightRequest = 0.5,
                BackgroundColor = Color.LightSlateGray
            });
            swipe.Content = content;

            return swipe;
        }

        /// <summary>
        /// The glyph is drawn as white bold text in the FontAwesomeSolid font family from
        /// resources. It is centred in a fixed 60-wide colored panel, so all left swipe items have
        /// the same width.
        /// </summary>
        private SwipeItemView CreateSwipeItemView(string glyph, Color backgroundColor)
        {
            var icon = new Label
            {
                Text = glyph,
                FontFamily = (string)GetResource("FontAwesomeSolid"),
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var panel = new StackLayout
            {
                BackgroundColor = backgroundColor,
                WidthRequest = 60
            };
            panel.Children.Add(icon);
            return new SwipeItemView { Content = panel };
        }

        /// <summary>
        /// The page's Resources are checked first, so a page-level entry overrides an
        /// application-level entry with the same key.
        /// </summary>
        private object GetResource(string key)
        {
            // The null check covers a page with no resource dictionary, and TryGetValue avoids an
            // exception when the key exists only at application level.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The fallback uses the ResourceDictionary indexer, which throws KeyNotFoundException
            // if the key is also absent from application resources.
            return Application.Current.Resources[key];
        }
    }
}
