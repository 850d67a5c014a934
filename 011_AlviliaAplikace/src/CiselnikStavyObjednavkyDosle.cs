/*
 * Registers a task captioned "Stavy objednávky došlé" whose form is a new generic code-list form
 * listing StavObjednavkyDosle records.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikStavyObjednavkyDosle : Uloha
    {
        public CiselnikStavyObjednavkyDosle()
        {
            Name = "CiselnikStavyObjednavkyDosle";
            Caption = "Stavy objednávky došlé";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<StavObjednavkyDosle>();
        }
    }
}
