/*
 * Defines a task deriving from Uloha that sets only its Caption and overrides GetFormInternal to
 * return a new FormCiselnik of DostupnostProduktu.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikDostupnostProduktu : Uloha
    {
        public CiselnikDostupnostProduktu()
        {            
            this.Caption = "Dostupnosti produktů";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<DostupnostProduktu>();
        }
    }
}
