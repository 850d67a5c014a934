using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Kolekce s hromadnou aktualizací: po úpravách položek <see cref="AktualizujKolekci"/> oznámí navázaným
    /// seznamům změnu celé kolekce najednou.
    /// </summary>
    public class AxBulkObservableCollection<T> : ObservableCollection<T>
    {
        public void AktualizujKolekci()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
