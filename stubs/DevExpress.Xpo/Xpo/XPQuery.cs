// Stand-in for DevExpress XPO (not served here): XPQuery<T>, LINQ over the objects of a class in a
// session; the query runs as LINQ to objects over what the session loads from the store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DevExpress.Xpo
{
    public class XPQuery<T> : IOrderedQueryable<T>
    {
        public XPQuery(Session session)
        {
            Session = session;
        }

        public Session Session { get; }

        public Type ElementType => typeof(T);

        public Expression Expression => Expression.Constant(this);

        public IQueryProvider Provider => new XPQueryProvider();

        /// <summary>The stored objects of T in the session.</summary>
        public IEnumerator<T> GetEnumerator() =>
            Session.LoadAll(Session.GetClassInfo(typeof(T)), false).OfType<T>().ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Runs queries built on an XPQuery as LINQ to objects (the XPQuery enumerates its objects).</summary>
        private sealed class XPQueryProvider : IQueryProvider
        {
            public IQueryable CreateQuery(Expression expression) =>
                (IQueryable)Activator.CreateInstance(typeof(EnumerableQuery<>).MakeGenericType(ElementOf(expression.Type)), expression);

            public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new EnumerableQuery<TElement>(expression);

            public object Execute(Expression expression) => ((IQueryProvider)new EnumerableQuery<T>(expression)).Execute(expression);

            public TResult Execute<TResult>(Expression expression) => ((IQueryProvider)new EnumerableQuery<T>(expression)).Execute<TResult>(expression);

            private static Type ElementOf(Type seqType)
            {
                var ienum = seqType.IsGenericType && seqType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                    ? seqType
                    : seqType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
                return ienum?.GetGenericArguments()[0] ?? seqType;
            }
        }
    }
}
