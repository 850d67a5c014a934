/*
 * Task named "KartaObdobiCeniku" that opens a new FormKartaObdobiCeniku each time its form is
 * requested, without passing itself.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaObdobiCeniku : Uloha
    {
        public KartaObdobiCeniku()
        {
            Name = "KartaObdobiCeniku";
            Caption = "Ceník";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaObdobiCeniku();
        }
    }
}
