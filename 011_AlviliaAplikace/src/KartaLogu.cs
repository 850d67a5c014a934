/*
 * Task captioned Log that opens a FormKarta card for LogUdalosti records; it sets no Name and
 * passes null to the form.
 */
using static Alvilia.Aplikace.SupervisorKlasikCore;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaLogu : Uloha
    {
        public KartaLogu()
        {
            this.Caption = "Log";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<LogUdalosti>(null);
        }
    }
}
