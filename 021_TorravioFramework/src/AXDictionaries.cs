/*
 * Builds in-memory lookups from a key to a persistent object over objects loaded through an XPO
 * Session. Each index keeps the first object seen for each non-null key and ignores later
 * duplicates. The case-insensitive index stores keys upper-cased, and its Find and TryGetValue
 * upper-case the key they are given in the same way.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Torravio.Framework;

public class UniqueCaseInsensitiveIndex<D> : AXDictionary<string, D> where D : AXDataObject
{
  public UniqueCaseInsensitiveIndex(Session session, Func<D, string> selector)
  {
    LoadIndex(session.Query<D>(), selector);
  }

  /// <summary>
  /// wherePredicate is a Func rather than an Expression, so this Where runs in memory over every
  /// object the query loads.
  /// </summary>
  public UniqueCaseInsensitiveIndex(Session session, Func<D, string> selector, Func<D, bool> wherePredicate)
  {
    LoadIndex(session.Query<D>().Where(wherePredicate), selector);
  }

  /// <summary>
  /// Loads only objects whose key property is in keys, querying in blocks of 1000 with an IN
  /// criterion on the property the selector names; for 2500 keys, iterations 0, 1 and 2 query
  /// blocks of 1000, 1000 and 500. If GetPropertyInfo returns null, no query runs and the index
  /// stays empty.
  /// </summary>
  public UniqueCaseInsensitiveIndex(Session session, Expression<Func<D, string>> selector, string[] keys)
  {
    int blockSize = 1000;

    int iteration = 0;

    string[] take = keys.Skip(iteration * blockSize).Take(blockSize).ToArray();

    var info = session.GetClassInfo<D>();

    XPCollection<D> collection = new XPCollection<D>(session);

    var keyPropertyInfo = selector.GetPropertyInfo();

    if (keyPropertyInfo != null)
    {
      collection.Criteria = new InOperator(keyPropertyInfo.Name, take);
      collection.SkipReturnedObjects = iteration * blockSize;
      collection.TopReturnedObjects = blockSize;

      while (iteration * blockSize < keys.Length)
      {
        if (collection.Count > 0)
        {
          LoadIndex(collection, selector.Compile());
        }
        iteration++;
        collection = new XPCollection<D>(session);
        take = keys.Skip(iteration * blockSize).Take(blockSize).ToArray();
        collection.Criteria = new InOperator(keyPropertyInfo.Name, take);
      }
    }
  }

  /// <summary>
  /// Null keys are skipped; "abc" and "Abc" both become "ABC", so only the first of the two is
  /// kept.
  /// </summary>
  public void LoadIndex(IEnumerable<D> query, Func<D, string> selector)
  {
    foreach (var item in query)
    {
      var key = selector(item);
      if (key is not null)
      {
        key = key.ToUpper();
        if (!ContainsKey(key))
          this.Add(key, item);
      }
    }
  }

  /// <summary>
  /// A null key yields default instead of being upper-cased.
  /// </summary>
  public override D Find(string key) => key is not null ? base.Find(key.ToUpper()) : default;

  public bool TryGetValue(string key, out D value)
  {
    if (key is null)
    {
      value = default;
      return false;
    }
    return base.TryGetValue(key.ToUpper(), out value);
  }
}

public class UniqueIndex<K, D> : AXDictionary<K, D> where D : AXDataObject
{
  public UniqueIndex(Session session, Func<D, K> selector)
  {
    foreach (var item in session.Query<D>())
    {
      var key = selector(item);
      if (key is not null)
      {
        if (!this.ContainsKey(key))
          this.Add(key, item);
      }
    }
  }

  /// <summary>
  /// Same first-wins rule as the other constructor, with keys compared exactly as the selector
  /// returns them; criteria is an Expression, so the filter goes into the query.
  /// </summary>
  public UniqueIndex(Session session, Func<D, K> selector, Expression<Func<D, bool>> criteria)
  {
    foreach (var item in session.Query<D>().Where(criteria))
    {
      var key = selector(item);
      if (key is not null)
      {
        if (!base.ContainsKey(key))
          this.Add(key, item);
      }
    }
  }
}
