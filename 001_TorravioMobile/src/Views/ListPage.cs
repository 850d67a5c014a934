/*
 * Base page for lists of data objects, plus the grid, collection and swipe views that show them. A
 * subclass chooses the entity type by calling one of the generic CreateViewmodel helpers, usually
 * from the CreateViewmodel(string) override. That override runs during construction only while the
 * static isloggedin flag is set, and the helper stores the type in dataType and makes the model
 * the BindingContext. When the page appears, after a short delay, the stored ViewModel is loaded
 * and a visible HledacekBar gets focus. Taps, swipes and search input go to the model's filtering
 * or to Edit and Print, which use TorravioService to open a record, hand a picked key back to a
 * waiting detail model, or fetch and print a PDF.
 */
using Acr.UserDialogs;
using Torravio.Framework;
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using Alvilia.Aplikace;
using Alvilia.Komunikace;
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using DevExpress.XamarinForms.CollectionView;
using static Torravio.Mobile.Components.Barcode;

namespace Torravio.Mobile.Views
{
    public class ListPage : ContentPage
    {
        /// <summary>
        /// Entity type stored by the CreateViewmodel helpers; Edit does nothing while it is null,
        /// and Print uses its Name in the report URL.
        /// </summary>
        Type dataType;
        /// <summary>
        /// Set only through setbindingcontext, and SetBinding loads it on appearing; CreateModel,
        /// CreateViewmodel2 and CreateDefaultViewmodel set BindingContext alone and leave this as
        /// it was.
        /// </summary>
        public object ViewModel { get; private set; }
		/// <summary>
		/// Shared by every list page; while it is false, construction creates no model and
		/// SetBinding returns at once.
		/// </summary>
		public static bool isloggedin;
		bool appeared;
        public ListPage()
        {
            init();
        }

		public ListPage(string filtertext)
		{
			init(filtertext);
		}

		/// <summary>
		/// A subclass gets the tap first through CustomSwipeTap; otherwise the item captioned
		/// "Upravit" opens the row for editing and any other caption prints the row's key.
		/// </summary>
		public async void SwipeItem_Tap(object sender, DevExpress.XamarinForms.DataGrid.SwipeItemTapEventArgs e)
        {
			if (!await CustomSwipeTap(sender, e))
			{
				var bc = this.BindingContext as IQuerableModel;
				if (bc != null)
				{
					if (sender is DevExpress.XamarinForms.DataGrid.SwipeItem si)
					{
						if (si.Caption == "Upravit")
							await Edit(e.Item);
						else
							await Print(bc.Items.GetKey(e.Item));
					}
				}
			}
		}

		/// <summary>
		/// Returning true marks the tap as handled and skips the default edit or print handling.
		/// </summary>
		public virtual Task<bool> CustomSwipeTap(object sender, DevExpress.XamarinForms.DataGrid.SwipeItemTapEventArgs e)
		{
			return Task.FromResult(false);
		}
		/// <summary>
		/// Called from init only when isloggedin is true; overrides call one of the generic helpers
		/// below to create the model.
		/// </summary>
		protected virtual void CreateViewmodel(string filtertext) { }
		/// <summary>
		/// Adds a refresh button and a search toggle whose icon is bound to SearchIcon, so the icon
		/// follows whatever model later becomes the BindingContext.
		/// </summary>
		private void init(string filtertext = null)
		{
			Shell.SetTabBarIsVisible(this, false);
			var ti = new ToolbarItem();
			ti.IconImageSource = "refresh.png";
			ti.Clicked += Ti_Clicked;
			ToolbarItems.Add(ti);

			var t2 = new ToolbarItem();
			t2.SetBinding(ToolbarItem.IconImageSourceProperty, nameof(IQuerableModel.SearchIcon));
			t2.Clicked += Tis_Clicked;
			ToolbarItems.Add(t2);
			Shell.SetNavBarHasShadow(this, false);
			if (isloggedin)
			{
				CreateViewmodel(filtertext);
			}
		}

		/// <summary>
		/// The search bar is toggled only when TorravioService is registered; when this page is on
		/// top of the modal stack, it is also popped.
		/// </summary>
		protected async void Tis_Clicked(object sender, EventArgs e)
		{
			var service = DependencyService.Get<TorravioService>();
			if (this.BindingContext is IQuerableModel model)
			{
				if (model != null && service != null)
					model.SearchVisible = !model.SearchVisible;
				if (Navigation.ModalStack.LastOrDefault() == this)
				{
					var page = await Navigation.PopModalAsync();
				}
			}
		}

