/*
 * Defines a Uloha task captioned Vazby DP-MS whose form is a FormCiselnik over VazbaDPMS.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikVazbyDPMS : Uloha
    {
        public CiselnikVazbyDPMS()
        {
            Name = nameof(CiselnikVazbyDPMS);
            Caption = "Vazby DP-MS";
        }

        protected override object GetFormInternal()
        {
            // Each call builds a fresh form instance.
            var ciselnik = new FormCiselnik<VazbaDPMS>();
            return ciselnik;
        }
    }
}
