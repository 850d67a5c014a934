/*
 * A generic contract that exposes a get-only ObservableCollection<T> named Radky.
 */
using System.Collections.ObjectModel;

namespace Torravio.Mobile.ViewModels
{
    public interface IRadky<T>
    {
        ObservableCollection<T> Radky { get; }
    }
}
