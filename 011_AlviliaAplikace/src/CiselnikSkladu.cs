/*
 * Defines a Uloha task whose form is a FormCiselnik over Sklad records.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikSkladu : Uloha
    {
        public CiselnikSkladu()
        {
            // nameof ties Name to the class name.
            Name = nameof(CiselnikSkladu);
            Caption = "Sklady";
        }

        protected override object GetFormInternal()
        {
            var ciselnik = new FormCiselnik<Sklad>();
            return ciselnik;
        }
    }
}
