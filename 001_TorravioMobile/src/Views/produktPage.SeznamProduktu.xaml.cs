/*
 * Builds a product stock list page. The constructor wires a button that opens a product edit page,
 * hooks the search panel's events, gives the filter popup the collection view, and builds in code
 * the row template that shows each item's stock figures. OnAppearing sets the title from the
 * current user, raises change notifications for the permission properties under a shared lock, and
 * refreshes the list of the view model behind the page returned by Navigator.PeekDetail(1).
 * OnItemPickRequest hands picking to a platform service and reloads the shown product once it
 * finishes.
 */
using Torravio.Model;
using Torravio.Mobile.Components;
using Torravio.Mobile.ViewModels;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.Xpo;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Plugin.Media;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Torravio.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class produktPage : DetailPage
    {


        public produktPage()
        {
            InitializeComponent();


            // Each tap creates a fresh ProduktUpsertPage, so no edit state carries over between
            // taps.
            ICommand btnNew_clickCommand = new Command(
                () =>
                {
                    var newPage = new ProduktUpsertPage();
                    Navigator.PushDetailAsync(newPage);
                }
            );
            
            btnNew.Command = btnNew_clickCommand;

            ICommand btnSearch_clickCommand = null;

            btnSearch.Command = btnSearch_clickCommand;


            // The click handler can veto the search through the event's CancelEventArgs; see
            // searchProduktPanel__btnSearch_Click.
            searchProduktPanel._OnSearchClick += searchProduktPanel__btnSearch_Click;

            searchProduktPanel._OnSearchCancel += searchProduktPanel__btnSearch_Cancel;

            // The popup gets the same collection view whose item template is assigned next.
            FilterPopup.SourceList = collection;

            // The factory runs per realized row and returns a new grid of three auto-height rows
            // and four columns: a fixed 80-unit column, then three equal star columns. Every
            // binding path starts with "Item.", so each row's binding context must expose an Item
            // property.
            collection.ItemTemplate = new DataTemplate(() =>
            {
                Grid grid = new Grid
                {
                    Padding = 10,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 80},
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                    }
                };

                // The explicit Double cast unboxes the resource and throws InvalidCastException if
                // "LargeTextSize" holds anything other than a double.
                var kDispoziciLabel = new AXLabel { Padding = 4, FontSize = (Double)Application.Current.Resources["LargeTextSize"], 
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness { Left = 10},
                    VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // "as IValueConverter" yields null for a resource that is not a converter, and the
                // binding then passes KDispozici through unconverted.
                kDispoziciLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Item.KDispozici", converter: Application.Current.Resources["number2color"] as IValueConverter));
                kDispoziciLabel.SetBinding(Label.TextProperty, new Binding("Item.KDispoziciText"));
                // Spanning rows 0 and 1 keeps the availability badge beside both the warehouse
                // line and the stock figures.
                Grid.SetRowSpan(kDispoziciLabel, 2);
                grid.Children.Add(kDispoziciLabel, 0, 0);

                var skladLabel = new Label {
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    MaxLines = 2,
                    FontAttributes = FontAttributes.Bold
                };
                skladLabel.SetBinding(Label.TextProperty, new Binding("Item.Sklad"));
                // The warehouse name fills columns 1 and 2 of row 0; column 3 of that row stays
                // empty.
                Grid.SetColumnSpan(skladLabel, 2);
                grid.Children.Add(skladLabel, 1, 0);

                var zustatekLabel = new AXLabel { FontSize = (Double)Application.Current.Resources["SmallTextSize"],
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = 4
                };
                zustatekLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Item.Zustatek", converter: Application.Current.Resources["number2green"] as IValueConverter));
                // The last argument is a string format, so a Zustatek of 12 renders as "Zůstatek:
                // 12".
                zustatekLabel.SetBinding(Label.TextProperty, new Binding("Item.Zustatek", BindingMode.Default, null, null, "Zůstatek: {0}"));
                grid.Children.Add(zustatekLabel, 1, 1);

                var naCesteLabel = new Label
                {
                    FontSize = (Double)Application.Current.Resources["SmallTextSize"],
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = 4
                };
                naCesteLabel.SetBinding(Label.TextProperty, new Binding("Item.NaCeste", BindingMode.Default, null, null, "Na cestě: {0}"));
                // Uses the same "number2green" converter as the balance label, so both figures are
                // coloured by one rule.
                naCesteLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Item.NaCeste", converter: Application.Current.Resources["number2green"] as IValueConverter));
                grid.Children.Add(naCesteLabel, 2, 1);

                var rezervovanoLabel = new Label
                {
                    FontSize = (Double)Application.Current.Resources["SmallTextSize"],
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = 4
                };
                // Unlike the balance and in-transit labels, the reservation count gets no
                // background binding.
                rezervovanoLabel.SetBinding(Label.TextProperty, new Binding("Item.Rezervovano", BindingMode.Default, null, null, "Rezervace: {0}"));
                grid.Children.Add(rezervovanoLabel, 3, 1);


                var lokaceLabel = new Label
                {
                    FontSize = (Double)Application.Current.Resources["SmallTextSize"],
                    FontAttributes = FontAttributes.None,
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand
                };
                lokaceLabel.SetBinding(Label.TextProperty, new Binding("Item.Lokace"));
                // Spanning columns 1 to 3 in row 2 gives the location the full width right of the
                // badge column, which is left empty in that row.
                Grid.SetColumnSpan(lokaceLabel, 3);
                grid.Children.Add(lokaceLabel, 1, 2);

                return grid;
            });
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        protected override void OnAppearing()
        {
            // With no signed-in user the title is cleared to null.
            Title = Context.CurrentUser != null ? Context.CurrentUser.DisplayName : null;

            base.OnAppearing();

            // Context.Lock is created on first use if it is still null, and the three permission
            // notifications are raised while it is held.
            lock ((Context.Lock ?? (Context.Lock = new object())))
            {
                OnPropertyChanged(nameof(CanUserCreateNew));

                OnPropertyChanged(nameof(CanUserEditItemsCountPerLocation));

                OnPropertyChanged(nameof(CanUserCreateMovementOuts));
            }


            // The null-conditional operator gives null when PeekDetail returns nothing, which
            // skips the refresh. A binding context that is not a TableSearchVM makes the cast
            // throw InvalidCastException.
            var vm = (TableSearchVM)Navigator.PeekDetail(1)?.BindingContext;

            if (vm != null)
                vm.RefreshList(true);
        }

        protected override void OnItemPickRequest(ItemPickRequestMsg e)
        {


            // The callback casts this.Item.Object to ProduktListItem and reloads it after the
            // pick.
            var endAction = (Action)(() =>
            {
                ((ProduktListItem)this.Item.Object).ReloadItem();
            });


            // DependencyService resolves the registered IFunctionHelper implementation and passes
            // it the request and the reload callback.
            DependencyService.Get<IFunctionHelper>().AXPickupItem<ProduktListItem>(e, endAction);
        }

        void collection_SelectionChanged(object sender, DevExpress.XamarinForms.CollectionView.CollectionViewSelectionChangedEventArgs e)
        {

        }

        void searchProduktPanel__btnSearch_Click(object sender, EventArgs e)
        {
            // Only CancelEventArgs can carry the veto; other argument types leave the search
            // untouched.
            var cancelSearch = e as CancelEventArgs;

            // Cancel becomes true exactly when the panel's Validate returns false, so invalid
            // input stops the search.
            if (cancelSearch != null)
                cancelSearch.Cancel = !this.searchProduktPanel.Validate();
        }

        private async void searchProduktPanel__btnSearch_Cancel(object sender, EventArgs e)
        {
           
        }

        void mediaToggle_ItemTapped(object sender, Mobile.Helpers.ItemTappedMsg obj)
        {

        }

        void sfTabItem_DeselectionCompleted(object sender, EventArgs e)
        {

        }

        void btnTorravio_Clicked(object sender, EventArgs e)
        {

        }
    }
}