		/// <summary>
		/// Refresh runs FilterData with a null filter on the main thread.
		/// </summary>
		private void Ti_Clicked(object sender, EventArgs e)
		{
			var model = this.BindingContext;
			if (model is IQuerableModel qm)
				Device.BeginInvokeOnMainThread(async () => await qm.FilterData(null));
		}

		/// <summary>
		/// Stores T, makes a plain ItemsViewModel&lt;T&gt; both BindingContext and ViewModel, and
		/// returns it so the caller can configure it further.
		/// </summary>
		protected ItemsViewModel<T> CreateViewmodel<T>(string searchFilter = null) where T : DatovyObjekt
		{
			dataType = typeof(T);
			var list = new ItemsViewModel<T>();
			list.SearchFilter = searchFilter;
			setbindingcontext(list);
			return list;
		}
		private void setbindingcontext(object model)
		{
			BindingContext = model;
			ViewModel = model;
		}

		/// <summary>
		/// Same as the one-type helper, but creates the subclass V through its parameterless
		/// constructor.
		/// </summary>
		protected ItemsViewModel<T> CreateViewmodel<T, V>(string searchFilter = null)
            where T : DatovyObjekt
            where V : ItemsViewModel<T>, new()
        {
            dataType = typeof(T);
            var listmodel = new V();
            listmodel.SearchFilter = searchFilter;
            setbindingcontext(listmodel);           
            return listmodel;
        }
        /// <summary>
        /// Nutno pouzit k tam, kde neni pouzita dataforma
        /// </summary>
        protected ItemsViewModel<T> CreateModel<T, W>(Expression<Func<T, W>> selectexpr, Func<W, object> keyGetter, string searchFilter = null) where T : DatovyObjekt
        {
            // Builds the item list from a projection of T and a key getter. ViewModel is not set,
            // so the load step in SetBinding skips this model.
            dataType = typeof(T);
            var listmodel = new ItemsViewModel<T>();
            listmodel.SearchFilter = searchFilter;
            BindingContext = listmodel;
            listmodel.CreateItems(selectexpr, keyGetter);
            return listmodel;
        }
        /// <summary>
        /// Takes a model that is already built; only dataType, the search filter and BindingContext
        /// are set.
        /// </summary>
        protected void CreateViewmodel2<T>(IQuerableModel model, string searchFilter = null) where T : DatovyObjekt
		{
            dataType = typeof(T);
            model.SearchFilter = searchFilter;            
            BindingContext = model;
        }

        /// <summary>
        /// Does nothing unless the binding context is an ItemsViewModel of exactly this T; pass
        /// load as false to set the condition without reloading the items.
        /// </summary>
        internal async Task SetWhereExpression<T>(Expression<Func<T, bool>> e, bool load=true) where T : DatovyObjekt
        {
            if (this.BindingContext is ItemsViewModel<T> ilp)
            {
                ilp.SetWhereExpression(e);
                if (load)
                    await ilp.Items.Load();
            }
        }

