/*
 * A SortedDictionary that adds a virtual Find forwarding to AXExtensionsCore.Find. Its
 * constructors pass their arguments unchanged to the base.
 */
namespace Torravio.Framework
{
    using System.Collections.Generic;

    public class AXSortedDictionary<K, D> : SortedDictionary<K, D>
    {
        public AXSortedDictionary() { }
        public AXSortedDictionary(IDictionary<K, D> dictionary) : base(dictionary) { }
        public AXSortedDictionary(IDictionary<K, D> dictionary, IComparer<K> comparer) : base(dictionary, comparer) { }
        public AXSortedDictionary(IComparer<K> comparer) : base(comparer) { }
        public virtual D Find(K key) => AXExtensionsCore.Find(this, key);
    }
}
