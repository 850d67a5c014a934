/*
 * Registers a task captioned "Stavy objednávky vystavené" whose form is a new generic code-list
 * form listing StavObjednavkyVystavene records.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikStavyObjednavkyVystavene : Uloha
    {
        public CiselnikStavyObjednavkyVystavene()
        {
            Name = "CiselnikStavyObjednavkyVystavene";
            Caption = "Stavy objednávky vystavené";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<StavObjednavkyVystavene>();
        }
    }
}
