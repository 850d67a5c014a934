/*
 * A task captioned "Netto ceny" that returns a new FormKniha form for NettocenaProSubjekt, passing
 * itself to the form.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaNettoCen : Uloha
    {
        public KnihaNettoCen()
        {
            Name = "KnihaNettoCen";
            Caption = "Netto ceny";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<NettocenaProSubjekt>(this);
        }
    }
}
