/*
 * Task named "KartaMaterialovePolozky" that opens a generic FormKarta card for Produkt records,
 * captioned as a material item.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaMaterialovePolozky : Uloha
    {
        public KartaMaterialovePolozky()
        {
            Name = "KartaMaterialovePolozky";
            Caption = "Materiálová položka";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<Produkt>();
        }
    }
}
