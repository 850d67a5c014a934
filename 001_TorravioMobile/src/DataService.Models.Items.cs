/*
 * A bindable item list with a full-text filter, list and change notifications, and async loading.
 * It also offers key lookup both ways, a typed filter condition, a sort direction and a busy flag.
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
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Torravio.Mobile
{
    public interface IItems : IItemsBase, INotifyCollectionChanged, IList, INotifyPropertyChanged
    {
        Task Load(bool force = false);
        bool IsBusy { get; set; }
        object GetKey(object data);
        object GetItemByKey(object key);
        void SetCondition<T>(System.Linq.Expressions.Expression<Func<T, bool>> e);
        /// <summary>
        /// desc defaults to true, so calling SetOrder() with no argument asks for descending order.
        /// </summary>
        void SetOrder(bool desc = true);
    }
}
