/*
 * Loads, filters and navigates a list of persistent objects described by ClassInfo, and exposes it
 * through Data and the Collection view over it. UpdateData rebuilds Data from CreateDataList,
 * which derived classes supply. It runs when ClassInfo, criteria or server mode change, when
 * filters change, or when the form enables loading. Criteria sit in the inherited Filters under
 * fixed keys, and GetCriteria combines them with event-supplied and rights criteria. The Enable
 * flags are narrowed by what the underlying binding list allows.
 */
namespace Torravio.Framework.Application
{
  using DevExpress.Data.Filtering;
  using DevExpress.Xpo;
  using DevExpress.Xpo.Metadata;
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design.Serialization;
  using System.Linq;
  using System.Threading.Tasks;
  using ns = Torravio.Framework.Application;

  public class AXListDataSource : AXClassInfoDataSource, System.Collections.IEnumerable, IAXCriteriaProvider, IAXCriteriaSessionProvider
  {

    /// <summary>
    /// When true, GetCriteria ANDs in the result of GetRightCriteria.
    /// </summary>
    public bool ApplyRights { get; set; } = true;

    public delegate void NavigationEventHandler(object sender, NavigationEventArgs e);

    public enum NavigationTypeEnum
    {
      First,
      Previous,
      Next,
      Last
    }

    /// <summary>
    /// When false, a filter-only update always rebuilds the list instead of re-querying the
    /// existing AXView.
    /// </summary>
    [AXSerializable]
    public bool Refreshable { get; set; } = true;

    public AXListDataSource(AXForm form, string name = null) : base(form, name)
    {

    }

    public DevExpress.Xpo.Session CriteriaSession => DataSpace?.Session;

    private bool _SetFirstDataFocusedWhenLoaded;

    /// <summary>
    /// The form subscription is removed on both dispose paths, but the tracked collection is
    /// disposed only when disposing is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (Form != null)
      {
        Form.ObjectChanged -= Form_ObjectChanged;
      }
      if (disposing)
      {
        DisposeCreatedCollection();
      }
      base.Dispose(disposing);
    }

    private IDisposable collectionToDispose;

    /// <summary>
    /// Keeps at most one owned collection. Registering a new one disposes the previous one first,
    /// and Dispose releases the last one.
    /// </summary>
    protected T TrackCreatedCollection<T>(T collection) where T : IDisposable
    {
      DisposeCreatedCollection();
      collectionToDispose = collection;
      return collection;
    }

    private void DisposeCreatedCollection()
    {
      if (collectionToDispose != null)
      {
        collectionToDispose.Dispose();
        collectionToDispose = null;
      }
    }

    protected override void Init()
    {
      base.Init();
      Form.ObjectChanged += Form_ObjectChanged;
      // Registers the user filter slot under the same key that UserCriteria reads and writes.
      Filters.AddUserFilter("axUserCriteria", null, true, "Dočasný", true);
    }

    private void Form_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
    {
      if (e.PropertyName == "DataLoadingEnabled")
      {
        OnFormLoadinEnabled();
      }
    }

    /// <summary>
    /// Builds data only when none exists yet; an existing list is kept when the form re-enables
    /// loading.
    /// </summary>
    protected virtual void OnFormLoadinEnabled()
    {
      if (Collection == null)
      {
        UpdateData();
      }
    }

    public virtual void DeleteAll()
    {
      if (EnableDelete)
      {
        // Deletes every object of the current collection through the session in one call. Nothing
        // is deleted when EnableDelete is false, which includes a binding list that disallows
        // removal.
        DataSpace.Session.Delete(Collection);
      }
    }

    [AXBindable(new string[] { "SetFirstDataFocusedWhenLoaded" })]
    [AXSerializable]
    public bool SetFirstDataFocusedWhenLoaded
    {
      get
      {
        return GetMemberValue<bool>(nameof(SetFirstDataFocusedWhenLoaded), ref _SetFirstDataFocusedWhenLoaded);
      }
      set
      {
        SetMemberValue<bool>(nameof(SetFirstDataFocusedWhenLoaded), value, ref _SetFirstDataFocusedWhenLoaded);
      }
    }

