/*
 * A Uloha named CiselnikKoduKN whose GetFormInternal returns a new FormCiselnik over
 * KombinovanaNomenklatura records on each call.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikKoduKN : Uloha
    {
        public CiselnikKoduKN()
        {
            Name = "CiselnikKoduKN";
            Caption = "Kódy zboží pro Intrastat";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<KombinovanaNomenklatura>();
        }
    }
}
