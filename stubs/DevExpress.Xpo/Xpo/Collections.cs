// Stand-in for DevExpress XPO (not served here): XPBaseCollection, XPCollection, XPCollection<T> and
// sorting. A collection loads its objects from its session (criteria, sorting, skip, top); an
// association collection holds the objects whose back reference points at its owner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public enum SortDirection { None, Ascending, Descending }

    public class SortProperty
    {
        public SortProperty() { }

        public SortProperty(string propertyName, SortingDirection direction)
            : this(string.IsNullOrEmpty(propertyName) ? null : CriteriaOperator.Parse(propertyName), direction) { }

        public SortProperty(CriteriaOperator property, SortingDirection direction)
        {
            Property = property;
            Direction = direction;
        }

        public CriteriaOperator Property { get; set; }

        public string PropertyName
        {
            get => Property is OperandProperty op ? op.PropertyName : CriteriaOperator.ToString(Property);
            set => Property = string.IsNullOrEmpty(value) ? null : CriteriaOperator.Parse(value);
        }

        public SortingDirection Direction { get; set; }
    }

    public class SortingCollection : List<SortProperty>
    {
        public SortingCollection() { }
        public SortingCollection(params SortProperty[] sortProperties) : base(sortProperties ?? new SortProperty[0]) { }
        public SortingCollection(IEnumerable<SortProperty> sortProperties) : base(sortProperties) { }
    }

    public enum XPCollectionChangedType { BeforeAdd, AfterAdd, BeforeRemove, AfterRemove }

    public class XPCollectionChangedEventArgs : EventArgs
    {
        public XPCollectionChangedEventArgs(XPCollectionChangedType collectionChangedType, object changedObject, int newIndex = -1)
        {
            CollectionChangedType = collectionChangedType;
            ChangedObject = changedObject;
            NewIndex = newIndex;
        }

        public XPCollectionChangedType CollectionChangedType { get; }
        public object ChangedObject { get; }
        public int NewIndex { get; }
    }

    public delegate void XPCollectionChangedEventHandler(object sender, XPCollectionChangedEventArgs e);

    public abstract class XPBaseCollection : IBindingList, ITypedList, IDisposable
    {
        private List<object> items;
        private List<object> visible;
        private CriteriaOperator criteria;
        private CriteriaOperator filter;
        private SortingCollection sorting = new SortingCollection();
        private readonly PersistentBase owner;
        private readonly XPMemberInfo ownerMember;

        protected XPBaseCollection(Session session, XPClassInfo objectClassInfo, CriteriaOperator criteria, SortProperty[] sorting)
        {
            Session = session ?? Session.DefaultSession;
            ObjectClassInfo = objectClassInfo;
            this.criteria = criteria;
            if (sorting != null) this.sorting.AddRange(sorting.Where(s => s != null));
        }

        /// <summary>The collection of an association (or collection) member of an owner.</summary>
        protected XPBaseCollection(Session session, object theOwner, XPMemberInfo refProperty)
            : this(session, refProperty.CollectionElementType, null, null)
        {
            owner = theOwner as PersistentBase;
            ownerMember = refProperty;
        }

        public Session Session { get; }

        public XPClassInfo ObjectClassInfo { get; }

        public Type ObjectType => ObjectClassInfo?.ClassType;

        public bool LoadingEnabled { get; set; } = true;

        public bool IsLoaded => items != null;

        public int TopReturnedObjects { get; set; }

        public int SkipReturnedObjects { get; set; }

        public string DisplayableProperties { get; set; }

        /// <summary>The condition the stored objects are loaded by; setting it loads them again.</summary>
        public CriteriaOperator Criteria
        {
            get => criteria;
            set
            {
                criteria = value;
                Reset();
            }
        }

        /// <summary>The load condition in the criteria language.</summary>
        public string CriteriaString
        {
            get => criteria?.ToString();
            set => Criteria = CriteriaOperator.Parse(value);
        }

        /// <summary>A condition over the loaded objects: only those that fit it are shown.</summary>
        public CriteriaOperator Filter
        {
            get => filter;
            set
            {
                filter = value;
                visible = null;
                RaiseReset();
            }
        }

        public SortingCollection Sorting
        {
            get => sorting;
            set
            {
                sorting = value ?? new SortingCollection();
                if (items != null) items = Session.Sort(items, sorting).ToList();
                visible = null;
                RaiseReset();
            }
        }

        public event XPCollectionChangedEventHandler CollectionChanged;

        private ListChangedEventHandler listChanged;

        /// <summary>Also tells (ItemChanged) of a held object's change, as XPO's collection does; the session's changes are followed while someone listens.</summary>
        public event ListChangedEventHandler ListChanged
        {
            add { if (listChanged == null) Session.ObjectChanged += Session_ObjectChanged; listChanged += value; }
            remove { listChanged -= value; if (listChanged == null) Session.ObjectChanged -= Session_ObjectChanged; }
        }

        private void Session_ObjectChanged(object sender, ObjectChangeEventArgs e)
        {
            int index = items == null ? -1 : BaseIndexOf(e.Object);
            if (index >= 0) RaiseListChanged(ListChangedType.ItemChanged, index);
        }

        private void Reset()
        {
            items = null;
            visible = null;
            RaiseReset();
        }

        private int suspended;
        private bool changedWhileSuspended;

        /// <summary>Holds back list change notifications until ResumeChangedEvents, which then sends one reset.</summary>
        public void SuspendChangedEvents() => suspended++;

        public void ResumeChangedEvents()
        {
            if (suspended > 0 && --suspended == 0 && changedWhileSuspended)
            {
                changedWhileSuspended = false;
                RaiseReset();
            }
        }

        private void RaiseListChanged(ListChangedType type, int index)
        {
            if (suspended > 0) changedWhileSuspended = true;
            else listChanged?.Invoke(this, new ListChangedEventArgs(type, index));
        }

        private void RaiseReset() => RaiseListChanged(ListChangedType.Reset, -1);

        public void Load() => EnsureLoaded();

        /// <summary>Loads at once and hands the objects to the callback.</summary>
        public void LoadAsync(DevExpress.Xpo.Helpers.AsyncLoadObjectsCallback callback)
        {
            // The load runs on the calling thread before the callback is invoked, and an error
            // goes to the callback as its second argument with a null first one. XPO's collection
            // instead loads in the background and calls back once that load ends.
            Exception error = null;
            try { EnsureLoaded(); }
            catch (Exception e) { error = e; }
            callback?.Invoke(error == null ? new ICollection[] { Snapshot() } : null, error);
        }

        /// <summary>Loads the collection (at once here).</summary>
        public System.Threading.Tasks.Task LoadAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            // The token is never read, and the returned task is already complete because the load
            // has run before returning. In XPO the task finishes when a background load does, and
            // the token can cancel that load.
            EnsureLoaded();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public XPClassInfo GetObjectClassInfo() => ObjectClassInfo;

        /// <summary>Loads the named members of the collection's objects now.</summary>
        public void PreFetch(params string[] propertyNames) => Session.PreFetch(Snapshot(), propertyNames);

        public void Reload()
        {
            Reset();
            EnsureLoaded();
        }

        private void EnsureLoaded()
        {
            if (items != null) return;
            items = new List<object>();
            if (!LoadingEnabled) return;
            items.AddRange(LoadObjects());
        }

        private IEnumerable<object> LoadObjects()
        {
            if (ownerMember == null)
                return Session.GetObjects(ObjectClassInfo, criteria, sorting, SkipReturnedObjects, TopReturnedObjects, false, false).Cast<object>();
            IEnumerable<object> objects;
            if (owner == null) objects = Enumerable.Empty<object>();
            else if (ownerMember.IsManyToMany) objects = Session.LoadLinked(owner, ownerMember);
            else
            {
                var back = ownerMember.GetAssociatedMember();
                objects = back == null ? Enumerable.Empty<object>() : Session.LoadReferencing(ObjectClassInfo, back, owner);
            }
            if (!ReferenceEquals(criteria, null)) objects = objects.Where(o => Session.Fit(o, criteria));
            return Session.Sort(objects.ToList(), sorting);
        }

        private List<object> Visible
        {
            get
            {
                EnsureLoaded();
                if (ReferenceEquals(filter, null)) return items;
                return visible ??= items.Where(XpoEvaluation.CreateEvaluator(filter).Fit).ToList();
            }
        }

        public int Count => Visible.Count;

        /// <summary>Objects loaded so far (the stand-in loads a collection whole).</summary>
        public int LoadedRecordsCount => IsLoaded ? Count : 0;

        /// <summary>Objects the collection holds when loaded.</summary>
        public int RecordsCount => Count;

        public object this[int index]
        {
            get => Visible[index];
            set => throw new NotSupportedException();
        }

        public int BaseIndexOf(object theObject) => Visible.IndexOf(theObject);

        public IEnumerator GetEnumerator() => Visible.ToList().GetEnumerator();

        /// <summary>The shown objects as they are now.</summary>
        internal List<object> Snapshot() => Visible.ToList();

        /// <summary>Adds an object; in an association collection this sets the object's back reference (or the link).</summary>
        public virtual int BaseAdd(object newObject)
        {
            EnsureLoaded();
            if (ownerMember != null && owner != null && newObject is PersistentBase child)
            {
                if (ownerMember.IsManyToMany)
                {
                    if (!items.Contains(child))
                    {
                        BaseAddSilently(child);
                        Session.ChangeLink(owner, ownerMember, child, true);
                    }
                }
                else
                {
                    var back = ownerMember.GetAssociatedMember();
                    if (back != null) back.SetValue(child, owner);
                    BaseAddSilently(child);
                }
                return BaseIndexOf(child);
            }
            BaseAddSilently(newObject);
            return BaseIndexOf(newObject);
        }

        /// <summary>Removes an object; in an association collection this clears its back reference (or the link).</summary>
        public virtual bool BaseRemove(object theObject)
        {
            EnsureLoaded();
            if (!items.Contains(theObject)) return false;
            if (ownerMember != null && owner != null && theObject is PersistentBase child)
            {
                if (ownerMember.IsManyToMany)
                {
                    BaseRemoveSilently(child);
                    Session.ChangeLink(owner, ownerMember, child, false);
                }
                else
                {
                    var back = ownerMember.GetAssociatedMember();
                    if (back != null && ReferenceEquals(back.GetValue(child), owner)) back.SetValue(child, null);
                    BaseRemoveSilently(child);
                }
            }
            else BaseRemoveSilently(theObject);
            return true;
        }

        internal void BaseAddSilently(object theObject)
        {
            if (items == null || items.Contains(theObject)) return;
            CollectionChanged?.Invoke(this, new XPCollectionChangedEventArgs(XPCollectionChangedType.BeforeAdd, theObject));
            items.Add(theObject);
            visible = null;
            int index = BaseIndexOf(theObject);
            CollectionChanged?.Invoke(this, new XPCollectionChangedEventArgs(XPCollectionChangedType.AfterAdd, theObject, index));
            if (index >= 0) RaiseListChanged(ListChangedType.ItemAdded, index);
        }

        internal void BaseRemoveSilently(object theObject)
        {
            if (items == null || !items.Contains(theObject)) return;
            int index = BaseIndexOf(theObject);
            CollectionChanged?.Invoke(this, new XPCollectionChangedEventArgs(XPCollectionChangedType.BeforeRemove, theObject, index));
            items.Remove(theObject);
            visible = null;
            CollectionChanged?.Invoke(this, new XPCollectionChangedEventArgs(XPCollectionChangedType.AfterRemove, theObject, index));
            if (index >= 0) RaiseListChanged(ListChangedType.ItemDeleted, index);
        }

        public void Dispose() { }

        #region IList, IBindingList, ITypedList

        int IList.Add(object value) => BaseAdd(value);
        void IList.Remove(object value) => BaseRemove(value);
        public bool Contains(object value) => Visible.Contains(value);
        int IList.IndexOf(object value) => BaseIndexOf(value);
        void IList.Insert(int index, object value) => BaseAdd(value);
        void IList.RemoveAt(int index) => BaseRemove(Visible[index]);
        void IList.Clear()
        {
            foreach (var o in Visible.ToList()) BaseRemove(o);
        }
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)Visible).CopyTo(array, index);
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;

        /// <summary>
        /// AllowNew is fixed at false here and AddNew throws. XPO's collection can create and add a
        /// new object of its class through AddNew.
        /// </summary>
        bool IBindingList.AllowNew => false;
        bool IBindingList.AllowEdit => true;
        bool IBindingList.AllowRemove => true;
        bool IBindingList.SupportsChangeNotification => true;
        bool IBindingList.SupportsSearching => false;
        bool IBindingList.SupportsSorting => false;
        bool IBindingList.IsSorted => sorting.Count > 0;
        PropertyDescriptor IBindingList.SortProperty => null;
        ListSortDirection IBindingList.SortDirection => ListSortDirection.Ascending;
        object IBindingList.AddNew() => throw new NotSupportedException();
        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) =>
            Sorting = new SortingCollection(new SortProperty(property.Name, direction == ListSortDirection.Descending ? SortingDirection.Descending : SortingDirection.Ascending));
        int IBindingList.Find(PropertyDescriptor property, object key) => -1;
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveSort() => Sorting = new SortingCollection();

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) => ObjectType?.Name;
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) =>
            ObjectType == null ? new PropertyDescriptorCollection(new PropertyDescriptor[0]) : TypeDescriptor.GetProperties(ObjectType);

        #endregion
    }

    public class XPCollection : XPBaseCollection
    {
        public XPCollection(Type objType) : this(Session.DefaultSession, objType) { }

        public XPCollection(Session session, Type objType) : this(session, objType, null) { }

        public XPCollection(Session session, Type objType, CriteriaOperator theCriteria, params SortProperty[] sortProperties)
            : base(session, (session ?? Session.DefaultSession).GetClassInfo(objType), theCriteria, sortProperties) { }

        public XPCollection(Session session, XPClassInfo objectClassInfo) : this(session, objectClassInfo, null) { }

        public XPCollection(Session session, XPClassInfo objectClassInfo, bool loadingEnabled) : this(session, objectClassInfo, null)
        {
            LoadingEnabled = loadingEnabled;
        }

        public XPCollection(Session session, Type objType, bool loadingEnabled) : this(session, objType, null)
        {
            LoadingEnabled = loadingEnabled;
        }

        public XPCollection(Session session, XPClassInfo objectClassInfo, CriteriaOperator theCriteria, params SortProperty[] sortProperties)
            : base(session, objectClassInfo, theCriteria, sortProperties) { }

        public XPCollection(Session session, object theOwner, XPMemberInfo refProperty) : base(session, theOwner, refProperty) { }

        /// <summary>A collection of the same class holding the original collection's objects (not loaded again).</summary>
        public XPCollection(XPBaseCollection originalCollection) : this(originalCollection.Session, originalCollection.ObjectClassInfo, false)
        {
            foreach (var o in originalCollection) BaseAdd(o);
        }

        /// <summary>A collection of the original collection's objects that fit the filter.</summary>
        public XPCollection(XPBaseCollection originalCollection, CriteriaOperator copyFilter) : this(originalCollection.Session, originalCollection.ObjectClassInfo, false)
        {
            var evaluator = ReferenceEquals(copyFilter, null) ? null
                : new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(TypeDescriptor.GetProperties(originalCollection.ObjectClassInfo.ClassType), copyFilter);
            foreach (var o in originalCollection)
                if (evaluator == null || evaluator.Fit(o)) BaseAdd(o);
        }

        public int Add(object newObject) => BaseAdd(newObject);

        /// <summary>Adds each of the objects in turn.</summary>
        public void AddRange(IEnumerable objects)
        {
            foreach (var o in objects) BaseAdd(o);
        }

        public void Remove(object theObject) => BaseRemove(theObject);

        public int IndexOf(object theObject) => BaseIndexOf(theObject);
    }

    public class XPCollection<T> : XPBaseCollection, IList<T>
    {
        public XPCollection() : this(Session.DefaultSession) { }

        public XPCollection(Session session) : this(session, (CriteriaOperator)null) { }

        public XPCollection(Session session, bool loadingEnabled) : this(session)
        {
            LoadingEnabled = loadingEnabled;
        }

        public XPCollection(Session session, CriteriaOperator theCriteria, params SortProperty[] sortProperties)
            : base(session, (session ?? Session.DefaultSession).GetClassInfo(typeof(T)), theCriteria, sortProperties) { }

        public XPCollection(Session session, XPClassInfo objectClassInfo, CriteriaOperator theCriteria, params SortProperty[] sortProperties)
            : base(session, objectClassInfo, theCriteria, sortProperties) { }

        public XPCollection(Session session, object theOwner, XPMemberInfo refProperty) : base(session, theOwner, refProperty) { }

        /// <summary>A collection of the given objects (nothing is loaded from the store).</summary>
        public XPCollection(Session session, IEnumerable originalCollection) : this(session, false)
        {
            foreach (var o in originalCollection) BaseAdd(o);
        }

        /// <summary>A collection of the original collection's objects that fit the filter (not loaded again).</summary>
        public XPCollection(XPBaseCollection originalCollection, CriteriaOperator copyFilter)
            : this(originalCollection.Session, originalCollection.ObjectClassInfo, null)
        {
            LoadingEnabled = false;
            foreach (var o in originalCollection)
                if (originalCollection.Session.Fit(o, copyFilter)) BaseAdd(o);
        }

        public new T this[int index]
        {
            get => (T)base[index];
            set => throw new NotSupportedException();
        }

        public int Add(T newObject) => BaseAdd(newObject);

        void ICollection<T>.Add(T item) => BaseAdd(item);

        public bool Remove(T theObject) => BaseRemove(theObject);

        public int IndexOf(T theObject) => BaseIndexOf(theObject);

        public bool Contains(T theObject) => base.Contains(theObject);

        public void AddRange(IEnumerable<T> objects)
        {
            foreach (var o in objects) BaseAdd(o);
        }

        public void Insert(int index, T item) => BaseAdd(item);

        public void RemoveAt(int index) => BaseRemove(base[index]);

        public void Clear()
        {
            foreach (var o in Snapshot()) BaseRemove(o);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var o in Snapshot()) array[arrayIndex++] = (T)o;
        }

        public bool IsReadOnly => false;

        /// <summary>The loaded object with the given key.</summary>
        public T Lookup(object key) => this.FirstOrDefault(o => Equals(Session.GetKeyValue(o), key) || Equals(Convert.ToString(Session.GetKeyValue(o)), Convert.ToString(key)));

        public new IEnumerator<T> GetEnumerator() => Snapshot().Cast<T>().GetEnumerator();

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => base.GetEnumerator();
    }
}

