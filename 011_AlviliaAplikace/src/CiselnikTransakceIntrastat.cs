/*
 * A Uloha named CiselnikTransakceIntrastat whose GetFormInternal returns a new FormCiselnik over
 * TransakceIntrastat records on each call.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikTransakceIntrastat : Uloha
    {
        public CiselnikTransakceIntrastat()
        {
            Name = "CiselnikTransakceIntrastat";
            Caption = "Transakce pro Intrastat";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<TransakceIntrastat>();
        }
    }
}
