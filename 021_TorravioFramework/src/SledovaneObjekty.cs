/*
 * Keeps IAXObject items in a List that defines order, count and enumeration, with a HashSet kept
 * alongside so Contains is fast. The set mirrors the list only while each item appears once. The
 * first Add, Insert or indexer assignment that meets an item already in the set switches the
 * collection into duplicate mode. From then on Contains scans the list and removals stop touching
 * the set, because removing one copy from the set would hide the copies left. Only Clear leaves
 * duplicate mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework;

/// <summary>
/// Seznam IAXObject zachovávající pořadí, s rychlým vyhledáváním přes HashSet, dokud se v něm neobjeví duplicita.
/// </summary>
public sealed class SledovaneObjekty : IList<IAXObject>, ICollection
{
    private readonly List<IAXObject> _poradi = new();

    private readonly HashSet<IAXObject> _index = new();

    /// <summary>
    /// Stays true after the duplicates are removed, until Clear.
    /// </summary>
    private bool _duplicita;

    // --- ICollection ---
    public bool Contains(IAXObject item)
        => _duplicita ? _poradi.Contains(item) : _index.Contains(item);

    public void Add(IAXObject item)
    {
        _poradi.Add(item);
        // Když Add vrátí false (objekt už v indexu byl), znamená to duplicitu.
        if (!_index.Add(item)) _duplicita = true;
    }

    public bool Remove(IAXObject item)
    {
        var removed = _poradi.Remove(item);
        // In duplicate mode the set is left stale, since it is no longer read.
        if (removed && !_duplicita) _index.Remove(item);
        return removed;
    }

    public void Clear()
    {
        _poradi.Clear();
        _index.Clear();
        _duplicita = false;
    }

    public int Count => _poradi.Count;

    public bool IsReadOnly => false;

    // --- IList ---
    public IAXObject this[int index]
    {
        get => _poradi[index];
        set
        {
            // Pokud není v režimu duplicit, udržíme index konzistentní se seznamem.
            if (!_duplicita)
            {
                // For list [a, b], assigning a at index 1 removes b from the set and then fails to
                // add a, so duplicate mode starts. Assigning an item to its own slot removes it
                // and adds it back without change.
                _index.Remove(_poradi[index]);
                if (!_index.Add(value)) _duplicita = true;
            }
            _poradi[index] = value;
        }
    }

    public int IndexOf(IAXObject item) => _poradi.IndexOf(item);

    public void Insert(int index, IAXObject item)
    {
        _poradi.Insert(index, item);
        if (!_index.Add(item)) _duplicita = true;
    }

    public void RemoveAt(int index)
    {
        var item = _poradi[index];
        _poradi.RemoveAt(index);
        if (!_duplicita) _index.Remove(item);
    }

    public void CopyTo(IAXObject[] array, int arrayIndex) => _poradi.CopyTo(array, arrayIndex);

    /// <summary>
    /// Returns a new list, so changing it does not alter this collection.
    /// </summary>
    public List<IAXObject> ToList() => _poradi.ToList();

    // --- Enumerable ---
    public IEnumerator<IAXObject> GetEnumerator() => _poradi.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => _poradi.GetEnumerator();

    // --- ICollection (non-generic) ---
    void ICollection.CopyTo(System.Array array, int index) => ((System.Collections.ICollection)_poradi).CopyTo(array, index);
    bool ICollection.IsSynchronized => false;
    object ICollection.SyncRoot => ((System.Collections.ICollection)_poradi).SyncRoot;
}