    /// <summary>
    /// Exceptions are shown through SupervisorCore instead of propagating. An empty or unavailable
    /// collection leaves FocusedObject unchanged.
    /// </summary>
    public virtual void SetFocusedObjectFirstFromCollection()
    {
      try
      {
        var collection = GetLoadedCollectionForFocus();

        if (collection != null && collection.Count > 0)
        {
          var first = collection[0];
          FocusedObject = first;
        }
      }
      catch (Exception ex)
      {
        SupervisorCore.ShowException(ex);
      }
    }

    /// <summary>
    /// Returns null when the form or data space is missing or disposed, or when Data is an XPO
    /// collection that has not loaded yet, so focusing never forces a load. Otherwise returns Data
    /// itself if it is a list, or the list of an IListSource.
    /// </summary>
    private System.Collections.IList GetLoadedCollectionForFocus()
    {
      var dataSpace = DataSpace;
      if (Form == null || Form.IsDisposed || dataSpace == null || dataSpace.IsDisposed)
      {
        return null;
      }

      var data = Data;
      var xpBaseCollection = data as XPBaseCollection;
      if (xpBaseCollection != null && !xpBaseCollection.IsLoaded)
      {
        return null;
      }

      var list = data as System.Collections.IList;
      if (list != null)
      {
        return list;
      }

      var listSource = data as IListSource;
      if (listSource != null)
      {
        return listSource.GetList();
      }

      return null;
    }


    public virtual void SetFocusedObjectLastFromCollectionAndDeleteRest()
    {

      var collection = GetLoadedCollectionForFocus();
      if (collection != null && collection.Count > 0)
      {
        if (collection.Count == 1)
        {
          FocusedObject = collection[0];
        }
        else
        {
          var last = collection[collection.Count - 1];
          FocusedObject = last;

          // Removes items from the end back to index 0 so indices still to visit do not shift.
          // With 4 items, indices 2, 1 and 0 go, leaving only the focused last object.
          for (var i = collection.Count - 2; i >= 0; i--)
          {
            collection.RemoveAt(i);
          }
        }
      }
    }


    public virtual void Delete()
    {
      // Only AXDataObject instances are deleted, as XPO objects; any other focused object is
      // ignored.
      if (EnableDelete && FocusedObject is AXDataObject)
      {
        ((XPBaseObject)(AXDataObject)FocusedObject).Delete();
      }
    }

    protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
    {
      base.OnObjectChanged(sender, e);
      e.IsResetOrPropertyName(new string[] { nameof(ClassInfo) });

      if (e.IsPropertyChanged(nameof(ClassInfo), "CollectionType", nameof(Criteria), nameof(UserCriteria), nameof(EnableServerMode), "JoinCriteria"))
      {
        UpdateData();
      }

      // Passes the new LoadingEnabled flag to an XPO collection, and rebuilds data if that
      // collection had already loaded.
      if (e.IsPropertyChanged(nameof(LoadingEnabled)) && Collection is XPBaseCollection)
      {
        ((XPBaseCollection)(object)Collection).LoadingEnabled = LoadingEnabled;
        if (((XPBaseCollection)(object)Collection).IsLoaded)
        {
          UpdateData();
        }
      }
    }
    private bool _EnableEdit = true;

    private bool _EnableCreate = true;

    [AXBindable(new string[] { nameof(EnableCreate) })]
    [AXSerializable]
    public bool EnableCreate
    {
      // The stored flag is ANDed with the binding list's AllowNew, so this can read false even
      // after true was set. EnableDelete and EnableEdit do the same with AllowRemove and
      // AllowEdit.
      get
      {
        var v = GetMemberValue<bool>(nameof(EnableCreate), ref _EnableCreate);
        if (Collection is System.ComponentModel.IBindingList)
        {
          var bl = (System.ComponentModel.IBindingList)(object)Collection;
          v &= bl.AllowNew;
        }

        return v;
      }
      set
      {
        SetMemberValue<bool>(nameof(EnableCreate), value, ref _EnableCreate);
      }
    }


