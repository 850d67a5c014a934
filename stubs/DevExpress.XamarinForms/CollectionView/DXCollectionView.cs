// Stand-in for DevExpress.XamarinForms.CollectionView: a plain Xamarin.Forms CollectionView whose taps are
// reported through Tap, only the members the project calls.
using System;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.CollectionView
{
    public class CollectionViewGestureEventArgs : EventArgs
    {
        public CollectionViewGestureEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    public class CollectionViewSelectionChangedEventArgs : EventArgs
    {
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
                Tap?.Invoke(this, new CollectionViewGestureEventArgs(e.CurrentSelection[0]));
            };
        }
    }
}
