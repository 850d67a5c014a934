/*
 * Decorates a pivot grid server-mode query executor and forwards every member to it unchanged,
 * except nested summary queries. When such a query fails because a LINQ aggregate ran over an
 * empty sequence, and every requested summary is Sum or Count, a result of zeros is built instead
 * of passing the exception on. Count yields integer 0, and Sum yields the zero value of the
 * operand type, which is deduced through the wrapped executor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.PivotGrid.CriteriaVisitors;
using DevExpress.PivotGrid.DataCalculation;
using DevExpress.PivotGrid.ServerMode;
using DevExpress.PivotGrid.ServerMode.Queryable;

namespace Torravio.Win.Controls {
    internal sealed class EmptySafeQueryableQueryExecutor : IPivotQueryExecutor {
        readonly IPivotQueryExecutor inner;

        public EmptySafeQueryableQueryExecutor(IQueryable queryable)
            : this(new QueryableQueryExecutor(queryable)) { }

        internal EmptySafeQueryableQueryExecutor(IPivotQueryExecutor inner) {
            this.inner = inner ?? throw new System.ArgumentNullException(nameof(inner));
        }

        public IPivotQueryResult GetQueryResult(ServerModeQueryCriteria query, CancellationToken cancellationToken) {
            return inner.GetQueryResult(query, cancellationToken);
        }

        public IEnumerable GetTypedQueryResult(ServerModeQueryCriteria query, CancellationToken cancellationToken) {
            return inner.GetTypedQueryResult(query, cancellationToken);
        }

        /// <summary>
        /// The filter runs before the catch body, so any other InvalidOperationException, or one
        /// from a query that also asks for another summary kind, propagates to the caller.
        /// </summary>
        public List<object> GetQueryResult(NestedSummaryServerModeQueryCriteria query) {
            try {
                return inner.GetQueryResult(query);
            }
            catch (System.InvalidOperationException e) when (IsEmptyNestedSummaryResult(e) && CanCreateEmptySummaryResult(query)) {
                var operandType = GetOperandType(query.Operand);
                // One value is produced per requested summary, in the same order as SummaryTypes.
                return query.SummaryTypes
                    .Select(summary => GetEmptySummaryValue(summary, operandType))
                    .ToList();
            }
        }

        /// <summary>
        /// Falls back to decimal when type deduction throws for any reason.
        /// </summary>
        System.Type GetOperandType(CriteriaOperator operand) {
            try {
                var type = inner.DeduceType(operand, true);
                return type.GetResultType();
            }
            catch {
                return typeof(decimal);
            }
        }

        /// <summary>
        /// The null branch is not reached from the catch above, which admits only Sum and Count.
        /// </summary>
        static object GetEmptySummaryValue(AggregationItem summary, System.Type operandType) {
            switch (summary.SummaryType) {
                case SummaryItemTypeEx.Count:
                    return 0;
                case SummaryItemTypeEx.Sum:
                    return CreateZero(operandType);
                default:
                    return null;
            }
        }

        static bool CanCreateEmptySummaryResult(NestedSummaryServerModeQueryCriteria query) {
            return query.SummaryTypes.All(summary =>
                summary.SummaryType == SummaryItemTypeEx.Sum ||
                summary.SummaryType == SummaryItemTypeEx.Count);
        }

        /// <summary>
        /// Unwraps nullable types, e.g. int? gives int 0; reference types give decimal 0.
        /// </summary>
        static object CreateZero(System.Type type) {
            type = System.Nullable.GetUnderlyingType(type) ?? type;
            if (!type.IsValueType)
                return 0m;
            return System.Activator.CreateInstance(type);
        }

        /// <summary>
        /// Recognizes the empty-sequence error by requiring a System.Linq source, then either the
        /// throwing method's name or the exact message text.
        /// </summary>
        static bool IsEmptyNestedSummaryResult(System.InvalidOperationException ex) {
            if (ex.Source != "System.Linq")
                return false;
            var targetSiteName = ex.TargetSite?.Name;
            return targetSiteName == "ThrowNoElementsException" ||
                   ex.Message == "Sequence contains no elements";
        }

        public InferredType DeduceType(CriteriaOperator criteria, bool? exactType) {
            return inner.DeduceType(criteria, exactType);
        }

        public IEnumerable<ServerModeColumnModel> GetColumns() {
            return inner.GetColumns();
        }

        public bool Connected => inner.Connected;

        public CriteriaSyntax CriteriaSyntax => inner.CriteriaSyntax;

        public ICustomFunctionsProvider CustomFunctionsProvider => inner.CustomFunctionsProvider;

        public IEqualityComparer<T> GetEqualityComparer<T>() {
            return inner.GetEqualityComparer<T>();
        }
    }
}
