// Stand-in for DevExpress.XamarinForms.CollectionView: a plain Xamarin.Forms CollectionView whose taps are
// reported through Tap, only the members the project calls.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.CollectionView
{
    public class CollectionViewGestureEventArgs : EventArgs
    {
        public CollectionViewGestureEventArgs(object item, int itemHandle)
        {
            Item = item;
            ItemHandle = itemHandle;
        }

        public object Item { get; }
        public int ItemHandle { get; }
    }

    public class CollectionViewSelectionChangedEventArgs : EventArgs
    {
        public CollectionViewSelectionChangedEventArgs(IList<object> removedItems, IList<object> addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList<object> RemovedItems { get; }
        public IList<object> AddedItems { get; }
    }

    /// <summary>The collection view: tapping an item selects it in the Forms view, which is reported as <see cref="Tap"/>.</summary>
    public class DXCollectionView : Xamarin.Forms.CollectionView
    {
        public event EventHandler<CollectionViewGestureEventArgs> Tap;

        public DXCollectionView()
        {
            SelectionMode = SelectionMode.Single;
            SelectionChanged += (s, e) =>
            {
                if (e.CurrentSelection.Count == 0) return;
                var item = e.CurrentSelection[0];
                int index = -1, i = 0;
                if (ItemsSource != null)
                    foreach (var o in ItemsSource) { if (Equals(o, item)) { index = i; break; } i++; }
                Tap?.Invoke(this, new CollectionViewGestureEventArgs(item, index));
            };
        }
    }
}
