/*
 * Subclasses ItemsViewModel with an extra type parameter W. The constructor raises a change
 * notification for Items and stores neither of its arguments.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.Views;
using Alvilia.Aplikace;
using System;

namespace Torravio.Mobile.ViewModels
{
    public class ItemsViewModelCast<T, W> : ItemsViewModel<T>
        where T : DatovyObjekt
    {
        public ItemsViewModelCast(System.Linq.Expressions.Expression<Func<T, W>> selectexpr, Func<W, object> keyGetter)
        {
            OnPropertyChanged("Items");
        }
    }
}