    private bool _EnableDelete = true;

    [AXBindable(new string[] { nameof(EnableDelete) })]
    [AXSerializable]
    public bool EnableDelete
    {
      get
      {
        var v = GetMemberValue<bool>(nameof(EnableDelete), ref _EnableDelete);
        if (Collection is System.ComponentModel.IBindingList)
        {
          var bl = (System.ComponentModel.IBindingList)(object)Collection;
          v &= bl.AllowRemove;
        }
        return v;
      }
      set
      {
        SetMemberValue<bool>(nameof(EnableDelete), value, ref _EnableDelete);
      }
    }


    [AXBindable(new string[] { nameof(EnableEdit) })]
    [AXSerializable]
    public bool EnableEdit
    {
      get
      {
        var v = GetMemberValue<bool>(nameof(EnableEdit), ref _EnableEdit);
        // While serializing, the raw stored flag is returned so the list's AllowEdit is not saved
        // into the value.
        if (IsBeingSerialized)
        {
          return _EnableEdit;
        }

        if (Collection is System.ComponentModel.IBindingList)
        {
          var bl = (System.ComponentModel.IBindingList)(object)Collection;
          v &= bl.AllowEdit;
        }
        return v;
      }
      set
      {
        SetMemberValue<bool>(nameof(EnableEdit), value, ref _EnableEdit);
      }
    }

    public CriteriaOperator UserCriteria
    {
      get
      {
        return Filters.UserFilters["axUserCriteria"];
      }
      set
      {
        Filters.UserFilters["axUserCriteria"] = value;
      }
    }


    /// <summary>
    /// Stored in the system filters under a fixed key, apart from the user filter behind
    /// UserCriteria.
    /// </summary>
    public CriteriaOperator Criteria
    {
      get
      {
        return Filters.SystemFilters["axSystemCriteria"];
      }
      set
      {
        Filters.SystemFilters.SetFilter(value, "axSystemCriteria", true);
      }
    }

    /// <summary>
    /// ANDs the overall filter with criteria from CustomCriteria handlers (null if none) and, when
    /// ApplyRights is set, the rights criteria.
    /// </summary>
    public CriteriaOperator GetCriteria()
    {
      var args = new CustomCriteriaEventArgs(null, null);
      CustomCriteria?.Invoke(this, args);
      var crit = Filters.Filter & args.Criteria;

      if (ApplyRights)
      {
        crit &= GetRightCriteria();
      }
      return crit;
    }

    public event CustomCriteriaHandler CustomCriteria;

    protected override void OnDataChanged(object sender, EventArgs e)
    {
      base.OnDataChanged(sender, e);
      if (Collection is System.ComponentModel.IBindingList)
      {
        ((System.ComponentModel.IBindingList)(object)Collection).ListChanged += Collection_ListChanged;
      }
    }

    /// <summary>
    /// Focuses a newly added item only when nothing is focused yet, such as the first row added to
    /// an empty list.
    /// </summary>
    private void Collection_ListChanged(object sender, ListChangedEventArgs e)
    {
      if (e.ListChangedType == ListChangedType.ItemAdded)
      {
        if (this.FocusedObject == null)
        {
          FocusedObject = Collection[e.NewIndex];
        }
      }
    }


    /// <summary>
    /// Navigates to Last even when no object was created. With focusNew false, Navigate can still
    /// move focus to the last row.
    /// </summary>
    public object AddNew(bool focusNew)
    {
      var result = AddNew();
      if (result != null)
      {
        if (focusNew)
        {
          FocusedObject = result;
        }
      }
      Navigate(this, new NavigationEventArgs() { NavigationType = NavigationTypeEnum.Last });
      return result;
    }


