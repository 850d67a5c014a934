/*
 * Declares two attributes and a per-session lookup that finds XPO objects by a case-insensitive
 * unique string key. HybridUniqueCaseInsensitiveIndex holds one accessor per registered type and,
 * grouped by type, a list of the objects it has handed out. Where and FirstOrDefault answer from
 * that list first and query the session only when nothing matches, adding the query results to the
 * list. TryGet goes through the type's accessor, which tries a preloaded index and then a lazy one
 * that queries by the upper-cased property. TryGet requires Register for the type first; Where and
 * FirstOrDefault work without it.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Microsoft.Data.SqlClient;
using Npgsql;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Torravio.Framework
{
    public class GodFunction : Attribute
    {
    }

    public class HasEffectOnAttribute : Attribute
    {
        /// <summary>
        /// Holds the names exactly as passed; it is an empty array when the attribute is used
        /// without arguments.
        /// </summary>
        public string[] Fields;

        public HasEffectOnAttribute(params string[] fields)
        {
            this.Fields = fields;
        }
    }

    public class HybridUniqueCaseInsensitiveIndex
    {
        private readonly Session session;
        /// <summary>
        /// One accessor per type; registering the same type again replaces its accessor.
        /// </summary>
        private readonly Dictionary<Type, ITypeIndexAccessor> indexes =
            new Dictionary<Type, ITypeIndexAccessor>();
        /// <summary>
        /// Objects already returned, per type; duplicates are kept out by a linear Contains check
        /// on each add.
        /// </summary>
        private readonly Dictionary<Type, List<AXDataObject>> objectCache =
            new Dictionary<Type, List<AXDataObject>>();

        public HybridUniqueCaseInsensitiveIndex(Session session)
        {
            this.session = session;
        }

        public void Register<T>(Expression<Func<T, string>> selector)
            where T : AXDataObject
        {
            var accessor = new TypeIndexAccessor<T>(session, selector);
            indexes[typeof(T)] = accessor;
            // Seeds the cache with the loaded index's values, so Where and FirstOrDefault can
            // answer from memory straight away.
            AddToCache(accessor.AllValues);
        }

        public T[] Where<T>(Expression<Func<T, bool>> predicate)
            where T : AXDataObject
        {
            // The predicate is compiled on every call. When at least one cached object matches,
            // only the cached matches are returned and the session is not queried.
            var cachedResults = GetCached<T>().Where(predicate.Compile()).ToArray();

            if (cachedResults.Length > 0)
                return cachedResults;

            // Only reached when the cache has no match; whatever the session query returns is
            // cached for later calls.
            var loaded = session.Query<T>().Where(predicate).ToArray();
            AddToCache(loaded);

            return loaded;
        }

        public T FirstOrDefault<T>(Expression<Func<T, bool>> predicate)
            where T : AXDataObject
        {
            var cached = GetCached<T>().FirstOrDefault(predicate.Compile());

            if (cached != null)
                return cached;

            var loaded = session.Query<T>().FirstOrDefault(predicate);

            // A null result is not cached, so the next call with the same predicate queries again.
            if (loaded != null)
                AddToCache(new[] { loaded });

            return loaded;
        }

        public bool TryGet<T>(string key, out T value)
            where T : AXDataObject
        {
            // Throws InvalidOperationException for a type that has not been registered.
            if (!indexes.TryGetValue(typeof(T), out var accessor))
                throw new InvalidOperationException($"Type {typeof(T).Name} is not registered.");

            if (accessor.TryGet(key, out var obj))
            {
                // The accessor works with AXDataObject, so the cast goes through object to reach
                // T.
                value = (T)(object)obj;
                AddToCache(new[] { value });
                return true;
            }

            value = default!;
            return false;
        }

        private IEnumerable<T> GetCached<T>()
            where T : AXDataObject
        {
            if (!objectCache.TryGetValue(typeof(T), out var values))
                return Enumerable.Empty<T>();
            return values.Cast<T>();
        }

        private void AddToCache<T>(IEnumerable<T> values)
            where T : AXDataObject
        {
            if (values == null)
                return;

            if (!objectCache.TryGetValue(typeof(T), out var cache))
            {
                cache = new List<AXDataObject>();
                objectCache[typeof(T)] = cache;
            }

            foreach (var value in values)
            {
                // Nulls are skipped, and Contains uses the objects' Equals to avoid adding an
                // object twice.
                if (value != null && !cache.Contains(value))
                    cache.Add(value);
            }
        }

        private class TypeIndexAccessor<T> : ITypeIndexAccessor
            where T : AXDataObject
        {
            private readonly Session session;
            private readonly UniqueCaseInsensitiveIndex<T> loadedIndex;
            private readonly LazyUniqueCaseInsensitiveIndex<T> lazyIndex;

            public TypeIndexAccessor(
                Session session,
                Expression<Func<T, string>> selector)
            {
                this.session = session;

                loadedIndex = new UniqueCaseInsensitiveIndex<T>(
                    session,
                    selector.Compile());

                var propertyInfo = selector.GetPropertyInfo<T, string>();

                // If GetPropertyInfo finds no property in the selector, construction fails here,
                // after the loaded index has already been built.
                if (propertyInfo == null)
                {
                    throw new InvalidOperationException(
                        $"Selector for type {typeof(T).Name} must point to a property.");
                }

                lazyIndex = new LazyUniqueCaseInsensitiveIndex<T>(
                    propertyInfo.Name);
            }

            public IEnumerable<T> AllValues => loadedIndex.Values;

            public bool TryGet(string key, out AXDataObject value)
            {
                value = null;

                // Null, empty or whitespace keys return false without touching either index or the
                // session.
                if (string.IsNullOrWhiteSpace(key))
                    return false;

                var found = loadedIndex.Find(key);

                if (found == null)
                {
                    // Passing false means a miss creates no new object; the lazy index only
                    // queries the session.
                    found = lazyIndex.Find(session, key, false);

                    if (found != null)
                    {
                        // A hit from the lazy stage is added to the loaded index under the
                        // upper-cased key, so "abc" is stored as "ABC" and the next lookup is
                        // answered by the first stage. The ContainsKey guard prevents a duplicate
                        // add.
                        var upperKey = key.ToUpper();

                        if (!loadedIndex.ContainsKey(upperKey))
                            loadedIndex.Add(upperKey, found);
                    }
                }

                if (found == null)
                    return false;

                value = found;
                return true;
            }
        }

        private interface ITypeIndexAccessor
        {
            bool TryGet(string key, out AXDataObject value);
        }
    }
}
