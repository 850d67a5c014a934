/*
 * Registers a task captioned "Stavy nabídky" that opens a new generic code-list form over
 * StavNabidky records each time.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikStavyNabidky : Uloha
    {
        public CiselnikStavyNabidky()
        {
            Name = "CiselnikStavyNabidky";
            Caption = "Stavy nabídky";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<StavNabidky>();
        }
    }
}