    /// <summary>
    /// Items not assignable to ClassInfo's class type are skipped. The first matching item forces a
    /// load when no collection exists yet, ignoring DataLoadingEnabled.
    /// </summary>
    public void AddRange(System.Collections.IList objects)
    {
      foreach (var item in objects)
      {
        if (ClassInfo.ClassType.IsAssignableFrom(item.GetType()))
        {
          if (Collection == null)
          {
            UpdateData(true);
          }
          if (Collection != null)
          {
            Collection.Add(item);
          }
        }
      }
    }

    public void AddRange(params object[] objects)
    {
      AddRange((System.Collections.IList)objects);
    }


    /// <summary>
    /// Returns null when class info, data space or collection is missing. Without a collection, the
    /// object is still created by the data space but not added.
    /// </summary>
    public virtual object AddNew()
    {
      if (ClassInfo != null)
      {
        if (DataSpace != null)
        {
          object result = DataSpace.CreateObject(ClassInfo);
          if (Collection != null)
          {
            Collection.Add(result);
            return result;
          }
        }
      }
      return null;
    }

    private bool _LoadingEnabled;

    public bool LoadingEnabled
    {
      get
      {
        return GetMemberValue<bool>(nameof(LoadingEnabled), ref _LoadingEnabled);
      }
      set
      {
        SetMemberValue<bool>(nameof(LoadingEnabled), value, ref _LoadingEnabled);
      }
    }

    public event NavigationEventHandler Navigated;

    /// <summary>
    /// A Navigated subscriber takes over completely; otherwise the focused object is found by
    /// reference and moved. Example: with 5 items and focus at index 4, Next gives 5, which is out
    /// of range, so focus stays; Previous from 0 gives -1 and also stays.
    /// </summary>
    public virtual void Navigate(object sender, NavigationEventArgs e)
    {
      if (Navigated != null)
      {
        Navigated(this, e);
      }
      else if (Collection != null)
      {
        for (var i = 0; i < Collection.Count; i++)
        {
          if (Collection[i] == FocusedObject)
          {
            var move = -1;
            switch (e.NavigationType)
            {
              case NavigationTypeEnum.First:
                move = 0;
                break;
              case NavigationTypeEnum.Previous:
                move = i - 1;
                break;
              case NavigationTypeEnum.Next:
                move = i + 1;
                break;
              case NavigationTypeEnum.Last:
                move = (Collection.Count - 1);
                break;
              default:
                break;
            }
            if ((move >= 0) && (move < Collection.Count))
            {
              FocusedObject = Collection[move];
              break;
            }
          }
        }
      }
    }

    public override void OnLoading() {
      base.OnLoading();
    }

    /// <summary>
    /// Filter changes take the lightweight refresh path instead of a full rebuild.
    /// </summary>
    protected override void OnFiltersFilterChanged(CriteriaOperator filter)
    {
      base.OnFiltersFilterChanged(filter);
      UpdateData(false, true);
    }

    /// <param name="forceDataLoading">Whether data loading is forced  ignoring <see cref="AXForm.DataLoadingEnabled"/>.</param>
    public object UpdateData(bool forceDataLoading = false, bool onlyupdate = false)
    {
      return UpdateDataCore(forceDataLoading, onlyupdate, deferInitialFocus: false);
    }
    
    /// <summary>
    /// Returns null and does nothing until ClassInfo is set and the source is loaded, and unless
    /// loading is forced or the form allows it. With Refreshable and onlyupdate, an existing AXView
    /// gets fresh criteria and is refreshed in place, returning null without replacing Data.
    /// Otherwise CreateDataList builds a new list, the form may prefetch an XPO collection, and the
    /// result becomes Data.
    /// </summary>
    private object UpdateDataCore(bool forceDataLoading, bool onlyupdate, bool deferInitialFocus)
    {
      object result = null;
      if (ClassInfo != null && IsLoaded)
      {
        if ((forceDataLoading || Form.DataLoadingEnabled))
        {
          if (Refreshable && onlyupdate)
          {
            var view = Data as AXView;
            if (view != null && !view.ForcePropertiesReconstruct)
            {
              view.Criteria = GetCriteria();
              view.Refresh();
              return null;
            }
            else
            {
              result = CreateDataList(forceDataLoading);
            }
          }
          else
          {
            result = CreateDataList(forceDataLoading);
          }

          var loadingCollection = result as XPBaseCollection;
          if (loadingCollection != null)
          {
            Form.OnPrefetching(loadingCollection);
          }


          Data = result;

          // The async path sets deferInitialFocus so the first object is focused after loading
          // completes rather than here.
          if (!deferInitialFocus && SetFirstDataFocusedWhenLoaded)
          {
            SetFocusedObjectFirstFromCollection();
          }
          return result;

        }
      }
      return null;
    }


