/*
 * Holds a list of values per key on top of a dictionary, for query and header parameters. Adding
 * to a new key creates its list, and later adds append, so repeated values are kept in order. The
 * optional comparer decides key matching, such as case-insensitive header names.
 */
using System.Collections;
using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// A dictionary whose keys each hold a list of values (query parameters, headers).
    /// </summary>
    public class Multimap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, IList<TValue>>>
    {
        private readonly Dictionary<TKey, IList<TValue>> _dictionary;

        public Multimap()
        {
            _dictionary = new Dictionary<TKey, IList<TValue>>();
        }

        public Multimap(IEqualityComparer<TKey> comparer)
        {
            _dictionary = new Dictionary<TKey, IList<TValue>>(comparer);
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException here, where Add would create the key.
        /// </summary>
        public IList<TValue> this[TKey key] => _dictionary[key];

        /// <summary>
        /// This counts distinct keys, not values: one key holding two values gives 1.
        /// </summary>
        public int Count => _dictionary.Count;

        public void Add(TKey key, TValue value)
        {
            if (!_dictionary.TryGetValue(key, out var list))
                _dictionary[key] = list = new List<TValue>();
            list.Add(value);
        }

        public void Add(TKey key, IList<TValue> values)
        {
            foreach (var value in values)
                Add(key, value);
        }

        /// <summary>
        /// Each value of the other map is appended under the same key, so shared keys end up with
        /// both lists joined.
        /// </summary>
        public void Add(Multimap<TKey, TValue> other)
        {
            foreach (var kv in other)
                Add(kv.Key, kv.Value);
        }

        public bool ContainsKey(TKey key) => _dictionary.ContainsKey(key);

        public bool TryGetValue(TKey key, out IList<TValue> values) => _dictionary.TryGetValue(key, out values);

        /// <summary>
        /// The enumerator hands out the stored lists themselves, so changing one changes this map.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator() => _dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
