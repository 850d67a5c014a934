/*
 * Code-behind for the vychystavaniPage list: it connects row gestures to the vychystavaniPageModel
 * held in the page's BindingContext and builds a swipeable row in code. Each gesture handler reads
 * a VychystavaniLine from the BindingContext of the element that raised it. Deleting calls
 * VymazatPolozku. The Nabalit swipe action and a tap on the row both call NastavitPolozku and then
 * push an inputDialogView, driven by a VychystavaniInputDialogViewModel built from the page
 * model's Context and that line. CreateVychystavaniItem assembles the row's layout, bindings and
 * visual states, and FindResource supplies fonts, colours, styles and converters from page or
 * application resources.
 */
using System;
using System.ComponentModel;
using Torravio.Mobile.Components;
using Torravio.Mobile.ViewModels;
using Alvilia.Komunikace;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    [QueryProperty("Nabalit", "nabalit")]
    [DesignTimeVisible(false)]
    public partial class vychystavaniPage : ContentPage
    {
        /// <summary>
        /// InitializeComponent loads the XAML half of this partial class, so elements named there
        /// can be used only after it returns.
        /// </summary>
        public vychystavaniPage()
        {
            InitializeComponent();
        }

        void Picker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Runs when a SwipeItem, such as the right-side delete item built in
        /// CreateVychystavaniItem, is invoked. Nothing happens unless the page is bound to a
        /// vychystavaniPageModel and the item's context is a VychystavaniLine.
        /// </summary>
        private void SwipeItem_Invoked(object sender, EventArgs e)
        {
            if (this.BindingContext is vychystavaniPageModel vs)
            {
                if ((sender as SwipeItem).BindingContext is VychystavaniLine line)
                {
                    if (line != null)
                    {
                        // The page model does the removal; this handler only passes it the swiped
                        // row's line.
                        vs.VymazatPolozku(line);
                    }
                }
            }
        }

        /// <summary>
        /// Handler for the left-side SwipeItemView that CreateVychystavaniItem wires up. The line
        /// is read with as-casts, so a context of another type gives null and the method then does
        /// nothing.
        /// </summary>
        private async void SwipeItemView_Invoked(object sender, EventArgs e)
        {
            var line = ((sender as SwipeItemView).BindingContext as VychystavaniLine);
            if (this.BindingContext is vychystavaniPageModel vs1)
            {
                if (line != null)
                {
                    // NastavitPolozku runs before the dialog is created. The dialog's view model
                    // receives the same line together with the page model's Context.
                    vs1.NastavitPolozku(line);
                    // Awaiting PushAsync waits only for the navigation to finish; the dialog's
                    // result is not read here.
                    await this.Navigation.PushAsync(new inputDialogView(new VychystavaniInputDialogViewModel(vs1.Context, line)));
                }
            }
        }

        /// <summary>
        /// Follows the same steps as SwipeItemView_Invoked, but is raised by the tap recognizer
        /// that CreateVychystavaniItem attaches to the row's Grid. The sender is therefore expected
        /// to be that Grid, with a VychystavaniLine as its context.
        /// </summary>
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            var line = ((sender as Grid).BindingContext as VychystavaniLine);
            if (this.BindingContext is vychystavaniPageModel vs1)
            {
                if (line != null)
                {
                    vs1.NastavitPolozku(line);
                    // PushAsync is not awaited here, so the handler returns as soon as navigation
                    // has started.
                    this.Navigation.PushAsync(new inputDialogView(new VychystavaniInputDialogViewModel(vs1.Context, line)));
                }
            }
        }

        void SwipeItem_Invoked_2(System.Object sender, System.EventArgs e)
        {
        }

        void SwipeItem_Invoked_1(System.Object sender, System.EventArgs e)
        {
        }

        void SwipeMenuView_OnClicked(System.Object sender, System.EventArgs e)
        {
        }

        void MenuItem_Clicked(System.Object sender, System.EventArgs e)
        {
        }

        void SwipeItem_Invoked_3(System.Object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Looks a key up first in the page's own Resources and then in the application's, so a
        /// page-level entry overrides an application entry with the same key. If neither holds the
        /// key the result is default(T), for example null for string, Style or IValueConverter. A
        /// stored value of another type makes the cast throw InvalidCastException.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            return default(T);
        }

        /// <summary>
        /// Builds a 20-point bold white label that draws the given glyph in the font family stored
        /// under the FontAwesomeSolid key, centred inside a coloured swipe tile.
        /// </summary>
        private Label CreateIconLabel(string glyph)
        {
            var label = new Label
            {
                Text = glyph,
                FontFamily = FindResource<string>("FontAwesomeSolid"),
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            return label;
        }

        /// <summary>
        /// Builds one list row: a SwipeView whose content is a StackLayout holding the tappable
        /// Grid and a thin separator. All bindings are relative paths, so the row expects a
        /// VychystavaniLine as its BindingContext, matching the casts in the handlers it wires.
        /// Most product fields are reached through that line's Data path.
        /// </summary>
        private SwipeView CreateVychystavaniItem()
        {
            var swipe = new SwipeView();
            var stack = new StackLayout();
            var grid = new Grid();

            // A private name scope lets the VisualState setters below resolve TargetName "stack"
            // to the StackLayout; without the registration the setter target could not be found.
            // StyleId takes the same name only when none is set.
            var scope = new NameScope();
            NameScope.SetNameScope(swipe, scope);
            ((INameScope)scope).RegisterName("swipe", swipe);
            if (swipe.StyleId == null)
                swipe.StyleId = "swipe";
            ((INameScope)scope).RegisterName("stack", stack);
            if (stack.StyleId == null)
                stack.StyleId = "stack";
            ((INameScope)scope).RegisterName("grid", grid);
            if (grid.StyleId == null)
                grid.StyleId = "grid";

            // CollectionView moves an item's root element between the Normal and Selected states
            // of the CommonStates group. These setters therefore repaint the stack white, or with
            // the highlight colour, as selection changes.
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normal = new VisualState { Name = "Normal" };
            normal.Setters.Add(new Setter { TargetName = "stack", Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            commonStates.States.Add(normal);
            var selected = new VisualState { Name = "Selected" };
            selected.Setters.Add(new Setter { TargetName = "stack", Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F3DFA2") });
            commonStates.States.Add(selected);
            VisualStateManager.GetVisualStateGroups(swipe).Add(commonStates);

            // Left actions are revealed rather than run by the swipe itself, and the SwipeView
            // closes after one is invoked. The order of the Add calls sets their order on screen.
            var leftItems = new SwipeItems
            {
                Mode = SwipeMode.Reveal,
                SwipeBehaviorOnInvoked = SwipeBehaviorOnInvoked.Close
            };

            var nabalitItem = new SwipeItemView();
            nabalitItem.Invoked += SwipeItemView_Invoked;
            // This tile shows only while Nabalit on the binding context is true. The "." path
            // makes the whole context object its CommandParameter.
            nabalitItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("Nabalit"));
            nabalitItem.SetBinding(SwipeItemView.CommandParameterProperty, new Binding("."));
            var nabalitStack = new StackLayout { BackgroundColor = Color.Orange, WidthRequest = 60 };
            nabalitStack.Children.Add(CreateIconLabel("\uF560"));
            nabalitItem.Content = nabalitStack;
            leftItems.Add(nabalitItem);

            // The next two tiles are 60 units wide, take their colours from the Green and Red
            // resources, and are wired to SwipeItem_Invoked_1 and SwipeItem_Invoked_2.
            var plusItem = new SwipeItemView();
            plusItem.Invoked += SwipeItem_Invoked_1;
            var plusStack = new StackLayout { BackgroundColor = FindResource<Color>("Green"), WidthRequest = 60 };
            plusStack.Children.Add(CreateIconLabel("\uF067"));
            plusItem.Content = plusStack;
            leftItems.Add(plusItem);

            var minusItem = new SwipeItemView();
            minusItem.Invoked += SwipeItem_Invoked_2;
            var minusStack = new StackLayout { BackgroundColor = FindResource<Color>("Red"), WidthRequest = 60 };
            minusStack.Children.Add(CreateIconLabel("\uF068"));
            minusItem.Content = minusStack;
            leftItems.Add(minusItem);

            swipe.LeftItems = leftItems;

            // The right side holds one text item whose Invoked handler, SwipeItem_Invoked, removes
            // the line through VymazatPolozku.
            var rightItems = new SwipeItems { Mode = SwipeMode.Reveal };
            var deleteItem = new SwipeItem
            {
                Text = "Vymazat",
                BackgroundColor = FindResource<Color>("Red")
            };
            deleteItem.Invoked += SwipeItem_Invoked;
            rightItems.Add(deleteItem);
            swipe.RightItems = rightItems;

            // Four auto-height rows and three columns: a fixed 50-unit quantity column, a star
            // column that takes the remaining width for text, and an auto column sized to the
            // image. No child is placed in the fourth row.
            grid.RowSpacing = 2;
            grid.ColumnSpacing = 4;
            grid.Padding = new Thickness(8, 8, 8, 0);
            grid.Margin = new Thickness(0);
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            // A tap anywhere on the grid calls TapGestureRecognizer_Tapped, which relies on this
            // Grid being the sender.
            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureRecognizer_Tapped;
            grid.GestureRecognizers.Add(tap);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Column 0, across rows 0 to 2, holds a vertical stack: the quantity text above the
            // flag frame. The stack, not the Grid, positions these two children.
            var quantityStack = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetColumn(quantityStack, 0);
            Grid.SetRow(quantityStack, 0);
            Grid.SetRowSpan(quantityStack, 3);

            var quantityLabel = new AXLabel
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(quantityLabel, 0);
            Grid.SetRow(quantityLabel, 0);
            Grid.SetRowSpan(quantityLabel, 2);
            // MnozstviJednotka is shown as it comes from the line; no converter or format string
            // is applied.
            quantityLabel.SetBinding(Label.TextProperty, new Binding("MnozstviJednotka"));
            quantityStack.Children.Add(quantityLabel);

            var importantFrame = new Frame
            {
                Padding = new Thickness(4, 1, 4, 1),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = FindResource<Color>("Red")
            };
            Grid.SetColumn(importantFrame, 0);
            Grid.SetRow(importantFrame, 2);
            Grid.SetRowSpan(importantFrame, 1);
            // The red frame is visible only when the ispositive converter maps
            // Data.DuleziteObjednavky to true. If that key is missing, FindResource yields null
            // and the binding passes the raw value.
            importantFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Data.DuleziteObjednavky", converter: FindResource<IValueConverter>("ispositive")));
            var importantLabel = new AXLabel
            {
                Text = "Důležitá",
                Style = FindResource<Style>("gridtiny"),
                TextColor = Color.White
            };
            importantFrame.Content = importantLabel;
            quantityStack.Children.Add(importantFrame);
            grid.Children.Add(quantityStack);

            var nameLabel = new Label
            {
                Style = FindResource<Style>("gridbold"),
                Margin = new Thickness(0),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The product name fills row 0 of the star column and is centred vertically within it.
            nameLabel.SetBinding(Label.TextProperty, new Binding("Data.Produkt.Nazev"));
            Grid.SetColumn(nameLabel, 1);
            Grid.SetRow(nameLabel, 0);
            grid.Children.Add(nameLabel);

            var locationFrame = new Frame
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = FindResource<Color>("Green"),
                Padding = new Thickness(4, 0, 4, 0)
            };
            Grid.SetColumn(locationFrame, 1);
            Grid.SetRow(locationFrame, 2);
            Grid.SetColumnSpan(locationFrame, 2);
            // This green frame and the blue one after it share row 2, spanning columns 1 and 2.
            // Both are driven by Data.NaLokaci, through the isnull and isnotnull converters
            // respectively, so which one shows depends on those converters' results.
            locationFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Data.NaLokaci", converter: FindResource<IValueConverter>("isnull")));
            var locationLabel = new Label
            {
                Style = FindResource<Style>("gridnormal"),
                TextColor = Color.White
            };
            // The green frame shows the line's Lokace text, while the blue frame has fixed text.
            locationLabel.SetBinding(Label.TextProperty, new Binding("Lokace"));
            locationFrame.Content = locationLabel;
            grid.Children.Add(locationFrame);

            var pickedFrame = new Frame
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = FindResource<Color>("Blue"),
                Padding = new Thickness(4, 0, 4, 0)
            };
            Grid.SetColumn(pickedFrame, 1);
            Grid.SetRow(pickedFrame, 2);
            Grid.SetColumnSpan(pickedFrame, 2);
            pickedFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Data.NaLokaci", converter: FindResource<IValueConverter>("isnotnull")));
            var pickedLabel = new Label
            {
                Text = "Vychystáno",
                Style = FindResource<Style>("gridnormal"),
                TextColor = Color.White
            };
            pickedFrame.Content = pickedLabel;
            grid.Children.Add(pickedFrame);

            var eanStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 120
            };
            Grid.SetColumn(eanStack, 1);
            Grid.SetRow(eanStack, 1);
            Grid.SetColumnSpan(eanStack, 1);
            // The EAN stack is visible when the anytext converter accepts the EAN value. It places
            // an icon glyph beside a one-line label at the platform's Small font size.
            eanStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("EAN", converter: FindResource<IValueConverter>("anytext")));
            var eanIcon = new Label
            {
                Text = "\uF02A",
                FontFamily = FindResource<string>("FontAwesomeSolid"),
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
                WidthRequest = 120
            };
            eanLabel.SetBinding(Label.TextProperty, new Binding("EAN"));
            eanStack.Children.Add(eanLabel);
            grid.Children.Add(eanStack);

            // The supplier code also sits in row 2 across columns 1 and 2. EndAndExpand pushes it
            // to the right edge, so it sits opposite the left-aligned status frames.
            var supplierCodeLabel = new Label
            {
                MaxLines = 1,
                Margin = new Thickness(0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            supplierCodeLabel.SetBinding(Label.TextProperty, new Binding("Data.Produkt.KodDodavatele"));
            Grid.SetColumnSpan(supplierCodeLabel, 2);
            Grid.SetColumn(supplierCodeLabel, 1);
            Grid.SetRow(supplierCodeLabel, 2);
            grid.Children.Add(supplierCodeLabel);

            // The 40 by 40 image takes its source from Data.ObrazekURL and covers rows 0 and 1 of
            // the right-hand auto column.
            var image = new Image
            {
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Fill
            };
            image.SetBinding(Image.SourceProperty, new Binding("Data.ObrazekURL"));
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 2);
            Grid.SetRowSpan(image, 2);
            grid.Children.Add(image);

            stack.Children.Add(grid);

            // A half-unit slate-grey BoxView below the grid serves as the row divider; because it
            // is inside the stack, it moves with the row when swiped.
            var separator = new BoxView
            {
                HeightRequest = 0.5,
                BackgroundColor = Color.LightSlateGray,
                Margin = new Thickness(0)
            };
            stack.Children.Add(separator);

            // The SwipeView returned here is the row's root element and carries the CommonStates
            // visual state group.
            swipe.Content = stack;
            return swipe;
        }
    }
}
