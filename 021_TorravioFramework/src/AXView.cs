/*
 * Serves the rows of one persistent type from an XPO session to a DevExpress data control in
 * server mode. The control's Apply call records filter, sort, grouping and summaries, and
 * RequestReload then reads the ordered row keys (or the whole rows) asynchronously, while row data
 * is filled in windows of up to 149 rows around each index the control reads. Each result lives in
 * a RowSnapshot stamped with a load generation; every reload bumps the generation, swaps the
 * snapshot and cancels the previous token, and each publish step checks IsCurrent, so results of a
 * superseded load are dropped. Shared state is guarded by _storageLock, collection loads and page
 * loads are each serialized by their own SemaphoreSlim, and work goes through DispatchAsync to the
 * synchronizing context when one is set. Groups, totals and the optional semaphore column are
 * queried on demand and cached per snapshot.
 */
#region

using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.Helpers;
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reflection;

#endregion

namespace Torravio.Framework;

/// <summary>
/// The list is read-only: the IList members that would change it throw NotImplementedException, and
/// the indexer setter ignores the value.
/// </summary>
public class AXView : IListServer, IList, ITypedList, IDisposable
{
    /// <summary>
    /// Reload flag: the filter, Criteria and sortInfo setters set it when their value changes, and
    /// Apply sets it too. ProcessCollection does nothing while it is false. It starts true, so the
    /// first ProcessCollection loads.
    /// </summary>
    public bool nacistDataZeServeru = true;
    /// <summary>
    /// Per-column overrides for the four-argument GetUniqueColumnValues: the key is the control's
    /// column name, Item1 is the property whose values are listed instead, and Item2 is their sort
    /// direction.
    /// </summary>
    public Dictionary<string, (string, SortingDirection)> ColumnFilters = new();

    private readonly object _storageLock = new();
    /// <summary>
    /// Filled by GetUniqueColumnValues when a ColumnFilters entry swaps a column. For each column
    /// it maps the string form of a listed value to the original values that share it, and
    /// getfiltervalues reads it back.
    /// </summary>
    private Dictionary<string, ILookup<string, object>> ColumnFilterValues = new();
    /// <summary>
    /// Read by RequestReload as a row key: when it is zero or more, the load anchors on the row
    /// with that key. PublishCollection resets it to -1.
    /// </summary>
    public int WantedIndex { get; set; } = -1;

    /// <summary>
    /// The getter reads the flag without the lock. The setter goes through SetLoading with the
    /// current generation, so a set after disposal is ignored.
    /// </summary>
    public bool IsLoading
    {
        get => Volatile.Read(ref isLoading);
        set => SetLoading(LoadGeneration, value);
    }

    #region Nested classes

    /// <summary>
    /// Pairs a filter value with an optional display text. ToString prefers the text, falls back to
    /// the value, and returns null when both are null.
    /// </summary>
    public class FilterType(object value, string text = null)
    {
        private object Value = value;
        private string Text = text;

