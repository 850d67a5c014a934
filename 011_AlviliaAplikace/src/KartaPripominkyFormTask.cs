/*
 * Task named KartaPripominkyFormTask and captioned Připomínka that opens a FormKarta card over
 * Pripominka records, handing the task itself to the form.
 */
using static Alvilia.Aplikace.SupervisorKlasikCore;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaPripominkyFormTask : Uloha
    {
        public KartaPripominkyFormTask()
        {
            Name = "KartaPripominkyFormTask";
            Caption = "Připomínka";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<Pripominka>(this);
        }
    }
}
