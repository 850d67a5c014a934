/*
 * A Uloha named CiselnikDruhDopravyIntrastat whose GetFormInternal returns a new FormCiselnik over
 * DruhDopravyIntrastat records on each call.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikDruhDopravyIntrastat : Uloha
    {
        public CiselnikDruhDopravyIntrastat()
        {
            Name = "CiselnikDruhDopravyIntrastat";
            Caption = "Druhy dopravy pro Intrastat";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<DruhDopravyIntrastat>();
        }
    }
}