        /// <summary>
        /// Empty or blank text hides the search bar and filters with null; other text is trimmed
        /// first, so "  abc " filters on "abc".
        /// </summary>
        internal async void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext is IQuerableModel ilp)
            {
                string text = null;
                if (string.IsNullOrWhiteSpace(e.NewTextValue))
                    ilp.SearchVisible = false;
                else
                    text = e.NewTextValue.Trim();
                await ilp.FilterData(text);
            }
        }

        /// <summary>
        /// Empty or whitespace-only text becomes null after Trim, so the model gets the same
        /// unfiltered call as the refresh button.
        /// </summary>
        internal async void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            if(sender is SearchBar s)
            {
                if (this.BindingContext is IQuerableModel ilp)
                {
                    var txt = s.Text?.Trim();
                    if (txt == "")
                        txt = null;
                    await ilp.FilterData(txt);
                }
            }
        }

        /// <summary>
        /// Projects each object to its Oid, ThisString as Text and DlouhyPopis as Description,
        /// keyed by Oid boxed to object; only BindingContext is set.
        /// </summary>
        protected void CreateDefaultViewmodel<T>() where T : DatovyObjekt
        {
            dataType = typeof(T);
            var model = new ItemsViewModel<T>();            
            model.CreateItems(x => new { x.Oid, Text = x.ThisString, Description = x.DlouhyPopis }, x => (object)x.Oid);
            BindingContext = model;            
        }


        /// <summary>
        /// Opens the tapped row with the edit parameters the subclass supplies.
        /// </summary>
        protected async void OnItemSelected(object sender, ItemTappedEventArgs args)
		{
			await Edit(args.Item, GetEditParameters());			
        }

		protected virtual string GetEditParameters()
		{
			return null;
		}

        /// <summary>
        /// There are two outcomes. When the service's current detail model is waiting on a member
        /// search, the row's key is handed back to it after this page is popped; otherwise the
        /// service navigates to the dataType record with that key. Exceptions are shown as an alert
        /// with their message.
        /// </summary>
        protected async Task Edit(object item,string parameters = null)
        {
			try
			{
				if (dataType != null)
				{
					if (this.BindingContext is IQuerableModel qm)
					{
						if (item == null)
							return;
						var service = DependencyService.Get<TorravioService>();
						var detail = service?.CurrentModel;
						if (detail!=null && detail.Item != null && detail.MemberBeingSearched != null)
						{
							var key = qm.Items?.GetKey(item);
							if(key!=null)
							{
								// The member is read into a local before the pop, because
								// OnDisappearing clears MemberBeingSearched when this page leaves.
								Device.BeginInvokeOnMainThread(async () =>
								{
									var member = detail.MemberBeingSearched;
									await Shell.Current.Navigation.PopAsync(false);
									await detail.SearchItem(member, key);
								});
								return;
							}
						}
						else
						{
							var key = qm.Items?.GetKey(item);
							if (key != null)
                            {                                                                
								await service.GoToData(dataType, key, null, parameters);
                            }
						}
					}
				}
			}
			catch (Exception ex)
			{
				SupervisorMobile.Alert(ex.Message);
			}
		}

		/// <summary>
		/// Acts only when the key is an int Oid and the service is registered. The PDF for dataType
		/// and that Oid is downloaded from the API and passed to IPrintService, with the Oid as its
		/// name.
		/// </summary>
		protected virtual async Task Print(object item)
		{
			
				var service = DependencyService.Get<TorravioService>();
				if (item is int oid)
				{
					if (service != null)
					{
						try
						{
							var reports = await service.GetReports(dataType, oid);
							if (reports != null && reports.Count() > 1)
							{
								var selection = await SupervisorMobile.ActionSheetAsync("Výběr sestavy", null, "zpět",
									null, reports.Select(x => x.Item2).ToArray());
							}
							SupervisorMobile.ShowLoading("stahuji sestavu pdf ...");
							Stream stream = await HTTP.GetAsync(SupervisorKlasikCore.Nastaveni.APIUrl + $"/api/tisk/{dataType.Name}?oid={item}");
							SupervisorMobile.HideLoading();
							var printservice = DependencyService.Get<IPrintService>();
							if (printservice != null)
								printservice.PrintPdfFile(stream, item.ToString());

						}
						catch (Exception ex)
						{
							// The loading dialog is hidden on failure as well, so it does not stay
							// on screen.
							SupervisorMobile.HideLoading();
							await SupervisorMobile.AlertAsync("Něco se pokazilo ...");
						}
					}
				}
			
		}

        /// <summary>
        /// Waits 250 ms and then loads; because this is async void, SetBinding catches its own
        /// exceptions.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await Task.Delay(250);
            await SetBinding();            
        }

        /// <summary>
        /// Loads the stored ViewModel, puts it back as BindingContext if that is null, and clears
        /// LoadAfterAppeared. It then focuses a visible HledacekBar among the root layout's direct
        /// children after another 250 ms. Errors are logged, not shown.
        /// </summary>
        private async Task SetBinding()
        {
            try
            {
                if (!isloggedin)
                    return;
                var service = DependencyService.Get<TorravioService>();
                var detail = service?.CurrentModel;

                if (ViewModel is IQuerableModel iq)
                {
                    await iq.Load();
                    if (BindingContext == null)
                        BindingContext = ViewModel;
                    iq.LoadAfterAppeared = false;
                }
                if (Content is Layout<View> l)
                {
                    var hl = l.Children.FirstOrDefault(x => x is HledacekBar);
                    if (hl is HledacekBar hb)
                        if (hb.IsVisible)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Task.Delay(250);
                                hb.Focus();
                            });
                        }
                }
            }
            catch (Exception ex)
            {
                ex.LogException();
            }
        }

        /// <summary>
        /// Clearing MemberBeingSearched ends any pending member search, so a later pick in a list
        /// opens the record instead of returning its key.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var service = DependencyService.Get<TorravioService>();
            var detail = service?.CurrentModel;
            if (detail != null)
                detail.MemberBeingSearched = null;
        }

        /// <summary>
        /// Completes at once and does nothing unless overridden.
        /// </summary>
        public virtual Task Hledacek(DatovyObjekt prodata, string proClen)
        {
            return Task.Delay(0);
        }
    }

    /// <summary>
    /// A tapped item sends an "edit" action to the binding context when it implements
    /// ISwipeActionListener.
    /// </summary>
    public class DataCollectionView : DXCollectionView
	{
        public DataCollectionView():base()
        {                                    
            Tap += DataCollectionView_Tap;
        }        

        private void DataCollectionView_Tap(object sender, CollectionViewGestureEventArgs e)
        {
            if (this.BindingContext is ISwipeActionListener s)
                s.DoSwipeAction("edit", e.Item, true);
        }

        private void DataCollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(this.BindingContext is ISwipeActionListener s)
                s.DoSwipeAction("edit", this.SelectedItem, true);
            this.SelectedItem = null;
        }

    }


    public class ItemsViewSwipe : SwipeView
	{
		public ItemsViewSwipe() : base() { }

        public ISwipeActionListener SwipeListener { get; set; }

        /// <summary>
        /// Adds one right-side swipe item for each listener action. Text falls back to the action
        /// Id, and the action Id, kept in AutomationId, is passed back as the action name.
        /// </summary>
        protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if(BindingContext is ISwipeActionListener s)
			{
                // Clearing first keeps old items from piling up when the binding context changes
                // again.
                RightItems.Clear();
                foreach (var sa in s.Actions)
                {
                    var src = sa.Image != null ? ImageSource.FromFile(sa.Image) : null;

                    var sw = new SwipeItem()
                    {
                        BackgroundColor = sa.BackgroundColor,
                        Text = sa.Caption ?? sa.Id,
                        IconImageSource = src,
                        AutomationId = sa.Id
                    };
                    sw.Invoked += Sw_Invoked;
                    RightItems.Add(sw);
                }
            }
        }

        /// <summary>
        /// Passes the action Id stored in AutomationId and the swipe item's own BindingContext as
        /// the affected row.
        /// </summary>
        private void Sw_Invoked(object sender, EventArgs e)
        {
            if(sender is SwipeItem si)
				if(BindingContext is ISwipeActionListener s)
                    s.DoSwipeAction(si.AutomationId, si.BindingContext);
        }
    }
    /// <summary>
    /// In the grid, a tap sends "edit" with true, while swipe items send their action Id with
    /// false.
    /// </summary>
    public class ListPageGridView : DevExpress.XamarinForms.DataGrid.DataGridView
    {        
        public ListPageGridView() : base() 
        {                                   
            Tap += ListPageGridView_Tap;
        }

        private void ListPageGridView_Tap(object sender, DevExpress.XamarinForms.DataGrid.DataGridGestureEventArgs e)
        {
            if (this.BindingContext is ISwipeActionListener s)
                s.DoSwipeAction("edit", e.Item, true);
        }

        /// <summary>
        /// Each listener action adds one end swipe item with white text; full swipe is turned off,
        /// so an item runs only when it is tapped.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is ISwipeActionListener s)
            {
                foreach (var sa in s.Actions)
                {
                    var src = sa.Image != null ? ImageSource.FromFile(sa.Image) : null;

                    var sw = new DevExpress.XamarinForms.DataGrid.SwipeItem()
                    {
                        BackgroundColor = sa.BackgroundColor, Caption = sa.Caption ?? sa.Id,
                        Image = src,
                        FontColor = Color.White,
                        AutomationId = sa.Id
                    };
                    sw.Tap += Sw_Tap;
                    this.FullSwipeMode = DevExpress.XamarinForms.DataGrid.FullSwipeMode.None;
                    EndSwipeItems.Add(sw);
                }
            }
        }

        private void Sw_Tap(object sender, DevExpress.XamarinForms.DataGrid.SwipeItemTapEventArgs e)
        {
            if (this.BindingContext is ISwipeActionListener s)
                if (sender is DevExpress.XamarinForms.DataGrid.SwipeItem si)
                    s.DoSwipeAction(si.AutomationId, e.Item, false);
        }

    
    }
}
