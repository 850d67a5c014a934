/*
 * Registers a task named CiselnikStavyDodacíhoListu, captioned "Stavy DL", whose form is a generic
 * code-list form over StavDodacihoListu.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikStavyDodacíhoListu : Uloha
    {
        public CiselnikStavyDodacíhoListu()
        {
            Name = "CiselnikStavyDodacíhoListu";
            Caption = "Stavy DL";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<StavDodacihoListu>();
        }
    }
}
