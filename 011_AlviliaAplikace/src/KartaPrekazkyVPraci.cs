/*
 * Task named "KartaPrekazkyVPraci" that opens a FormKarta card for PolozkaPrace, the same entity
 * type KartaPolozkyPrace uses.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KartaPrekazkyVPraci : Uloha
{
    public KartaPrekazkyVPraci()
    {
        Name = "KartaPrekazkyVPraci";
        Caption = "Překážka v práci";
    }
    
    protected override object GetFormInternal()
    {
        return new FormKarta<PolozkaPrace>();
    }
}
