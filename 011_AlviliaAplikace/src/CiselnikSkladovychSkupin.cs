/*
 * Defines a Uloha task whose form is a FormCiselnik over SkupinaSkladu records.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikSkladovychSkupin : Uloha
    {
        public CiselnikSkladovychSkupin()
        {
            Name = nameof(CiselnikSkladovychSkupin);
            Caption = "Skladové skupiny";
        }

        protected override object GetFormInternal()
        {
            // Each call builds a new form, and nothing is cached.
            var ciselnik = new FormCiselnik<SkupinaSkladu>();
            return ciselnik;
        }
    }
}
