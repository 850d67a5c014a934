/*
 * Keeps a list of product wrappers that notifies bound observers, but only when callers use AddEx,
 * RemoveEx or Sort, since the inherited List methods change items silently. Sort orders items
 * relative to a chosen viewpoint item and stores it in ViewPoint.
 */
using Alvilia.Aplikace.Core;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Torravio.Mobile.ViewModels
{
    public class SortableObservableSet : List<PredPohybProduktuWrapper>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public void AddEx(PredPohybProduktuWrapper ppp)
        {
            this.Add(ppp);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, ppp));
        }

        public void RemoveEx(PredPohybProduktuWrapper ppp)
        {
            this.Remove(ppp);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, ppp));
        }

        public PredPohybProduktuWrapper ViewPoint
        {
            get; set;
        }

        /// <summary>
        /// A null viewpoint skips sorting and leaves ViewPoint unchanged, yet still raises Reset.
        /// </summary>
        public void Sort(PredPohybProduktuWrapper viewpoint)
        {
            if (viewpoint != null)
            {
                ViewPoint = viewpoint;

                this.Sort(new RazeniProduktuKVychystani(viewpoint));
            }

            // Reset is raised because a sort can move many items at once, so observers must reload
            // the whole list.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

        }

    }
}
