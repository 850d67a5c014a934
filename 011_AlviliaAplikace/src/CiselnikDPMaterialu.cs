/*
 * Defines a Uloha task whose form is a FormCiselnik over DruhPohybuMaterialu records.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikDPMaterialu : Uloha
    {
        public CiselnikDPMaterialu()
        {
            // nameof keeps Name equal to the class name across renames.
            Name = nameof(CiselnikDPMaterialu);
            Caption = "DP materiálu";
        }

        protected override object GetFormInternal()
        {
            var ciselnik = new FormCiselnik<DruhPohybuMaterialu>();
            return ciselnik;
        }
    }
}
