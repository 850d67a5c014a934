/*
 * A Uloha named CiselnikDodaciPodminkyIntrastat whose GetFormInternal returns a new FormCiselnik
 * over DodaciPodminkyIntrastat records on each call.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikDodaciPodminkyIntrastat : Uloha
    {
        public CiselnikDodaciPodminkyIntrastat()
        {
            Name = "CiselnikDodaciPodminkyIntrastat";
            Caption = "Dodací podmínky pro Intrastat";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<DodaciPodminkyIntrastat>();
        }
    }
}
