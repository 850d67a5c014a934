/*
 * A task captioned with the data-subject request title that returns a new FormKarta card for
 * PozadavekSubjektuUdaju, built without arguments.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaPozadavkuSubjektuUdaju : Uloha
    {
        public KartaPozadavkuSubjektuUdaju()
        {
            Name = "KartaPozadavkuSubjektuUdaju";
            Caption = "Požadavek subjektu údajů";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<PozadavekSubjektuUdaju>();
        }
    }
}
