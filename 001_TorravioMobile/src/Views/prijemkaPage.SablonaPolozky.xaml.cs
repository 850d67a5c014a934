/*
 * Builds, in code, the view for each line item shown by prijemkaPage. CreateItemTemplate wraps
 * CreateItemView in a DataTemplate, and CreateItemView returns a SwipeView. Swiping one way
 * reveals plus and minus actions, and swiping the other way reveals a delete action. The SwipeView
 * wraps a stack that holds a three-row, three-column grid of bound labels and an image, plus a
 * thin separator. Every binding resolves against the item's binding context, and converters,
 * colours and the font family come from FindResource, which checks the page's resources first and
 * then the application's. Named visual states recolour the stack when the item is selected.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using DevExpress.XamarinForms.Navigation;
using Torravio.Mobile.Components;
using Plugin.Media;

namespace Torravio.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class prijemkaPage : DetailPage
	{
		/// <summary>
		/// The factory overload calls CreateItemView each time a view is needed, so every row gets
		/// its own controls and name scope.
		/// </summary>
		DataTemplate CreateItemTemplate()
		{
			return new DataTemplate(CreateItemView);
		}

		/// <summary>
		/// Falls back to the application dictionary's indexer, which throws KeyNotFoundException
		/// when neither dictionary holds the key; the callers' casts also throw if the stored value
		/// has another type.
		/// </summary>
		object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		object CreateItemView()
		{
			var swipe = new SwipeView();
			var stack = new StackLayout();

			// A fresh scope per view lets the visual-state setters below find "stack" by
			// TargetName inside this row only, so names never collide between rows. StyleId is set
			// only when nothing has assigned it yet.
			var scope = new NameScope();
			NameScope.SetNameScope(swipe, scope);
			((INameScope)scope).RegisterName("swipe", swipe);
			if (swipe.StyleId == null)
				swipe.StyleId = "swipe";
			((INameScope)scope).RegisterName("stack", stack);
			if (stack.StyleId == null)
				stack.StyleId = "stack";

			// Normal and Selected are the state names Xamarin.Forms applies for selection. The
			// group sits on the swipe root, but its setters recolour the inner stack through the
			// name registered above, so the registration must come first.
			var commonStates = new VisualStateGroup { Name = "CommonStates" };
			var normal = new VisualState { Name = "Normal" };
			normal.Setters.Add(new Setter { TargetName = "stack", Property = VisualElement.BackgroundColorProperty, Value = Color.White });
			commonStates.States.Add(normal);
			var selected = new VisualState { Name = "Selected" };
			selected.Setters.Add(new Setter { TargetName = "stack", Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#F3DFA2") });
			commonStates.States.Add(selected);
			VisualStateManager.GetVisualStateGroups(swipe).Add(commonStates);

			// Levé akce: přidat / ubrat množství
			var leftItems = new SwipeItems
			{
				Mode = SwipeMode.Reveal,
				SwipeBehaviorOnInvoked = SwipeBehaviorOnInvoked.RemainOpen
			};

			// The left side uses RemainOpen, so the row stays open after plus or minus is invoked
			// and can be tapped again without swiping again. Invocation is handled by
			// SwipeItem_Invoked_1.
			var plusItem = new SwipeItemView();
			plusItem.Invoked += SwipeItem_Invoked_1;
			var plusStack = new StackLayout
			{
				BackgroundColor = (Color)FindResource("Green"),
				WidthRequest = 60
			};
			// The glyph only renders if the FontAwesomeSolid resource names an installed font
			// family; the 60-unit width on the parent stack sets the action's width.
			var plusLabel = new Label
			{
				Text = "\uF067",
				FontFamily = (string)FindResource("FontAwesomeSolid"),
				FontSize = 20,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = Color.Transparent
			};
			plusStack.Children.Add(plusLabel);
			plusItem.Content = plusStack;
			leftItems.Add(plusItem);

			// Mirrors the plus action with a red background, and is handled by
			// SwipeItem_Invoked_2.
			var minusItem = new SwipeItemView();
			minusItem.Invoked += SwipeItem_Invoked_2;
			var minusStack = new StackLayout
			{
				BackgroundColor = (Color)FindResource("Red"),
				WidthRequest = 60
			};
			var minusLabel = new Label
			{
				Text = "\uF068",
				FontFamily = (string)FindResource("FontAwesomeSolid"),
				FontSize = 20,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = Color.Transparent
			};
			minusStack.Children.Add(minusLabel);
			minusItem.Content = minusStack;
			leftItems.Add(minusItem);
			swipe.LeftItems = leftItems;

			// Pravá akce: vymazat
			var rightItems = new SwipeItems { Mode = SwipeMode.Reveal };
			// A plain text SwipeItem, unlike the custom views on the left. The right side keeps
			// the default invoke behaviour, which closes a Reveal-mode SwipeView after the item is
			// invoked.
			var deleteItem = new SwipeItem
			{
				Text = "Vymazat",
				BackgroundColor = (Color)FindResource("Red")
			};
			deleteItem.Invoked += SwipeItem_Invoked;
			rightItems.Add(deleteItem);
			swipe.RightItems = rightItems;

			// Three auto-height rows; columns are auto, star and auto, so the middle column takes
			// whatever width the outer two leave.
			var grid = new Grid
			{
				RowSpacing = 2,
				ColumnSpacing = 10,
				Padding = new Thickness(4),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// The tap is attached to the grid rather than the SwipeView, so taps on the row
			// content raise TapGestureRecognizer_Tapped while swipes still open the actions.
			var tap = new TapGestureRecognizer();
			tap.Tapped += TapGestureRecognizer_Tapped;
			grid.GestureRecognizers.Add(tap);
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			// The quantity cell is at column 0, row 0. Its background and text colour are bound to
			// item properties as well as its text.
			var quantityLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = 50,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start
			};
			quantityLabel.SetBinding(Label.TextProperty, new Binding("MnozstviJednotka"));
			Grid.SetColumn(quantityLabel, 0);
			Grid.SetRow(quantityLabel, 0);
			Grid.SetRowSpan(quantityLabel, 1);
			quantityLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("NabalenoBackColor"));
			quantityLabel.SetBinding(Label.TextColorProperty, new Binding("NabalenoTextColorColor"));
			quantityLabel.FontSize = Device.GetNamedSize(NamedSize.Default, quantityLabel);
			grid.Children.Add(quantityLabel);

			// The stock line shows SklademJednotka after a prefix; for example, "5 ks" becomes
			// "disp. 5 ks". Its background comes from the number Skladem passed through the
			// number2color converter.
			var stockLabel = new AXLabel();
			stockLabel.SetBinding(Label.TextProperty, new Binding("SklademJednotka", stringFormat: "disp. {0}"));
			stockLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Skladem", converter: (IValueConverter)FindResource("number2color")));
			Grid.SetColumn(stockLabel, 0);
			Grid.SetRow(stockLabel, 1);
			stockLabel.Padding = new Thickness(2);
			stockLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, stockLabel);
			stockLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
			stockLabel.HorizontalOptions = LayoutOptions.Center;
			grid.Children.Add(stockLabel);

			// Column 0, row 2 stacks the warehouse code, shown as "sklad {0}", above the location
			// code.
			var warehouseStack = new StackLayout
			{
				Padding = new Thickness(0),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetColumn(warehouseStack, 0);
			Grid.SetRow(warehouseStack, 2);

			var warehouseLabel = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand };
			warehouseLabel.SetBinding(Label.TextProperty, new Binding("Data.Sklad.Kod", stringFormat: "sklad {0}"));
			Grid.SetRow(warehouseLabel, 0);
			warehouseLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, warehouseLabel);
			warehouseStack.Children.Add(warehouseLabel);

			var locationLabel = new Label
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			locationLabel.SetBinding(Label.TextProperty, new Binding("Data.Lokace.Kod"));
			locationLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, locationLabel);
			Grid.SetRow(locationLabel, 1);
			// The location label shows only when the anytext converter accepts Data.Lokace.Kod.
			locationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Data.Lokace.Kod", converter: (IValueConverter)FindResource("anytext")));
			warehouseStack.Children.Add(locationLabel);
			grid.Children.Add(warehouseStack);

			// The main text goes in the star column, row 0, between the quantity and the image.
			var textLabel = new Label
			{
				Margin = new Thickness(0),
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			textLabel.SetBinding(Label.TextProperty, new Binding("Data.Text1"));
			textLabel.FontSize = Device.GetNamedSize(NamedSize.Default, textLabel);
			Grid.SetColumn(textLabel, 1);
			Grid.SetRow(textLabel, 0);
			grid.Children.Add(textLabel);

			// Spans columns 1 and 2 of row 2 and is end-aligned, so it sits at the right of the
			// cell that also holds the EAN stack. JeCenik controls its visibility.
			var priceLabel = new Label
			{
				MaxLines = 1,
				Margin = new Thickness(0),
				LineBreakMode = LineBreakMode.NoWrap,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			Grid.SetColumnSpan(priceLabel, 2);
			Grid.SetColumn(priceLabel, 1);
			Grid.SetRow(priceLabel, 2);
			priceLabel.FontSize = Device.GetNamedSize(NamedSize.Small, priceLabel);
			priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("JeCenik"));
			// The format indices differ from binding order. For example, CenaVynos 1234, unit "ks"
			// and currency "EUR" give "1,234 EUR/ks" under an en-US culture, since n0 drops
			// decimals and adds group separators.
			var priceBinding = new MultiBinding { StringFormat = "{0:n0} {2}/{1}" };
			priceBinding.Bindings.Add(new Binding("Data.CenaVynos"));
			priceBinding.Bindings.Add(new Binding("Data.Jednotka.Kod"));
			priceBinding.Bindings.Add(new Binding("Data.Doklad.Cenik.Mena.Kod"));
			priceLabel.SetBinding(Label.TextProperty, priceBinding);
			grid.Children.Add(priceLabel);

			// The product code and the supplier code below share row 1 across columns 1 and 2; one
			// is start-aligned and the other end-aligned, so they sit at opposite ends of the
			// span.
			var productCodeLabel = new Label
			{
				MaxLines = 1,
				Margin = new Thickness(0),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			productCodeLabel.SetBinding(Label.TextProperty, new Binding("Data.Produkt.Kod"));
			Grid.SetColumnSpan(productCodeLabel, 2);
			Grid.SetColumn(productCodeLabel, 1);
			Grid.SetRow(productCodeLabel, 1);
			productCodeLabel.FontSize = Device.GetNamedSize(NamedSize.Small, productCodeLabel);
			grid.Children.Add(productCodeLabel);

			var supplierCodeLabel = new Label
			{
				MaxLines = 1,
				Margin = new Thickness(0),
				LineBreakMode = LineBreakMode.NoWrap,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			supplierCodeLabel.SetBinding(Label.TextProperty, new Binding("Data.Produkt.KodDodavatele"));
			Grid.SetColumnSpan(supplierCodeLabel, 2);
			Grid.SetColumn(supplierCodeLabel, 1);
			Grid.SetRow(supplierCodeLabel, 1);
			supplierCodeLabel.FontSize = Device.GetNamedSize(NamedSize.Small, supplierCodeLabel);
			grid.Children.Add(supplierCodeLabel);

			// Occupies the start of row 2 in column 1 beside the end-aligned price, and appears
			// only when the anytext converter accepts EAN.
			var eanStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				WidthRequest = 100
			};
			Grid.SetColumn(eanStack, 1);
			Grid.SetRow(eanStack, 2);
			Grid.SetColumnSpan(eanStack, 1);
			eanStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("EAN", converter: (IValueConverter)FindResource("anytext")));

			var barcodeIcon = new Label
			{
				Text = "\uF02A",
				FontFamily = (string)FindResource("FontAwesomeSolid"),
				FontAttributes = FontAttributes.Bold,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			barcodeIcon.FontSize = Device.GetNamedSize(NamedSize.Small, barcodeIcon);
			eanStack.Children.Add(barcodeIcon);

			var eanLabel = new Label
			{
				MaxLines = 1,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 100
			};
			eanLabel.SetBinding(Label.TextProperty, new Binding("EAN"));
			eanLabel.FontSize = Device.GetNamedSize(NamedSize.Small, eanLabel);
			eanStack.Children.Add(eanLabel);
			grid.Children.Add(eanStack);

			// The image spans rows 0 and 1 in the last auto column. Its source is the Image value
			// passed through the byte2image converter, and JeObrazek controls whether it shows.
			var image = new Image
			{
				WidthRequest = 40,
				VerticalOptions = LayoutOptions.Fill
			};
			image.SetBinding(Image.SourceProperty, new Binding("Image", converter: (IValueConverter)FindResource("byte2image")));
			image.SetBinding(VisualElement.IsVisibleProperty, new Binding("JeObrazek"));
			Grid.SetRow(image, 0);
			Grid.SetColumn(image, 2);
			Grid.SetRowSpan(image, 2);
			grid.Children.Add(image);

			stack.Children.Add(grid);

			// Adding the separator to the stack after the grid draws a line under each row.
			var separator = new BoxView
			{
				HeightRequest = 0.5,
				BackgroundColor = Color.LightSlateGray
			};
			stack.Children.Add(separator);

			// The SwipeView is the row's root, so the visual states registered on it drive the
			// selection colour.
			swipe.Content = stack;
			return swipe;
		}
	}
}
