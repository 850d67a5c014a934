/*
 * A change-notifying item with a settable Selected flag and an untyped Holder reference.
 */
using System.ComponentModel;

namespace Torravio.Mobile.Views
{
    public interface ISelectable : INotifyPropertyChanged
    {
        bool Selected { get; set; }
        object Holder { get; set; }
    }
}
