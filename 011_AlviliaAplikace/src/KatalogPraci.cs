/*
 * Task named "KatalogPraci" that opens a FormCiselnik list of PolozkaPrace records, created
 * without passing this task to it.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KatalogPraci : Uloha
    {
        public KatalogPraci()
        {
            Name = "KatalogPraci";
            Caption = "Práce";
        }   
        
        protected override object GetFormInternal()
        {
            return new FormCiselnik<PolozkaPrace>();
        }
    }
}
