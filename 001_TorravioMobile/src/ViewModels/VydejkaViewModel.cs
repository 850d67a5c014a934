/*
 * Edit view model for issue notes. Besides passing the packing flag to the base, it lets the user
 * finish packing: packed quantities are copied into the movement quantities and the page is left.
 */
using Alvilia.Aplikace;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Alvilia.Komunikace;
using DevExpress.Xpo;


namespace Torravio.Mobile.ViewModels
{
    public class VydejkaViewModel : SkladovyDokladViewModel<Vydejka>
    {
        public VydejkaViewModel(bool nabalit) : base(nabalit)
        {
        }

        /// <summary>
        /// dokonceni baleni vydejky: mnozstvi vsech pohybu se nastavi na nabalene mnozstvi a provede se navrat zpet
        /// </summary>
        /// <returns></returns>
        public async Task dokoncit()
        {
            if (await SupervisorMobile.ConfirmAsync("Přejete si opravdu dokončit balení výdejky?"))
            {
                var vydejka = Item as Vydejka;
                if (vydejka != null)
                {
                    foreach (var item in vydejka.PohybyProduktu)
                    {
                        item.Mnozstvi = item.NabaleneMnozstvi;
                    }
                }
                // Navigation back happens after confirmation even when Item is not an issue note.
                // Declining leaves the quantities and the page untouched.
                await GoBack(true, false);
            }
        }
    }
}
