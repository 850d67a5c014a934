/*
 * Dictionary subclass whose Find returns the stored value, or default(D) instead of throwing when
 * the key is missing.
 */
using System.Collections.Generic;
using System.Collections;

namespace Torravio.Framework;

public class AXDictionary<K, D> : Dictionary<K, D>
{
    public AXDictionary()
    {
    }

    public AXDictionary(IDictionary<K, D> dictionary) : base(dictionary)
    {
    }

    public virtual D Find(K key)
    {
        if (TryGetValue(key, out D value))
        {
            return value;
        }

        return default(D);
    }
}