        public override string ToString()
        {
            return Text?.ToString()
                   ?? Value?.ToString();
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Stands in for null and DBNull group values in GetGroupInfo, because a Dictionary cannot take
    /// a null key. It is turned back into null when the group infos are built.
    /// </summary>
    private static readonly object NullGroupValueKey = new();

    /// <summary>
    /// Starts true. LoadData checks it together with its async argument to decide whether to block,
    /// and LocateByValue sets it around its own load.
    /// </summary>
    private bool _asyncLoadingSuspended = true;

    /// <summary>
    /// Views whose data is being read right now; ReadProjectionAsync adds and removes them under
    /// _storageLock.
    /// </summary>
    public List<XPView> ViewsRunning { get; } = new();

    public DevExpress.Xpo.Metadata.XPClassInfo ObjectClassInfo { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Takes the class info from the session and the key's property descriptor from the type by
    /// name, and makes the key the first view property, ascending and fetched. Keys are cast to int
    /// wherever rows are read, so the key property must hold ints.
    /// </summary>
    public AXView(Session session, Type objectType, string keyProperty = "Oid")
    {
        this.objectType = objectType;
        Session = session;
        ObjectClassInfo = Session.GetClassInfo(objectType);

        var props = TypeDescriptor.GetProperties(objectType);
        pdKey = props[keyProperty];

        Properties.Add(new ViewProperty(keyProperty, SortDirection.Ascending, keyProperty, false, true));

        // When the class has an ObjectType member, AddIdentityProperties and MaterializeRows also
        // read ObjectType.Oid, which becomes each record's type key.
        HasObjectTypeProperty = ObjectClassInfo.Members.Any(x => x.Name == "ObjectType");
    }

    public event ListChangedEventHandler ListChanged;

    /// <summary>
    /// Builds one descriptor per view property, in order. The semaphore column is typed int?, and
    /// the others get the type CriteriaTypeResolver derives from their expression. An item that
    /// throws is left out and index is not advanced, so each descriptor's index is its position in
    /// the returned collection, not in properties.
    /// </summary>
    internal PropertyDescriptorCollection GetProperties(AXViewPropertiesCollection properties)
    {
        var propdesc = new PropertyDescriptorCollection(null);
        var index = 0;
        foreach (ViewProperty item in properties)
            try
            {
                if (item.Name == SemaphoreName)
                {
                    var pd = new ViewPropertyDescriptor(item.Name, typeof(int?), index);
                    propdesc.Add(pd);
                }
                else
                {
                    var propertytype = CriteriaTypeResolver.ResolveType(ObjectClassInfo, item.Property);
                    var pd = new ViewPropertyDescriptor(item.Name, propertytype, index);
                    propdesc.Add(pd);
                }

                index++;
            }
            catch
            {
            }

        return propdesc;
    }

    /// <summary>
    /// Built on first read and reused after that.
    /// </summary>
    internal PropertyDescriptorCollection DisplayProps
    {
        get
        {
            if (displayProps == null) displayProps = GetProperties(Properties);
            return displayProps;
        }
    }

    /// <summary>
    /// Only the top level has columns; any list accessor gets an empty collection.
    /// </summary>
    PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
    {
        if (listAccessors == null || listAccessors.Length == 0) return DisplayProps;
        return new PropertyDescriptorCollection(null);
    }

    string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
    {
        return string.Empty;
    }

    #endregion

    #region Fields

    private Type objectType;
    private PropertyDescriptor pdKey;
    public bool HasObjectTypeProperty;

    #endregion

    #region Properties

    public int groupCount;

    public ICollection<ServerModeSummaryDescriptor> groupSummaryInfo;

    private IList<ServerModeOrderDescriptor> _SortInfo;

    /// <summary>
    /// Always yields an order that ends with the key, so rows with equal sort values are still
    /// ordered by key. With no order set, a fresh one-item list (key ascending) is returned and not
    /// stored. Otherwise the key is appended to the stored list itself, taking the direction of the
    /// last descriptor: for example [Name desc] becomes [Name desc, Oid desc].
    /// </summary>
    public IList<ServerModeOrderDescriptor> sortInfo
    {
        get
        {
            if (_SortInfo == null || _SortInfo.Count == 0)
                return new List<ServerModeOrderDescriptor>
                {
                    new(new OperandProperty(pdKey.Name), false)
                };

            if (!_SortInfo.Any(x => x.SortExpression is OperandProperty op && op.PropertyName == pdKey.Name))
                _SortInfo.Add(new ServerModeOrderDescriptor(
                    new DevExpress.Data.Filtering.OperandProperty(pdKey.Name), _SortInfo?.LastOrDefault()?.IsDesc ?? false
                ));
            return _SortInfo;
        }
        // Marks a reload when the list changes from or to null, changes length, or differs at any
        // position, comparing the descriptors one by one with !=.
        set
        {
            if (_SortInfo == value) return;

            if (_SortInfo == null)
            {
                if (value != null) nacistDataZeServeru = true;
            }
            else
            {
                if (value == null)
                {
                    nacistDataZeServeru = true;
                }
                else
                {
                    if (_SortInfo.Count != value.Count) nacistDataZeServeru = true;
                    else
                        for (var a = 0; a < _SortInfo.Count; a++)
                            if (_SortInfo[a] != value[a])
                            {
                                nacistDataZeServeru = true;
                                break;
                            }
                }
            }

            _SortInfo = value;
        }
    }

    public ICollection<ServerModeSummaryDescriptor> totalSummaryInfo;

    private EventHandler<ServerModeExceptionThrownEventArgs> _exceptionThrown;

    /// <summary>
    /// Handlers are raised by ReportLoadFailure when a collection, page or semaphore load fails.
    /// </summary>
    event EventHandler<ServerModeExceptionThrownEventArgs> IListServer.ExceptionThrown
    {
        add => _exceptionThrown += value;
        remove => _exceptionThrown -= value;
    }

    /// <summary>
    /// Subscriptions are dropped; this event is never raised.
    /// </summary>
    event EventHandler<ServerModeInconsistencyDetectedEventArgs> IListServer.InconsistencyDetected
    {
        add { }
        remove { }
    }

    private PropertyDescriptorCollection displayProps;

    private CriteriaOperator _Filter;

    /// <summary>
    /// The filter comes from the control through Apply and is combined with Criteria in every
    /// query.
    /// </summary>
    public CriteriaOperator filter
    {
        get => _Filter;
        set
        {
            if (_Filter == value) return;
            _Filter = value;
            nacistDataZeServeru = true;
        }
    }

    private CriteriaOperator _Criteria;

    /// <summary>
    /// Fixed criteria set by the owner. Together with filter, it goes into every load, group and
    /// total query.
    /// </summary>
    public CriteriaOperator Criteria
    {
        get => _Criteria;
        set
        {
            if (_Criteria == value) return;
            _Criteria = value;
            nacistDataZeServeru = true;
        }
    }

    public CriteriaOperator LastCriteria { get; set; }

    private Session _Session;

    private AXViewPropertiesCollection properties;

    public Session Session
    {
        get => _Session;
        set => _Session = value;
    }

    public AXViewPropertiesCollection Properties
    {
        get
        {
            if (properties == null) properties = new AXViewPropertiesCollection(this);
            return properties;
        }
    }

    public int FetchedPropertiesCount
    {
        get { return Properties.Cast<object>().Count(p => ((ViewProperty) p).Fetch); }
    }

    /// <summary>
    /// The name is parsed as a criteria expression, so it may be a path or an expression. The
    /// column is fetched and not sorted.
    /// </summary>
    public void AddProperty(string name)
    {
        Properties.Add(new ViewProperty(name, SortDirection.None, CriteriaOperator.Parse(name), false, true));
    }

    /// <summary>
    /// With excludefilter, the applied filter is replaced by filter2, and a null filter2 drops it.
    /// The result is combined with Criteria, printed to a string and parsed again by the given
    /// session (or Session), so the caller gets an operator parsed by that session.
    /// </summary>
    public CriteriaOperator GetCriteria(Session session = null, bool excludefilter = false,
                                        CriteriaOperator filter2 = null)
    {
        var t = ((excludefilter ? filter2 : filter) & Criteria)?.ToString();

        return (session ?? Session).ParseCriteria(t);
    }

    /// <summary>
    /// Stores filterCriteria as LastCriteria and builds the context string from it, Criteria and
    /// the first descriptor of each sort group. Reports a change when the string differs from the
    /// last applied one or when Refresh set resetLoadingContext.
    /// </summary>
    public bool IsLoadingContextChanged(CriteriaOperator filterCriteria,
                                        ICollection<ServerModeOrderDescriptor[]> sortInfo, out string context)
    {
        LastCriteria = filterCriteria;
        var sort = new List<ServerModeOrderDescriptor>();
        if (sortInfo != null)
            sort.AddRange(sortInfo.Select(x => x[0]));

        context = getLoadingContext(filterCriteria & Criteria, sort);

        return resetLoadingContext || lastContext != context;
    }

    /// <summary>
    /// Incremented under _storageLock by every reload, cancel and Dispose.
    /// </summary>
    public int LoadGeneration => Volatile.Read(ref _loadGeneration);

    /// <summary>
    /// Applies an order of the loaded rows that waited for the load to finish. This view orders its rows
    /// as it loads them (by sortInfo), so no order is left waiting and there is nothing to apply.
    /// </summary>
    public void PerformDeferredLocalOrder()
    {
    }

    /// <summary>
    /// FakeProcess, disposal or a false nacistDataZeServeru skip the reload. The reload is waited
    /// for only where WaitOutsideUI allows it.
    /// </summary>
    public void ProcessCollection()
    {
        if (FakeProcess || IsDisposed || !nacistDataZeServeru)
            return;

        WaitOutsideUI(RequestReload());
    }

    /// <summary>
    /// True when a record, placeholder or loaded, is stored for the index in the current snapshot.
    /// </summary>
    private bool TryGetValue(int index, out AXViewRecord record)
    {
        record = GetItem(index);
        return record != null;
    }

    /// <summary>
    /// Turns summary descriptors into a string such as "[Price]/Sum;[Oid]/Count" for change
    /// detection; null gives an empty string.
    /// </summary>
    private static string SummaryContext(IEnumerable<ServerModeSummaryDescriptor> descriptors)
    {
        return descriptors == null
            ? ""
            : string.Join(";",
                descriptors.Select(d => $"{d.SummaryExpression}/{d.SummaryType}"));
    }

    /// <summary>
    /// The control calls this whenever its view settings may have changed. Two strings decide
    /// whether to reload: the loading context (filter, Criteria and sort) and a shape string made
    /// of the group count, the group and total summaries, and the view properties with their fetch
    /// and visibility flags. Only when both match the last applied call does Apply return without
    /// touching any state.
    /// </summary>
    void IListServer.Apply(
        CriteriaOperator filterCriteria,
        ICollection<ServerModeOrderDescriptor[]> sortInfo,
        int groupCount,
        ICollection<ServerModeSummaryDescriptor> groupSummaryInfo,
        ICollection<ServerModeSummaryDescriptor> totalSummaryInfo)
    {
        var criteriaChanged = IsLoadingContextChanged(filterCriteria, sortInfo, out var context);
        var shape = groupCount + ":"
                    + SummaryContext(groupSummaryInfo) + ":"
                    + SummaryContext(totalSummaryInfo) + ":"
                    + string.Join(";", Properties.Cast<ViewProperty>()
                        .Select(p => $"{p.Name}={p.Property}/{p.Fetch}/{Properties.IsVisible(p)}"));

        if (!criteriaChanged && shape == lastShape) return; // přebery bez změny (scroll virtualizace) — nic nového, nepřenačítat

        lastContext = context;
        lastShape = shape;

        var sort = new List<ServerModeOrderDescriptor>();
        if (sortInfo != null)
            sort.AddRange(sortInfo.Select(x => x[0]));

        filter = filterCriteria;
        // The sortInfo setter compares this list with the stored one, to which its getter may
        // already have appended the key.
        this.sortInfo = sort;
        this.groupCount = groupCount;
        // Copied to arrays, so later changes to the control's collections do not reach this view.
        this.groupSummaryInfo = groupSummaryInfo?.ToArray() ?? [];
        this.totalSummaryInfo = totalSummaryInfo?.ToArray() ?? [];

        // Set here as well because a change only in group count, summaries or columns touches
        // plain fields, and without this ProcessCollection would skip the reload.
        nacistDataZeServeru = true;
        ProcessCollection();
    }

    void IListServer.Refresh()
    {
    }

    /// <summary>
    /// Works on the snapshot taken at entry and gives up as soon as a reload replaces it. The start
    /// row is tried first from memory. Otherwise the keys of all matching rows are fetched from the
    /// server and walked in the search direction, loading rows as needed and checking each loaded
    /// value again before returning an index and raising IncrementalSearchRowReady.
    /// </summary>
    int IListServer.FindIncremental(CriteriaOperator expression, string value, int startIndex,
                                    bool searchUp, bool ignoreStartRow, bool allowLoop)
    {
        // Rychlé hledání se běžně spouští z UI vstupu. Nesmí se bránit běžícím dotazům,
        // protože jinak jedno čekání blokuje hledání i zavření/refresh dialogu.
        if (string.IsNullOrEmpty(value) || expression == null)
            return -1;

        var snapshot = this.snapshot;
        var keys = snapshot.Keys;
        if (keys == null || keys.Length == 0)
            return -1;

        // A column given by name is looked up by name first and then by expression, so its
        // Property expression is what gets searched.
        ViewProperty property = null;
        if (expression is OperandProperty operandProperty)
            property = Properties[operandProperty.PropertyName] ?? Properties[expression];
        else
            property = Properties[expression];

        // Fast path: no server query when the first candidate row is already loaded and its value
        // starts with the text.
        var index = GetIncrementalSearchStartIndex(startIndex, searchUp, ignoreStartRow, keys.Length);
        if (index >= 0 && index < keys.Length &&
            IsIncrementalSearchMatchLoaded(index, property, value) &&
            IsCurrent(snapshot))
        {
            IncrementalSearchRowReady?.Invoke(index);
            return index;
        }

        var columnExpression = property?.Property ?? expression;
        // Uses the snapshot's own criteria, so the matching keys come from the same row set as the
        // key array.
        var matchingKeys = GetIncrementalSearchKeys(columnExpression, property, value, snapshot.Context?.Criteria);
        if (matchingKeys.Count == 0)
            return -1;

        // The start row is left out when the control asked to ignore it, so the search moves on to
        // the next match.
        if (ignoreStartRow && startIndex >= 0 && startIndex < keys.Length)
            matchingKeys.Remove(keys[startIndex]);

        var currentIndex = startIndex;
        var ignoreCurrentRow = ignoreStartRow;
        // Wrapping is allowed once, and only when a start row was given; a search that began at an
        // end has nothing to wrap to.
        var allowLoopSearch = allowLoop && !(startIndex < 0);
        while (matchingKeys.Count > 0)
        {
            if (!IsCurrent(snapshot))
                return -1;

            // Example: keys [5, 8, 3], matching {3}, startIndex 0, searching down and ignoring the
            // start row. The walk begins at index 1 and finds key 3 at index 2.
            var foundIndex = FindIncrementalIndex(matchingKeys, currentIndex, searchUp, ignoreCurrentRow, keys);
            // Wraps by restarting from -1, which GetIncrementalSearchStartIndex turns into the
            // first or last index.
            if (foundIndex < 0 && allowLoopSearch)
            {
                currentIndex = -1;
                ignoreCurrentRow = false;
                allowLoopSearch = false;
                continue;
            }

            if (foundIndex < 0)
                return -1;

            // The key is removed before the checks below, so a row that fails them is not visited
            // again and the loop ends once the set is empty.
            matchingKeys.Remove(keys[foundIndex]);
            // On a UI thread LoadData does not wait, so the row may still be unloaded here. It is
            // then passed over and the search continues beyond it.
            if (!EnsureIncrementalSearchRowLoaded(foundIndex))
            {
                currentIndex = foundIndex;
                ignoreCurrentRow = true;
                continue;
            }

            if (!IsCurrent(snapshot))
                return -1;

            // The loaded value goes through the same prefix test; a row whose loaded value does
            // not start with the text is passed over.
            if (property != null && !IsIncrementalSearchMatchLoaded(foundIndex, property, value))
            {
                currentIndex = foundIndex;
                ignoreCurrentRow = true;
                continue;
            }

            IncrementalSearchRowReady?.Invoke(foundIndex);
            return foundIndex;
        }

        return -1;
    }

    public event Action<int> IncrementalSearchRowReady;

    /// <summary>
    /// Example with count 10: startIndex -1 gives 0 searching down and 9 searching up; startIndex 4
    /// gives 4, or 5 (down) or 3 (up) when the start row is ignored. The result may fall outside
    /// 0..count-1, which callers treat as no candidate.
    /// </summary>
    private int GetIncrementalSearchStartIndex(int startIndex, bool searchUp, bool ignoreStartRow, int count)
    {
        // DevExpress předá při spuštění vyhledávání záporný index; bez explicitního
        // začátku musí hledání začínat na opačné straně než uživatelský směr.
        if (startIndex < 0)
            return searchUp ? count - 1 : 0;

        if (!ignoreStartRow)
            return startIndex;

        return startIndex + (searchUp ? -1 : 1);
    }

    /// <summary>
    /// Walks from the start index in the search direction and returns the first index whose key is
    /// in matchingKeys, or -1 on reaching either end.
    /// </summary>
    private int FindIncrementalIndex(HashSet<int> matchingKeys, int startIndex, bool searchUp,
                                     bool ignoreStartRow, int[] keys)
    {
        var index = GetIncrementalSearchStartIndex(startIndex, searchUp, ignoreStartRow, keys.Length);

        var step = searchUp ? -1 : 1;
        while (index >= 0 && index < keys.Length)
        {
            if (matchingKeys.Contains(keys[index]))
                return index;
            index += step;
        }

        return -1;
    }

    /// <summary>
    /// Returns the keys of the rows under the given criteria whose value starts with the text. When
    /// the column has a converter, no text criteria is sent: every row under the criteria is read
    /// with its raw value, and the converted value is tested in memory. Without a property, the
    /// server StartsWith alone decides.
    /// </summary>
    private HashSet<int> GetIncrementalSearchKeys(CriteriaOperator expression, ViewProperty property,
                                                  string value, string criteria)
    {
        var result = new HashSet<int>();
        var converterMethod = GetIncrementalSearchConverter(property);
        // A separate session from GetAXViewSession is opened and disposed here.
        using var session = GetAXViewSession();
        using var view = new XPView(session, objectType);
        var searchCriteria = converterMethod == null
            ? new FunctionOperator(FunctionOperatorType.StartsWith, expression, value)
            : (CriteriaOperator)null;
        // & treats a null side as absent, so with a converter only the parsed snapshot criteria
        // remain.
        view.Criteria = searchCriteria & session.ParseCriteria(criteria);
        view.AddProperty(pdKey.Name);
        if (property != null)
            view.AddProperty("IncrementalSearchValue", expression);

        // Column 0 is the key, and column 1, when present, is the searched value; rows whose key
        // is not an int are ignored.
        foreach (ViewRecord record in view)
            if (record[0] is int rowKey && (property == null ||
                                            IsIncrementalSearchValueMatch(
                                                record[1],
                                                converterMethod,
                                                value)))
                result.Add(rowKey);

        return result;
    }

    /// <summary>
    /// A converter is used only when the member carries AXValueConverterAttribute and the object
    /// class has a public static method named after the property followed by "Converter"; otherwise
    /// this returns null.
    /// </summary>
    private MethodInfo GetIncrementalSearchConverter(ViewProperty property)
    {
        if (property == null)
            return null;

        var fieldInfo = ObjectClassInfo.FindMember(property.Name);
        if (fieldInfo?.FindAttributeInfo(typeof(AXValueConverterAttribute)) is not AXValueConverterAttribute)
            return null;

        var converter = ObjectClassInfo.ClassType.GetMethod(property.Name + "Converter");
        return converter?.IsStatic == true ? converter : null;
    }

    /// <summary>
    /// The converter is called with the raw value as its only argument. The test is a
    /// case-insensitive prefix match in the current culture, and a null value never matches.
    /// </summary>
    private bool IsIncrementalSearchValueMatch(object rawValue, MethodInfo converterMethod, string value)
    {
        var propertyValue = converterMethod == null ? rawValue : converterMethod.Invoke(null, [rawValue]);
        return propertyValue != null &&
               propertyValue.ToString().StartsWith(value, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// False when no row is stored, the row is not loaded yet, or no property is known. Otherwise
    /// the string form of the stored value gets the prefix test.
    /// </summary>
    private bool IsIncrementalSearchMatchLoaded(int index, ViewProperty property, string value)
    {
        var record = GetItem(index);
        if (record?.IsLoaded != true || property == null)
            return false;

        var propertyValue = record[property.Name]?.ToString();
        return propertyValue != null &&
               propertyValue.StartsWith(value, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Returns false without starting a load while a collection load runs or loading is turned off.
    /// LoadData here asks to wait, but it waits only off the UI thread, so the row is read again
    /// afterwards.
    /// </summary>
    private bool EnsureIncrementalSearchRowLoaded(int index)
    {
        var row = GetItem(index);
        if (row?.IsLoaded == true)
            return true;
        if (IsLoading || DoNotLoad)
            return false;

        LoadData(index, null, false, false);
        row = GetItem(index);
        return row?.IsLoaded == true;
    }

    /// <summary>
    /// Checks the rows already loaded first and returns the index of the first one the equality
    /// predicate accepts. Only then asks the server, under the applied filter and Criteria and
    /// limited to 50 rows, and maps the first key to its index in the current snapshot, loading
    /// that row before returning. When nothing is found or the key is not in the snapshot,
    /// startIndex is returned unchanged; searchUp is not used.
    /// </summary>
    int IListServer.LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp)
    {
        var crit = new BinaryOperator(expression, new OperandValue(value), BinaryOperatorType.Equal);

        AXViewRecord[] rows;
        lock (_storageLock)
        {
            rows = Storage.Values.Where(x => x.IsLoaded).ToArray();
        }

        // The predicate is built again for each row.
        foreach (var item in rows)
            if (crit.CreatePredicate(Session, ObjectClassInfo).Invoke(item))
                return item.Index;

        var view = new XPView(Session, ObjectClassInfo);
        view.Criteria = crit & GetCriteria();
        view.AddProperty(pdKey.Name);
        view.AddProperty(expression.ToString());
        view.TopReturnedRecords = 50;
        if (view.Count > 0)
        {
            var rid = (int) view[0][0];
            if (!Oid2Index.TryGetValue(rid, out var result))
                return startIndex;
            // After this call AsyncLoadingSuspended is false, whatever it was before.
            AsyncLoadingSuspended = true;
            LoadData(result);
            AsyncLoadingSuspended = false;
            return result;
        }

        return startIndex;
    }

    /// <summary>
    /// Loads every row of the current snapshot synchronously before the control reads them through
    /// this list.
    /// </summary>
    IList IListServer.GetAllFilteredAndSortedRows()
    {
        LoadAllRows();
        return this;
    }

    private string lastContext;

    /// <summary>
    /// Reads the key array of the current snapshot; an index outside it gives null.
    /// </summary>
    public int? GetKey(int index)
    {
        var keys = snapshot.Keys;
        if (index >= 0 && index < keys.Length)
            return keys[index];
        return null;
    }

    /// <summary>
    /// The path from parentGroup up to the root, as "level:value" pairs joined by "/", keys a
    /// per-snapshot cache, and a cached list is returned as copies parented to the caller's group.
    /// Otherwise rows are grouped on the server by the next level's sort expression, under the
    /// snapshot criteria plus one equality per ancestor group, and limited to the snapshot's keys.
    /// </summary>
    List<ListSourceGroupInfo> IListServer.GetGroupInfo(ListSourceGroupInfo parentGroup)
    {
        var result = new List<ListSourceGroupInfo>();
        var oldGroup = parentGroup;
        var rowSnapshot = snapshot;
        var context = rowSnapshot.Context ?? CaptureContext();
        if (!IsCurrent(rowSnapshot) || rowSnapshot.Keys.Length == 0)
            return result;
        var list = new List<string>();
        // AuxValue links each group to its parent, as set when the groups were built.
        for (var p = parentGroup; p != null; p = p.AuxValue as ListSourceGroupInfo)
            list.Add(p.Level + ":" + new OperandValue(p.GroupValue));
        var groupKey = string.Join("/", list);
        lock (_storageLock)
        {
            if (rowSnapshot.Groups.TryGetValue(groupKey, out var loadedGroups))
                return CopyGroups(loadedGroups, parentGroup);
        }

        // Top groups have Level 1, so a parent's Level is also the index of the next group's sort
        // expression. Once it reaches GroupCount, no groups are built and an empty list is cached.
        var level = parentGroup?.Level ?? 0;
        if (level < context.GroupCount)
        {
            var newparent = parentGroup;
            using var s = GetAXViewSession();
            var group = context.Sorts[level];
            CriteriaOperator c = null;
            // A group at Level n was grouped by Sorts[n - 1], so that expression is compared with
            // its value. The loop stops at a null parent because a null Level is not >= 0.
            for (; parentGroup?.Level >= 0; parentGroup = parentGroup.AuxValue as ListSourceGroupInfo)
                c &= new BinaryOperator(
                    CriteriaOperator.Parse(context.Sorts[parentGroup.Level - 1].Item1),
                    new OperandValue(parentGroup.GroupValue), BinaryOperatorType.Equal);
            var crit = s.ParseCriteria(context.Criteria) & c;
            // Keys are sent in IN lists of at most 2000. For example, 4500 keys give 3 batches of
            // 2000, 2000 and 500.
            const int batchSize = 2000;
            var batchCount = rowSnapshot.Keys == null || rowSnapshot.Keys.Length == 0
                ? 1
                : (rowSnapshot.Keys.Length + batchSize - 1) / batchSize;
            // The counts and summaries of one group value from different batches are merged here.
            var grouped = new Dictionary<object, (int Count, object[] Summary)>();
            for (var batch = 0; batch < batchCount; batch++)
            {
                CriteriaOperator rowFilter = rowSnapshot.Keys == null || rowSnapshot.Keys.Length == 0
                    ? null
                    : new InOperator(pdKey.Name,
                        rowSnapshot.Keys.Skip(batch * batchSize).Take(batchSize).Select(k => (object)k));
                using var view = new XPView(s, ObjectClassInfo);
                view.Criteria = crit & rowFilter;
                // Column 0 is the group value, grouped and sorted in the group's direction, column
                // 1 is the row count, and the summaries follow from column 2.
                view.AddProperty("group" + level, CriteriaOperator.Parse(group.Item1), true, true,
                    group.Item2 ? SortDirection.Descending : SortDirection.Ascending);
                view.AddProperty("count", "Count()", false);
                var summaryIndex = 0;
                foreach (var sum in context.GroupSummaries)
                    view.AddProperty("summary_" + summaryIndex++, new AggregateOperand
                    {
                        AggregateType = sum.SummaryType,
                        AggregatedExpression = sum.SummaryExpression
                    });
                foreach (ViewRecord t in view)
                {
                    // null and DBNull both map to NullGroupValueKey, so they form one group.
                    var key = t[0] switch
                    {
                        null => NullGroupValueKey,
                        DBNull => NullGroupValueKey,
                        var value => value
                    };
                    var count = (int)t[1];
                    var summary = new object[context.GroupSummaries.Length];
                    var index2 = 0;
                    // index2 is incremented before the right side is read, so index2 - 1 is the
                    // current slot and summary i comes from column 2 + i.
                    foreach (var s2 in context.GroupSummaries) summary[index2++] = t[2 + (index2 - 1)];
                    if (grouped.TryGetValue(key, out var current))
                    {
                        var mergedCount = current.Count + count;
                        var mergedSummary = new object[summary.Length];
                        index2 = 0;
                        foreach (var group2 in context.GroupSummaries)
                        {
                            mergedSummary[index2] =
                                MergeSummary(group2.SummaryType, current.Summary[index2], summary[index2]);
                            index2++;
                        }
                        grouped[key] = (mergedCount, mergedSummary);
                    }
                    else
                    {
                        grouped[key] = (count, summary);
                    }
                }
            }

            foreach (var item in grouped)
            {
                // The sentinel is turned back into a null group value.
                var value = item.Key == NullGroupValueKey ? null : item.Key;
                var elem = new AXListSourceGroupInfo
                {
                    Level = level + 1,
                    GroupValue = value,
                    ChildDataRowCount = item.Value.Count
                };
                foreach (var sum in item.Value.Summary) elem.AddSummary(sum);
                elem.AuxValue = newparent;
                result.Add(elem);
            }
        }

        // Cached only while the snapshot is still the current one, so results from before a reload
        // are not stored on the new rows.
        lock (_storageLock)
        {
            if (IsCurrent(rowSnapshot))
                rowSnapshot.Groups[groupKey] = result;
        }

        return CopyGroups(result, oldGroup);

        // Returns copies, so the control never holds the cached instances; each copy's AuxValue is
        // the parent the control passed in.
        static List<ListSourceGroupInfo> CopyGroups(List<ListSourceGroupInfo> groups, ListSourceGroupInfo parent)
        {
            return groups.Select(group =>
            {
                var copy = new AXListSourceGroupInfo
                {
                    Level = group.Level,
                    GroupValue = group.GroupValue,
                    ChildDataRowCount = group.ChildDataRowCount,
                    AuxValue = parent
                };
                if (group.Summary != null)
                    foreach (var summaryValue in group.Summary) copy.AddSummary(summaryValue);
                return copy;
            }).ToList<ListSourceGroupInfo>();
        }

        // Merges one summary value from two batches. A null side yields the other side. Sum and
        // Count are added as decimals, for example 3 and 4 give 7m, and Min and Max keep the
        // smaller or larger value by IComparable. Any conversion or comparison failure keeps a.
        static object MergeSummary(Aggregate type, object a, object b)
        {
            if (a == null) return b;
            if (b == null) return a;

            try
            {
                return type switch
                {
                    Aggregate.Sum or Aggregate.Count =>
                        Convert.ToDecimal(a) + Convert.ToDecimal(b),
                    Aggregate.Min => ((IComparable)a).CompareTo(b) <= 0 ? a : b,
                    Aggregate.Max => ((IComparable)a).CompareTo(b) >= 0 ? a : b,
                    _ => a
                };
            }
            catch
            {
                return a;
            }
        }
    }

    /// <summary>
    /// Only int keys present in the current snapshot are found; any other key gives -1.
    /// </summary>
    int IListServer.GetRowIndexByKey(object key)
    {
        if (key is int rid1 && Oid2Index.TryGetValue(rid1, out var index))
            return index;

        return -1;
    }

    /// <summary>
    /// Uses the stored record's key when a record exists, and the snapshot key otherwise;
    /// PublishRows checks that the two agree.
    /// </summary>
    object IListServer.GetRowKey(int index)
    {
        return TryGetValue(index, out var record) ? record.Oid : GetKey(index);
    }

    /// <summary>
    /// Totals are cached on the snapshot, and each call gets a new list, so callers cannot change
    /// the cache.
    /// </summary>
    List<object> IListServer.GetTotalSummary()
    {
        var rowSnapshot = snapshot;
        lock (_storageLock)
        {
            if (rowSnapshot.Totals != null)
                return [.. rowSnapshot.Totals];
        }

        // A snapshot without a context, such as the empty one left by disposal or a failed load,
        // falls back to the current settings.
        var context = rowSnapshot.Context ?? CaptureContext();
        var t = new List<object>();
        if (context.TotalSummaries.Length > 0)
        {
            using var s = GetAXViewSession();
            using var view = new XPView(s, objectType);
            view.Criteria = s.ParseCriteria(context.Criteria);
            for (var index = 0; index < context.TotalSummaries.Length; index++)
            {
                var sum = context.TotalSummaries[index];
                view.AddProperty("summary_" + index, new AggregateOperand
                {
                    AggregateType = sum.SummaryType,
                    AggregatedExpression = sum.SummaryExpression
                });
            }

            // Aggregates without grouping give one row, and its values are added in property
            // order, matching TotalSummaries. When the query does not return exactly one row, an
            // empty list is cached.
            if (view.Count == 1)
                for (var index = 0; index < view.Properties.Count; index++)
                    t.Add(view[0][index]);
        }

        lock (_storageLock)
        {
            if (IsCurrent(rowSnapshot))
                rowSnapshot.Totals = t;
        }

        return [.. t];
    }

    /// <summary>
    /// Works only for a column given as a property. The name is mapped to the view property's
    /// expression, and distinct values are read by grouping on it, ascending, under Criteria alone,
    /// without the applied filter. A maxCount of zero or less passes 0 as the row limit;
    /// includeFilteredOut is not used. Any other expression gives an empty array.
    /// </summary>
    public object[] GetUniqueColumnValues(CriteriaOperator expression, int maxCount, bool includeFilteredOut)
    {
        if (expression is OperandProperty)
        {
            var max = maxCount > 0 ? maxCount : 0;
            foreach (ViewProperty p in Properties)
                if (p.Name == ((OperandProperty) expression).PropertyName)
                {
                    expression = p.Property;
                    break;
                }

            var list = new CriteriaOperatorCollection
            {
                expression
            };

            var sorting = new SortingCollection(new SortProperty(expression, SortingDirection.Ascending));

            var data = Session.SelectData(ObjectClassInfo, list, Criteria, list, null, false, 0, max, sorting);

            return ((List<object[]>) data).Select(x => x[0]).ToArray();
        }

        return new object[0];
    }

    public void CancelAllSelects()
    {
        CancelLoading();
    }

    /// <summary>
    /// Opens a new session on the same dictionary on each call, and the caller disposes it. When
    /// its data layer is an AXDatalayer, this type's name is added to TypesExcluded.
    /// </summary>
    protected virtual Session GetAXViewSession()
    {
        var dict = Session.Dictionary;
        var s = SupervisorCore.GetSession2(null, AutoCreateOption.SchemaAlreadyExists, dict, true, "GetAXViewSession");

        if (s.DataLayer is AXDatalayer layer) layer.TypesExcluded.Add(objectType.Name);

        return s;
    }

    /// <summary>
    /// For a column swapped by ColumnFilters, turns the chosen display values back into an IN over
    /// the original values, and a value missing from the lookup is passed on unchanged. Returns
    /// false with null criteria when the column has no lookup.
    /// </summary>
    public bool getfiltervalues(string column, string[] values, out CriteriaOperator criteria)
    {
        if (ColumnFilterValues.TryGetValue(column, out var filtervalues))
        {
            // Example: with the lookup "Open" → [1, 4], the values ["Open", "X"] give IN (1, 4,
            // 'X').
            criteria = new InOperator(column, values.SelectMany(x => filtervalues.Contains(x) ? filtervalues[x] : new object[] { x }).ToArray());
            return true;
        }

        criteria = null;
        return false;
    }

    /// <summary>
    /// Lists column values on a separate session. The supplied filterExpression takes the place of
    /// the applied filter, or no filter is used when ignoreAppliedFilter is set, and the result is
    /// combined with Criteria. maxCount is not used.
    /// </summary>
    public object[] GetUniqueColumnValues(CriteriaOperator valuesExpression, int maxCount,
                                          CriteriaOperator filterExpression, bool ignoreAppliedFilter)
    {
        using var s = GetAXViewSession();
        if (valuesExpression is OperandProperty exp)
        {
            var direction = SortingDirection.Ascending;
            var name = exp.PropertyName;
            var name2 = exp.PropertyName;
            var expression2 = valuesExpression;
            var changed = false;
            // A ColumnFilters entry may swap in another property, and its direction applies even
            // when the name stays the same.
            if (ColumnFilters.TryGetValue(name, out var p))
            {
                if (name != p.Item1)
                {
                    changed = true;
                    name = p.Item1;
                    valuesExpression = new OperandProperty(name);
                }

                direction = p.Item2;
            }

            var list = new CriteriaOperatorCollection
            {
                valuesExpression
            };
            // With a swap, the original column is also selected and grouped, so each row pairs a
            // listed value with one original value.
            if (changed) list.Add(expression2);

            var sorting = new SortingCollection(new SortProperty(valuesExpression, direction));

            // The property list doubles as the group list, so each distinct value (or value pair)
            // comes back once.
            var rows = ((List<object[]>) s.SelectData(
                s.GetClassInfo(objectType),
                list,
                GetCriteria(s, true, ignoreAppliedFilter ? null : filterExpression),
                list, null, false, 0, 0, sorting)).ToArray();

            if (changed)
            {
                // Rows that share the same first value are kept together, so a display value
                // stands for all of its original values.
                var dictionary = rows
                    .Where(x => x[0] != null)
                    .ToLookup(x => x[0].ToString(), x => x[1]);

                // Replaces any lookup an earlier call stored for the same column.
                if (ColumnFilterValues.ContainsKey(name2))
                    ColumnFilterValues[name2] = dictionary;
                else
                    ColumnFilterValues.Add(name2, dictionary);
            }

            // With a swap, a listed value that maps to several original values appears once for
            // each of them.
            return rows.Select(x => x[0]).ToArray();
        }

        // Other non-null expressions are listed in descending order, without ColumnFilters.
        if (valuesExpression != null)
        {
            var list = new CriteriaOperatorCollection
            {
                valuesExpression
            };

            var sorting = new SortingCollection(new SortProperty(valuesExpression, SortingDirection.Descending));

            return ((List<object[]>) s.SelectData(
                    ObjectClassInfo,
                    list,
                    GetCriteria(s, true, ignoreAppliedFilter ? null : filterExpression),
                    list, null, false, 0, 0, sorting))
                .Select(x => x[0]).ToArray();
        }

        return new object[0];
    }

    int IList.Add(object value)
    {
        throw new NotImplementedException();
    }

    void IList.Clear()
    {
        throw new NotImplementedException();
    }

    bool IList.Contains(object value)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Finds only a record of this view whose key is in the current snapshot.
    /// </summary>
    int IList.IndexOf(object value)
    {
        var record = value as AXViewRecord;
        if (record != null && record.View == this && Oid2Index.TryGetValue(record.Oid, out var index))
            return index;
        return -1;
    }

    void IList.Insert(int index, object value)
    {
        throw new NotImplementedException();
    }

    bool IList.IsFixedSize => throw new NotImplementedException();

    bool IList.IsReadOnly => true;

    void IList.Remove(object value)
    {
        throw new NotImplementedException();
    }

    void IList.RemoveAt(int index)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Reading an index creates and stores an unloaded placeholder record, so the control always
    /// gets a row object, and the index is kept in LastWantedIndex for UpdateList. A load around
    /// the index starts when loading is allowed and no collection load is running. Returns null
    /// when disposed, out of range, or when a reload replaced the snapshot meanwhile.
    /// </summary>
    object IList.this[int index]
    {
        get
        {
            RowSnapshot target;
            AXViewRecord result;
            lock (_storageLock)
            {
                target = snapshot;
                if (IsDisposed || index < 0 || index >= target.Keys.Length)
                    return null;
                LastWantedIndex = index;
                if (!target.Rows.TryGetValue(index, out result))
                {
                    // A placeholder has type key -1 until its page is loaded.
                    result = new AXViewRecord(this, index, target.Keys[index], -1);
                    target.Rows.Add(index, result);
                }
            }

            if (!DoNotLoad && !IsLoading && !result.IsLoaded)
            {
                // Off the UI thread this blocks until the page is in. On it the call returns at
                // once and the placeholder is returned; PublishRows replaces it later and raises a
                // change notification.
                LoadData(index, notifyListChanged: true);
                lock (_storageLock)
                {
                    if (!ReferenceEquals(target, snapshot)) return null;
                    target.Rows.TryGetValue(index, out result);
                }
            }

            return result;
        }

        set { }
    }

    /// <summary>
    /// Takes and clears the index last read through the indexer, stores it as LastLoadedIndex and
    /// loads around it. Does nothing when no index has been read since the last call.
    /// </summary>
    public void UpdateList()
    {
        var t = LastWantedIndex;
        LastWantedIndex = -1;
        if (t < 0)
            return;

        LastLoadedIndex = t;
        LoadData(t, null, !AsyncLoadingSuspended);
    }

    /// <summary>
    /// Example: criteria [Age] &gt; 18 with one ascending sort on Name gives "[Age] &gt;
    /// 18#[Name]-False"; null criteria gives a string that starts with "#".
    /// </summary>
    public string getLoadingContext(CriteriaOperator criteria, IEnumerable<ServerModeOrderDescriptor> sorts)
    {
        var para = criteria?.ToString() + "#" +
                   string.Join("#", sorts.Select(x => $"{x.SortExpression}-{x.IsDesc}"));
        return para;
    }

    internal int LastWantedIndex { get; set; }

    internal int LastLoadedIndex { get; set; }

    public bool AsyncLoadingSuspended
    {
        get => _asyncLoadingSuspended;
        set => _asyncLoadingSuspended = value;
    }

    /// <summary>
    /// Reads the record stored in the current snapshot; null when none is stored.
    /// </summary>
    public AXViewRecord GetItem(int index)
    {
        lock (_storageLock)
        {
            return Storage.TryGetValue(index, out var row) ? row : null;
        }
    }

    public void LoadData(int index, Session s = null, bool @async = false, bool notifyListChanged = true)
    {
        var operation = LoadRowsAsync(index, s, notifyListChanged);
        if (!@async || !AsyncLoadingSuspended)
            WaitOutsideUI(operation);
    }

    /// <summary>
    /// Reads keys, sort columns and all projection columns in one query and publishes each row
    /// still in the snapshot, without change events.
    /// </summary>
    internal void LoadAllRows()
    {
        if (DoNotLoad || IsDisposed)
            return;

        var rowSnapshot = snapshot;
        using var session = GetAXViewSession();
        using var view = CreateCollectionView(
            session, rowSnapshot.Context ?? CaptureContext(), true);
        PublishRows(rowSnapshot, MaterializeRows(view, rowSnapshot), false);
    }

    public event EventHandler Loaded;

    public event EventHandler IsLoadingChanged;

    /// <summary>
    /// Name of the computed column that SemaphoreData fills; GetProperties types it int?.
    /// </summary>
    public static string SemaphoreName = "semaphore";

    /// <summary>
    /// Receives a dictionary mapping row keys to null. QueueSemaphores reads the values back after
    /// the task ends and writes each one into the semaphore column.
    /// </summary>
    public Func<Dictionary<int, object>, Task> SemaphoreData { get; set; }

    void ICollection.CopyTo(Array array, int index)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Number of keys in the current snapshot, loaded or not; it is zero while a reload reads the
    /// keys.
    /// </summary>
    public int Count => snapshot.Keys.Length;

    bool ICollection.IsSynchronized => false;

    /// <summary>
    /// The same lock guards the snapshot swap and every stored row.
    /// </summary>
    object ICollection.SyncRoot => _storageLock;

    /// <summary>
    /// Enumeration goes through the indexer, so it may start page loads.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() => EnumerateRows().GetEnumerator();

    /// <summary>
    /// Ignores the requested groups. Loads around the last read index, else the last loaded one,
    /// else index 0, and always reports true.
    /// </summary>
    public bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, System.Threading.CancellationToken cancellationToken)
    {
        if (DoNotLoad || IsDisposed)
            return true;
        var wantedIndex = LastWantedIndex >= 0 ? LastWantedIndex : LastLoadedIndex;
        if (wantedIndex < 0)
            wantedIndex = 0;
        if (!TryGetValue(wantedIndex, out var item) || !item.IsLoaded)
            LoadData(wantedIndex, notifyListChanged: true);
        return true;
    }

    public SynchronizationContext SynchronizingContext { get; set; }

    public ISynchronizeInvoke SynchronizingObject { get; set; }

    public bool ContainsListCollection { get; }

    public bool ForcePropertiesReconstruct { get; internal set; }

    public bool DoNotLoad { get; set; }

    /// <summary>
    /// A negative index is ignored.
    /// </summary>
    public void ReloadTopRowIndex(int topRowIndex)
    {
        if (topRowIndex >= 0)
            LoadData(topRowIndex, null, true);
    }

    /// <summary>
    /// The new empty snapshot with a new generation makes every running load see itself as stale.
    /// Cancelling both sources stops waits on the gates and in WaitOutsideUI.
    /// </summary>
    public void Dispose()
    {
        lock (_storageLock)
        {
            if (IsDisposed) return;
            IsDisposed = true;
            isLoading = false;
            snapshot = new RowSnapshot(++_loadGeneration, Array.Empty<int>());
        }

        reloadCancellation.Cancel();
        lifetimeCancellation.Cancel();
        Properties.Clear();
    }

    public int LocateByExpression(CriteriaOperator expression, int startIndex, bool searchUp)
    {
        throw new NotImplementedException();
    }

    public IList GetList()
    {
        return this;
    }

    /// <summary>
    /// While keys load asynchronously, this only marks the context as changed, so the next Apply
    /// reloads, and tells subscribers through RefreshRequested. Otherwise it reloads now if the
    /// flag is set.
    /// </summary>
    public void Refresh()
    {
        if (asyncKeysLoading)
        {
            resetLoadingContext = true;
            RefreshRequested?.Invoke(this, new EventArgs());
        }
        else
        {
            ProcessCollection();
        }
    }

    /// <summary>
    /// Forces IsLoadingContextChanged to report a change; RequestReload clears it.
    /// </summary>
    bool resetLoadingContext;

    public event EventHandler RefreshRequested;

    /// <summary>
    /// Shape string of the last Apply that reloaded.
    /// </summary>
    string lastShape;
    volatile bool IsDisposed;

    /// <summary>
    /// Lets one collection load run at a time.
    /// </summary>
    private readonly SemaphoreSlim collectionGate = new(1);
    /// <summary>
    /// Lets one page load run at a time, across all indices.
    /// </summary>
    private readonly SemaphoreSlim pageGate = new(1);
    /// <summary>
    /// Cancelled only by Dispose; it bounds the wait in WaitOutsideUI.
    /// </summary>
    private readonly CancellationTokenSource lifetimeCancellation = new();
    /// <summary>
    /// The reference is swapped as a whole, and readers take it once and keep working on that
    /// instance.
    /// </summary>
    private volatile RowSnapshot snapshot = new(0, Array.Empty<int>());
    /// <summary>
    /// Replaced by every reload and cancel; its token goes to the loads of that generation.
    /// </summary>
    private CancellationTokenSource reloadCancellation = new();
    private int _loadGeneration;
    private bool isLoading;
    /// <summary>
    /// One pending page load per snapshot and index, so repeated reads of one row share one task.
    /// </summary>
    private readonly Dictionary<(RowSnapshot Snapshot, int Index), Task> pageRequests = new();

    // Async loading
    public bool asyncKeysLoading;

    public bool FakeProcess;

    /// <summary>
    /// Freezes the current settings into plain values, so background loads do not read fields the
    /// UI thread may change. The combined criteria and the sort expressions become strings, the
    /// summaries arrays, and the visible properties copies with their expressions parsed again.
    /// </summary>
    private AXView.LoadContext CaptureContext()
    {
        var context = new AXView.LoadContext
        {
            Criteria = (filter & Criteria)?.ToString(),
            GroupCount = groupCount,
            GroupSummaries = groupSummaryInfo?.ToArray() ?? [],
            TotalSummaries = totalSummaryInfo?.ToArray() ?? [],
            Sorts = sortInfo.Select(s => (s.SortExpression.ToString(), s.IsDesc)).ToArray(),
            Properties = Properties.Cast<ViewProperty>()
                .Where(p => Properties.IsVisible(p))
                .Select(p => new ViewProperty(p.Name, SortDirection.None, CriteriaOperator.Parse(p.Property.ToString()), p.Group, true))
                .ToArray()
        };
        return context;
    }

    /// <summary>
    /// The order matters. The context is captured first. The generation is bumped and the token
    /// swapped under the lock, so checks by running loads fail from then on, and the old token is
    /// cancelled outside the lock. The loading flag is set, and then, unless another reload or
    /// Dispose came in between, an empty snapshot holding the context is installed and the load is
    /// posted.
    /// </summary>
    private Task RequestReload()
    {
        var context = CaptureContext();
        int generation;
        CancellationToken cancellation;
        CancellationTokenSource previous;
        lock (_storageLock)
        {
            if (IsDisposed) return Task.CompletedTask;
            generation = ++_loadGeneration;
            previous = reloadCancellation;
            reloadCancellation = new CancellationTokenSource();
            cancellation = reloadCancellation.Token;
        }
        previous.Cancel();
        // Send runs SetLoading on that context and waits, so IsLoadingChanged handlers run there
        // before the load starts.
        if (SynchronizingContext != null && SynchronizationContext.Current != SynchronizingContext)
            SynchronizingContext.Send(_ => SetLoading(generation, true), null);
        else
            SetLoading(generation, true);
        // Read before the load starts; the load uses these values and not later ones.
        var wantedOid = WantedIndex;
        var wantedIndex = LastWantedIndex;
        lock (_storageLock)
        {
            if (generation != _loadGeneration || IsDisposed)
                return Task.CompletedTask;
            // Count is zero from here until PublishCollection, and page loads aimed at the old
            // snapshot fail IsCurrent.
            snapshot = new RowSnapshot(generation, []) { Context = context };
            resetLoadingContext = false;
        }
        var operation = DispatchAsync(() => LoadCollectionAsync(generation, context, cancellation, wantedOid, wantedIndex));
        return IgnoreCancellation(operation, cancellation);
    }

    /// <summary>
    /// Stops waiting when the token is cancelled, even if the operation still runs, and swallows
    /// that cancellation; any other failure is rethrown.
    /// </summary>
    private async Task IgnoreCancellation(Task operation, CancellationToken cancellation)
    {
        try
        {
            await operation.WaitAsync(cancellation).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
        {
        }
    }

    /// <summary>
    /// Loads the unloaded rows in the window around index (see MissingKeys) into the snapshot
    /// current at the call; a request for the same snapshot and index while one is pending returns
    /// that task. The work goes through DispatchAsync, waits for pageGate, computes the missing
    /// keys again because another page may have filled them meanwhile, and publishes. Its task
    /// completes normally even when the load fails; a load failure is reported through
    /// ReportLoadFailure.
    /// </summary>
    private Task LoadRowsAsync(int index, Session suppliedSession = null, bool notify = true)
    {
        CancellationToken cancellation;
        RowSnapshot target;
        TaskCompletionSource<bool> completion;
        lock (_storageLock)
        {
            target = snapshot;
            // Nothing to do when disposed, loading is off, the index is outside the keys, the
            // snapshot is stale, or every row in the window is loaded.
            if (IsDisposed || DoNotLoad || index < 0 || index >= target.Keys.Length ||
                target.Generation != _loadGeneration || MissingKeys(target, index).Length == 0)
                return Task.CompletedTask;
            cancellation = reloadCancellation.Token;
            // With a supplied session the caller gets the raw task; otherwise the task is wrapped,
            // so a reload ends the wait.
            if (pageRequests.TryGetValue((target, index), out var existing))
                return suppliedSession == null ? IgnoreCancellation(existing, cancellation) : existing;
            // RunContinuationsAsynchronously keeps awaiting code from running inline when the task
            // is completed in the finally below.
            completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            pageRequests.Add((target, index), completion.Task);
        }
        _ = DispatchAsync(async () =>
        {
            var entered = false;
            try
            {
                await pageGate.WaitAsync(cancellation);
                entered = true;
                int[] missing;
                lock (_storageLock)
                {
                    if (!IsCurrent(target)) return;
                    missing = MissingKeys(target, index);
                }
                if (missing.Length == 0) return;
                // A supplied session belongs to the caller and is not disposed here.
                var session = suppliedSession ?? GetAXViewSession();
                try
                {
                    using var page = CreatePageView(session, target.Context ?? CaptureContext(), missing);
                    await ReadProjectionAsync(page);
                    if (!IsCurrent(target)) return;
                    PublishRows(target, MaterializeRows(page, target), notify);
                }
                finally
                {
                    if (suppliedSession == null) session.Dispose();
                }
            }
            catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                ReportLoadFailure(target.Generation, ex, false);
            }
            finally
            {
                if (entered) pageGate.Release();
                lock (_storageLock) pageRequests.Remove((target, index));
                completion.TrySetResult(true);
            }
        }).ContinueWith(t =>
        {
            // Runs only when DispatchAsync itself failed and the body never reached its finally;
            // the pending entry is removed and the failure passed on.
            if (!t.IsFaulted) return;
            lock (_storageLock) pageRequests.Remove((target, index));
            completion.TrySetException(t.Exception.InnerExceptions);
        }, TaskScheduler.Default);

        return suppliedSession == null ? IgnoreCancellation(completion.Task, cancellation) : completion.Task;
    }

    /// <summary>
    /// Reads the ordered keys, picks the anchor row, loads rows either all at once or only around
    /// the anchor, and publishes a new snapshot. The loading flag is cleared for this generation on
    /// every path.
    /// </summary>
    private async Task LoadCollectionAsync(int generation, LoadContext context, CancellationToken cancellation,
        int wantedOid, int wantedIndex)
    {
        var entered = false;
        try
        {
            await collectionGate.WaitAsync(cancellation);
            entered = true;
            cancellation.ThrowIfCancellationRequested();
            using var session = GetAXViewSession();
            // Without asyncKeysLoading the projection columns are read with the keys, so the whole
            // list comes in one query.
            using var view = CreateCollectionView(session, context, !asyncKeysLoading);
            await ReadProjectionAsync(view);
            // A reload that started during the read makes this result stale, and it is dropped.
            if (!IsCurrent(generation)) return;

            // Keys must be ints; a duplicate key makes the RowSnapshot constructor throw, which is
            // reported as a collection failure.
            var keys = view.Cast<ViewRecord>().Select(r => (int)r[pdKey.Name]).ToArray();
            var result = new RowSnapshot(generation, keys) { Context = context };
            // Anchor examples with 100 keys: WantedIndex 42 found at index 7 gives 7, and
            // WantedIndex 42 not found gives 0. WantedIndex -1 with LastWantedIndex 250 gives 99,
            // and with LastWantedIndex -1 gives 0. An empty key list gives 0.
            var anchor = wantedOid >= 0 && result.IndexByOid.TryGetValue(wantedOid, out var requested)
                ? requested
                : wantedOid >= 0 ? 0 : Math.Max(0, Math.Min(wantedIndex, keys.Length - 1));
            // Only the window around the anchor is read here; other rows load when the control
            // reads them.
            if (asyncKeysLoading && keys.Length > 0)
            {
                using var page = CreatePageView(session, context, MissingKeys(result, anchor));
                await ReadProjectionAsync(page);
                if (!IsCurrent(generation)) return;
                foreach (var row in MaterializeRows(page, result)) result.Rows[row.Index] = row;
            }
            else if (!asyncKeysLoading)
            {
                foreach (var row in MaterializeRows(view, result)) result.Rows[row.Index] = row;
            }

            PublishCollection(result, anchor);
        }
        catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
        {
        }
        catch (Exception ex)
        {
            ReportLoadFailure(generation, ex, true);
        }
        finally
        {
            if (entered) collectionGate.Release();
            // Runs after success, failure or cancellation; SetLoading ignores a stale generation.
            SetLoading(generation, false);
        }
    }

    /// <summary>
    /// Returns the keys of rows in the window that are not stored or not loaded. For example, index
    /// 200 covers indices 151 to 299, index 10 covers 0 to 109, and index 100 in a list of 120 keys
    /// covers 51 to 119.
    /// </summary>
    private int[] MissingKeys(RowSnapshot target, int index)
    {
        var result = new List<int>();
        var first = Math.Max(0, index - 49);
        var last = Math.Min(target.Keys.Length, index + 100);
        for (var current = first; current < last; current++)
        {
            if (!target.Rows.TryGetValue(current, out var row) || !row.IsLoaded)
                result.Add(target.Keys[current]);
        }
        return [.. result];
    }

    /// <summary>
    /// The sort expressions are added unfetched with their directions, so the server returns rows,
    /// and so the key array, in the control's order.
    /// </summary>
    private XPView CreateCollectionView(Session session, LoadContext context, bool includeRows)
    {
        var view = new XPView(session, objectType)
        {
            Criteria = session.ParseCriteria(context.Criteria)
        };
        AddIdentityProperties(view);
        for (var index = 0; index < context.Sorts.Length; index++)
            view.Properties.Add(new ViewProperty("sort" + index,
                context.Sorts[index].Item2 ? SortDirection.Descending : SortDirection.Ascending,
                CriteriaOperator.Parse(context.Sorts[index].Item1), false, false));
        if (includeRows) AddProjectionProperties(view, context);
        return view;
    }

    /// <summary>
    /// No sort columns are needed, because MaterializeRows places rows by their key's index and not
    /// by arrival order; the snapshot criteria stay combined with the key list.
    /// </summary>
    private XPView CreatePageView(Session session, LoadContext context, int[] keys)
    {
        var view = new XPView(session, objectType)
        {
            Criteria = new InOperator(pdKey.Name, keys) & session.ParseCriteria(context.Criteria)
        };
        AddIdentityProperties(view);
        AddProjectionProperties(view, context);
        return view;
    }

    private void AddIdentityProperties(XPView view)
    {
        view.AddProperty(pdKey.Name, pdKey.Name, false, true, SortDirection.None);
        if (HasObjectTypeProperty)
            view.AddProperty("ObjectType.Oid", "ObjectType.Oid", false, true, SortDirection.None);
    }

    /// <summary>
    /// Skips names already present, such as the key. A plain member name is added only when the
    /// member is persistent or aliased; paths with a dot and other expressions are added without
    /// that check.
    /// </summary>
    private void AddProjectionProperties(XPView view, LoadContext context)
    {
        var added = new HashSet<string>(view.Properties.Cast<ViewProperty>().Select(p => p.Name));
        foreach (var property in context.Properties)
            if (added.Add(property.Name))
            {
                if (property.Property is OperandProperty operand && operand.PropertyName?.Contains(".") == false)
                {
                    var member = view.Session.GetClassInfo(objectType).FindMember(operand.PropertyName);
                    if (member == null || !member.IsPersistent && !member.IsAliased)
                        continue;
                }
                view.Properties.Add(new ViewProperty(property.Name, SortDirection.None,
                    property.Property, property.Group, true));
            }
    }

    /// <summary>
    /// Without a synchronization context, reading Count loads the view synchronously on this
    /// thread. With one, LoadAsync is used, and its callback completes the task or fails it with
    /// the reported error.
    /// </summary>
    private async Task ReadProjectionAsync(XPView view)
    {
        lock (_storageLock) ViewsRunning.Add(view);
        try
        {
            if (SynchronizationContext.Current == null)
            {
                _ = view.Count;
                return;
            }
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            view.LoadAsync((_, error) =>
            {
                if (error != null) completion.TrySetException(error);
                else completion.TrySetResult(true);
            });
            await completion.Task;
        }
        finally
        {
            lock (_storageLock) ViewsRunning.Remove(view);
        }
    }

    /// <summary>
    /// Rows whose key is not in the target snapshot are dropped. Each fetched column is copied by
    /// name and the row is marked loaded; the type key is ObjectType.Oid when that is an int, and
    /// -1 otherwise.
    /// </summary>
    private List<AXViewRecord> MaterializeRows(XPView view, RowSnapshot target)
    {
        var result = new List<AXViewRecord>();
        foreach (ViewRecord record in view)
        {
            var oid = (int)record[pdKey.Name];
            if (!target.IndexByOid.TryGetValue(oid, out var index)) continue;
            var row = new AXViewRecord(this, index, oid,
                HasObjectTypeProperty && record["ObjectType.Oid"] is int typeOid ? typeOid : -1);
            foreach (ViewProperty property in view.Properties)
                if (property.Fetch) row[property.Name] = record[property.Name];
            row.IsLoaded = true;
            result.Add(row);
        }
        return result;
    }

    /// <summary>
    /// Installs the new snapshot only if its generation is still current, then clears the loading
    /// flag, raises Reset with the anchor as the new index and Loaded, and queues semaphores for
    /// the rows already loaded. LastWantedIndex is set to the anchor, so the next UpdateList loads
    /// around it.
    /// </summary>
    private void PublishCollection(RowSnapshot result, int anchor)
    {
        int[] keys;
        lock (_storageLock)
        {
            if (!IsCurrent(result.Generation)) return;
            snapshot = result;
            LastWantedIndex = anchor;
            WantedIndex = -1;
            keys = result.Rows.Values.Select(row => row.Oid).ToArray();
        }
        SetLoading(result.Generation, false);
        if (!IsCurrent(result)) return;
        ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, anchor));
        Loaded?.Invoke(this, EventArgs.Empty);
        QueueSemaphores(result, keys);
    }

    /// <summary>
    /// Values the stored row had loaded but the new row lacks, such as the semaphore column, are
    /// carried over, so a page load does not erase them. A row whose key differs from the key at
    /// its index throws.
    /// </summary>
    private void PublishRows(RowSnapshot target, List<AXViewRecord> rows, bool notify)
    {
        lock (_storageLock)
        {
            if (!IsCurrent(target)) return;
            foreach (var row in rows)
            {
                if (target.Keys[row.Index] != row.Oid)
                    throw new InvalidOperationException("AXView row identity changed.");
                if (target.Rows.TryGetValue(row.Index, out var current) && current.Oid == row.Oid)
                    foreach (var loaded in current.PropertyLoaded)
                        if (loaded.Value && !row.IsPropertyLoaded(loaded.Key))
                        {
                            row.Data[loaded.Key] = current.Data[loaded.Key];
                            row.PropertyLoaded[loaded.Key] = true;
                        }
                target.Rows[row.Index] = row;
            }
        }
        // Only an actual page of rows is announced; an empty result raises nothing.
        if (notify && rows.Count > 0)
            NotifyRows(target, rows.Select(r => r.Index).ToArray());
        QueueSemaphores(target, rows.Select(r => r.Oid));
    }

    /// <summary>
    /// AXViewRowsChangedEventArgs carries the generation and the changed indices and is raised
    /// through both ListChanged and Loaded.
    /// </summary>
    private void NotifyRows(RowSnapshot target, int[] indices)
    {
        if (!IsCurrent(target)) return;
        var args = new AXViewRowsChangedEventArgs(target.Generation, indices);
        ListChanged?.Invoke(this, args);
        Loaded?.Invoke(this, args);
    }

    /// <summary>
    /// Each key is queued at most once per snapshot through SemaphoreOids. The loader runs on the
    /// thread pool. Afterwards each row still stored is replaced by a copy with the semaphore value
    /// set, so a record the control already holds is not changed, and the change is announced
    /// through DispatchAsync. On failure the keys are released, so a later publish can queue them
    /// again.
    /// </summary>
    private void QueueSemaphores(RowSnapshot target, IEnumerable<int> oids)
    {
        var loader = SemaphoreData;
        if (loader == null) return;
        var values = new Dictionary<int, object>();
        lock (_storageLock)
        {
            if (!IsCurrent(target)) return;
            foreach (var oid in oids)
                if (target.SemaphoreOids.Add(oid))
                    values.Add(oid, null);
        }
        if (values.Count == 0) return;
        _ = Task.Run(async () =>
        {
            try
            {
                await loader(values).ConfigureAwait(false);
                var indices = new List<int>();
                lock (_storageLock)
                {
                    if (!IsCurrent(target)) return;
                    foreach (var value in values)
                        if (target.IndexByOid.TryGetValue(value.Key, out var index) &&
                            target.Rows.TryGetValue(index, out var current))
                        {
                            var row = new AXViewRecord(this, index, current.Oid, current.TypeOid)
                            {
                                Data = new Dictionary<string, object>(current.Data),
                                PropertyLoaded = new Dictionary<string, bool>(current.PropertyLoaded),
                                IsLoaded = current.IsLoaded
                            };
                            row[SemaphoreName] = value.Value;
                            target.Rows[index] = row;
                            indices.Add(index);
                        }
                }
                await DispatchAsync(() =>
                {
                    NotifyRows(target, indices.ToArray());
                    return Task.CompletedTask;
                });
            }
            catch (Exception ex)
            {
                // A failure on a stale snapshot is not reported, and its keys stay marked.
                if (!IsCurrent(target)) return;
                lock (_storageLock)
                    foreach (var oid in values.Keys)
                        target.SemaphoreOids.Remove(oid);
                await DispatchAsync(() =>
                {
                    ReportLoadFailure(target.Generation, ex, false);
                    return Task.CompletedTask;
                });
            }
        });
    }

    private bool IsCurrent(int generation)
    {
        return !IsDisposed && generation == Volatile.Read(ref _loadGeneration);
    }

    /// <summary>
    /// A snapshot is current only if it is the very instance in use. RequestReload's empty snapshot
    /// and the loaded one share a generation, so loads aimed at the empty one fail here.
    /// </summary>
    private bool IsCurrent(RowSnapshot target)
    {
        return IsCurrent(target.Generation) && ReferenceEquals(target, snapshot);
    }

    /// <summary>
    /// Runs work on SynchronizingContext, else on the current context, else through
    /// SynchronizingObject, else on the thread pool. The returned task ends when work's task ends,
    /// and a failure to post completes it with that exception.
    /// </summary>
    private Task DispatchAsync(Func<Task> work)
    {
        var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        try
        {
            var context = SynchronizingContext ?? SynchronizationContext.Current;
            if (context != null)
            {
                context.Post(async _ =>
                {
                    try
                    {
                        await work();
                        completion.TrySetResult(true);
                    }
                    catch (Exception ex)
                    {
                        completion.TrySetException(ex);
                    }
                }, null);
            }
            else if (SynchronizingObject != null)
            {
                SynchronizingObject.BeginInvoke(new Action(async () =>
                {
                    try
                    {
                        await work();
                        completion.TrySetResult(true);
                    }
                    catch (Exception ex)
                    {
                        completion.TrySetException(ex);
                    }
                }), null);
            }
            else
            {
                return Task.Run(work);
            }
        }
        catch (Exception ex)
        {
            completion.TrySetException(ex);
        }
        return completion.Task;
    }

    /// <summary>
    /// Returns at once on a thread that has a synchronization context or on SynchronizingObject's
    /// thread, because blocking there could hold up work DispatchAsync posted to it. Elsewhere it
    /// blocks until the operation ends or Dispose cancels the lifetime token.
    /// </summary>
    private void WaitOutsideUI(Task operation)
    {
        if (SynchronizationContext.Current != null || SynchronizingObject?.InvokeRequired == false) return;
        try
        {
            operation.WaitAsync(lifetimeCancellation.Token).GetAwaiter().GetResult();
        }
        catch (OperationCanceledException) when (lifetimeCancellation.IsCancellationRequested)
        {
        }
    }

    /// <summary>
    /// A failed collection load leaves an empty snapshot of the same generation and clears the
    /// loading flag. Every failure raises ExceptionThrown, and a collection failure also raises
    /// Reset. Failures of stale generations are dropped.
    /// </summary>
    private void ReportLoadFailure(int generation, Exception error, bool collection)
    {
        lock (_storageLock)
        {
            if (!IsCurrent(generation)) return;
            if (collection) snapshot = new RowSnapshot(generation, Array.Empty<int>());
        }
        if (collection) SetLoading(generation, false);
        if (!IsCurrent(generation)) return;
        _exceptionThrown?.Invoke(this, new ServerModeExceptionThrownEventArgs(error));
        if (collection) ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
    }

    /// <summary>
    /// Abandons the running load: a new generation and an empty snapshot, the old token cancelled,
    /// loading cleared for the new generation, and Reset raised.
    /// </summary>
    private void CancelLoading()
    {
        CancellationTokenSource previous;
        lock (_storageLock)
        {
            if (IsDisposed) return;
            previous = reloadCancellation;
            reloadCancellation = new CancellationTokenSource();
            snapshot = new RowSnapshot(++_loadGeneration, Array.Empty<int>());
        }
        previous.Cancel();
        IsLoading = false;
        ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
    }

    /// <summary>
    /// Ignores stale generations and unchanged values; the event is raised outside the lock.
    /// </summary>
    private void SetLoading(int generation, bool value)
    {
        lock (_storageLock)
        {
            if (!IsCurrent(generation) || isLoading == value) return;
            isLoading = value;
        }
        IsLoadingChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Walks the snapshot taken at the start through the indexer and stops once it is replaced.
    /// </summary>
    private IEnumerable<object> EnumerateRows()
    {
        var target = snapshot;
        for (var i = 0; i < target.Keys.Length; i++)
        {
            if (!IsCurrent(target)) yield break;
            yield return ((IList)this)[i];
        }
    }

        /// <summary>
        /// Each of these reads the snapshot again, so two reads may see different snapshots.
        /// </summary>
        private Dictionary<int, int> Oid2Index => snapshot.IndexByOid;
        public int[] Keys => snapshot.Keys;

        private Dictionary<int,AXViewRecord> Storage => snapshot.Rows;

        /// <summary>
        /// Row state of one load generation. Keys is the ordered key array, fixed at construction,
        /// and IndexByOid maps each key to its index. Rows, SemaphoreOids, Groups and Totals are
        /// filled later under _storageLock. Context is null for the empty snapshots made at start,
        /// by Dispose, by CancelLoading and by failure.
        /// </summary>
        private sealed class RowSnapshot
        {
            public readonly int Generation;
            public readonly int[] Keys;
            public readonly Dictionary<int, int> IndexByOid = new();
            public readonly Dictionary<int, AXViewRecord> Rows = new();
            public readonly HashSet<int> SemaphoreOids = new();
            public readonly Dictionary<string, List<ListSourceGroupInfo>> Groups = new();
            public LoadContext Context;
            public List<object> Totals;

            public RowSnapshot(int generation, int[] keys)
            {
                Generation = generation;
                // The array is copied, so later changes to the caller's array do not reach the
                // snapshot.
                Keys = (int[])keys.Clone();
                // Add throws on a duplicate key.
                for (var i = 0; i < Keys.Length; i++) IndexByOid.Add(Keys[i], i);
            }
        }

        /// <summary>
        /// Holds the settings of one load as plain values, filled by CaptureContext.
        /// </summary>
        private sealed class LoadContext
        {
            public string Criteria;
            public int GroupCount;
            public ServerModeSummaryDescriptor[] GroupSummaries;
            public ServerModeSummaryDescriptor[] TotalSummaries;
            public (string, bool)[] Sorts;
            public ViewProperty[] Properties;
        }
}
#endregion
