using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Torravio.Mobile
{
    /// <summary>
    /// One row of a list: the record's Oid and its display text, with change notification for the
    /// row's own properties.
    /// </summary>
    public class Item : INotifyPropertyChanged
    {
        public int Oid { get; set; }
        public string Text { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
