// Stand-in for DevExpress.Data (not served here): the server-mode list contract (IListServer) and its
// descriptors, grid column enums of DevExpress.Data, and the LINQ server-mode source whose list is a
// runtime wrapper the project supplies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }

    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public enum ColumnSortOrder { None, Ascending, Descending }

    public class ServerModeOrderDescriptor
    {
        public ServerModeOrderDescriptor(CriteriaOperator sortExpression, bool isDesc)
        {
            SortExpression = sortExpression;
            IsDesc = isDesc;
        }

        public CriteriaOperator SortExpression { get; }
        public bool IsDesc { get; }
    }

    public class ServerModeSummaryDescriptor
    {
        public ServerModeSummaryDescriptor(CriteriaOperator summaryExpression, Aggregate summaryType)
        {
            SummaryExpression = summaryExpression;
            SummaryType = summaryType;
        }

        public CriteriaOperator SummaryExpression { get; }
        public Aggregate SummaryType { get; }
    }

    public class ServerModeExceptionThrownEventArgs : EventArgs
    {
        public ServerModeExceptionThrownEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
    }

    public class ServerModeInconsistencyDetectedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    /// <summary>One group of a grouped server-mode list.</summary>
    public class ListSourceGroupInfo
    {
        public int Level { get; set; }
        public object GroupValue { get; set; }
        public int ChildDataRowCount { get; set; }
        public object AuxValue { get; set; }
        public virtual List<object> Summary => null;
    }

    /// <summary>A list that filters, sorts, groups and summarizes its rows itself, as the grid asks.</summary>
    public interface IListServer : IList
    {
        event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;
        event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;

        void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor[]> sortInfo, int groupCount,
            ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfo);

        void Refresh();
        int FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop);
        int LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp);
        IList GetAllFilteredAndSortedRows();
        List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup);
        int GetRowIndexByKey(object key);
        object GetRowKey(int index);
        List<object> GetTotalSummary();
        bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, CancellationToken cancellationToken);
    }
}

namespace DevExpress.Data.Linq
{
    using DevExpress.Data.Linq.Helpers;

    /// <summary>A data source that gives a grid its queryable's rows through a server-mode list.</summary>
    public class LinqServerModeSource : Component, IListSource, ILinqServerModeFrontEndOwner
    {
        private LinqServerModeFrontEnd list;
        private IQueryable queryableSource;

        public IQueryable QueryableSource
        {
            get => queryableSource;
            set
            {
                queryableSource = value;
                list = null;
            }
        }

        public Type ElementType => QueryableSource?.ElementType;

        protected virtual LinqServerModeFrontEnd CreateList() => new LinqServerModeFrontEnd(this);

        public void Reload() => list = null;

        bool IListSource.ContainsListCollection => false;

        IList IListSource.GetList() => list ??= CreateList();
    }

    /// <summary>Turns criteria into a LINQ predicate (evaluated on each element).</summary>
    public class CriteriaToExpressionConverter
    {
        internal System.Linq.Expressions.LambdaExpression Convert(Type elementType, CriteriaOperator criteria)
        {
            var evaluator = new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(TypeDescriptor.GetProperties(elementType), criteria);
            var parameter = System.Linq.Expressions.Expression.Parameter(elementType, "x");
            var fit = typeof(DevExpress.Data.Filtering.Helpers.ExpressionEvaluator).GetMethod(nameof(evaluator.Fit), new[] { typeof(object) });
            // The predicate calls an in-memory evaluator on each element, so a provider that
            // translates expressions, as to SQL, cannot turn it into its own query, unlike
            // DevExpress's converter, which builds the predicate from the criteria's operators.
            var body = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Constant(evaluator), fit,
                System.Linq.Expressions.Expression.Convert(parameter, typeof(object)));
            return System.Linq.Expressions.Expression.Lambda(body, parameter);
        }
    }
}

namespace DevExpress.Data.Linq.Helpers
{
    public interface ILinqServerModeFrontEndOwner
    {
        Type ElementType { get; }
        IQueryable QueryableSource { get; }
    }

    /// <summary>The list a LinqServerModeSource hands out: every call goes to its runtime wrapper.</summary>
    public class LinqServerModeFrontEnd : IList, ITypedList
    {
        private IListServer wrapper;

        public LinqServerModeFrontEnd(ILinqServerModeFrontEndOwner owner)
        {
            Owner = owner;
        }

        public ILinqServerModeFrontEndOwner Owner { get; }

        /// <summary>The list the rows come from; by default the queryable's rows, loaded at once.</summary>
        protected virtual IListServer CreateRuntimeWrapper() => new QueryableList(Owner.QueryableSource);

        protected IListServer Wrapper => wrapper ??= CreateRuntimeWrapper();

