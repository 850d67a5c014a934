/*
 * Task that opens a FormKarta card for KategorieProduktu, passing itself to the form; it sets only
 * Caption, leaving Name unset.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaKategoriiProduktu : Uloha
    {
        public KartaKategoriiProduktu()
        {
            Caption = "Kategorie produktů";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<KategorieProduktu>(this);
        }
    }
}
