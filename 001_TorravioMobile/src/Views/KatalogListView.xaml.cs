/*
 * Row model for catalog items that keeps its selection flag outside itself, in the shared
 * SelectionHelper store keyed by Holder and Oid. Holder must therefore be set, and non-null as a
 * dictionary key, before Selected is read or written. Items with the same Holder and Oid see the
 * same flag.
 */
using System.ComponentModel;
using DevExpress.Xpo;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
    internal class KatalogItem
        : ISelectable, INotifyPropertyChanged
    {
        /// <summary>
        /// Only a non-null, non-empty Obrazek counts as having a picture, so an empty array gives
        /// false.
        /// </summary>
        public bool JeObrazek
        {
            get
            {
                if (Obrazek == null)
                    return false;
                else
                    return Obrazek.Length != 0;
            }
        }

        public byte[] Obrazek { get; set; }

        public int Oid { get; set; }

        public string Nazev { get; set; }

        public string Kod { get; set; }

        public string KodDodavatele { get; set; }

        public string EAN { get; set; }

        public double KDispoziciStr { get; set; }

        public double? KDispozici { get; set; }

        public decimal CenabezDPH { get; set; }

        public decimal CenaSDPH { get; set; }

        /******* SELECTION EXTENSION ********/
        public bool Selected
        {
            get => SelectionHelper.IsDataSelected(Holder, Oid);
            set
            {
                SelectionHelper.ChangeDataSelection(Holder, Oid, value);
                // Only this setter raises the change event, so selection changed directly through
                // SelectionHelper does not refresh a bound row.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public object Holder { get; set; }
    }
}
