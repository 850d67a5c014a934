/*
 * Supports lists of planned product movements. A comparer orders rows by Poradi and then puts rows
 * with an assigned Uzivatel first. A wrapper exposes one PredPohybProduktu to bindings, adding
 * display strings, a status colour, and local stock, image and location values. A small picker
 * item turns a storage location key into a display entry. The wrapper subscribes to the data
 * object's Changed event, so edits made on the object also refresh the dependent bound properties.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Alvilia.Aplikace;
using ZXing.Mobile;
using Alvilia.Komunikace;
using DevExpress.Xpo;
using Acr.UserDialogs;

namespace Torravio.Mobile.ViewModels
{
    public class RazeniProduktuKVychystani : IComparer<PredPohybProduktuWrapper>
    {
        public RazeniProduktuKVychystani(PredPohybProduktuWrapper viewPoint)
        {
            this.ViewPoint = viewPoint;
        }

        private PredPohybProduktuWrapper ViewPoint { get; set; }

        #region IComparer

        /// <summary>
        /// Sorts ascending by Poradi, and on a tie a row with a Uzivatel comes before one without.
        /// For example, if both rows have Poradi 2 and only x has a user, the result is -1 and x
        /// comes first. Two rows that both have a user, or both lack one, compare equal.
        /// </summary>
        public int Compare(PredPohybProduktuWrapper x, PredPohybProduktuWrapper y)
        {
            // sorting by poradi
            if (x.Data.Poradi != y.Data.Poradi)
            {
                return x.Data.Poradi.CompareTo(y.Data.Poradi);
            }
            else
            {
                // poradi is same
                // sorting by user (user has higher priority - is first)
                bool xUzivatel = x.Data.Uzivatel != null;
                bool yUzivatel = y.Data.Uzivatel != null;

                if (xUzivatel == yUzivatel)
                {
                    return 0;
                }
                else if (xUzivatel)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }

        #endregion
    }

    public class PredPohybProduktuWrapper : AXDataWrapper<PredPohybProduktu>
    {
        public PredPohybProduktuWrapper(PredPohybProduktu pp) : base(pp)
        {
            // The handler re-raises notifications for derived properties, because they are
            // computed on read and have no setter of their own to raise them.
            pp.Changed += Pp_Changed;
        }

        public string MnozstviFormat
        {
            // Builds a numeric format string with the unit code appended, e.g. unit kg gives "#.#
            // kg". Produkt and Jednotka are dereferenced directly, so both must be set.
            get { return "#.# " + Data.Produkt.Jednotka.Kod; }
        }

        public bool Nabalit { get; set; }

        public bool StandartniMod { get { return !Nabalit; } }

        private void Pp_Changed(object sender, ObjectChangeEventArgs e)
        {
            if (e.PropertyName == nameof(PredPohybProduktu.NabaleneMnozstvi) ||
                e.PropertyName == nameof(PredPohybProduktu.PotvrzeneMnozstvi))
            {
                OnPropertyChanged(nameof(NabalenoBackColor));
                OnPropertyChanged(nameof(MnozstviJednotka));
            }
        }

        string lokace;
        public string Lokace
        {
            get { return lokace; }
            set { lokace = value; OnPropertyChanged(nameof(Lokace)); }
        }

        public bool JeObrazek
        {
            // False when Image is null, because comparing a null length with 0 yields false, and
            // false for an empty array.
            get { return Image?.Length > 0; }
        }

        byte[] image;
        public byte[] Image
        {
            get { return image; }
            set
            {
                // This is a reference comparison, so assigning the same array instance raises
                // nothing, while a new array with equal bytes still notifies.
                if (image == value) return;
                image = value;
                OnPropertyChanged(nameof(Image));
                OnPropertyChanged(nameof(JeObrazek));
            }
        }

        double skladem;
        public double Skladem
        {
            get { return skladem; }
            set
            {
                if (skladem == value) return;
                skladem = value;
                // SklademJednotka is computed from Skladem, so both are notified.
                OnPropertyChanged(nameof(Skladem));
                OnPropertyChanged(nameof(SklademJednotka));
            }
        }

        public Color NabalenoBackColor
        {
            get
            {
                // Kompletace is checked first, so a row that is both completed and assigned to a
                // user shows red rather than blue.
                if (Data.Kompletace) return AppShell.RedColor;
                if (Data.Uzivatel != null) return AppShell.BlueColor;

                return Color.Default;
            }
        }

        double mnozstvi; 
        /// <summary>
        /// XPO neumi lokal binding, proto je nutne mnozstvi nastavit i do prichoziho XPO objektu
        /// </summary>
        public double Mnozstvi
        {
            get { return Data.Mnozstvi; }
            set
            {
                // Compares against Data.Mnozstvi, not the local field, so a value changed on the
                // XPO object from elsewhere is still written back here.
                if (Data.Mnozstvi == value) return;
                mnozstvi = value;
                Data.Mnozstvi = value;
                OnPropertyChanged(nameof(Mnozstvi));
            }
        }

        public string MnozstviJednotka
        {
            // Always ends with ks whatever the product's unit is, e.g. Mnozstvi 3 gives "3 ks".
            get { return $"{Data.Mnozstvi} ks"; }
        }

        public string SklademJednotka
        {
            // A missing unit is tolerated here, e.g. Skladem 5 with no Jednotka gives "5 " with a
            // trailing space.
            get { return $"{Skladem} {Data.Produkt.Jednotka?.Kod}"; }
        }

        public string EAN => Data.Produkt.EAN;
    }

    public class UlozneMistoPickerItem
    {
        public string Text { get; set; }
        public int Oid { get; set; }

        /// <summary>
        /// Returning Text makes controls that display items through ToString show the label.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        public UlozneMisto DejMisto(Session session)
        {
            // Resolves the stored Oid in the session the caller passes, so the picker item holds
            // only the key and the object belongs to that session.
            return session.GetObjectByKey<UlozneMisto>(Oid);
        }
    }
}
