/*
 * A task captioned with the processing-purpose title that returns a new FormKarta card for
 * UcelZpracovaniUdaju, built without arguments.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaUcelZpracovaniUdaju : Uloha
    {
        public KartaUcelZpracovaniUdaju()
        {
            Name = "KartaUcelZpracovaniUdaju";
            Caption = "Účel zpracování údajů";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<UcelZpracovaniUdaju>();
        }
    }
}
