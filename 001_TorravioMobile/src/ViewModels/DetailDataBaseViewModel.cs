/*
 * Base view model for a detail screen that shows and edits one DatovyObjekt loaded through
 * TorravioService. Open loads the object for DataType and parameters and assigns Item, whose
 * setter subscribes to Changed and sets the title; it then enters edit mode if EditAfterOpen is
 * true. Values picked on a search list come back through TakeData, which resolves a member name
 * and hands it to SearchItem to set a reference property by key or by GUID. GoBack saves or asks
 * before discarding, removes the model from the service, passes the Oid to the previous page and
 * pops navigation. IsSaving is set during Save and makes TakeData do nothing meanwhile.
 */
using Torravio.Framework;
using Torravio.Mobile.Components;
using Torravio.Mobile.Services;
using Torravio.Mobile.Views;
using DevExpress.XamarinForms.Editors;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Alvilia.Aplikace;

namespace Torravio.Mobile.ViewModels
{
    public class DetailDataBaseViewModel : BaseViewModel
    {
        Color navBarColor;
        /// <summary>
        /// Backing field of Item; assigning it directly skips the Changed subscription, title
        /// update and notifications done by the Item setter.
        /// </summary>
        protected DatovyObjekt item;
        dokumentyViewModel dokumenty;
        bool jeEditovan;
        int selectedPage;
        /// <summary>
        /// Resolves a GUID to its data type by querying AXGUID records in the current Item's
        /// session. The DataInfo Oid is mapped to a Type through SupervisorKlasikCore.DejTypDat,
        /// and the call is forwarded to TakeData(Type, object), which then matches the same GUID in
        /// SearchItem. It runs on a thread-pool task, and any exception is shown as an alert
        /// instead of propagating.
        /// </summary>
        public async Task TakeData(Guid guid)
        {
            await Task.Run(async () =>
            {
                try
                {
                    var result = await Item?.Session
                        .Query<AXGUID>()
                        .Where(x => x.GUID == guid)
                        .Select(x => new { di = x.DataInfo.Oid, text = x.KratkyPopis })
                        .FirstOrDefaultAsync();

                    // A missing row gives null, and null > 0 is false, so only a positive DataInfo
                    // Oid is looked up.
                    if (result?.di > 0)
                    {
                        var type = SupervisorKlasikCore.DejTypDat(result.di);
                        if (type != null)
                            await TakeData(type, guid);
                    }
                }
                catch (Exception ex)
                {
                    await SupervisorMobile.AlertAsync(ex.Message);
                }
            });
            return;
        }

        /// <summary>
        /// Returns a completed task with no action while a save is running or when no member name
        /// is found; an explicit actionName takes precedence over the type's default member.
        /// </summary>
        public virtual Task TakeData(Type dataType, object data, string actionName = null)
        {
            if (IsSaving)
                return Task.Delay(0);

            var name = actionName ?? GetDefaultMemberInfo(dataType);
            if (name != null)
                return SearchItem(name, data);
            else
                return Task.Delay(0);
        }

        public virtual Task TakeData(Type dataType, object[] datas, string actionName = null)
        {
            if (IsSaving)
                return Task.Delay(0);

            var name = actionName ?? GetDefaultMemberInfo(dataType);
            if (name != null)
            {
                foreach (var data in datas)  // takes only first
                    return SearchItem(name, data);
            }
            // Reached while saving, when no name is found, or when datas is empty.
            return Task.Delay(0);
        }

        /// <summary>
        /// The base returns null, so without an override or an explicit actionName, TakeData does
        /// nothing.
        /// </summary>
        protected virtual string GetDefaultMemberInfo(Type dataType)
        {
            return null;
        }



        /// <summary>
        /// True only once Search has recorded a target member; dataType is not consulted.
        /// </summary>
        public Task<bool> CanTakeData(Type dataType)
        {
            return Task.FromResult(MemberBeingSearched != null);
        }

