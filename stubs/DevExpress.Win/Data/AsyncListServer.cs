// Stand-in for DevExpress's asynchronous list server (DevExpress.Data.Async.Helpers) and the list wrapper the
// grid binds to (DevExpress isn't served). Here nothing runs on a worker thread: the core asks its handlers
// for the list server, the type info and the property descriptors, and turns each row it is asked for into
// a worker-thread row info and that into the UI-thread row through its handlers, at once.
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;

namespace DevExpress.Data.Async.Helpers
{
    public class ListServerGetOrFreeEventArgs : EventArgs
    {
        public object ListServerSource { get; set; }
    }

    public delegate void ListServerGetOrFreeEventHandler(object sender, ListServerGetOrFreeEventArgs e);

    public class GetTypeInfoEventArgs : EventArgs
    {
        public GetTypeInfoEventArgs(object listServerSource) => ListServerSource = listServerSource;

        public object ListServerSource { get; }
        public object TypeInfo { get; set; }
    }

    public delegate void GetTypeInfoEventHandler(object sender, GetTypeInfoEventArgs e);

    public class GetPropertyDescriptorsEventArgs : EventArgs
    {
        public GetPropertyDescriptorsEventArgs(object typeInfo) => TypeInfo = typeInfo;

        public object TypeInfo { get; }
        public PropertyDescriptorCollection PropertyDescriptors { get; set; }
    }

    public delegate void GetPropertyDescriptorsEventHandler(object sender, GetPropertyDescriptorsEventArgs e);

    public class GetWorkerThreadRowInfoEventArgs : EventArgs
    {
        public GetWorkerThreadRowInfoEventArgs(object typeInfo, object workerThreadRow)
        {
            TypeInfo = typeInfo; WorkerThreadRow = workerThreadRow;
        }

        public object TypeInfo { get; }
        public object WorkerThreadRow { get; }
        public object RowInfo { get; set; }
    }

    public delegate void GetWorkerThreadRowInfoEventHandler(object sender, GetWorkerThreadRowInfoEventArgs e);

    public class GetUIThreadRowEventArgs : EventArgs
    {
        public GetUIThreadRowEventArgs(object typeInfo, object rowInfo)
        {
            TypeInfo = typeInfo; RowInfo = rowInfo;
        }

        public object TypeInfo { get; }
        public object RowInfo { get; }
        public object UIThreadRow { get; set; }
    }

    public delegate void GetUIThreadRowEventHandler(object sender, GetUIThreadRowEventArgs e);

    /// <summary>What a list's rows are made of: the row info taken from a row, and the row shown from it.</summary>
    public abstract class TypeInfoBase
    {
        protected TypeInfoBase(PropertyDescriptorCollection descriptors) => UIDescriptors = descriptors;

        /// <summary>The properties of the rows shown.</summary>
        public PropertyDescriptorCollection UIDescriptors { get; }

        public abstract object GetWorkerThreadRowInfo(object workerThreadRow);

        public abstract object GetUIThreadRow(object rowInfo);
    }

    /// <summary>Rows are taken as they are (everything runs on the UI thread here).</summary>
    public class TypeInfoThreadSafe : TypeInfoBase
    {
        public TypeInfoThreadSafe(PropertyDescriptorCollection descriptors) : base(descriptors) { }

        public override object GetWorkerThreadRowInfo(object workerThreadRow) => workerThreadRow;

        public override object GetUIThreadRow(object rowInfo) => rowInfo;
    }

    /// <summary>Hands out the rows of the list server its handlers give, through their row conversions.</summary>
    public class AsyncListServerCore : IDisposable
    {
        private IList source;
        private object typeInfo;
        private PropertyDescriptorCollection descriptors;

        public AsyncListServerCore(SynchronizationContext context) => Context = context;

        public SynchronizationContext Context { get; }

        public event ListServerGetOrFreeEventHandler ListServerGet;
        public event ListServerGetOrFreeEventHandler ListServerFree;
        public event GetTypeInfoEventHandler GetTypeInfo;
        public event GetPropertyDescriptorsEventHandler GetPropertyDescriptors;
        public event GetWorkerThreadRowInfoEventHandler GetWorkerThreadRowInfo;
        public event GetUIThreadRowEventHandler GetUIThreadRow;

        /// <summary>Raised when the rows are to be read again.</summary>
        internal event EventHandler Refreshed;

        private void Connect()
        {
            if (source != null)
                return;
            var get = new ListServerGetOrFreeEventArgs();
            ListServerGet?.Invoke(this, get);
            source = get.ListServerSource as IList ?? (get.ListServerSource as IListSource)?.GetList() ?? new object[0];
            var ti = new GetTypeInfoEventArgs(get.ListServerSource);
            GetTypeInfo?.Invoke(this, ti);
            typeInfo = ti.TypeInfo;
            var pd = new GetPropertyDescriptorsEventArgs(typeInfo);
            GetPropertyDescriptors?.Invoke(this, pd);
            descriptors = pd.PropertyDescriptors ?? System.Windows.Forms.ListBindingHelper.GetListItemProperties(source);
            Apply();
        }

