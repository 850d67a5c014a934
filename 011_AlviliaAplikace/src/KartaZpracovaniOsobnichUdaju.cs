/*
 * A task captioned with the personal-data processing card title that returns a new FormKarta for
 * ZpracovaniOsobnichUdaju, built without arguments.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaZpracovaniOsobnichUdaju : Uloha
    {
        public KartaZpracovaniOsobnichUdaju()
        {
            Name = "KartaZpracovaniOsobnichUdaju";
            Caption = "Karta zpracování osobních údajů";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<ZpracovaniOsobnichUdaju>();
        }
    }
}
