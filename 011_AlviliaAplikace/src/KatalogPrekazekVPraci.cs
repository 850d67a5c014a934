/*
 * Task named "KatalogPrekazekVPraci" that opens a FormCiselnik list of PolozkaPrace, the same
 * entity type KatalogPraci lists.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KatalogPrekazekVPraci : Uloha
{
    public KatalogPrekazekVPraci()
    {
        Name = "KatalogPrekazekVPraci";
        Caption = "Překážky v práci";
    }   
    
    protected override object GetFormInternal()
    {
        return new FormCiselnik<PolozkaPrace>();
    }
}
