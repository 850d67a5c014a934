/*
 * A task captioned with the data-subject requests title that returns a new FormKniha for
 * PozadavekSubjektuUdaju, built without arguments.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaPozadavkuSubjektuUdaju : Uloha
    {
        public KnihaPozadavkuSubjektuUdaju()
        {
            Caption = "Požadavky subjektů údajů";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<PozadavekSubjektuUdaju>();
        }
    }
}