namespace DevExpress.Xpo
{
    /// <summary>A grid data source over the objects of a class that fit a criteria (loaded through an XPCollection).</summary>
    public class XPServerCollectionSource : System.ComponentModel.Component, IListSource
    {
        private XPCollection list;

        public XPServerCollectionSource(Session session, XPClassInfo objectClassInfo, CriteriaOperator fixedFilterCriteria)
        {
            Session = session;
            ObjectClassInfo = objectClassInfo;
            FixedFilterCriteria = fixedFilterCriteria;
        }

        public Session Session { get; }
        public XPClassInfo ObjectClassInfo { get; }
        private CriteriaOperator FixedFilterCriteria { get; }
        /// <summary>
        /// AllowEdit is stored but never read: the list GetList returns is an XPCollection whose
        /// IBindingList.AllowEdit is always true. In XPO this setting decides whether rows from the
        /// source can be edited.
        /// </summary>
        public bool AllowEdit { get; set; }

        public void Reload() => list?.Reload();

        bool IListSource.ContainsListCollection => false;

        /// <summary>
        /// The first call builds one XPCollection that loads every object fitting the fixed
        /// criteria in a single pass, and later calls return that same collection. XPO's
        /// server-mode source instead gives a list that fetches rows from the store in portions as
        /// they are needed.
        /// </summary>
        IList IListSource.GetList() => list ??= new XPCollection(Session, ObjectClassInfo, FixedFilterCriteria);
    }
}