        /// <summary>
        /// A server-mode list loads its rows when the core applies the grid's state (no filter, sort or grouping here). As
        /// DevExpress's core does, it is applied on a worker thread (a list may wait there for its load on the UI thread);
        /// then the rows are read again on the UI thread.
        /// </summary>
        private void Apply()
        {
            if (!(source is DevExpress.Data.IListServer server))
                return;
            void apply() => server.Apply(null, new DevExpress.Data.ServerModeOrderDescriptor[0][], 0,
                new DevExpress.Data.ServerModeSummaryDescriptor[0], new DevExpress.Data.ServerModeSummaryDescriptor[0]);
            if (Context == null)
            {
                apply();
                return;
            }
            OperationBegin?.Invoke(this, EventArgs.Empty);
            System.Threading.Tasks.Task.Run(apply).ContinueWith(t => Context.Post(_ =>
            {
                Refreshed?.Invoke(this, EventArgs.Empty);
                OperationEnd?.Invoke(this, EventArgs.Empty);
            }, null));
        }

        /// <summary>Raised on the UI thread when an operation on the worker thread begins and when it has ended.</summary>
        internal event EventHandler OperationBegin, OperationEnd;

        public int Count
        {
            get
            {
                Connect();
                return source.Count;
            }
        }

        public PropertyDescriptorCollection Descriptors
        {
            get
            {
                Connect();
                return descriptors;
            }
        }

        /// <summary>The row at the index as shown.</summary>
        public object GetRow(int index)
        {
            Connect();
            var info = new GetWorkerThreadRowInfoEventArgs(typeInfo, source[index]);
            GetWorkerThreadRowInfo?.Invoke(this, info);
            var row = new GetUIThreadRowEventArgs(typeInfo, info.RowInfo ?? source[index]);
            GetUIThreadRow?.Invoke(this, row);
            return row.UIThreadRow ?? row.RowInfo;
        }

        /// <summary>Reads the rows again: the server-mode list is applied again (it reloads if asked to), then its rows are read.</summary>
        public void Refresh()
        {
            if (source != null)
                Apply();
            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            if (source != null)
                ListServerFree?.Invoke(this, new ListServerGetOrFreeEventArgs { ListServerSource = source });
            source = null;
        }
    }

    /// <summary>The list a grid binds to for an async list server core.</summary>
    public class AsyncListServer2DatacontrollerProxy : DevExpress.Data.Helpers.AsyncListWrapper, IList, ITypedList, IBindingList
    {
        public AsyncListServer2DatacontrollerProxy(AsyncListServerCore core) : base(core)
        {
            core.Refreshed += (s, e) => ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public object this[int index] { get => Server.GetRow(index); set => throw new NotSupportedException(); }
        public int Count => Server.Count;
        public bool IsReadOnly => true;
        public bool IsFixedSize => true;
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public int Add(object value) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public bool Contains(object value) => IndexOf(value) >= 0;
        public int IndexOf(object value)
        {
            for (int i = 0; i < Count; i++)
                if (Equals(this[i], value))
                    return i;
            return -1;
        }
        public void Insert(int index, object value) => throw new NotSupportedException();
        public void Remove(object value) => throw new NotSupportedException();
        public void RemoveAt(int index) => throw new NotSupportedException();
        public void CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
                array.SetValue(this[i], index + i);
        }
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors) => Server.Descriptors;
        public string GetListName(PropertyDescriptor[] listAccessors) => "";

        public event ListChangedEventHandler ListChanged;
        public bool AllowNew => false;
        public bool AllowEdit => true;
        public bool AllowRemove => false;
        public bool SupportsChangeNotification => true;
        public bool SupportsSearching => false;
        public bool SupportsSorting => false;
        public bool IsSorted => false;
        public PropertyDescriptor SortProperty => null;
        public ListSortDirection SortDirection => ListSortDirection.Ascending;
        public object AddNew() => throw new NotSupportedException();
        public void AddIndex(PropertyDescriptor property) { }
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction) => throw new NotSupportedException();
        public int Find(PropertyDescriptor property, object key) => throw new NotSupportedException();
        public void RemoveIndex(PropertyDescriptor property) { }
        public void RemoveSort() => throw new NotSupportedException();
    }
}

namespace DevExpress.Data.Helpers
{
    /// <summary>A list the grid binds to over an async list server; Server reads its rows.</summary>
    public class AsyncListWrapper
    {
        public AsyncListWrapper(DevExpress.Data.Async.Helpers.AsyncListServerCore server) => Server = server;

        public DevExpress.Data.Async.Helpers.AsyncListServerCore Server { get; }
    }
}
