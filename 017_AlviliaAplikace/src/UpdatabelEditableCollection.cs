/*
 * Observable collections that can force a full Reset notification through Update. The editable
 * variant also implements IBindingList. It subscribes to PropertyChanged on items as they enter
 * and unsubscribes as they leave, turning each item change into an ItemChanged event at that
 * item's index. Any change to the collection itself is reported to ListChanged listeners as a
 * Reset. Sorting, searching and indexes are declared unsupported, and their members do nothing or
 * return fixed values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Alvilia.Aplikace
{
    public class UpdatabelCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Sending Reset makes bound views re-read every item, which is useful after items changed
        /// without raising their own notifications.
        /// </summary>
        public void Update()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    public class UpdatabelEditableCollection<T> : ObservableCollection<T>, IBindingList
    {
        #region Implementace IbindingList
        public bool AllowNew { get { return true; } }

        public bool AllowEdit { get { return true; } }

        public bool AllowRemove { get { return true; } }

        public bool SupportsChangeNotification { get { return true; } }

        public bool SupportsSearching { get { return false; } }

        public bool SupportsSorting { get { return false; } }

        public bool IsSorted { get { return false; } }

        public PropertyDescriptor SortProperty { get { return null; } }

        public ListSortDirection SortDirection { get { return ListSortDirection.Ascending; } }

        /// <summary>
        /// Raised from OnCollectionChanged for collection changes and from the item handler for
        /// property changes.
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        public void AddIndex(PropertyDescriptor property)
        {
        }

        /// <summary>
        /// Clear raises a Reset without the old items, so their handlers are removed here first.
        /// </summary>
        protected override void ClearItems()
        {
            // A freshly created delegate still unsubscribes, because delegates with the same
            // target and method compare equal.
            foreach(var obj in this)
                if(obj is INotifyPropertyChanged)
                    ((INotifyPropertyChanged)obj).PropertyChanged -= new PropertyChangedEventHandler(UpdatabelEditableCollection_PropertyChanged);
            base.ClearItems();
        }

        /// <summary>
        /// Adds and replaces subscribe to and removes and replaces unsubscribe from item
        /// PropertyChanged. Reset changes no handlers here.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if(e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
                foreach(var obj in e.NewItems)
                    if(obj is INotifyPropertyChanged)
                        ((INotifyPropertyChanged)obj).PropertyChanged += new PropertyChangedEventHandler(UpdatabelEditableCollection_PropertyChanged);
            
            if(e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
                foreach(var obj in e.OldItems)
                    if(obj is INotifyPropertyChanged)
                        ((INotifyPropertyChanged)obj).PropertyChanged -= new PropertyChangedEventHandler(UpdatabelEditableCollection_PropertyChanged);

            // Even a single add or remove reaches IBindingList listeners as Reset. The index
            // passed is NewStartingIndex, which is -1 for removes and resets.
            if (ListChanged != null)
                ListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, e.NewStartingIndex));

            // The base raises CollectionChanged only after ListChanged, so IBindingList listeners
            // are notified first.
            base.OnCollectionChanged(e);
        }

        public object AddNew()
        {
            // Creates a T with its parameterless constructor but does not add it to the
            // collection. A T without such a constructor throws MissingMethodException.
            return Activator.CreateInstance<T>();
        }


        void UpdatabelEditableCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Senders that are not T are ignored. IndexOf returns the first equal item, so with
            // duplicates the reported index is that of the first one.
            if(sender is T)
                if(ListChanged != null)
                    ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemChanged, IndexOf((T)sender)));
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            
        }

        public int Find(PropertyDescriptor property, object key)
        {
            return 0;
        }

        public void RemoveIndex(PropertyDescriptor property)
        {
           
        }

        public void RemoveSort()
        {
           
        }

        public void Update()
        {
            // This passes through the override above, so besides CollectionChanged it also raises
            // ListChanged Reset. Handlers are left as they are.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        #endregion Implementace IBindingList
    }
}
