// Stand-in for the server-mode query engine of DevExpress.PivotGrid (DevExpress isn't served): an executor
// over an IQueryable that filters the rows and computes summaries in memory (the criteria through the XPO
// stand-in's evaluator), the query criteria it takes, and the data source a pivot grid binds to over it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.PivotGrid.CriteriaVisitors;
using DevExpress.PivotGrid.DataCalculation;

namespace DevExpress.PivotGrid.DataCalculation
{
    public enum SummaryItemTypeEx { Count, Sum, Min, Max, Average }

    /// <summary>One summary a query asks for.</summary>
    public class AggregationItem
    {
        public AggregationItem(SummaryItemTypeEx summaryType) => SummaryType = summaryType;

        public SummaryItemTypeEx SummaryType { get; }
    }
}

namespace DevExpress.PivotGrid.CriteriaVisitors
{
    /// <summary>The type an expression yields.</summary>
    public class InferredType
    {
        private readonly Type type;

        public InferredType(Type type) => this.type = type;

        public Type GetResultType() => type;
    }

    [Flags]
    public enum CriteriaSyntax { None = 0, Linq = 1 }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>Gives the custom functions criteria may call.</summary>
    public interface ICustomFunctionsProvider
    {
    }
}

namespace DevExpress.PivotGrid.ServerMode
{
    /// <summary>A query of rows: the filter they must meet.</summary>
    public class ServerModeQueryCriteria
    {
        public ServerModeQueryCriteria(CriteriaOperator filter) => Filter = filter;

        public CriteriaOperator Filter { get; }
    }

    /// <summary>A query of summaries of an operand over the rows meeting the filter.</summary>
    public class NestedSummaryServerModeQueryCriteria : ServerModeQueryCriteria
    {
        public NestedSummaryServerModeQueryCriteria(CriteriaOperator filter, CriteriaOperator operand, IEnumerable<AggregationItem> summaryTypes) : base(filter)
        {
            Operand = operand;
            SummaryTypes = summaryTypes.ToList();
        }

        public CriteriaOperator Operand { get; }

        public List<AggregationItem> SummaryTypes { get; }
    }

    /// <summary>The rows a query found.</summary>
    public interface IPivotQueryResult : IEnumerable
    {
    }

    public class ServerModeColumnModel
    {
        public ServerModeColumnModel(string name, Type type)
        {
            Name = name; Type = type;
        }

        public string Name { get; }
        public Type Type { get; }
    }

    /// <summary>Runs a pivot grid's queries.</summary>
    public interface IPivotQueryExecutor
    {
        IPivotQueryResult GetQueryResult(ServerModeQueryCriteria query, CancellationToken cancellationToken);
        IEnumerable GetTypedQueryResult(ServerModeQueryCriteria query, CancellationToken cancellationToken);
        List<object> GetQueryResult(NestedSummaryServerModeQueryCriteria query);
        InferredType DeduceType(CriteriaOperator criteria, bool? exactType);
        IEnumerable<ServerModeColumnModel> GetColumns();
        bool Connected { get; }
        CriteriaSyntax CriteriaSyntax { get; }
        ICustomFunctionsProvider CustomFunctionsProvider { get; }
        IEqualityComparer<T> GetEqualityComparer<T>();
    }

    /// <summary>The data source a pivot grid binds to; its executor answers the queries.</summary>
    public class ServerModeDataSource : IDisposable
    {
        public ServerModeDataSource(IPivotQueryExecutor executor) => Executor = executor;

        public IPivotQueryExecutor Executor { get; private set; }

        public void Dispose() => Executor = null;
    }
}

namespace DevExpress.PivotGrid.ServerMode.Queryable
{
    /// <summary>Answers pivot queries over an IQueryable, in memory.</summary>
    public class QueryableQueryExecutor : IPivotQueryExecutor
    {
        private readonly IQueryable queryable;
        private readonly PropertyDescriptorCollection properties;

        public QueryableQueryExecutor(IQueryable queryable)
        {
            this.queryable = queryable ?? throw new ArgumentNullException(nameof(queryable));
            properties = TypeDescriptor.GetProperties(queryable.ElementType);
        }

        private IEnumerable<object> Rows(CriteriaOperator filter)
        {
            if (ReferenceEquals(filter, null))
                return queryable.Cast<object>().AsEnumerable();
            var evaluator = new ExpressionEvaluator(properties, filter);
            return queryable.Cast<object>().AsEnumerable().Where(r => Equals(evaluator.Evaluate(r), true));
        }

        private sealed class Result : List<object>, IPivotQueryResult
        {
            public Result(IEnumerable<object> rows) : base(rows) { }
        }

        public IPivotQueryResult GetQueryResult(ServerModeQueryCriteria query, CancellationToken cancellationToken) => new Result(Rows(query?.Filter));

        public IEnumerable GetTypedQueryResult(ServerModeQueryCriteria query, CancellationToken cancellationToken) => Rows(query?.Filter).ToList();

        /// <summary>The summaries of the operand's values over the rows; Min, Max and Average over no rows throw, as LINQ does.</summary>
        public List<object> GetQueryResult(NestedSummaryServerModeQueryCriteria query)
        {
            var evaluator = new ExpressionEvaluator(properties, query.Operand);
            List<object> values = Rows(query.Filter).Select(r => evaluator.Evaluate(r)).Where(v => v != null).ToList();
            var result = new List<object>();
            foreach (AggregationItem item in query.SummaryTypes)
            {
                switch (item.SummaryType)
                {
                    case SummaryItemTypeEx.Count: result.Add(values.Count); break;
                    case SummaryItemTypeEx.Sum: result.Add(values.Select(Convert.ToDecimal).Sum()); break;
                    case SummaryItemTypeEx.Min: result.Add(values.Select(Convert.ToDecimal).Min()); break;
                    case SummaryItemTypeEx.Max: result.Add(values.Select(Convert.ToDecimal).Max()); break;
                    case SummaryItemTypeEx.Average: result.Add(values.Select(Convert.ToDecimal).Average()); break;
                }
            }
            return result;
        }

        /// <summary>A property's type for a property operand, else object.</summary>
        public InferredType DeduceType(CriteriaOperator criteria, bool? exactType) =>
            new InferredType(criteria is OperandProperty p && properties.Find(p.PropertyName, false) is PropertyDescriptor d ? d.PropertyType : typeof(object));

        public IEnumerable<ServerModeColumnModel> GetColumns() =>
            properties.Cast<PropertyDescriptor>().Select(p => new ServerModeColumnModel(p.Name, p.PropertyType)).ToList();

        public bool Connected => true;

        public CriteriaSyntax CriteriaSyntax => CriteriaSyntax.Linq;

        public ICustomFunctionsProvider CustomFunctionsProvider => null;

        public IEqualityComparer<T> GetEqualityComparer<T>() => EqualityComparer<T>.Default;
    }
}
