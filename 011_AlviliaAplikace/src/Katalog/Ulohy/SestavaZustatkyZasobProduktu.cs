
/*
 * A Uloha subclass that sets its caption once in the constructor and supplies its stock-balance
 * report form.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaZustatkyZasobProduktu : Uloha
    {
        public SestavaZustatkyZasobProduktu()
        {

            this.Caption = "Zůstatky zásob";
        }

        protected override object GetFormInternal()
        {
            // Builds a fresh form on each call; none is kept.
            return new FormSestavaZustatkyZasobProduktu();
        }
    }
}