        /// <summary>
        /// Computed from the data space's Editable flag rather than stored, so Edit and Open raise
        /// PropertyChanged for it by hand after that flag changes.
        /// </summary>
        public bool JeEditovan
        {
            get
            {
                return this.Item?.DatovyProstor?.Editable == true;
            }
        }

        public bool JeReadOnly { get => !JeEditovan; }

        /// <summary>
        /// True for an object not yet saved; re-announced whenever Item is replaced.
        /// </summary>
        public bool JePoridit { get => this.Item?.IsNew == true; }
        public int SelectedPage
        {
            get { return selectedPage; }
            set
            {
                selectedPage = value;
                OnPropertyChanged("SelectedPage");
            }
        }

        /// <summary>
        /// Always the shell's primary color; the notifications raised in Edit and Open only make
        /// bindings read it again.
        /// </summary>
        public Color NavBarColor
        {
            get { return AppShell.PrimaryColor; }
        }

        public Type DataType { get; set; }
        public TorravioService Torravio
        {
            get; private set;
        }
        /// <summary>
        /// Assigning the same instance does nothing. The old item's Changed handler is removed
        /// before the new one is attached, so only the current item drives notifications. For a
        /// non-fake item the title comes from DejTitle, and a new item first gets ThisString from
        /// DejKratkyPopis. Setting null detaches the old handler but raises no PropertyChanged.
        /// </summary>
        public DatovyObjekt Item
        {
            get
            {
                return item;
            }
            set
            {
                if (item != value)
                {
                    if (item != null)
                        item.Changed -= Item_Changed;
                    this.item = value;
                    if (value != null)
                    {
                        this.Item.Changed += Item_Changed;

                        if (!value.Fake)
                        {
                            if (value.IsNew)
                                this.Item.ThisString = this.Item.DejKratkyPopis();
                            this.Title = DejTitle();
                        }
                        OnPropertyChanged("Item");
                        OnPropertyChanged("JePoridit");
                    }
                }
            }
        }
        /// <summary>
        /// Prints through the service using the runtime type and Oid of Item.
        /// </summary>
        internal async Task Print()
        {
            var torravio = DependencyService.Get<TorravioService>();
            if (torravio != null)
                await torravio.Print(Item.GetType(), Item.Oid);
        }

        /// <summary>
        /// Klíč klientské úlohy z kolekce pohledu, který k úloze patří
        /// </summary>
        public object Key { get; set; }

        /// <summary>
        /// Přepínatelná navigační šipka zpět
        /// </summary>
        public string BackRoute { get; set; }



        /// <summary>
        /// ViewModel znázorňuje data umístěna v jiném viewmodelu
        /// </summary>
        public bool Nested { get; set; }

        bool jeReadOnly = true;

        /// <summary>
        /// DataType is the type passed to the service when loading, saving and removing the model.
        /// </summary>
        public DetailDataBaseViewModel(Type type)
        {
            this.Torravio = DependencyService.Get<TorravioService>();
            DataType = type;
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public dokumentyViewModel Dokumenty
        {
            get
            {
                if (dokumenty == null)
                    dokumenty = new dokumentyViewModel(this);
                return dokumenty;
            }
        }

        protected virtual string DejHlaskuVymazu()
        {
            return "Přejete si opravdu vymazat data?";
        }

        public delegate void OnSearchingDataHandler(object sender, SearchingDataEventArgs e);

        public event HandledEventHandler Deleting;

        /// <summary>
        /// A subscriber can set Handled to replace the default deletion; otherwise Item is deleted
        /// if present.
        /// </summary>
        protected virtual void OnDeleting()
        {
            var e = new HandledEventArgs();

            if (Deleting != null)
                Deleting(this, e);

            // defaultní smazání zaznamu
            if (!e.Handled)
                this.Item?.Delete();
        }

        /// <summary>
        /// Smazání objektu
        /// </summary>
        public async Task Delete()
        {
            DependencyService.Get<TorravioService>();

            if (this.Item != null)
            {
                // Deletion and navigating back happen only after the user confirms; the page is
                // popped even when a handler took over the deletion.
                if (await SupervisorMobile.ConfirmAsync(DejHlaskuVymazu(), null, "ano", "ne"))
                {
                    OnDeleting();
                    await Shell.Current.Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// Obsluha přečtení čárového kódu
        /// </summary>
        protected void OnBarcodeRead(Barcode barcode)
        {

        }

        /// <summary>
        /// Acts only when the main page is a PrijemkaPageShell; otherwise the command has no
        /// effect.
        /// </summary>
        async Task SaveCommandExecute()
        {
            var page = Application.Current.MainPage as PrijemkaPageShell;
            if (page != null)
                await page.GoBack(save: true);
        }

        /// <summary>
        /// A new Command is built each time this property is read.
        /// </summary>
        public Command SaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await SaveCommandExecute();
                }
                );
            }
        }

