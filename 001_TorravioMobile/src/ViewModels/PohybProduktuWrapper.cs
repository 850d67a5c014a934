/*
 * Wraps a product movement for list display, turning its quantities, stock and document state into
 * text, colours and culture names. The constructor subscribes to the movement's Changed event so
 * that quantity changes refresh the derived display properties. Nabalit switches between packing
 * mode, which shows packed against required counts with a red or green status, and standard mode.
 */
using Torravio.Mobile.Services;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Xamarin.Forms;

namespace Torravio.Mobile.ViewModels
{
    public class PohybProduktuWrapper : AXDataWrapper<PohybProduktu>
    {
        private byte[] image;
        private double skladem;

        public PohybProduktuWrapper(PohybProduktu pp) : base(pp)
        {

            pp.Changed += Pp_Changed;
        }

        public string Localization
        {
            get
            {
                // Culture name for formatting amounts, picked from the document's currency code:
                // EUR and PLN get their own, any other code gets Czech.
                if (Data.Doklad.Mena.Kod == "EUR") return "de-DE";
                if (Data.Doklad.Mena.Kod == "PLN") return "pl-PL";
                return "cs-CZ"; 

            }
        }

        public string MnozstviFormat
        {
            get
            {
                // A unit code "kg", for example, gives the format "#.# kg".
                return "#.# "+Data.Jednotka.Kod;
            }
        }

        public bool Nabalit { get; set; }
        public bool Predprijem
        {
            get
            {
                var p = Data?.Doklad?.Sablona as SablonaPrijemka;
                // Pre-receipt display applies only to receipts whose template enables it and whose
                // document is still in progress.
                return p != null && p.PredPrijem && Data.Doklad.JeRozpracovan;

            }
        }
        public bool StandartniMod => !Nabalit;

        void Pp_Changed(object sender, ObjectChangeEventArgs e)
        {
            // Only changes to packed, moved or requested quantity refresh the derived labels and
            // colours.
            if (e.PropertyName == nameof(PohybProduktu.NabaleneMnozstvi) || e.PropertyName == nameof(PohybProduktu.Mnozstvi) || e.PropertyName == nameof(PohybProduktu.Pozadovano))
            {
                OnPropertyChanged(nameof(SklademJednotka));
                OnPropertyChanged(nameof(NabalenoBackColor));
                OnPropertyChanged(nameof(NabalenoTextColorColor));
                OnPropertyChanged(nameof(MnozstviJednotka));
            }
        }

        public bool JeObrazek => Image?.Length > 0;

        public byte[] Image
        {
            get => image;
            set
            {
                // Compared by reference, so a new array with the same bytes still raises change
                // notifications.
                if (image == value) return;
                image = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(JeObrazek));
            }
        }

        public double Skladem
        {
            // In packing mode the movement's own quantity is added back, e.g. 10 in stock with 3
            // on the movement shows 13.
            get => Nabalit ? (skladem +Data.Mnozstvi): skladem;
            set
            {
                if (skladem == value) return;
                skladem = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(SklademJednotka));

            }
        }

        public Color NabalenoBackColor
        {
            get
            {
                if (JeKNabaleni)
                {
                    // Green only when everything is packed and the quantity is positive, so 0/0
                    // stays red; colours are left at Default outside packing mode.
                    return Data?.NabaleneMnozstvi == Data?.Mnozstvi && Data.Mnozstvi>0
                        ? AppShell.GreenColor
                        : AppShell.RedColor;
                }
                else 
                { 
                    return Color.Default; 
                }
            }
        }

        public Color NabalenoTextColorColor
        {
            get
            {
                if (!JeKNabaleni) return Color.Default;
                return Color.White;
            }
        }

        public string MnozstviJednotka
        {
            get
            {
                if (JeKNabaleni)
                {
                    // Stock items in packing mode show packed over total, e.g. "2/5", and
                    // non-stock items only the total; in pre-receipt mode the requested quantity
                    // is shown instead.
                    return (Data.Produkt?.JeSkladovaPolozka == true) ?
                        $"{Data.NabaleneMnozstvi}/{Data.Mnozstvi}" :
                        $"{Data.Mnozstvi}";
                      
                        
                }
                else if(Predprijem)
                {
                    return $"{Data.Pozadovano} ks";
                }
                return $"{Data.Mnozstvi} ks";
            }
        }

        public bool JeKNabaleni => Nabalit;

        public string SklademJednotka
        {
            get => $"{Skladem} {Data.Jednotka?.Kod}";
        }

        /// <summary>
        /// Uses the series' internal barcode first, then the product's internal barcode, then its
        /// EAN.
        /// </summary>
        public string EAN=> Data.Serie?.InterniCarovyKod ?? (Data.Produkt.InterniCarovyKod??Data.Produkt.EAN);

    }
}
