// Stand-in for DevExpress XPO (not served here): Session and UnitOfWork over the in-memory data store.
// A session keeps an identity map of the objects it has loaded, tracks new, changed and deleted
// objects, and writes snapshots of their member values to the store when changes are flushed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo
{
    public enum IdentityMapBehavior { Default, Weak, Strong }

    public enum LockingOption { None, Optimistic }

    public class ObjectManipulationEventArgs : EventArgs
    {
        public ObjectManipulationEventArgs(object theObject) { Object = theObject; }
        public ObjectManipulationEventArgs(Session session, object theObject) : this(theObject) { Session = session; }
        public Session Session { get; }
        public object Object { get; }
    }

    /// <summary>One query of Session.GetObjects(ObjectsQuery[]).</summary>
    public class ObjectsQuery
    {
        public ObjectsQuery(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int skipSelectedRecords, int topSelectedRecords, bool force)
        {
            ClassInfo = classInfo;
            Criteria = criteria;
            Sorting = sorting;
            SkipSelectedRecords = skipSelectedRecords;
            TopSelectedRecords = topSelectedRecords;
            Force = force;
        }

        public XPClassInfo ClassInfo { get; }
        public CriteriaOperator Criteria { get; }
        public SortingCollection Sorting { get; }
        public int SkipSelectedRecords { get; }
        public int TopSelectedRecords { get; }
        public bool Force { get; }
    }

    public class Session : Component
    {
        internal const string TypeColumn = "\u0001ObjectType";

        private readonly Dictionary<(string table, object key), PersistentBase> identityMap = new Dictionary<(string, object), PersistentBase>();
        private readonly ObjectSet newObjects = new ObjectSet();
        private readonly ObjectSet toSave = new ObjectSet();
        private readonly ObjectSet toDelete = new ObjectSet();
        private List<PersistentBase> explicitDeleted;
        private readonly List<(string table, PersistentBase a, PersistentBase b, bool add)> linkChanges = new List<(string, PersistentBase, PersistentBase, bool)>();
        private List<(string table, object key, Dictionary<string, object> row)> explicitChanges;
        private XPDictionary dictionary;
        private int loadingCount;
        private bool inTransaction;

        static Session()
        {
            XpoEvaluation.Install();
        }

        private static Session defaultSession;

        public static Session DefaultSession
        {
            get => defaultSession ??= new Session();
            set => defaultSession = value;
        }

        public Session() : this((IDataLayer)null) { }

        public Session(IContainer container) : this((IDataLayer)null)
        {
            container?.Add(this);
        }

        public Session(XPDictionary dictionary) : this((IDataLayer)null)
        {
            this.dictionary = dictionary;
        }

        public Session(IDataLayer layer, params IDisposable[] disposeOnDisconnect)
        {
            DataLayer = layer;
            DisposeOnDisconnect = disposeOnDisconnect;
        }

        public Session(IObjectLayer layer, params IDisposable[] disposeOnDisconnect)
            : this((layer as SimpleObjectLayer)?.DataLayer, disposeOnDisconnect)
        {
            dictionary = layer?.Dictionary;
        }

        private IDataLayer dataLayer;
        private IDisposable[] DisposeOnDisconnect { get; }

        public IDataLayer DataLayer
        {
            get => dataLayer ??= XpoDefault.GetDefaultDataLayer();
            private set => dataLayer = value;
        }

        public XPDictionary Dictionary => dictionary ??= DataLayer?.Dictionary ?? XpoDefault.Dictionary;

        internal InMemoryDataStore Store => (DataLayer as SimpleDataLayer)?.Store ?? InMemoryDataStore.Resolve(DataLayer?.ConnectionProvider);

        /// <summary>
        /// The setting is only stored here, and the identity map holds every loaded object by a
        /// strong reference whatever it says, while XPO keeps weak references when it is Weak.
        /// </summary>
        public IdentityMapBehavior IdentityMapBehavior { get; set; }

        public LockingOption LockingOption { get; set; } = LockingOption.Optimistic;

        public bool IsConnected => DataLayer != null;

        /// <summary>The in-memory store needs no connecting.</summary>
        public void Connect() { }

        public System.Data.IDbConnection Connection => (DataLayer?.ConnectionProvider as ConnectionProviderSql)?.Connection ?? Store.Connection;

        public bool IsObjectsLoading => loadingCount > 0;

        public bool IsObjectsSaving { get; private set; }

        /// <summary>True while changes are collected instead of being written at once.</summary>
        public virtual bool InTransaction => inTransaction;

        public bool TrackingChanges => InTransaction;

        public event ObjectChangeEventHandler ObjectChanged;

        #region metadata

        public XPClassInfo GetClassInfo(Type classType) => Dictionary.GetClassInfo(classType);
        public XPClassInfo GetClassInfo<T>() => Dictionary.GetClassInfo(typeof(T));
        public XPClassInfo GetClassInfo(object theObject) => theObject is Type t ? GetClassInfo(t) : Dictionary.GetClassInfo(theObject);
        public XPClassInfo GetClassInfo(string assemblyName, string className) => Dictionary.GetClassInfo(assemblyName, className);

        public CriteriaOperator ParseCriteria(string criteria, params object[] parameters) => CriteriaOperator.Parse(criteria, parameters);

        public object GetKeyValue(object theObject)
        {
            if (theObject == null) return null;
            var key = GetClassInfo(theObject).KeyProperty;
            return key?.GetValue(theObject);
        }

        public bool IsNewObject(object theObject) => theObject is PersistentBase pb && newObjects.Contains(pb);

        /// <summary>The session's own set (an ObjectSet): clearing it drops those changes.</summary>
        public ICollection GetObjectsToSave() => toSave;

        public ICollection GetObjectsToDelete() => toDelete;

        /// <summary>Reads nothing: the in-memory store needs no schema.</summary>
        public void UpdateSchema(params Type[] types) { }

        /// <summary>
        /// Does nothing with the classes it is given, like the other overload, while XPO creates or
        /// updates the database tables for them.
        /// </summary>
        public void UpdateSchema(XPClassInfo[] types) { }

        #endregion

        #region new objects, changes

        internal void RegisterNewObject(PersistentBase obj)
        {
            newObjects.Add(obj);
            if (TrackingChanges) toSave.Add(obj);
            obj.CallAfterConstruction();
        }

        internal void OnObjectChangedCore(PersistentBase obj, ObjectChangeEventArgs args)
        {
            ObjectChanged?.Invoke(this, args);
            if (TrackingChanges && !obj.IsDeleted && !IsObjectsLoading && !toSave.Contains(obj))
                toSave.Add(obj);
        }

        #endregion

        #region loading

        private static object NormalizeKey(XPClassInfo ci, object key)
        {
            if (key == null) return null;
            if (key is PersistentBase pb) return pb.Session.GetKeyValue(pb);
            var keyType = ci.RootClass.KeyProperty?.MemberType;
            if (keyType == null) return key;
            keyType = Nullable.GetUnderlyingType(keyType) ?? keyType;
            if (keyType.IsInstanceOfType(key)) return key;
            if (keyType == typeof(Guid)) return key is string s ? Guid.Parse(s) : key;
            try { return Convert.ChangeType(key, keyType); }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException) { return key; }
        }

        private XPClassInfo ClassOfRow(Dictionary<string, object> row, XPClassInfo fallback)
        {
            if (row.TryGetValue(TypeColumn, out var name) && name is string typeName && typeName != fallback.FullName)
            {
                var ci = XpoEvaluation.FindClass(Dictionary, typeName);
                if (ci != null) return ci;
            }
            return fallback;
        }

        private readonly List<PersistentBase> loadedPending = new List<PersistentBase>();

        /// <summary>
        /// The object of a stored row: the one this session already holds, else built from the row.
        /// Objects loaded with it (its references) get OnLoaded once the whole group has its values.
        /// </summary>
        private PersistentBase Materialize(XPClassInfo root, object key, Dictionary<string, object> row)
        {
            if (identityMap.TryGetValue((root.TableName, key), out var known)) return known;
            var ci = ClassOfRow(row, root);
            PersistentBase obj;
            loadingCount++;
            try
            {
                obj = (PersistentBase)ci.CreateNewObject(this);
                obj.loading = true;
                identityMap[(root.TableName, key)] = obj;
                loadedPending.Add(obj);
                obj.CallOnLoading();
                ApplyRow(obj, ci, row);
            }
            catch
            {
                // a row that can't be loaded leaves nothing half-built behind
                identityMap.Remove((root.TableName, key));
                if (loadingCount == 1) loadedPending.Clear();
                throw;
            }
            finally
            {
                loadingCount--;
            }
            if (loadingCount == 0)
            {
                var group = loadedPending.ToList();
                loadedPending.Clear();
                foreach (var o in group) o.loading = false;
                foreach (var o in group) o.CallOnLoaded();
            }
            return obj;
        }

        private void ApplyRow(PersistentBase obj, XPClassInfo ci, Dictionary<string, object> row)
        {
            foreach (var m in ci.PersistentProperties)
            {
                if (!row.TryGetValue(m.Name, out var value)) continue;
                // a member delayed only at run time (a loading strategy's attribute) keeps the getter its class wrote, so it loads as written
                if (m.IsDelayed && m.IsDeclaredDelayed)
                {
                    obj.SetDelayedStoredValue(m, value);
                    continue;
                }
                if (m.ReferenceType != null)
                    value = value == null ? null : GetObjectByKey(m.ReferenceType, value);
                else if (m.Converter != null)
                    value = m.Converter.ConvertFromStorageType(value);
                m.SetValue(obj, value);
            }
        }

        public object GetObjectByKey(XPClassInfo classInfo, object id) => GetObjectByKey(classInfo, id, false);

        public object GetObjectByKey(XPClassInfo classInfo, object id, bool alwaysGetFromDb)
        {
            if (id == null) return null;
            var root = classInfo.RootClass;
            var key = NormalizeKey(classInfo, id);
            if (identityMap.TryGetValue((root.TableName, key), out var known))
            {
                if (alwaysGetFromDb) Reload(known);
                return known.IsDeleted || !classInfo.ClassType.IsInstanceOfType(known) ? null : known;
            }
            var row = Store.ReadRow(root.TableName, key);
            if (row == null) return null;
            var obj = Materialize(root, key, row);
            return classInfo.ClassType.IsInstanceOfType(obj) ? obj : null;
        }

        public object GetObjectByKey(Type classType, object id) => GetObjectByKey(GetClassInfo(classType), id, false);

        public object GetObjectByKey(Type classType, object id, bool alwaysGetFromDb) => GetObjectByKey(GetClassInfo(classType), id, alwaysGetFromDb);

        public T GetObjectByKey<T>(object id) => (T)GetObjectByKey(GetClassInfo(typeof(T)), id, false);

        /// <summary>The stored record of a persistent class by its key (null when there is none).</summary>
        public XPObjectType GetObjectType(int id) => GetObjectByKey<XPObjectType>(id);

        public T GetObjectByKey<T>(object id, bool alwaysGetFromDb) => (T)GetObjectByKey(GetClassInfo(typeof(T)), id, alwaysGetFromDb);

        /// <summary>Loads the collections (each by its own criteria).</summary>
        public Task BulkLoadAsync(CancellationToken cancellationToken, params XPCollection[] collections)
        {
            // The collections load one at a time on the calling thread and the token is never
            // checked, while XPO loads them together in one batch and honours cancellation.
            foreach (var c in collections)
                c.Load();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs synchronously and ignores the token, so the task comes back already complete,
        /// unlike XPO's asynchronous load.
        /// </summary>
        public Task<T> GetObjectByKeyAsync<T>(object id, CancellationToken cancellationToken = default) =>
            Task.FromResult(GetObjectByKey<T>(id));

        /// <summary>The stored objects of a class and its descendants, as this session's instances.</summary>
        internal List<PersistentBase> LoadAll(XPClassInfo classInfo, bool selectDeleted)
        {
            var root = classInfo.RootClass;
            var result = new List<PersistentBase>();
            var classCache = new Dictionary<string, bool>();
            bool OfClass(Dictionary<string, object> row)
            {
                var name = row.TryGetValue(TypeColumn, out var n) ? n as string ?? "" : "";
                if (!classCache.TryGetValue(name, out var fits))
                    classCache[name] = fits = ClassOfRow(row, root).IsAssignableTo(classInfo);
                return fits;
            }
            foreach (var pair in Store.ReadRows(root.TableName, OfClass))
            {
                if (!identityMap.TryGetValue((root.TableName, pair.Key), out var obj))
                {
                    var rowClass = ClassOfRow(pair.Value, root);
                    if (!rowClass.IsAssignableTo(classInfo)) continue;
                    obj = Materialize(root, pair.Key, pair.Value);
                }
                if (!classInfo.ClassType.IsInstanceOfType(obj)) continue;
                if (obj.IsDeleted && !selectDeleted) continue;
                result.Add(obj);
            }
            return result;
        }

        /// <summary>
        /// The objects of a class whose reference member points at the owner now: stored rows that
        /// hold the owner's key, and objects of this session set to the owner meanwhile.
        /// </summary>
        internal List<object> LoadReferencing(XPClassInfo classInfo, XPMemberInfo reference, PersistentBase owner)
        {
            var result = new List<object>();
            if (!IsNewObject(owner))
            {
                var root = classInfo.RootClass;
                var ownerKey = GetKeyValue(owner);
                foreach (var pair in Store.ReadRows(root.TableName, r => r.TryGetValue(reference.Name, out var refKey) && Equals(refKey, ownerKey)))
                {
                    if (!identityMap.TryGetValue((root.TableName, pair.Key), out var obj))
                    {
                        if (!ClassOfRow(pair.Value, root).IsAssignableTo(classInfo)) continue;
                        obj = Materialize(root, pair.Key, pair.Value);
                    }
                    if (!obj.IsDeleted && classInfo.ClassType.IsInstanceOfType(obj) && ReferenceEquals(reference.GetValue(obj), owner)) result.Add(obj);
                }
            }
            foreach (var obj in identityMap.Values.Concat(newObjects))
                if (!obj.IsDeleted && classInfo.ClassType.IsInstanceOfType(obj) && !result.Contains(obj) && ReferenceEquals(reference.GetValue(obj), owner))
                    result.Add(obj);
            return result;
        }

        /// <summary>New objects of a class that this session has not written yet.</summary>
        internal IEnumerable<PersistentBase> NewObjectsOf(XPClassInfo classInfo) =>
            newObjects.Where(o => classInfo.ClassType.IsInstanceOfType(o) && !o.IsDeleted).ToList();

        /// <summary>
        /// The force argument is ignored here, so an object already in the identity map keeps its
        /// values, while XPO reads the objects' values from the store again when it is true.
        /// </summary>
        public ICollection GetObjects(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int skipSelectedRecords, int topSelectedRecords, bool selectDeleted, bool force)
        {
            // "Key = value" reads the one row
            if (criteria is BinaryOperator b && b.OperatorType == BinaryOperatorType.Equal && b.LeftOperand is OperandProperty p
                && b.RightOperand is OperandValue v && p.PropertyName == classInfo.KeyProperty?.Name)
            {
                var found = GetObjectByKey(classInfo, v.Value);
                return found == null || skipSelectedRecords > 0 ? new List<object>() : new List<object> { found };
            }
            IEnumerable<object> objects = LoadAll(classInfo, selectDeleted);
            if (!ReferenceEquals(criteria, null)) objects = objects.Where(o => Fit(o, criteria)).ToList();
            objects = Sort(objects, sorting);
            if (skipSelectedRecords > 0) objects = objects.Skip(skipSelectedRecords);
            if (topSelectedRecords > 0) objects = objects.Take(topSelectedRecords);
            return objects.ToList();
        }

        public ICollection GetObjects(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int topSelectedRecords, bool selectDeleted, bool force) =>
            GetObjects(classInfo, criteria, sorting, 0, topSelectedRecords, selectDeleted, force);

        public ICollection GetObjects(Type classType, CriteriaOperator criteria, SortingCollection sorting, int topSelectedRecords, bool selectDeleted, bool force) =>
            GetObjects(GetClassInfo(classType), criteria, sorting, 0, topSelectedRecords, selectDeleted, force);

        public virtual ICollection[] GetObjects(ObjectsQuery[] queries) =>
            queries.Select(q => GetObjects(q.ClassInfo, q.Criteria, q.Sorting, q.SkipSelectedRecords, q.TopSelectedRecords, false, q.Force)).ToArray();

        /// <summary>
        /// Like the other Async overloads here, this runs synchronously and never checks the
        /// cancellation token.
        /// </summary>
        public Task<ICollection> GetObjectsAsync(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int skipSelectedRecords,
            int topSelectedRecords, bool selectDeleted, bool force, CancellationToken cancellationToken = default) =>
            Task.FromResult(GetObjects(classInfo, criteria, sorting, skipSelectedRecords, topSelectedRecords, selectDeleted, force));

        public Task<ICollection> GetObjectsAsync(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting,
            int topSelectedRecords, bool selectDeleted, bool force, CancellationToken cancellationToken = default) =>
            Task.FromResult(GetObjects(classInfo, criteria, sorting, 0, topSelectedRecords, selectDeleted, force));

        /// <summary>Loads at once and hands the result to the callback.</summary>
        public virtual object GetObjectsAsync(ObjectsQuery[] queries, AsyncLoadObjectsCallback callback)
        {
            // The callback runs on the caller's thread before this method returns, while XPO loads
            // in the background and calls back later.
            ICollection[] result = null;
            Exception error = null;
            try { result = GetObjects(queries); }
            catch (Exception e) { error = e; }
            callback?.Invoke(result, error);
            return result;
        }

        internal IEnumerable<object> Sort(IEnumerable<object> objects, SortingCollection sorting)
        {
            if (sorting == null || sorting.Count == 0) return objects;
            IOrderedEnumerable<object> ordered = null;
            foreach (SortProperty sp in sorting)
            {
                if (ReferenceEquals(sp.Property, null)) continue;
                var evaluator = XpoEvaluation.CreateEvaluator(sp.Property);
                Func<object, object> keyOf = o => evaluator.Evaluate(o);
                bool desc = sp.Direction == SortingDirection.Descending;
                ordered = ordered == null
                    ? (desc ? objects.OrderByDescending(keyOf, XpoEvaluation.ValueComparer) : objects.OrderBy(keyOf, XpoEvaluation.ValueComparer))
                    : (desc ? ordered.ThenByDescending(keyOf, XpoEvaluation.ValueComparer) : ordered.ThenBy(keyOf, XpoEvaluation.ValueComparer));
            }
            return ordered ?? objects;
        }

        public object FindObject(XPClassInfo classInfo, CriteriaOperator criteria, bool selectDeleted = false) =>
            GetObjects(classInfo, criteria, null, 0, 1, selectDeleted, false).Cast<object>().FirstOrDefault();

        public object FindObject(Type classType, CriteriaOperator criteria) => FindObject(GetClassInfo(classType), criteria, false);

        public object FindObject(Type classType, CriteriaOperator criteria, bool selectDeleted) => FindObject(GetClassInfo(classType), criteria, selectDeleted);

        public T FindObject<T>(CriteriaOperator criteria) => (T)FindObject(GetClassInfo(typeof(T)), criteria, false);

        public T FindObject<T>(CriteriaOperator criteria, bool selectDeleted) => (T)FindObject(GetClassInfo(typeof(T)), criteria, selectDeleted);

        public XPQuery<T> Query<T>() => new XPQuery<T>(this);

        /// <summary>The objects of a class that fit the condition, as a query to go on with.</summary>
        public IQueryable<T> QueryBy<T>(Expression<Func<T, bool>> predicate) => Query<T>().Where(predicate);

        /// <summary>Evaluates an expression over the objects that fit the criteria; top-level aggregates range over them.</summary>
        /// <summary>
        /// Evaluates an expression over the stored objects that fit the criteria, as the database
        /// has them (changes not yet written are not seen); top-level aggregates range over them.
        /// </summary>
        public object Evaluate(XPClassInfo classInfo, CriteriaOperator expression, CriteriaOperator criteria)
        {
            using (var stored = new Session(DataLayer) { dictionary = Dictionary, LockingOption = LockingOption.None })
            {
                var objects = stored.GetObjects(stored.GetClassInfo(classInfo.ClassType), criteria, null, 0, 0, false, false);
                // A plain member (no aggregate over the objects) is selected: its value on the first object that fits.
                if (expression is OperandProperty)
                    return objects.Cast<object>().Select(XpoEvaluation.CreateEvaluator(expression).Evaluate).FirstOrDefault();
                return XpoEvaluation.CreateEvaluator(expression).EvaluateOnObjects(objects);
            }
        }

        public object Evaluate(Type objType, CriteriaOperator expression, CriteriaOperator criteria) =>
            Evaluate(GetClassInfo(objType), expression, criteria);

        public object Evaluate<T>(CriteriaOperator expression, CriteriaOperator criteria) =>
            Evaluate(GetClassInfo(typeof(T)), expression, criteria);

        internal object Evaluate(object theObject, CriteriaOperator expression) =>
            XpoEvaluation.CreateEvaluator(expression).Evaluate(theObject);

        internal bool Fit(object theObject, CriteriaOperator condition) =>
            ReferenceEquals(condition, null) || XpoEvaluation.CreateEvaluator(condition).Fit(theObject);

        /// <summary>The values of expressions for each object that fits the criteria (one row per object).</summary>
        public List<object[]> SelectData(XPClassInfo classInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria,
            bool selectDeleted, int topReturnedRecords, SortingCollection sorting = null)
        {
            var evaluators = properties.Select(XpoEvaluation.CreateEvaluator).ToList();
            return GetObjects(classInfo, criteria, sorting, 0, topReturnedRecords, selectDeleted, false).Cast<object>()
                .Select(o => evaluators.Select(e => e.Evaluate(o)).ToArray()).ToList();
        }

        public Task<List<object[]>> SelectDataAsync(XPClassInfo classInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria,
            bool selectDeleted, int topReturnedRecords, SortingCollection sorting, CancellationToken cancellationToken = default) =>
            Task.FromResult(SelectData(classInfo, properties, criteria, selectDeleted, topReturnedRecords, sorting));

        /// <summary>Loads the named members (references, collections, paths) of the objects now.</summary>
        public void PreFetch(XPClassInfo classInfo, IEnumerable objects, params string[] propertyNames) => PreFetch(objects, propertyNames);

        public void PreFetch<T>(IEnumerable<T> objects, params string[] propertyNames) => PreFetch((IEnumerable)objects, propertyNames);

        public void PreFetch(IEnumerable objects, params string[] propertyNames)
        {
            foreach (var o in objects.OfType<PersistentBase>().ToList())
                foreach (var path in propertyNames)
                    Touch(o, path.Split('.'), 0);
        }

        private static void Touch(object o, string[] path, int index)
        {
            if (index >= path.Length || !(o is PersistentBase pb)) return;
            var value = pb.ClassInfo.FindMember(path[index])?.GetValue(o);
            if (value is XPBaseCollection c)
                foreach (var item in c) Touch(item, path, index + 1);
            else Touch(value, path, index + 1);
        }

        public Task PreFetchAsync(XPClassInfo classInfo, IEnumerable objects, CancellationToken cancellationToken, params string[] propertyNames)
        {
            PreFetch(objects, propertyNames);
            return Task.CompletedTask;
        }

        /// <summary>The object of this key if this session holds it already (nothing is loaded).</summary>
        internal object GetLoadedObjectByKey(XPClassInfo classInfo, object key) =>
            identityMap.TryGetValue((classInfo.RootClass.TableName, NormalizeKey(classInfo, key)), out var o) ? o : null;

        /// <summary>The object of class T with this key if this session holds it already (not deleted); nothing is loaded.</summary>
        public T GetLoadedObjectByKey<T>(object key) =>
            GetLoadedObjectByKey(GetClassInfo(typeof(T)), key) is T found && !(found is PersistentBase pb && pb.IsDeleted) ? found : default(T);

        /// <summary>
        /// Writes one member's value straight into the stored rows of class T that fit the criteria, as
        /// one update statement does: no object is loaded, saved or told, and objects this session holds
        /// keep their values. Returns the number of rows written.
        /// </summary>
        public int FastUpdate<T>(string propertyName, object value, CriteriaOperator criteria)
        {
            var ci = GetClassInfo(typeof(T));
            var changes = UpdateRows(ci, new[] { ci.GetMember(propertyName) }, new[] { value }, criteria);
            if (explicitChanges != null) explicitChanges.AddRange(changes);
            else Store.Apply(changes);
            return changes.Count;
        }

        /// <summary>The stored rows of the class that fit the criteria, with the members set to the values (not yet written).</summary>
        internal List<(string table, object key, Dictionary<string, object> row)> UpdateRows(XPClassInfo ci, IList<XPMemberInfo> members, IList<object> values, CriteriaOperator criteria)
        {
            var stored = new object[members.Count];
            for (int i = 0; i < members.Count; i++)
            {
                var member = members[i];
                var value = values[i];
                if (member.ReferenceType != null) value = value is PersistentBase ? GetKeyValue(value) : value;
                else if (member.Converter != null) value = member.Converter.ConvertToStorageType(value);
                else if (value != null)
                {
                    var type = Nullable.GetUnderlyingType(member.MemberType) ?? member.MemberType;
                    if (!type.IsInstanceOfType(value))
                        value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                stored[i] = value;
            }
            List<object> keys;
            using (var reader = new Session(DataLayer) { dictionary = Dictionary, LockingOption = LockingOption.None })
                keys = reader.GetObjects(reader.GetClassInfo(ci.ClassType), criteria, null, 0, 0, false, false).Cast<object>().Select(reader.GetKeyValue).ToList();
            var table = ci.RootClass.TableName;
            var changes = new List<(string table, object key, Dictionary<string, object> row)>();
            foreach (var key in keys)
            {
                var row = Store.ReadRow(table, key);
                if (row == null) continue;
                for (int i = 0; i < members.Count; i++) row[members[i].Name] = stored[i];
                changes.Add((table, key, row));
            }
            return changes;
        }

        /// <summary>Deleted objects leave the store when their deletion is committed, so there is nothing left to purge.</summary>
        public void PurgeDeletedObjects() { }

        /// <summary>Reads the object's members from the store again; unsaved changes of it are dropped.</summary>
        public void Reload(object theObject)
        {
            if (!(theObject is PersistentBase obj) || IsNewObject(obj)) return;
            var ci = obj.ClassInfo;
            var row = Store.ReadRow(ci.RootClass.TableName, GetKeyValue(obj));
            toSave.Remove(obj);
            if (row == null) return;
            obj.loading = true;
            loadingCount++;
            try
            {
                obj.CallOnLoading();
                ApplyRow(obj, ci, row);
                obj.ForgetCollections();
            }
            finally
            {
                loadingCount--;
                obj.loading = false;
            }
            obj.CallOnLoaded();
        }

        /// <summary>
        /// The forceAggregatesReload flag is ignored, so only the object itself is read again,
        /// while XPO also reloads its aggregated objects when it is true.
        /// </summary>
        public void Reload(object theObject, bool forceAggregatesReload) => Reload(theObject);

        public void DropIdentityMap()
        {
            identityMap.Clear();
        }

        /// <summary>Forgets the collected changes without writing them.</summary>
        public void DropChanges()
        {
            // a dropped delete leaves the object as stored
            foreach (var o in toDelete) { o.deleted = false; Reload(o); }
            toSave.Clear();
            toDelete.Clear();
            linkChanges.Clear();
        }

        #endregion

        #region save, delete, transactions

        public void Save(object theObject)
        {
            if (!(theObject is PersistentBase obj) || obj.IsDeleted) return;
            if (!toSave.Contains(obj)) toSave.Add(obj);
            if (!TrackingChanges) FlushChanges();
        }

        public void Save(ICollection objects)
        {
            foreach (var o in objects.Cast<object>().ToList()) Save(o);
        }

        public void Delete(object theObject)
        {
            if (!(theObject is PersistentBase obj) || obj.IsDeleted) return;
            if (TrackingChanges) { DeleteCore(obj); return; }
            // outside a transaction the delete is one of its own, rolled back when its flush fails
            BeginTransaction();
            try { DeleteCore(obj); CommitTransaction(); }
            catch { RollbackTransaction(); throw; }
        }

        public void Delete(ICollection objects)
        {
            foreach (var o in objects.Cast<object>().ToList()) Delete(o);
        }

        /// <summary>Deletes the object, its aggregated parts, and unlinks the objects that refer to it through an association.</summary>
        private void DeleteCore(PersistentBase obj)
        {
            obj.CallOnDeleting();
            var ci = obj.ClassInfo;
            foreach (var m in ci.Members.Where(x => x.IsAssociation || x.IsAggregated).ToList())
            {
                if (m.IsCollection)
                {
                    var items = ((IEnumerable)m.GetValue(obj))?.Cast<object>().ToList() ?? new List<object>();
                    var back = m.GetAssociatedMember();
                    foreach (var child in items.OfType<PersistentBase>())
                    {
                        if (m.IsAggregated) { if (!child.IsDeleted) DeleteCore(child); }
                        else if (back != null && back.IsCollection) ((XPBaseCollection)m.GetValue(obj)).BaseRemove(child);
                        else if (back != null && !child.IsDeleted) back.SetValue(child, null);
                    }
                }
                else if (m.ReferenceType != null)
                {
                    var target = m.GetValue(obj) as PersistentBase;
                    if (target == null) continue;
                    if (m.IsAggregated && !target.IsDeleted) DeleteCore(target);
                    // its reference in an association is cleared, which takes it out of the owner's collection and tells of the change
                    else if (m.IsAssociation) m.SetValue(obj, null);
                }
            }
            obj.deleted = true;
            toSave.Remove(obj);
            if (newObjects.Contains(obj)) newObjects.Remove(obj);
            else toDelete.Add(obj);
            obj.CallOnDeleted();
        }

        public virtual void BeginTransaction()
        {
            inTransaction = true;
        }

        public virtual void CommitTransaction()
        {
            FlushChanges();
            inTransaction = false;
        }

        /// <summary>
        /// The token is ignored and the commit finishes before the task is returned.
        /// </summary>
        public virtual Task CommitTransactionAsync(CancellationToken cancellationToken = default)
        {
            CommitTransaction();
            return Task.CompletedTask;
        }

        /// <summary>Forgets the collected changes; changed and deleted objects get their stored values back.</summary>
        public virtual void RollbackTransaction()
        {
            var changed = toSave.Concat(toDelete).Where(o => !IsNewObject(o)).Distinct().ToList();
            DropChanges();
            foreach (var o in changed)
            {
                o.deleted = false;
                Reload(o);
            }
            inTransaction = false;
        }

        /// <summary>From here on, flushed changes wait for ExplicitCommitTransaction before reaching the store.</summary>
        public void ExplicitBeginTransaction()
        {
            explicitChanges = new List<(string, object, Dictionary<string, object>)>();
            explicitDeleted = new List<PersistentBase>();
        }

        /// <summary>
        /// The isolation level is ignored because the changes only wait in memory, while XPO opens
        /// a database transaction at that level.
        /// </summary>
        public void ExplicitBeginTransaction(System.Data.IsolationLevel isolationLevel) => ExplicitBeginTransaction();

        public void ExplicitCommitTransaction()
        {
            FlushChanges();
            var pending = explicitChanges;
            explicitChanges = null;
            explicitDeleted = null;
            if (pending != null) Store.Apply(pending);
        }

        /// <summary>Drops the changes flushed since ExplicitBeginTransaction: objects get their stored state back.</summary>
        public void ExplicitRollbackTransaction()
        {
            var pending = explicitChanges;
            var deleted = explicitDeleted;
            explicitChanges = null;
            explicitDeleted = null;
            RollbackTransaction();
            if (pending == null) return;
            foreach (var o in deleted)
            {
                o.deleted = false;
                identityMap[(o.ClassInfo.RootClass.TableName, GetKeyValue(o))] = o;
            }
            foreach (var (table, key, _) in pending)
            {
                if (!identityMap.TryGetValue((table, key), out var obj)) continue;
                if (Store.ReadRow(table, key) == null)
                {
                    identityMap.Remove((table, key));
                    if (!newObjects.Contains(obj)) newObjects.Add(obj);
                }
                else Reload(obj);
            }
        }

        protected virtual void OnBeforeFlushChanges() { }

        /// <summary>Returns whether the failure was handled; an unhandled one is thrown on.</summary>
        protected virtual bool OnFailedFlushChanges(Exception ex) => false;

        protected virtual void OnObjectSaving(ObjectManipulationEventArgs e) { }

        /// <summary>The members written for an object (all persistent ones).</summary>
        protected virtual MemberInfoCollection GetPropertiesListForUpdateInsert(object theObject, bool isUpdate, bool addDelayedReference) =>
            new MemberInfoCollection(GetClassInfo(theObject), GetClassInfo(theObject).PersistentProperties);

        /// <summary>Writes the objects to save and removes the deleted ones, in one step.</summary>
        protected void FlushChanges()
        {
            if (toSave.Count == 0 && toDelete.Count == 0 && linkChanges.Count == 0) return;
            var saved = new List<PersistentBase>();
            try
            {
                OnBeforeFlushChanges();
                IsObjectsSaving = true;
                for (int i = 0; i < toSave.Count; i++)
                {
                    var o = toSave[i];
                    if (o.IsDeleted || saved.Contains(o)) continue;
                    o.CallOnSaving();
                    OnObjectSaving(new ObjectManipulationEventArgs(this, o));
                    saved.Add(o);
                    AddUnsavedReferences(o);
                }
                var store = Store;
                var wasNew = saved.Where(IsNewObject).ToList();
                foreach (var o in wasNew) AssignKey(o, store);
                var changes = new List<(string table, object key, Dictionary<string, object> row)>();
                var lockUpdates = new List<(PersistentBase o, XPMemberInfo field, int value)>();
                foreach (var o in saved)
                {
                    var ci = o.ClassInfo;
                    var table = ci.RootClass.TableName;
                    var key = GetKeyValue(o);
                    bool isNew = wasNew.Contains(o);
                    var row = isNew ? new Dictionary<string, object>() : store.ReadRow(table, key) ?? new Dictionary<string, object>();
                    row[TypeColumn] = ci.FullName;
                    var lockField = ci.OptimisticLockField;
                    if (lockField != null)
                    {
                        var stored = isNew ? null : row.TryGetValue(lockField.Name, out var v) ? v : null;
                        if (!isNew && LockingOption == LockingOption.Optimistic && stored != null && !Equals(stored, lockField.GetValue(o)))
                            throw new DevExpress.Xpo.DB.Exceptions.LockingException();
                        lockUpdates.Add((o, lockField, isNew ? 0 : Convert.ToInt32(stored ?? 0) + 1));
                    }
                    foreach (var m in GetPropertiesListForUpdateInsert(o, !isNew, false))
                    {
                        if (m.HasAttribute(typeof(FetchOnlyAttribute)) || m.Name == lockField?.Name) continue;
                        if (m.IsDelayed && o.GetCustomPropertyValue(m) is XPDelayedProperty dp && !dp.IsLoaded) continue;
                        var value = m.GetValue(o);
                        if (m.ReferenceType != null) value = value == null ? null : GetKeyValue(value);
                        else if (m.Converter != null) value = m.Converter.ConvertToStorageType(value);
                        row[m.Name] = value;
                    }
                    if (lockField != null) row[lockField.Name] = lockUpdates[lockUpdates.Count - 1].value;
                    // a row version column changes with every write of the row, as the database does it
                    foreach (var m in ci.PersistentProperties.Where(x => x.IsRowVersion)) row[m.Name] = store.NextRowVersion();
                    changes.Add((table, key, row));
                    XPObjectType.Register(store, ci, changes);
                }
                foreach (var o in toDelete)
                    changes.Add((o.ClassInfo.RootClass.TableName, GetKeyValue(o), null));
                CheckUniqueIndexes(store, changes);
                foreach (var (table, a, b, add) in linkChanges)
                {
                    object ka = GetKeyValue(a), kb = GetKeyValue(b);
                    changes.Add((table, ka + "|" + kb, add ? new Dictionary<string, object> { ["A"] = ka, ["B"] = kb } : null));
                }
                if (explicitChanges != null) explicitChanges.AddRange(changes);
                else store.Apply(changes);
                foreach (var (o, field, value) in lockUpdates) field.SetValue(o, value);

                foreach (var o in saved)
                {
                    newObjects.Remove(o);
                    identityMap[(o.ClassInfo.RootClass.TableName, GetKeyValue(o))] = o;
                }
                foreach (var o in toDelete)
                {
                    identityMap.Remove((o.ClassInfo.RootClass.TableName, GetKeyValue(o)));
                    explicitDeleted?.Add(o);
                }
                toSave.Clear();
                toDelete.Clear();
                linkChanges.Clear();
                IsObjectsSaving = false;
                foreach (var o in saved) o.CallOnSaved();
            }
            catch (Exception ex)
            {
                IsObjectsSaving = false;
                if (!OnFailedFlushChanges(ex)) throw;
            }
        }

        /// <summary>
        /// A unique index ([Indexed(Unique = true)], with its additional fields) may not hold the same
        /// values twice among the rows of its class, as a database refuses it; rows with a null value
        /// in the index are not compared.
        /// </summary>
        private void CheckUniqueIndexes(InMemoryDataStore store, List<(string table, object key, Dictionary<string, object> row)> changes)
        {
            var touched = new HashSet<(string, object)>(changes.Select(c => (c.table, c.key)));
            foreach (var group in changes.Where(c => c.row != null && c.row.ContainsKey(TypeColumn)).GroupBy(c => c.table))
            {
                var indexes = group.Select(c => XpoEvaluation.FindClass(Dictionary, (string)c.row[TypeColumn])).Where(ci => ci != null).Distinct()
                    .SelectMany(ci => ci.PersistentProperties)
                    .Where(m => (m.FindAttributeInfo(typeof(IndexedAttribute)) as IndexedAttribute)?.Unique == true)
                    .GroupBy(m => m.Owner.ClassType.FullName + "." + m.Name).Select(g => g.First()).ToList();
                if (indexes.Count == 0) continue;
                var stored = store.ReadRows(group.Key).Where(r => !touched.Contains((group.Key, r.Key))).ToList();
                foreach (var m in indexes)
                {
                    var attr = (IndexedAttribute)m.FindAttributeInfo(typeof(IndexedAttribute));
                    var fields = new[] { m.Name }.Concat((attr.AdditionalFields ?? "").Split(';').Select(f => f.Trim()).Where(f => f.Length > 0)).ToArray();
                    bool InScope(Dictionary<string, object> row) =>
                        row.TryGetValue(TypeColumn, out var t) && XpoEvaluation.FindClass(Dictionary, t as string)?.ClassType is Type rt && m.Owner.ClassType.IsAssignableFrom(rt);
                    string Values(Dictionary<string, object> row)
                    {
                        var values = fields.Select(f => row.TryGetValue(f, out var v) ? v : null).ToArray();
                        if (values.Any(v => v == null)) return null;
                        return string.Join("\u0001", values.Select(v => v.GetType().Name + ":" + Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    var seen = new HashSet<string>(stored.Where(r => InScope(r.Value)).Select(r => Values(r.Value)).Where(v => v != null));
                    foreach (var c in group.Where(c => InScope(c.row)))
                    {
                        var v = Values(c.row);
                        if (v != null && !seen.Add(v))
                            throw new DevExpress.Xpo.DB.Exceptions.ConstraintViolationException(
                                "Unique index " + (attr.Name ?? m.Owner.TableName + "." + string.Join(";", fields)) + " would hold the same values twice.");
                    }
                }
            }
        }

        /// <summary>New objects referenced by a saved object are saved with it.</summary>
        private void AddUnsavedReferences(PersistentBase o)
        {
            foreach (var m in o.ClassInfo.ObjectProperties)
                if (!(o.GetCustomPropertyValue(m) is XPDelayedProperty dp && !dp.IsLoaded) && m.GetValue(o) is PersistentBase target && IsNewObject(target) && !target.IsDeleted && !toSave.Contains(target))
                    toSave.Add(target);
        }

        /// <summary>Gives a new object an auto-generated key (next int, new Guid) when it has none.</summary>
        private void AssignKey(PersistentBase o, InMemoryDataStore store)
        {
            var ci = o.ClassInfo;
            var keyMember = ci.RootClass.KeyProperty ?? ci.KeyProperty
                ?? throw new InvalidOperationException(ci.FullName + " has no key member");
            var current = keyMember.GetValue(o);
            var type = Nullable.GetUnderlyingType(keyMember.MemberType) ?? keyMember.MemberType;
            object next = null;
            if (type == typeof(Guid) && (current == null || (Guid)current == Guid.Empty)) next = Guid.NewGuid();
            else if ((type == typeof(int) || type == typeof(long)) && (current == null || Convert.ToInt64(current) <= 0))
                next = Convert.ChangeType(store.NextIdentity(ci.RootClass.TableName), type);
            if (next == null) return;
            o.loading = true;
            try { keyMember.SetValue(o, next); }
            finally { o.loading = false; }
        }

        #endregion

        #region associations

        /// <summary>A reference of an association changed: the old owner's collection loses the object, the new one's gains it.</summary>
        internal void AssociationReferenceChanged(PersistentBase child, XPMemberInfo member, PersistentBase oldOwner, PersistentBase newOwner)
        {
            var back = member.GetAssociatedMember();
            if (back == null) return;
            oldOwner?.FindLoadedCollection(back.Name)?.BaseRemoveSilently(child);
            newOwner?.FindLoadedCollection(back.Name)?.BaseAddSilently(child);
        }

        private static string LinkTable(XPMemberInfo member) => "\u0001Link:" + member.AssociationName;

        /// <summary>Whether the member is the first side of its many-to-many association (the "A" column).</summary>
        private static bool IsFirstSide(XPMemberInfo member)
        {
            var other = member.GetAssociatedMember();
            return string.CompareOrdinal(member.Owner.FullName + "." + member.Name, other.Owner.FullName + "." + other.Name) <= 0;
        }

        /// <summary>The objects linked to the owner through a many-to-many member.</summary>
        internal List<PersistentBase> LoadLinked(PersistentBase owner, XPMemberInfo member)
        {
            var result = new List<PersistentBase>();
            if (IsNewObject(owner)) return result;
            var ownerKey = GetKeyValue(owner);
            string mine = IsFirstSide(member) ? "A" : "B", theirs = mine == "A" ? "B" : "A";
            foreach (var pair in Store.ReadRows(LinkTable(member)))
                if (Equals(pair.Value[mine], ownerKey) && GetObjectByKey(member.CollectionElementType, pair.Value[theirs]) is PersistentBase o && !o.IsDeleted)
                    result.Add(o);
            return result;
        }

        /// <summary>Records a many-to-many link (or its removal); written with the next flush.</summary>
        internal void ChangeLink(PersistentBase owner, XPMemberInfo member, PersistentBase other, bool add)
        {
            var back = member.GetAssociatedMember();
            if (add) other.FindLoadedCollection(back.Name)?.BaseAddSilently(owner);
            else other.FindLoadedCollection(back.Name)?.BaseRemoveSilently(owner);
            bool first = IsFirstSide(member);
            linkChanges.Add((LinkTable(member), first ? owner : other, first ? other : owner, add));
            if (!toSave.Contains(owner)) toSave.Add(owner);
            if (!toSave.Contains(other)) toSave.Add(other);
        }

        #endregion

        #region raw SQL

        private NotSupportedException NoServer() =>
            (DataLayer?.ConnectionProvider as ConnectionProviderSql)?.NoServer()
            ?? new NotSupportedException("No SQL server here: SQL commands can't run against the in-memory data store.");

        /// <summary>
        /// A schema statement (CREATE, ALTER, DROP: tables, indexes, catalogs) changes nothing in the in-memory store,
        /// which keeps no schema; it runs as done. Any other command needs the server.
        /// </summary>
        private static bool IsSchemaStatement(string sql) =>
            System.Text.RegularExpressions.Regex.IsMatch(sql ?? "", @"^\s*(CREATE|ALTER|DROP)\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>
        /// A schema statement returns 0 without running, and every other command in these overloads
        /// throws NotSupportedException, unlike XPO, which sends the SQL to the database.
        /// </summary>
        public int ExecuteNonQuery(string sql) => IsSchemaStatement(sql) ? 0 : throw NoServer();
        public int ExecuteNonQuery(string sql, string[] parameterNames, object[] parameterValues) => throw NoServer();
        public int ExecuteNonQuery(string sql, params object[] parameterValues) => throw NoServer();
        public object ExecuteScalar(string sql) => throw NoServer();
        public object ExecuteScalar(string sql, params object[] parameterValues) => throw NoServer();
        public object ExecuteScalar(string sql, string[] parameterNames, object[] parameterValues) => throw NoServer();
        public SelectedData ExecuteQuery(string sql) => throw NoServer();
        public SelectedData ExecuteQuery(string sql, params object[] parameterValues) => throw NoServer();
        public SelectedData ExecuteQuery(string sql, string[] parameterNames, object[] parameterValues) => throw NoServer();

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && DisposeOnDisconnect != null)
                foreach (var d in DisposeOnDisconnect) d?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A session that collects every change and writes them all with CommitChanges.</summary>
    public class UnitOfWork : Session
    {
        public UnitOfWork() { }
        public UnitOfWork(IContainer container) : base(container) { }
        public UnitOfWork(XPDictionary dictionary) : base(dictionary) { }
        public UnitOfWork(IDataLayer layer, params IDisposable[] disposeOnDisconnect) : base(layer, disposeOnDisconnect) { }
        public UnitOfWork(IObjectLayer layer, params IDisposable[] disposeOnDisconnect) : base(layer, disposeOnDisconnect) { }

        public override bool InTransaction => true;

        public void CommitChanges() => CommitTransaction();
    }
}