        /// <summary>
        /// Návrat hodnoty z okna seznamu
        /// </summary>
        public string MemberBeingSearched { get; set; }

        public event OnSearchingDataHandler OnSearchingData;

        /// <summary>
        /// Raises OnSearchingData with the current Item, member and key; a handler that sets
        /// Handled makes SearchItem skip its default assignment.
        /// </summary>
        public virtual Task<bool> OnSearching(string member, object key)
        {
            var e = new SearchingDataEventArgs(Item, member, key);
            if (OnSearchingData != null)
                OnSearchingData(this, e);
            return Task.FromResult(e.Handled);
        }

        /// <summary>
        /// Vyhledání dat
        /// </summary>
        /// <param name="member"></param>
        /// <param name="filter"></param>
        public Task Search<T>(string member, string filter) where T : DatovyObjekt
        {
            // The member is recorded before the list opens, so CanTakeData reports true from then
            // on.
            MemberBeingSearched = member;
            return Torravio?.Search<T>(filter);
        }

        public Task Search(Type type, string member, string filter)
        {
            // Same as the generic overload, but the list type is given at run time.
            MemberBeingSearched = member;
            return Torravio?.Search(type, filter);
        }

        /// <summary>
        /// Samotné dodání hodnoty pokud je vyplněno MemberBeingSearched
        /// </summary>
        public async Task SearchItem(string member, object key)
        {
            // The loading indicator is hidden on both the success path and the exception path.
            SupervisorMobile.ShowLoading("přebírám hodnotu ...");

            try
            {
                // Yields briefly after showing the indicator, before the lookup runs.
                await Task.Delay(1);
                var handled = await OnSearching(member, key);
                if (!handled)
                {
                    // Only reference properties of Item's class are handled; any other member is
                    // ignored.
                    var memberinfo = Item?.ClassInfo?.FindMember(member);

                    if (Item.DatovyProstor != null && memberinfo?.ReferenceType != null)
                    {
                        // Key path: if the key's runtime type equals the referenced class's key
                        // type, for example an int key for an int Oid, the object is loaded by key
                        // and assigned. A null result leaves the member unchanged.
                        if (key?.GetType() == memberinfo.ReferenceType.KeyProperty.MemberType)
                        {
                            var value = await Item.DatovyProstor.Session.GetObjectByKeyAPIAsync(memberinfo.ReferenceType.ClassType, key);
                            if (value != null)
                                memberinfo.SetValue(Item, value);
                        }
                        else if (key is Guid guid)
                        {
                            // GUID path: the referenced class is filtered on GUID.GUID, with the
                            // Guid written as a braced literal in XPO criteria syntax. The value
                            // is set only when exactly one object matches, so zero or several
                            // matches change nothing.
                            var result = new XPCollection(Item.DatovyProstor, memberinfo.ReferenceType);
                            result.CriteriaString = $"GUID.GUID = {{{guid}}}";

                            await Item.DatovyProstor.Session.BulkLoadAsync(default, result);
                            if (result.Count == 1)
                                memberinfo.SetValue(Item, result[0]);
                        }
                    }
                }

                SupervisorMobile.HideLoading();
            }
            catch (Exception ex)
            {
                SupervisorMobile.HideLoading();
                await SupervisorMobile.AlertAsync(ex.Message);
            }
        }

