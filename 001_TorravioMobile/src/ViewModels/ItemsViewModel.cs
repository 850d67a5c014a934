/*
 * A list view model for data type T. It holds an IItems source built by CreateItems, applies a
 * full-text search filter to it, and opens records through TorravioService. It also exposes swipe
 * actions (show, print) and a barcode scanner whose result fills the search. When TorravioService
 * has a current detail model, the list acts as a picker: choosing an item passes its key to that
 * detail through TakeData and pops the list page, instead of opening the record. Load first checks
 * Item2Return, a key to open directly, and otherwise reloads the items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torravio.Mobile.Views;
using Xamarin.Forms;
using Plugin.Media;
using Alvilia.Komunikace;
using System.Linq;
using Torravio.Mobile.Services;
using Alvilia.Aplikace;

namespace Torravio.Mobile.ViewModels
{
    public class ItemsViewModel<T> : BaseViewModel, IQuerableModel, ISwipeActionListener where T : DatovyObjekt
    {
        private bool searchVisible = false;
        /// <summary>
        /// The last trimmed filter that Search applied. Search compares it with SearchFilter to
        /// skip reloading when nothing changed.
        /// </summary>
        private string lastfiltered;
        private string _SearchFilter;
        private bool multiSelect;

        public IItems Items { get; set; }

        public bool MultiSelect
        {
            get { return multiSelect; }
            set { multiSelect = value; OnPropertyChanged("MultiSelect"); }
        }

        public object Item2Return { get; set; }

        /// <summary>
        /// A positive int Item2Return opens that record. Edit(null, null, Item2Return) resolves to
        /// the array overload with a null items array and that key. Any other value falls back to
        /// reloading the list, but only while LoadAfterAppeared is set.
        /// </summary>
        public async Task Load()
        {
            if (Item2Return is int rowid && rowid > 0)
            {
                await Edit(null, null, Item2Return);
            }
            else
            {
                if (LoadAfterAppeared)
                {
                    await Items.Load();
                }
            }
        }

        public bool SearchVisible
        {
            get
            {
                // In picker mode the search bar is always shown, whatever the field holds.
                if (IsSearchView) return true;
                return searchVisible;
            }
            set
            {
                searchVisible = value;
                this.OnPropertyChanged("SearchVisible");
                this.OnPropertyChanged("SearchIcon");
                // Hiding the search clears the filter and calls Search, which reloads the list
                // unfiltered if a filter was applied.
                if (!searchVisible)
                {
                    SearchFilter = null;
                    this.OnPropertyChanged("SearchFilter");
                    Search();
                }
            }
        }

        public string SearchIcon
        {
            get
            {
                return this.SearchVisible ? "searchcancel.png" : "search.png";
            }
        }

        /// <summary>
        /// Does nothing when SearchFilter equals the last applied value. A blank filter hides the
        /// search bar and loads with a null filter; otherwise the text is trimmed, so "  abc " is
        /// applied as "abc". The work is posted to the main thread.
        /// </summary>
        void Search()
        {
            if (lastfiltered != SearchFilter)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string val = null;
                    if (string.IsNullOrWhiteSpace(SearchFilter)) SearchVisible = false;
                    else val = SearchFilter.Trim();
                    lastfiltered = val;
                    await FilterData(val);
                });
            }

        }

        public string SearchFilter
        {
            get { return _SearchFilter; }
            set
            {
                _SearchFilter = value;
                OnPropertyChanged("SearchFilter");
            }
        }

        public Command SearchCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// True whenever TorravioService reports a current detail model, meaning this list was
        /// opened to pick a value for it.
        /// </summary>
        public bool IsSearchView { get { var v = DependencyService.Get<TorravioService>()?.CurrentModel; if (v != null) return true; return false; } }

        public Command LoadItemsCommand { get; set; }

        public Command AddCommand
        {
            get
            {
                // Every read of AddCommand creates a new Command. The command opens an empty
                // detail of T with the current full-text filter as its parameter, and sets
                // LoadAfterAppeared so the list reloads when the user returns.
                return new Command(async () =>
                {
                    var type = typeof(T);
                    if (type != null)
                    {
                        LoadAfterAppeared = true;
                        await DependencyService.Get<TorravioService>().GoToData(type, null, null, Items.FulltextFilter);
                    }
                });
            }
        }

        public Command CameraCommand
        {
            get
            {
                return new Command(() =>
                {
                    // In picker mode the scanned text goes to callback, which filters the list;
                    // otherwise the scanner page opens with no callback.
                    if (this.IsSearchView)
                    {
                        Device.BeginInvokeOnMainThread(async () => await Shell.Current.Navigation.PushAsync(new ScannerPage(callback)));
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () => await Shell.Current.Navigation.PushAsync(new ScannerPage()));
                    }
                });
            }
        }

        private async void callback(string obj)
        {
            SearchFilter = obj;
            await FilterData(obj);
        }
        public bool LoadAfterAppeared { get; set; } = true;

        public ItemsViewModel()
        {
            Title = Cestina.VysklonujPodstaneJmeno(typeof(T).Name);
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            SearchCommand = new Command(() => Search());
        }

        /// <summary>
        /// True when FilterText is non-null, that is, when a non-blank full-text filter is set.
        /// </summary>
        public bool IsFilterEmpty
        {
            get { return this.FilterText != null; }
        }

        public string FilterText
        {
            get
            {
                var txt = this.Items?.FulltextFilter;
                if (!string.IsNullOrWhiteSpace(txt))
                {
                    return "zrušit filtr '" + this.Items.FulltextFilter + "'";
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a new Items&lt;W&gt; provider, seeds it with the current SearchFilter, and makes
        /// it the Items source. Its busy state is then mirrored into IsBusy.
        /// </summary>
        public ItemsBase<T, W> CreateItems<W>(System.Linq.Expressions.Expression<Func<T, W>> selectexpr, Func<W, object> keyGetter, System.Linq.Expressions.Expression<Func<T, bool>> whereExpression = null)
        {
            var items = new Items<W>();
            ItemsBase<T, W> result = items.SetItemsProvider(selectexpr, keyGetter, whereExpression);
            items.FulltextFilter = this.SearchFilter;
            this.Items = items;
            OnPropertyChanged("Items");
            items.OnBusyChanged += Items_OnBusyChanged;
            return result;
        }

        private void Items_OnBusyChanged(object sender, EventArgs e)
        {
            this.IsBusy = this.Items?.IsBusy ?? false;
        }

        /// <summary>
        /// Does nothing until CreateItems has created Items.
        /// </summary>
        internal void SetWhereExpression(System.Linq.Expressions.Expression<Func<T, bool>> e)
        {
            if (this.Items != null)
            {
                this.Items.SetCondition(e);
            }
        }

        public object SelectedItem { get; set; }

        private async Task ExecuteLoadItemsCommand()
        {
            await Items.Load();
        }
        /// <summary>
        /// Requires Items to exist. After reloading, it refreshes the two properties that depend on
        /// the filter.
        /// </summary>
        public async Task FilterData(string filter)
        {
            Items.FulltextFilter = filter;
            await ExecuteLoadItemsCommand();
            this.OnPropertyChanged("IsFilterEmpty");
            this.OnPropertyChanged("FilterText");
        }

        public async Task DoSwipeAction(string id, object item, bool doubleclick = false)
        {
            // When CustomSwipeTap returns true, the built-in handling is skipped.
            if (!(await this.CustomSwipeTap(id, item)))
            {

                switch (id)
                {
                    case "print":
                        await Print(this.Items.GetKey(item)); break;
                    case "edit":
                        // In multi-select mode with a selectable T, every selected item is edited.
                        // A single tap passes onlyedit true and opens the record directly. A
                        // double click allows picker mode.
                        if (this.MultiSelect && typeof(Views.ISelectable).IsAssignableFrom(typeof(T)))
                        {
                            var sels = this.Items.Cast<Views.ISelectable>().Where(x => x.Selected)
                            .ToArray();
                            await Edit(sels, null, onlyedit: !doubleclick);
                        }
                        else
                        {
                            await Edit(new object[] { item }, null, onlyedit: !doubleclick);
                        }
                        break;
                    default: break;
                }
            }
        }

        protected virtual Task Print(Object item)
        {
            // Only int keys are printed; any other key yields an already completed task.
            if (item is int oid)
            {
                return DependencyService.Get<TorravioService>()?.Print(this.DataType, oid);
            }
            return Task.Delay(0);
        }

        public string GoToDataPars { get; set; }

        protected Task Edit(object items, string pars = null, object key = null, bool onlyedit = false)
        {
            // Wraps the argument into a one-element array, so a null argument becomes an array
            // holding null and does not trigger the early return of the array overload.
            return Edit(new[] { items }, pars, key, onlyedit);
        }
        protected async Task Edit(object[] items, string pars = null, object key = null, bool onlyedit = false)
        {
            try
            {
                if (this.DataType != null)
                {
                    // With neither items nor a key there is nothing to open.
                    if (items == null && key == null)
                    {
                        return;
                    }
                    else
                    {
                        var first = true;
                        var torravio = DependencyService.Get<TorravioService>();
                        // With null items but a key, the loop runs once with a null item, so the
                        // given key is used.
                        foreach (var item in items ?? new object[] { null })
                        {
                            if (!onlyedit)
                            {
                                var detail = torravio?.CurrentModel;
                                // Picker mode needs a current detail that has an Item and more
                                // than two pages on the navigation stack.
                                if (detail != null && Shell.Current.Navigation.NavigationStack.Count > 2 && detail.Item != null)
                                {
                                    // pouze otevre tuto polozku, udela refresh
                                    var pickKey = key ?? this.Items?.GetKey(item);
                                    if (pickKey != null)
                                    {
                                        var member = detail.MemberBeingSearched;
                                        // Only the first picked item pops the list page; later
                                        // items only deliver their key. The 250 ms delay precedes
                                        // each dispatch.
                                        var pop = first;
                                        first = false;
                                        await Task.Delay(250);
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            if (pop)
                                            {
                                                await Shell.Current.Navigation.PopAsync(false);
                                            }
                                            detail.IsBusy = false;
                                            await detail.TakeData(this.DataType, pickKey, member);
                                        });
                                    }
                                    // The item is never opened normally in picker mode, even when
                                    // no key was found.
                                    continue;
                                }
                            }
                            // Key is resolved from each item unless a key was given.
                            var itemKey = key ?? this.Items?.GetKey(item);
                            if (itemKey != null)
                            {
                                // Set so the list reloads after the detail page closes. The
                                // parameters fall back to GoToDataPars when pars is null.
                                this.LoadAfterAppeared = true;
                                await torravio.GoToData(this.DataType, itemKey, null, pars ?? GoToDataPars);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while navigating is shown to the user as an alert.
                SupervisorMobile.Alert(e.Message);
            }
        }

        public Type DataType { get { return typeof(T); } }
        public SwipeActionDescription[] Actions
        {
            get
            {
                var list = this.GetSwipeActions();
                // Returns the actions in reverse order, so [edit, print] becomes [print, edit].
                var reverse = list.OrderByDescending(x => list.IndexOf(x)).ToArray();
                return reverse;
            }
        }

        protected virtual List<SwipeActionDescription> GetSwipeActions()
        {
            List<SwipeActionDescription> items = new List<SwipeActionDescription>();
            // "Zobrazit" is offered only when the service reports a detail route for T; "Tisk" is
            // always offered.
            var canedit = DependencyService.Get<TorravioService>()?.HasDetailRoute(this.DataType) ?? false;

            if (canedit)
            {
                items.Add(new SwipeActionDescription()
                {
                    BackgroundColor = AppShell.GreenColor,
                    Caption = "Zobrazit",
                    Image = "goto16.png",
                    Id = "edit"
                });
            }
            items.Add(new SwipeActionDescription()
            {
                BackgroundColor = AppShell.PrimaryColor,
                Caption = "Tisk",
                Image = "print16.png",
                Id = "print"
            });
            return items;
        }

        /// <summary>
        /// An override returns true to mark the action as handled, which suppresses the default
        /// switch.
        /// </summary>
        public virtual Task<bool> CustomSwipeTap(string id, object item)
        {
            return Task.FromResult<bool>(false);
        }


    }
}
