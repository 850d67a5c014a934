// Stand-in for DevExpress XPO (not served here): XPQuery<T>, LINQ over the objects of a class in a
// session; the query runs as LINQ to objects over what the session loads from the store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace DevExpress.Xpo
{
    public partial class XPQuery<T> : IOrderedQueryable<T>
    {
        public XPQuery(Session session)
        {
            Session = session;
        }

        /// <summary>With inTransaction, the session's new objects that are not written yet count too.</summary>
        public XPQuery(Session session, bool inTransaction) : this(session)
        {
            InTransaction = inTransaction;
        }

        public Session Session { get; }

        private bool InTransaction { get; }

        public Type ElementType => typeof(T);

        public Expression Expression => Expression.Constant(this);

        public IQueryProvider Provider => new XPQueryProvider();

        /// <summary>The stored objects of T in the session.</summary>
        public IEnumerator<T> GetEnumerator() =>
            Session.LoadAll(Session.GetClassInfo(typeof(T)), false)
                .Concat(InTransaction ? Session.NewObjectsOf(Session.GetClassInfo(typeof(T))) : Enumerable.Empty<PersistentBase>())
                .OfType<T>().ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>The objects loaded now, as a LINQ to objects source.</summary>
        internal IQueryable Load() => new EnumerableQuery<T>(this.ToList());

        /// <summary>Runs queries built on an XPQuery as LINQ to objects over the objects it loads.</summary>
        private sealed class XPQueryProvider : IQueryProvider
        {
            public IQueryable CreateQuery(Expression expression) =>
                (IQueryable)Activator.CreateInstance(typeof(XPQueryable<>).MakeGenericType(ElementOf(expression.Type)), this, expression);

            public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new XPQueryable<TElement>(this, expression);

            public object Execute(Expression expression)
            {
                var loaded = new SourceLoader().Visit(expression);
                return ((IQueryProvider)new EnumerableQuery<T>(loaded)).Execute(loaded);
            }

            public TResult Execute<TResult>(Expression expression)
            {
                var loaded = new SourceLoader().Visit(expression);
                try
                {
                    return ((IQueryProvider)new EnumerableQuery<TResult>(loaded)).Execute<TResult>(loaded);
                }
                catch (InvalidOperationException) when (expression is MethodCallExpression m && (m.Method.Name == "Max" || m.Method.Name == "Min" || m.Method.Name == "Average"))
                {
                    // As the store aggregates: Max, Min or Average of no objects is empty, read as the type's default.
                    return default;
                }
            }

            private static Type ElementOf(Type seqType)
            {
                var ienum = seqType.IsGenericType && seqType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                    ? seqType
                    : seqType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
                return ienum?.GetGenericArguments()[0] ?? seqType;
            }
        }

        /// <summary>
        /// Puts the loaded objects in place of each XPQuery in an expression; as the store evaluates a
        /// query, a member reached through a null reference is null (a value type's default).
        /// </summary>
        private sealed class SourceLoader : ExpressionVisitor
        {
            protected override Expression VisitMember(MemberExpression node)
            {
                var target = Visit(node.Expression);
                if (target == null || target.Type.IsValueType || target is ParameterExpression || !UsesParameter(target))
                    return node.Update(target);
                var value = Expression.Variable(target.Type);
                return Expression.Block(node.Type, new[] { value }, Expression.Assign(value, target),
                    Expression.Condition(Expression.ReferenceEqual(value, Expression.Constant(null, target.Type)),
                        Expression.Default(node.Type), node.Update(value)));
            }

            /// <summary>As the store aggregates: a Max, Min or Average of no objects inside the query is empty, read as the type's default.</summary>
            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                var call = (MethodCallExpression)base.VisitMethodCall(node);
                if (call.Method.DeclaringType != typeof(Enumerable) || !(call.Method.Name == "Max" || call.Method.Name == "Min" || call.Method.Name == "Average")
                    || !call.Type.IsValueType || Nullable.GetUnderlyingType(call.Type) != null || !UsesParameter(call))
                    return call;
                var source = call.Arguments[0];
                var element = new[] { source.Type }.Concat(source.Type.GetInterfaces())
                    .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
                var value = Expression.Variable(source.Type);
                return Expression.Block(call.Type, new[] { value }, Expression.Assign(value, source),
                    Expression.Condition(Expression.Call(typeof(Enumerable), nameof(Enumerable.Any), new[] { element }, value),
                        call.Update(null, new[] { value }.Concat(call.Arguments.Skip(1))), Expression.Default(call.Type)));
            }

            /// <summary>True for a part read from a lambda's parameter (not a value the query captures).</summary>
            private static bool UsesParameter(Expression e)
            {
                var finder = new ParameterFinder();
                finder.Visit(e);
                return finder.Found;
            }

            private sealed class ParameterFinder : ExpressionVisitor
            {
                public bool Found;
                protected override Expression VisitParameter(ParameterExpression node)
                {
                    Found = true;
                    return node;
                }
            }

            protected override Expression VisitConstant(ConstantExpression node)
            {
                if (node.Value != null && node.Value.GetType().IsGenericType && node.Value.GetType().GetGenericTypeDefinition() == typeof(XPQuery<>))
                {
                    var loaded = (IQueryable)node.Value.GetType().GetMethod(nameof(Load), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(node.Value, null);
                    return Expression.Constant(loaded, typeof(IQueryable<>).MakeGenericType(loaded.ElementType));
                }
                return base.VisitConstant(node);
            }
        }

        /// <summary>A query built on an XPQuery; it runs when enumerated.</summary>
        private sealed class XPQueryable<TElement> : IOrderedQueryable<TElement>
        {
            public XPQueryable(IQueryProvider provider, Expression expression)
            {
                Provider = provider;
                Expression = expression;
            }

            public Type ElementType => typeof(TElement);
            public Expression Expression { get; }
            public IQueryProvider Provider { get; }

            public IEnumerator<TElement> GetEnumerator() =>
                ((IEnumerable<TElement>)new EnumerableQuery<TElement>(new SourceLoader().Visit(Expression))).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    /// <summary>Queries over a session, and their async forms (which run at once here).</summary>
    public static class XPQueryExtensions
    {
        public static XPQuery<T> Query<T>(this Session session) => new XPQuery<T>(session);

        public static Task<List<T>> ToListAsync<T>(this IQueryable<T> query, CancellationToken cancellationToken = default) =>
            Task.FromResult(query.ToList());

        public static Task<T[]> ToArrayAsync<T>(this IQueryable<T> query, CancellationToken cancellationToken = default) =>
            Task.FromResult(query.ToArray());

        public static Task<T> FirstOrDefaultAsync<T>(this IQueryable<T> query, CancellationToken cancellationToken = default) =>
            Task.FromResult(query.FirstOrDefault());

        public static Task<T> FirstOrDefaultAsync<T>(this IQueryable<T> query, Expression<Func<T, bool>> predicate, CancellationToken cancellationToken = default) =>
            Task.FromResult(query.FirstOrDefault(predicate));

        public static Task<Dictionary<TKey, T>> ToDictionaryAsync<T, TKey>(this IQueryable<T> query, Func<T, TKey> keySelector,
            CancellationToken cancellationToken = default) =>
            Task.FromResult(query.ToDictionary(keySelector));

        public static Task<Dictionary<TKey, TElement>> ToDictionaryAsync<T, TKey, TElement>(this IQueryable<T> query, Func<T, TKey> keySelector,
            Func<T, TElement> elementSelector, CancellationToken cancellationToken = default) =>
            Task.FromResult(query.ToDictionary(keySelector, elementSelector));

        /// <summary>
        /// The query restricted to the elements that fit a criteria (unchanged when there is none):
        /// persistent objects are evaluated as the session evaluates them (paths, aliases, collections),
        /// other elements (projections, groups) by their properties.
        /// </summary>
        public static IQueryable<T> AddWherePart<T>(IQueryable<T> query, DevExpress.Data.Filtering.CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) return query;
            var evaluator = typeof(PersistentBase).IsAssignableFrom(typeof(T))
                ? XpoEvaluation.CreateEvaluator(criteria)
                : new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(System.ComponentModel.TypeDescriptor.GetProperties(typeof(T)), criteria);
            return query.Where(x => evaluator.Fit(x));
        }
    }
}