        public bool IsBeingEdited
        {
            get;
            set;
        }

        /// <summary>
        /// True when the data space holds at least one object waiting to be committed; GoBack uses
        /// it before discarding.
        /// </summary>
        public bool ContainsDataToSave
        {
            get
            {
                return this.Item?.DatovyProstor?.NumberOfObjectsToCommit > 0;
            }
        }

        public bool IsActive
        {
            get;
            set;
        }

        #region Events

        /// <summary>
        /// Defaults to the item's ThisString, which a new item receives in the Item setter.
        /// </summary>
        protected virtual string DejTitle()
        {
            return this.Item?.ThisString;
        }

        #endregion

        #region Edit

        /// <summary>
        /// Otevře editaci dat
        /// </summary>
        public async Task Edit()
        {
            // IsBusy is cleared after both success and a caught exception.
            IsBusy = true;

            try
            {
                if (Item?.DatovyProstor != null)
                {
                    // A Doklad must first be locked for the signed-in user; if locking fails, an
                    // alert is shown and Editable stays unchanged. Other objects become editable
                    // directly.
                    if (Item is Doklad doklad)
                    {
                        if (await doklad.ZablokujKOpraveAsync(Uzivatel.PrihlasenehyUzivatel.Oid))
                            Item.DatovyProstor.Editable = true;
                        else
                            await SupervisorMobile.AlertAsync("Doklad blokuje jiný uživatel, nelze upravovat!");
                    }
                    else
                        Item.DatovyProstor.Editable = true;

                    // Raised even when the lock failed, so bindings re-read the state.
                    OnPropertyChanged("JeEditovan");
                    OnPropertyChanged("NavBarColor");
                    OnPropertyChanged("JeReadOnly");
                }
            }
            catch (Exception ex)
            {
                SupervisorMobile.Alert(ex.Message);
            }
            IsBusy = false;
        }

        /// <summary>
        /// The base returns false; an override returning true makes Open call Edit right after Item
        /// is set.
        /// </summary>
        public virtual bool EditAfterOpen { get; }

        public async Task Open(string parameters)
        {
            // Load time is measured so the screen waits at least minduration in total: a 50 ms
            // load adds a 150 ms delay, while a 250 ms load adds none.
            var started = DateTime.Now;
            var torravio = DependencyService.Get<TorravioService>();
            if (torravio != null)
            {
                double minduration = 200; //zaručí minimální dobu zobrazení, aby se uživatel zorientoval

                var data = await torravio.LoadData(DataType, parameters);

                var totalMilliseconds = (DateTime.Now - started).TotalMilliseconds;
                if (totalMilliseconds < minduration)
                    await Task.Delay(Convert.ToInt32(minduration - totalMilliseconds));

                // Runs before Item is assigned, so changes made here are already in place when the
                // setter builds the title.
                BeforeSettingData(data);

                Item = data;

                if (EditAfterOpen)
                    await Edit();

                OnPropertyChanged("JeEditovan");
                OnPropertyChanged("NavBarColor");
                OnPropertyChanged("JeReadOnly");
            }
        }

        protected virtual void BeforeSettingData(DatovyObjekt data)
        {

        }

        #endregion

        /// <summary>
        /// Any change inside the item re-raises PropertyChanged for Item, so bindings on its
        /// properties refresh.
        /// </summary>
        private void Item_Changed(object sender, ObjectChangeEventArgs e)
        {
            OnPropertyChanged("Item");
        }

        /// <summary>
        /// True for the duration of Save; TakeData ignores incoming values while it is set.
        /// </summary>
        public bool IsSaving { get; set; }

