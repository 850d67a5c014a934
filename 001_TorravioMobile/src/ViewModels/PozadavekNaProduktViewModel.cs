/*
 * Detail view model for one product request line, building price and quantity labels that state
 * whether prices include VAT and also show the opposite VAT variant.
 */
using Alvilia.Aplikace;

namespace Torravio.Mobile.ViewModels
{
    public class PozadavekNaProduktViewModel : ItemDetailViewModel<PozadavekNaProdukt>
    {

        private bool nabalit;
        public bool Nabalit {
            get => nabalit;
            set
            {
                if (nabalit == value) return;
                nabalit = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// When Item changes, the labels that depend on it are raised as well, so bound text
        /// refreshes for the new line.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);
            if(propertyName == "Item")
            {
                OnPropertyChanged(nameof(PopisCastky));
                OnPropertyChanged(nameof(OpacnaCastka));
                OnPropertyChanged(nameof(OpacnaCena));
            }
        }

        /// <summary>
        /// A document without VAT-inclusive prices, or no document at all, reads as without VAT.
        /// </summary>
        public string PopisDPH => Data.Doklad?.JsouCenySDPH == true ? "s DPH" : "bez DPH";

        public string PopisCena
        {
            get
            {
                return "Cena " + PopisDPH + " za " + Data.Jednotka?.Kod;
            }
            set
            {

            }
        }
        public string PopisCastky
        {
            get
            {
                // The confirmed quantity is shown without decimals, e.g. 12.0 becomes 12.
                return string.Format("Částka za {0:n0} {1} {2}",Data.PotvrzeneMnozstvi,Data.Jednotka?.Kod, PopisDPH);
            }
        }

        public string OpacnaCastka
        {
            get
            {
                // Shows the amount variant the document does not use: VAT-exclusive when prices
                // include VAT, otherwise VAT-inclusive, followed by the currency code.
                if(Data.Doklad?.JsouCenySDPH == true)
                {
                    return string.Format("Cena bez DPH {0} {1}", Data.CastkaBezDph, Data.Doklad.Mena.Kod);
                }else
                {
                    return string.Format("Cena s DPH {0} {1}", Data.CastkaSDph, Data.Doklad?.Mena.Kod);
                }
            }

        }

        public string OpacnaCena
        {
            get
            {
                // Same rule as OpacnaCastka, applied to the unit price instead of the line amount.
                if (Data.Doklad?.JsouCenySDPH == true)
                {
                    return string.Format("Cena bez DPH {0} {1}", Data.CenaBezDph, Data.Doklad.Mena.Kod);
                }
                else
                {
                    return string.Format("Cena s DPH {0} {1}", Data.CenaSDph, Data.Doklad?.Mena.Kod);
                }
            }
        }

        public PozadavekNaProduktViewModel()
        {
        }
    }
}