    public override string ToString()
    {
      if (DataSourceMetadata != null)
      {
        return Name + " - <" + DataSourceMetadata.DisplayNameList + ">";
      }
      return base.ToString();
    }

    private bool? enableServerMode;

    protected virtual bool EnableServerModeInternal => false;

    public bool EnableServerMode
    {
      get
      {
        // An explicit setting wins; until then the derived class's default applies.
        return enableServerMode ?? EnableServerModeInternal;
      }
      set
      {
        enableServerMode = value;
      }
    }

    /// <summary>
    /// Returns null in the base class, so UpdateData sets Data to null unless a derived class
    /// builds a list.
    /// </summary>
    public virtual object CreateDataList(bool forceDataLoading)
    {
      return null;
    }
    public virtual async Task<object> CreateDataListAsync(bool forceDataLoading)
    {
      return await Task.FromResult<object>(null);
    }


    /// <summary>
    /// Each read may run LoadIfNeeded first. Returns null when Data is neither a list nor a list
    /// source.
    /// </summary>
    public System.Collections.IList Collection
    {
      get
      {
        LoadIfNeeded();
        if (Data is System.Collections.IList)
        {
          return (System.Collections.IList)Data;
        }
        if (Data is IListSource)
        {
          return ((IListSource)Data).GetList();
        }
        return null;
      }
    }

    public int Count
    {
      get
      {
        if (Collection != null)
        {
          return Collection.Count;
        }
        return 0;
      }
    }

    /// <summary>
    /// Sets the system criteria, forces a rebuild, then enables loading. Returns true only when at
    /// least one object is present afterwards.
    /// </summary>
    public virtual bool Load(CriteriaOperator op)
    {
      Criteria = op;
      UpdateData(true);
      LoadingEnabled = true;
      var result = Count > 0;
      if (result && SetFirstDataFocusedWhenLoaded)
      {
        SetFocusedObjectFirstFromCollection();
      }
      return result;
    }

    public virtual void LoadAsync(CriteriaOperator op, EventHandler callback)
    {
      Criteria = op;
      // Passes the result of the deferred-focus update to the protected overload; that result is
      // null when an existing view was just refreshed.
      LoadAsync(UpdateDataCore(forceDataLoading: true, onlyupdate: true, deferInitialFocus: true), callback);
    }

    protected virtual void AfterLoadedAsync()
    {
      // Clears the loaded flag while LoadingEnabled is set and restores it afterwards. It then
      // performs the first-object focus that LoadAsync deferred.
      _IsLoaded = false;
      LoadingEnabled = true;
      _IsLoaded = true;
      if (SetFirstDataFocusedWhenLoaded)
      {
        SetFocusedObjectFirstFromCollection();
      }
    }

    protected virtual void LoadAsync(object data, EventHandler callback)
    {
      AfterLoadedAsync();
    }


    /// <summary>
    /// After the base load, XPO collections are loaded and server-mode sources reloaded; other
    /// lists are left untouched.
    /// </summary>
    public override void LoadData()
    {
      base.LoadData();
      if (Collection is XPBaseCollection)
      {
        ((XPBaseCollection)(object)Collection).Load();
      }
      if (Collection is XPServerCollectionSource)
      {
        ((XPServerCollectionSource)(object)Collection).Reload();
      }
    }

    /// <summary>
    /// Enumerates an empty list instead of failing when there is no collection.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
      if (Collection != null)
      {
        return Collection.GetEnumerator();
      }
      return new System.Collections.ArrayList().GetEnumerator();
    }
  }

}