        /// <summary>
        /// Saves the model registered for DataType. If continious is false, a successful save also
        /// removes that model from the service, while a failed save leaves it registered.
        /// Exceptions are shown and reported as false, so IsSaving and the indicator are reset in
        /// every case.
        /// </summary>
        public async Task<bool> Save(bool continious = false)
        {
            IsSaving = true;

            SupervisorMobile.ShowLoading("ukládám data ...");

            // Pauses 100 ms after showing the indicator before the save starts.
            await Task.Delay(100);

            var ok = false;
            try
            {
                var torravio = DependencyService.Get<TorravioService>();

                if (torravio != null)
                {
                    if (await torravio.SaveModelAsync(DataType))
                    {
                        ok = true;
                        if (!continious)
                            torravio.RemoveModel(DataType);
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }

            SupervisorMobile.HideLoading();

            IsSaving = false;
            return ok;
        }

        /// <summary>
        /// Removes the model for DataType from the service, passing nested through; unsaved changes
        /// are not checked here.
        /// </summary>
        public virtual void Cancel(bool nested)
        {
            var torravio = DependencyService.Get<TorravioService>();
            if (torravio != null)
            {
                torravio.RemoveModel(DataType, nested);
            }
        }

        /// <summary>
        /// Raises Canceled; Cancel does not raise it, so this is called separately.
        /// </summary>
        public void OnCancelled()
        {
            Canceled?.Invoke(this, new EventArgs());
        }

        public event EventHandler Canceled;

        public async Task GoBack(bool save, bool nested = false)
        {
            try
            {
                // Without saving, or when nested, the user is asked only if the view model is not
                // nested and uncommitted objects exist; declining keeps the page. When saving, a
                // failed Save keeps the page, and the Oid is re-read after a successful one.
                int? oidtoreturn = Item?.Oid;

                if (save == false || nested)
                {
                    if (!nested && ContainsDataToSave)
                    {
                        bool confirm = await SupervisorMobile.ConfirmAsync("Existují neuložená data, přejete si změny opravdu stornovat?", null, "ano", "ne");
                        if (!confirm)
                            return;
                    }
                }
                else
                {
                    if (!await Save())
                        return;
                    oidtoreturn = Item?.Oid;
                }

                // With a stack of one, the current page is the root and is neither cancelled nor
                // popped.
                var depth = Shell.Current.Navigation.NavigationStack.Count;

                //Pokud chceme opustit detail apod. (ale ne HomePage a nejsme ve vnořeném VM)
                if (depth > 1)
                {
                    this.Cancel(nested);

                    // The page below the current one, at index depth - 2, receives the Oid through
                    // IQuerableModel.Item2Return; with depth 3 that is index 1. At depth 2 the
                    // page below is the root and gets nothing.
                    if (oidtoreturn != null && depth > 2)
                    {
                        var target = Shell.Current.Navigation.NavigationStack[depth - 2];

                        var u = target?.BindingContext as IQuerableModel;

                        if (u != null)
                            u.Item2Return = oidtoreturn;
                    }

                    await Shell.Current.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                SupervisorMobile.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Lets outside code raise PropertyChanged for any named property of this view model.
        /// </summary>
        public void TriggerPropertyChanged(string name)
        {
            this.OnPropertyChanged(name);
        }
    }

    /// <summary>
    /// Argumenty události vyhledávání hodnoty
    /// </summary>
    public class SearchingDataEventArgs : EventArgs
    {
        /// <summary>
        /// Data, Member and Key are fixed at creation; only Handled is writable, so handlers can
        /// claim the value.
        /// </summary>
        public SearchingDataEventArgs(DatovyObjekt data, string member, object key)
        {
            this.Data = data;
            this.Member = member;
            this.Key = key;
        }

        public DatovyObjekt Data { get; private set; }
        public string Member { get; private set; }
        public object Key { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// DataType is typeof(T), and Data returns Item cast to T, or null when Item is unset or of
    /// another type.
    /// </summary>
    public class ItemDetailViewModel<T> : DetailDataBaseViewModel where T : DatovyObjekt
    {
        public ItemDetailViewModel() : base(typeof(T))
        {
        }

        public T Data { get => this.Item as T; }
    }


}
