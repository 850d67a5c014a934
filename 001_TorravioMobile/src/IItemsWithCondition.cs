/*
 * Holds a filter expression over T and separate ascending and descending ordering functions for
 * IQueryable<T> queries.
 */
using Torravio.Framework;
using Torravio.Mobile.Components;
using Torravio.Mobile.Views;
using DevExpress.Data.Async;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;

namespace Torravio.Mobile
{
    public interface IItemsWithCondition<T>
    {
        System.Linq.Expressions.Expression<Func<T, bool>> WhereExpression { get; set; }

        /// <summary>
        /// Each ordering function takes a query and returns an ordered one, e.g. q =&gt;
        /// q.OrderBy(x =&gt; x.Name), so it can be chained onto a filtered query.
        /// </summary>
        Func<IQueryable<T>, IQueryable<T>> OrderBy { get; set; }
        Func<IQueryable<T>, IQueryable<T>> OrderByDesc { get; set; }
    }
}
