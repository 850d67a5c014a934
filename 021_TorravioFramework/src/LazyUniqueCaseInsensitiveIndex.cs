/*
 * Caches objects of type D under upper-cased string keys and loads them from the session on the
 * first lookup. A lookup first checks the dictionary through Find with the upper-cased key. On a
 * miss it queries for an object whose key property, upper-cased, equals the upper-cased key. When
 * still not found and creation is allowed, it makes a new object holding the key. Any object
 * obtained is stored under the upper-cased key.
 */
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Torravio.Framework
{
    public class LazyUniqueCaseInsensitiveIndex<D> : AXDictionary<string, D> where D : AXDataObject
    {
        Expression<Func<D, bool>> predicate(string key)
        {
            var parameter = Expression.Parameter(typeof(D));
            // Builds x => x.<keyProperty>.ToUpper() == KEY, so the comparison runs in the session
            // query rather than in memory.
            return Expression.Lambda<Func<D, bool>>(Expression.Equal(Expression.Call(Expression.Property(parameter, keyProperty), "ToUpper", null), Expression.Constant(key)), parameter);
        }
        private string keyProperty;

        public LazyUniqueCaseInsensitiveIndex(string keyProperty)
        {
            this.keyProperty = keyProperty;
        }
        public D Find(Session session, string key, bool createIfNotFound = true)
        {
            // A null key returns null without querying or creating anything.
            if (key == null) return null;
            D value = Find(key.ToUpper());
            if (value == null)
            {
                // The query compares the upper-cased stored property with the upper-cased key, so it finds
                // stored values in any case.
                value = session.Query<D>().FirstOrDefault(predicate(key.ToUpper()));
                if ((value == null) && createIfNotFound)
                {
                    // The new object is made through a constructor taking the Session. It keeps
                    // the key in its original casing, so "abc" is stored as "abc" but cached as
                    // "ABC". If keyProperty is not a persistent member, the ?. leaves the object
                    // without a key.
                    value = Activator.CreateInstance(typeof(D), session) as D;
                    value.ClassInfo.GetPersistentMember(keyProperty)?.SetValue(value, key);
                }
                if (value != null)
                {
                    key = key.ToUpper();
                    this.Add(key, value);
                }
            }
            return value;
        }
    }
}
