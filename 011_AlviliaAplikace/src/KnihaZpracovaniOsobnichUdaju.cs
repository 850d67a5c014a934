/*
 * A task captioned with the personal-data processing title that returns a new FormKniha for
 * ZpracovaniOsobnichUdaju, built without arguments.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaZpracovaniOsobnichUdaju : Uloha
    {
        public KnihaZpracovaniOsobnichUdaju()
        {
            Caption = "Zpracování osobních údajů";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<ZpracovaniOsobnichUdaju>();
        }
    }
}
