/*
 * Builds, in the constructor, a multi-valued lookup from a key to every object of type D in the
 * session. Up to two optional filters narrow the query, which is enumerated once. Objects whose
 * key is null are left out. Objects that share a key are collected in one list, in query order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using System.Collections;
using System.Linq.Expressions;

namespace Torravio.Framework
{
    public class Index<K, D> : AXDictionary<K, IList<D>> where D : AXDataObject
    {
        public Index(Session session, Func<D, K> selector, Expression<Func<D, bool>> where = null, Expression<Func<D, bool>> where1=null)
        {
            var col = (where != null) ? session.Query<D>().Where(where) : session.Query<D>();
            col = (where1 != null) ? col.Where(where1) : col;

            foreach (D obj in col)
            {
                var key = selector(obj);
                if (key != null)
                {
                    if (this.TryGetValue(key, out var list))
                    {
                        list.Add(obj);
                    }
                    else
                    {
                        this.Add(key, new List<D>() { obj });
                    }
                }
            }
        }
    }
}
