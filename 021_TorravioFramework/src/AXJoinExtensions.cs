using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework;

/// <summary>
/// Full outer join of two sequences by a key: every key of either side gives its pairs, and a key
/// found on one side only is paired with the other side's default. Written from its callers (the
/// VAT return comparison and the accounting check reports).
/// </summary>
public static class AXJoinExtensions
{
    public static IEnumerable<TResult> FullOuterJoin<TA, TB, TKey, TResult>(this IEnumerable<TA> a, IEnumerable<TB> b,
        Func<TA, TKey> selectKeyA, Func<TB, TKey> selectKeyB, Func<TA, TB, TKey, TResult> projection,
        TA defaultA = default, TB defaultB = default, IEqualityComparer<TKey> cmp = null)
    {
        return FullOuterJoin(a, b, selectKeyA, selectKeyB, projection, _ => defaultA, _ => defaultB, cmp);
    }

    /// <summary>As above, the missing side made from the key.</summary>
    public static IEnumerable<TResult> FullOuterJoin<TA, TB, TKey, TResult>(this IEnumerable<TA> a, IEnumerable<TB> b,
        Func<TA, TKey> selectKeyA, Func<TB, TKey> selectKeyB, Func<TA, TB, TKey, TResult> projection,
        Func<TKey, TA> defaultA, Func<TKey, TB> defaultB, IEqualityComparer<TKey> cmp = null)
    {
        cmp = cmp ?? EqualityComparer<TKey>.Default;
        var alookup = a.ToLookup(selectKeyA, cmp);
        var blookup = b.ToLookup(selectKeyB, cmp);
        var keys = new List<TKey>();
        var seen = new HashSet<TKey>(cmp);
        foreach (var key in alookup.Select(g => g.Key).Concat(blookup.Select(g => g.Key)))
        {
            if (seen.Add(key)) keys.Add(key);
        }
        foreach (var key in keys)
        {
            var xa = alookup.Contains(key) ? alookup[key] : new[] { defaultA(key) };
            var xb = blookup.Contains(key) ? blookup[key] : new[] { defaultB(key) };
            foreach (var itemA in xa)
            {
                foreach (var itemB in xb)
                {
                    yield return projection(itemA, itemB, key);
                }
            }
        }
    }
}
