/*
 * A detail page for an InventuraZasob record lists its inventory rows and lets the user open a
 * row's detail page, search for a product, open the scanner, or fill user rows from the template
 * rows. The constructor adds a toolbar action and subscribes to "skocnaradek" messages, and
 * GoingBack removes that subscription. The global TorravioService is the shared state: its
 * CurrentModel holds the inventory being shown, and its RadekInventuryKeZpracovani is cleared
 * before a row is opened.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Linq.Expressions;

namespace Torravio.Mobile.Views
{
    [DesignTimeVisible(false)]
    public partial class inventuraPage : DetailPage
    {


        public inventuraPage()
        {
            InitializeComponent();
            // Secondary order puts this action in the toolbar's overflow menu rather than as an
            // icon button.
            ToolbarItems.Add(new ToolbarItem
            {
                Text = "načti inventuru podle předlohy",
                IconImageSource = "action.png",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(async () =>
                {
                    await NactiRadkyZInventury();
                })
            });

            // Messages from DetailDataBaseViewModel carrying a row move the list to that row; the
            // subscription lasts until GoingBack unsubscribes with the same types and message
            // name.
            MessagingCenter.Subscribe<DetailDataBaseViewModel, RadekInventuryWrapper>(this, "skocnaradek", (obj, x) =>
            {
                SkocNaradek(x);
            });
        }

		protected override void GoingBack()
		{
            MessagingCenter.Unsubscribe<DetailDataBaseViewModel, RadekInventuryWrapper>(this, "skocnaradek");
            base.GoingBack();
		}

		private void SkocNaradek(RadekInventuryWrapper r)
        {
            // The list view's scroll and selection are changed on the main thread, since the
            // message handler may run on another thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (r == null) return;
                    var s = DependencyService.Get<TorravioService>(DependencyFetchTarget.GlobalInstance);
                    if (s != null)
                    {
                        if (s.CurrentModel is InventuraZasobViewModel im)
                        {
                            // Rows are matched only by product Oid, so the first row with that
                            // product is chosen even if its series differs.
                            var w = im.Radky.FirstOrDefault(x => x.Data?.Produkt?.Oid == r.Data.Produkt?.Oid);
                            if (w != null)
                            {
                                ItemsListView.ScrollTo(w, ScrollToPosition.Center, false); 
                            }
                            // Selection is set even when no row matched, which clears the current
                            // selection.
                            ItemsListView.SelectedItem = w;
                        }
                    }
                }
                catch (Exception e)
                {

                    await SupervisorMobile.AlertAsync(e.Message);
                }
            });
          
        }

        public override Type DataType => typeof(InventuraZasob);

        private async Task NactiRadkyZInventury()
        {
            // The copy runs on a worker thread while a loading indicator is shown.
            await Task.Run(() =>
            {
                var s = DependencyService.Get<TorravioService>(DependencyFetchTarget.GlobalInstance);
                if (s != null)
                {
                    if (s.CurrentModel.Item is InventuraZasob z)
                    {
                        SupervisorMobile.ShowLoading("načítám data podle předlohy");
                        // Change events are suspended while rows are added and resumed before
                        // saving, so listeners are not notified once per added row.
                        z.RadkyUzivatele.SuspendChangedEvents();
                        // Each template row yields one new user row with the same product and no
                        // series, so running the action twice adds each product twice.
                        foreach (var radek in z.Radky)
                        {
                            var rk = new RadekInventuryZasobUzivatele(z.Session) 
                                { Inventura = z,  Produkt = radek.Produkt };
                            z.RadkyUzivatele.Add(rk);
                        }
                        z.RadkyUzivatele.ResumeChangedEvents();
                        s.SaveModel(typeof(InventuraZasob));
                        SupervisorMobile.HideLoading();
                    }
                }
            });
        }

        private async void ItemsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {            
            // Selecting a row only sets its Selected flag to true; nothing here sets it back to
            // false.
            if (e.SelectedItem is RadekInventuryWrapper z)
            {
                z.Selected = true;
            }           
        }

        public async Task OtevriRadek(Produkt produkt, Serie serie)
        {
            var s = DependencyService.Get<TorravioService>(DependencyFetchTarget.GlobalInstance);
            if (s != null)
            {
                if (s.CurrentModel.Item is InventuraZasob z)
                {
                    // The pending row is cleared; the detail page instead receives the inventory,
                    // product and series directly.
                    s.RadekInventuryKeZpracovani = null;
                    NavigationPage n = new NavigationPage(this);
                    await Shell.Current.Navigation.PushAsync(new radekInventuryDetailPage(z, produkt, serie), false);
                }
            }
        }

        private async void FloatingActionButtonImage_ItemTapped(object sender, EventArgs e)
        {
            if (this.BindingContext is DetailDataBaseViewModel d)
            {
                if (DependencyService.Get<TorravioService>(DependencyFetchTarget.GlobalInstance) != null)
                {
                    // The view model records which member the search fills before the product
                    // search starts.
                    d.MemberBeingSearched = nameof(Produkt);
                    await DependencyService.Get<TorravioService>(DependencyFetchTarget.GlobalInstance)?.Search<Produkt>();
                }
            }
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is RadekInventuryWrapper r)
            {
                // Product and series are passed as null when the tapped row has no data.
                await OtevriRadek(r.Data?.Produkt, r.Data?.Serie);
            }
        }

        private void FloatingActionButtonImage_ItemTapped_1(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ScannerPage(null));
            });
        }
    }
}