        public int Count => Wrapper.Count;
        public object this[int index] { get => Wrapper[index]; set => Wrapper[index] = value; }
        public IEnumerator GetEnumerator() => Wrapper.GetEnumerator();
        public bool IsReadOnly => true;
        public bool IsFixedSize => true;
        public object SyncRoot => this;
        public bool IsSynchronized => false;
        public int Add(object value) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public bool Contains(object value) => Wrapper.Contains(value);
        public int IndexOf(object value) => Wrapper.IndexOf(value);
        public void Insert(int index, object value) => throw new NotSupportedException();
        public void Remove(object value) => throw new NotSupportedException();
        public void RemoveAt(int index) => throw new NotSupportedException();
        public void CopyTo(Array array, int index) => Wrapper.CopyTo(array, index);

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) => Owner.ElementType?.Name;

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) =>
            Wrapper is ITypedList typed ? typed.GetItemProperties(listAccessors)
            : Owner.ElementType == null ? new PropertyDescriptorCollection(new PropertyDescriptor[0]) : TypeDescriptor.GetProperties(Owner.ElementType);

        /// <summary>The rows of a queryable, filtered and sorted in memory.</summary>
        private sealed class QueryableList : ArrayList, IListServer
        {
            private readonly IQueryable source;

            public QueryableList(IQueryable source)
            {
                this.source = source;
                Load(null, null);
            }

            private void Load(CriteriaOperator filter, ICollection<ServerModeOrderDescriptor[]> sortInfo)
            {
                Clear();
                if (source == null) return;
                // The whole queryable is read into memory on each load and filtered and sorted
                // there, unlike DevExpress's LinqServerModeSource, which has the query provider
                // filter and sort and fetches rows as the grid needs them.
                IEnumerable<object> rows = source.Cast<object>().ToList();
                if (!ReferenceEquals(filter, null))
                {
                    var ev = new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(TypeDescriptor.GetProperties(source.ElementType), filter);
                    rows = rows.Where(ev.Fit);
                }
                IOrderedEnumerable<object> ordered = null;
                foreach (var d in sortInfo?.SelectMany(x => x) ?? Enumerable.Empty<ServerModeOrderDescriptor>())
                {
                    var ev = new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(TypeDescriptor.GetProperties(source.ElementType), d.SortExpression);
                    Func<object, object> key = ev.Evaluate;
                    ordered = ordered == null
                        ? (d.IsDesc ? rows.OrderByDescending(key, Comparer<object>.Default) : rows.OrderBy(key, Comparer<object>.Default))
                        : (d.IsDesc ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default));
                }
                AddRange((ordered ?? rows).ToList());
            }

            /// <summary>
            /// Neither event is ever raised in this stub and subscriptions are dropped, while
            /// DevExpress's server-mode lists raise ExceptionThrown when a query fails.
            /// </summary>
            public event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown { add { } remove { } }
            public event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected { add { } remove { } }

            /// <summary>
            /// Grouping and summaries are ignored here: only the filter and sort take effect, and
            /// GetGroupInfo and GetTotalSummary give empty lists, where a DevExpress server-mode
            /// list computes groups and totals in the query.
            /// </summary>
            public void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor[]> sortInfo, int groupCount,
                ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfo) =>
                Load(filterCriteria, sortInfo);

            public void Refresh() => Load(null, null);
            /// <summary>
            /// Incremental search and locating by value give -1 (not found) in this stub, unlike
            /// the library's lists, which search the rows.
            /// </summary>
            public int FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop) => -1;
            public int LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp) => -1;
            public IList GetAllFilteredAndSortedRows() => this;
            public List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup) => new List<ListSourceGroupInfo>();
            public int GetRowIndexByKey(object key) => IndexOf(key);
            /// <summary>
            /// The row object itself serves as its key here, where LinqServerModeSource reads the
            /// key through its KeyExpression property.
            /// </summary>
            public object GetRowKey(int index) => this[index];
            public List<object> GetTotalSummary() => new List<object>();
            public bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, CancellationToken cancellationToken) => true;
        }
    }

    public static class CriteriaToQueryableExtender
    {
        /// <summary>The queryable restricted to the elements that fit the criteria (unchanged when there is none).</summary>
        public static IQueryable AppendWhere(this IQueryable queryable, CriteriaToExpressionConverter converter, CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) return queryable;
            var predicate = converter.Convert(queryable.ElementType, criteria);
            var where = typeof(Queryable).GetMethods()
                .First(m => m.Name == nameof(Queryable.Where) && m.GetParameters()[1].ParameterType.GetGenericArguments()[0].GetGenericArguments().Length == 2)
                .MakeGenericMethod(queryable.ElementType);
            return (IQueryable)where.Invoke(null, new object[] { queryable, predicate });
        }
    }
}
