// Stand-in for DevExpress.XamarinForms.Navigation.TabView: a plain Xamarin.Forms view (a header row of buttons
// over the selected item's content), only the members the project calls.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Navigation
{
    public enum ContentAlignment { Start, Center, End, Fill }
    public enum Position { Top, Bottom, Left, Right }

    public class ItemHeaderTappedEventArgs : EventArgs
    {
        public ItemHeaderTappedEventArgs(int index, TabViewItem tabContent)
        {
            Index = index;
            TabContent = tabContent;
        }

        public int Index { get; }
        public TabViewItem TabContent { get; }
    }

    /// <summary>One tab: its header text and its content.</summary>
    [ContentProperty(nameof(Content))]
    public class TabViewItem : ContentView
    {
        public static readonly BindableProperty HeaderTextProperty = Bind.Create<TabViewItem, string>(nameof(HeaderText));
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }

        /// <summary>What the header shows.</summary>
        public string Header => HeaderText;
    }

    [ContentProperty(nameof(Items))]
    public class TabView : ContentView
    {
        static BindableProperty P<T>(string name, T value = default) =>
            Bind.Create<TabView, T>(name, value, changed: (b, o, n) => ((TabView)b).Redraw());

        public static readonly BindableProperty SelectedItemIndexProperty = Bind.Create<TabView, int>(nameof(SelectedItemIndex), 0, BindingMode.TwoWay, (b, o, n) => ((TabView)b).Redraw());
        public static readonly BindableProperty HeaderPanelPositionProperty = P(nameof(HeaderPanelPosition), Position.Top);
        public static readonly BindableProperty HeaderPanelContentAlignmentProperty = P(nameof(HeaderPanelContentAlignment), ContentAlignment.Start);
        public static readonly BindableProperty HeaderPanelBackgroundColorProperty = P(nameof(HeaderPanelBackgroundColor), Color.Default);
        public static readonly BindableProperty HeaderPanelHeightProperty = P(nameof(HeaderPanelHeight), -1d);
        public static readonly BindableProperty HeaderPanelIndentProperty = P(nameof(HeaderPanelIndent), 0d);
        public static readonly BindableProperty HeaderPanelItemSpacingProperty = P(nameof(HeaderPanelItemSpacing), 0d);
        /// <summary>
        /// IsHeaderPanelShadowVisible is stored but Redraw ignores it, so this stub never draws a
        /// header shadow, unlike DevExpress's TabView, where true shows one.
        /// </summary>
        public static readonly BindableProperty IsHeaderPanelShadowVisibleProperty = P(nameof(IsHeaderPanelShadowVisible), true);
        public static readonly BindableProperty ItemHeaderFontFamilyProperty = P<string>(nameof(ItemHeaderFontFamily));
        public static readonly BindableProperty ItemHeaderFontSizeProperty = P(nameof(ItemHeaderFontSize), 14d);
        public static readonly BindableProperty ItemHeaderPaddingProperty = P(nameof(ItemHeaderPadding), new Thickness(5));
        public static readonly BindableProperty ItemHeaderTextColorProperty = P(nameof(ItemHeaderTextColor), Color.Default);
        public static readonly BindableProperty ItemHeaderWidthProperty = P(nameof(ItemHeaderWidth), -1d);
        public static readonly BindableProperty SelectedItemHeaderBackgroundColorProperty = P(nameof(SelectedItemHeaderBackgroundColor), Color.Default);
        public static readonly BindableProperty SelectedItemHeaderTextColorProperty = P(nameof(SelectedItemHeaderTextColor), Color.Default);
        public static readonly BindableProperty SelectedItemIndicatorColorProperty = P(nameof(SelectedItemIndicatorColor), Color.Default);
        public static readonly BindableProperty SelectedItemIndicatorHeightProperty = P(nameof(SelectedItemIndicatorHeight), 2d);
        /// <summary>
        /// SwipeEnabled is stored but nothing reads it, so a swipe over the content never changes
        /// the tab in this stub, unlike DevExpress's TabView, which switches tabs on a swipe while
        /// it is true.
        /// </summary>
        public static readonly BindableProperty SwipeEnabledProperty = P(nameof(SwipeEnabled), true);

        public int SelectedItemIndex { get => (int)GetValue(SelectedItemIndexProperty); set => SetValue(SelectedItemIndexProperty, value); }
        public Position HeaderPanelPosition { get => (Position)GetValue(HeaderPanelPositionProperty); set => SetValue(HeaderPanelPositionProperty, value); }
        public ContentAlignment HeaderPanelContentAlignment { get => (ContentAlignment)GetValue(HeaderPanelContentAlignmentProperty); set => SetValue(HeaderPanelContentAlignmentProperty, value); }
        public Color HeaderPanelBackgroundColor { get => (Color)GetValue(HeaderPanelBackgroundColorProperty); set => SetValue(HeaderPanelBackgroundColorProperty, value); }
        public double HeaderPanelHeight { get => (double)GetValue(HeaderPanelHeightProperty); set => SetValue(HeaderPanelHeightProperty, value); }
        public double HeaderPanelIndent { get => (double)GetValue(HeaderPanelIndentProperty); set => SetValue(HeaderPanelIndentProperty, value); }
        public double HeaderPanelItemSpacing { get => (double)GetValue(HeaderPanelItemSpacingProperty); set => SetValue(HeaderPanelItemSpacingProperty, value); }
        public bool IsHeaderPanelShadowVisible { get => (bool)GetValue(IsHeaderPanelShadowVisibleProperty); set => SetValue(IsHeaderPanelShadowVisibleProperty, value); }
        public string ItemHeaderFontFamily { get => (string)GetValue(ItemHeaderFontFamilyProperty); set => SetValue(ItemHeaderFontFamilyProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double ItemHeaderFontSize { get => (double)GetValue(ItemHeaderFontSizeProperty); set => SetValue(ItemHeaderFontSizeProperty, value); }
        public Thickness ItemHeaderPadding { get => (Thickness)GetValue(ItemHeaderPaddingProperty); set => SetValue(ItemHeaderPaddingProperty, value); }
        public Color ItemHeaderTextColor { get => (Color)GetValue(ItemHeaderTextColorProperty); set => SetValue(ItemHeaderTextColorProperty, value); }
        public double ItemHeaderWidth { get => (double)GetValue(ItemHeaderWidthProperty); set => SetValue(ItemHeaderWidthProperty, value); }
        public Color SelectedItemHeaderBackgroundColor { get => (Color)GetValue(SelectedItemHeaderBackgroundColorProperty); set => SetValue(SelectedItemHeaderBackgroundColorProperty, value); }
        public Color SelectedItemHeaderTextColor { get => (Color)GetValue(SelectedItemHeaderTextColorProperty); set => SetValue(SelectedItemHeaderTextColorProperty, value); }
        public Color SelectedItemIndicatorColor { get => (Color)GetValue(SelectedItemIndicatorColorProperty); set => SetValue(SelectedItemIndicatorColorProperty, value); }
        public double SelectedItemIndicatorHeight { get => (double)GetValue(SelectedItemIndicatorHeightProperty); set => SetValue(SelectedItemIndicatorHeightProperty, value); }
        public bool SwipeEnabled { get => (bool)GetValue(SwipeEnabledProperty); set => SetValue(SwipeEnabledProperty, value); }

        public ObservableCollection<TabViewItem> Items { get; } = new ObservableCollection<TabViewItem>();

        public event EventHandler<ItemHeaderTappedEventArgs> ItemHeaderTapped;

        readonly StackLayout headers = new StackLayout { Orientation = StackOrientation.Horizontal };
        readonly Grid pages = new Grid();
        readonly Grid root = new Grid { RowSpacing = 0 };

        public TabView()
        {
            Items.CollectionChanged += ItemsChanged;
            Content = root;
            Redraw();
        }

        /// <summary>A tapped header: tells the listeners, then selects that tab.</summary>
        void TapHeader(int index)
        {
            ItemHeaderTapped?.Invoke(this, new ItemHeaderTappedEventArgs(index, Items[index]));
            SelectedItemIndex = index;
        }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            pages.Children.Clear();
            foreach (var item in Items) pages.Children.Add(item);
            Redraw();
        }

        void Redraw()
        {
            if (headers == null) return;
            headers.Children.Clear();
            headers.Spacing = HeaderPanelItemSpacing;
            headers.BackgroundColor = HeaderPanelBackgroundColor;
            headers.Padding = new Thickness(HeaderPanelIndent, 0);
            headers.HorizontalOptions = HeaderPanelContentAlignment == ContentAlignment.End ? LayoutOptions.End
                : HeaderPanelContentAlignment == ContentAlignment.Center ? LayoutOptions.Center
                : HeaderPanelContentAlignment == ContentAlignment.Fill ? LayoutOptions.Fill : LayoutOptions.Start;
            if (HeaderPanelHeight > 0) headers.HeightRequest = HeaderPanelHeight;
            for (int i = 0; i < Items.Count; i++)
            {
                bool selected = i == SelectedItemIndex;
                // Each header is a plain Button, and the selected item's indicator is drawn as
                // that button's border, SelectedItemIndicatorHeight wide, not as a bar along the
                // header's edge as in DevExpress's TabView.
                var button = new Button
                {
                    Text = Items[i].HeaderText,
                    FontSize = ItemHeaderFontSize,
                    FontFamily = ItemHeaderFontFamily,
                    Padding = ItemHeaderPadding,
                    TextColor = selected ? SelectedItemHeaderTextColor : ItemHeaderTextColor,
                    BackgroundColor = selected ? SelectedItemHeaderBackgroundColor : Color.Transparent,
                    BorderColor = selected ? SelectedItemIndicatorColor : Color.Transparent,
                    BorderWidth = selected ? SelectedItemIndicatorHeight : 0,
                };
                if (ItemHeaderWidth > 0) button.WidthRequest = ItemHeaderWidth;
                int index = i;
                button.Clicked += (s, e) => TapHeader(index);
                headers.Children.Add(button);
                Items[i].IsVisible = selected;
            }
            root.Children.Clear();
            root.RowDefinitions.Clear();
            // Only Bottom moves the headers below the content; Left and Right fall through to the
            // Top layout here, while DevExpress's TabView puts the header panel at the side.
            bool bottom = HeaderPanelPosition == Position.Bottom;
            root.RowDefinitions.Add(new RowDefinition { Height = bottom ? GridLength.Star : GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = bottom ? GridLength.Auto : GridLength.Star });
            root.Children.Add(headers, 0, bottom ? 1 : 0);
            root.Children.Add(pages, 0, bottom ? 0 : 1);
        }
    }
}
